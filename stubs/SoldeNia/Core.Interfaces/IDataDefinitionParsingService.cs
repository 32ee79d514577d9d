// Stand-in for the maker's SoldeNia.Core.Interfaces: reads the incoming data by its definitions.
using System;
using System.Collections.Generic;

namespace SoldeNia.Core.Interfaces
{
    public interface IDataDefinitionParsingService
    {
        /// <summary>The latest value of each defined datum, by its name.</summary>
        IReadOnlyDictionary<string, string> Values { get; }

        /// <summary>The values found in one message; the sender is the communicator that received it.</summary>
        event EventHandler<Dictionary<string, string>> DataParsed;
    }
}
