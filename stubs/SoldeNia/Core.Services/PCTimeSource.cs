// Stand-in for the maker's SoldeNia.Core.Services: the computer's own clock.
using System;
using SoldeNia.Core.Interfaces;

namespace SoldeNia.Core.Services
{
    public class PCTimeSource : ITimeSourceService
    {
        public DateTime Now() => DateTime.Now;
    }
}
