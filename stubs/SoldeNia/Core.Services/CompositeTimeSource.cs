// Stand-in for the maker's SoldeNia.Core.Services: tells the time of the source selected among
// several (the first by default).
using System;
using System.Collections.Generic;
using SoldeNia.Core.Interfaces;

namespace SoldeNia.Core.Services
{
    public class CompositeTimeSource : ITimeSourceService
    {
        public CompositeTimeSource(params ITimeSourceService[] sources)
        {
            Sources = sources;
        }

        public IReadOnlyList<ITimeSourceService> Sources { get; }

        public int SelectedIndex { get; set; }

        public DateTime Now() => Sources[SelectedIndex].Now();
    }
}
