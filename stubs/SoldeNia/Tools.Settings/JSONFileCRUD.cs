// Stand-in for the maker's SoldeNiaTools.Settings: entries kept in one JSON file, each under its
// type's name and its [PrimaryKey] value; the binder names the types of polymorphic members.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;

namespace SoldeNiaTools.Settings
{
    public class JSONFileCRUD : ICRUD
    {
        private readonly FileInfo file;
        private readonly JsonSerializer serializer;
        private JObject entries = new();

        public JSONFileCRUD(FileInfo file, ISerializationBinder binder)
        {
            this.file = file;
            serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                SerializationBinder = binder,
                Converters = { new PathConverter() },
            });
        }

        /// <summary>Reads the file; a missing file holds no entry.</summary>
        public void Load()
        {
            lock (serializer)
            {
                entries = File.Exists(file.FullName) ? JObject.Parse(File.ReadAllText(file.FullName)) : new JObject();
            }
        }

        public object Read(object entry)
        {
            lock (serializer)
            {
                return entries[Key(entry)]?.ToObject(entry.GetType(), serializer);
            }
        }

        public void Update(params object[] entries)
        {
            lock (serializer)
            {
                foreach (var entry in entries)
                    this.entries[Key(entry)] = JToken.FromObject(entry, serializer);
                file.Directory.Create();
                File.WriteAllText(file.FullName, this.entries.ToString());
            }
        }

        private static string Key(object entry)
        {
            var type = entry.GetType();
            var primaryKey = type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);
            return primaryKey == null ? type.FullName : $"{type.FullName}/{primaryKey.GetValue(entry)}";
        }

        /// <summary>Saves a file or folder as its full path.</summary>
        private class PathConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(FileSystemInfo).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
                => reader.Value is not string path ? null : objectType == typeof(FileInfo) ? new FileInfo(path) : new DirectoryInfo(path);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
                => writer.WriteValue(((FileSystemInfo)value).FullName);
        }
    }
}
