// Stand-in for the maker's SoldeNiaTools.ViewModels: the kinds of communicator offered to choose
// from (type, shown name, instance).
using System;
using System.Collections.Generic;
using SoldeNiaTools.Communicators.Interfaces;

namespace SoldeNiaTools.ViewModels
{
    public class DataSelectionVM
    {
        public DataSelectionVM(IEnumerable<Tuple<Type, string, ICommunicator>> options)
        {
            Options = options;
        }

        public IEnumerable<Tuple<Type, string, ICommunicator>> Options { get; }
    }
}
