// Stand-in for the maker's SoldeNiaTools.DiveLog: turns an object's public properties into a
// name-to-text map.
using System.Collections.Generic;
using System.Linq;

namespace SoldeNiaTools.DiveLog
{
    public static class InspectionHelpers
    {
        public static Dictionary<string, string> ToDictionary(object item, string[] excludedPropertyNames)
        {
            return item.GetType().GetProperties()
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !excludedPropertyNames.Contains(p.Name))
                .ToDictionary(p => p.Name, p => p.GetValue(item)?.ToString());
        }
    }
}
