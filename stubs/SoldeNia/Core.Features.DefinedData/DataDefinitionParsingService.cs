// Stand-in for the maker's SoldeNia.Core.Features.DefinedData: parses the data a relay receives
// with the data definitions.
using System;
using System.Collections.Generic;
using SoldeNiaTools.Communicators;

namespace SoldeNia.Core.Features.DefinedData
{
    public class DataDefinitionParsingService : IDataDefinitionParsingService
    {
        public DataDefinitionParsingService(DataRelayService relay, DataDefiningService definingService)
        {
            relay.DataReceived += (sender, data) =>
            {
                var values = definingService.Parse(data.Message);
                if (values.Count > 0)
                    DataParsed?.Invoke(sender, values);
            };
        }

        public event EventHandler<Dictionary<string, string>> DataParsed;
    }
}
