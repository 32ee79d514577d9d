// Stand-in for the maker's SoldeNia.Core.Features.DefinedData: the latest value of each defined
// name in the data a relay receives.
using System.Collections.Concurrent;
using SoldeNiaTools.Communicators;

namespace SoldeNia.Core.Features.DefinedData
{
    public class DefinedDataRepo
    {
        public DefinedDataRepo(DataRelayService relay, DataDefiningService definingService)
        {
            relay.DataReceived += (_, data) =>
            {
                foreach (var (name, value) in definingService.Parse(data.Message))
                    Values[name] = value;
            };
        }

        public ConcurrentDictionary<string, string> Values { get; } = new();
    }
}
