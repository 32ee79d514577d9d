using DravaFen.Features.Rayfin;
using SoldeNia.Core.Interfaces;
using System;
using System.Collections.Generic;

namespace DravaFen.Services.Rayfin
{
    /// <summary>
    /// The defined data a channel's camera stills are stamped with: the values the data definitions
    /// read from the incoming data.
    /// </summary>
    public class RayfinDataDefinitionParsingService : IDataDefinitionParsingService
    {
        private readonly IDataDefinitionParsingService dataDefinitionParsingService;

        public RayfinDataDefinitionParsingService(RayfinRTSPInputVM rayfinInput, IDataDefinitionParsingService dataDefinitionParsingService)
        {
            this.dataDefinitionParsingService = dataDefinitionParsingService;
        }

        public event EventHandler<Dictionary<string, string>> DataParsed
        {
            add => dataDefinitionParsingService.DataParsed += value;
            remove => dataDefinitionParsingService.DataParsed -= value;
        }

        public IReadOnlyDictionary<string, string> Values => dataDefinitionParsingService.Values;
    }
}
