// Stand-in for the maker's SoldeNia.Core.Features.DefinedData: finds the defined values in a
// message.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SoldeNia.Core.Features.DefinedData
{
    public class DataDefiningService
    {
        private readonly IEnumerable<DataDefinition> definitions;

        public DataDefiningService(IEnumerable<DataDefinition> definitions)
        {
            this.definitions = definitions;
        }

        /// <summary>The values found, by defined name.</summary>
        public Dictionary<string, string> Parse(string message)
        {
            var values = new Dictionary<string, string>();
            foreach (var definition in definitions)
            {
                foreach (var (pattern, name) in definition.Definitions)
                {
                    Match match = Regex.Match(message, pattern);
                    if (match.Success)
                        values[name] = match.Groups[match.Groups.Count > 1 ? 1 : 0].Value;
                }
            }

            return values;
        }
    }
}
