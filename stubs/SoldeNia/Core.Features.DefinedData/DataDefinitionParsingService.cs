// Stand-in for the maker's SoldeNia.Core.Features.DefinedData: parses the data a relay receives
// with the data definitions.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SoldeNia.Core.Interfaces;
using SoldeNiaTools.Communicators;

namespace SoldeNia.Core.Features.DefinedData
{
    public class DataDefinitionParsingService : IDataDefinitionParsingService
    {
        private readonly ConcurrentDictionary<string, string> values = new();

        public DataDefinitionParsingService(DataRelayService relay, DataDefiningService definingService)
        {
            relay.DataReceived += (sender, data) =>
            {
                var parsed = definingService.Parse(data.Message);
                foreach (var (name, value) in parsed)
                    values[name] = value;
                if (parsed.Count > 0)
                    DataParsed?.Invoke(sender, parsed);
            };
        }

        public event EventHandler<Dictionary<string, string>> DataParsed;

        public IReadOnlyDictionary<string, string> Values => values;
    }
}
