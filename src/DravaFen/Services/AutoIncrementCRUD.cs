using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;

namespace DravaFen.Services
{
    /// <summary>
    /// Keeps records in a JSON file and numbers each new one past the highest Id the file holds.
    /// </summary>
    public class AutoIncrementCRUD<T> where T : IId
    {
        private readonly FileInfo file;
        private readonly List<T> records;

        /// <summary>
        /// Reads the records of the file; a missing or empty file holds none. A file that is not a
        /// list of records throws, so the caller can replace it.
        /// </summary>
        public AutoIncrementCRUD(FileInfo file)
        {
            this.file = file;
            records = (File.Exists(file.FullName) ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(file.FullName)) : null) ?? new List<T>();
        }

        public T Create(T record)
        {
            record.Id = records.Select(r => r.Id).DefaultIfEmpty(0).Max() + 1;
            records.Add(record);
            file.Directory.Create();
            File.WriteAllText(file.FullName, JsonConvert.SerializeObject(records, Formatting.Indented));
            return record;
        }

        public T Read(int id) => records.FirstOrDefault(r => r.Id == id);

        public IEnumerable<T> ReadAll() => records.ToArray();
    }
}
