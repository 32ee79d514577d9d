// Stand-in for the maker's SoldeNia.Core.Interfaces: the clock the program stamps its files,
// paths and events with.
using System;

namespace SoldeNia.Core.Interfaces
{
    public interface ITimeSourceService
    {
        DateTime Now();
    }
}
