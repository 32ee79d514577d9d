// Stand-in for the maker's SoldeNia.Core.Services: the clock of a data source. It runs at the
// computer's pace, set by the defined value named Time that the chosen communicator sends.
using System;
using System.Globalization;
using SoldeNia.Core.Features.DefinedData;
using SoldeNia.Core.Interfaces;
using SoldeNiaTools.Communicators.Interfaces;

namespace SoldeNia.Core.Services
{
    public class DataTimeSource : ITimeSourceService
    {
        private const string TimeName = "Time";
        private TimeSpan offset;

        public DataTimeSource(DataDefinitionParsingService parsingService)
        {
            parsingService.DataParsed += (sender, values) =>
            {
                if (sender == Communicator && values.TryGetValue(TimeName, out string text)
                    && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime time))
                    offset = time - DateTime.Now;
            };
        }

        /// <summary>The communicator whose data sets the clock; none leaves it at the computer's time.</summary>
        public ICommunicator Communicator { get; set; }

        public DateTime Now() => DateTime.Now + offset;
    }
}
