// Stand-in for the maker's SoldeNia.Core.Features.DefinedData: tells of the defined values found
// in the data received; the sender is the communicator that received it.
using System;
using System.Collections.Generic;

namespace SoldeNia.Core.Features.DefinedData
{
    public interface IDataDefinitionParsingService
    {
        event EventHandler<Dictionary<string, string>> DataParsed;
    }
}
