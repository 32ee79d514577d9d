// Stand-in for the maker's SoldeNia.Core.Features.DefinedData: the data a sensor sends, as read
// from datadefinitions.json: each pattern (a regular expression whose first group is the value)
// gives the name the value is known by.
using System.Collections.Generic;

namespace SoldeNia.Core.Features.DefinedData
{
    public class DataDefinition
    {
        public string Name { get; set; }

        public Dictionary<string, string> Definitions { get; set; } = new();
    }
}
