using Newtonsoft.Json.Serialization;
using System;
using System.Linq;

namespace DravaFen.Helpers
{
    /// <summary>
    /// Names the types of saved settings by their full name alone, so that a settings file stays
    /// readable whichever assembly holds a type.
    /// </summary>
    public class MelritorSerializationBinder : ISerializationBinder
    {
        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            typeName = serializedType.FullName;
        }

        public Type BindToType(string assemblyName, string typeName)
            => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
               ?? throw new TypeLoadException($"No loaded type is named {typeName}.");
    }
}
