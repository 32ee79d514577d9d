// Stand-in for the maker's SoldeNiaTools.Interfaces: runs work on the UI thread.
using System;

namespace SoldeNiaTools.Interfaces
{
    public interface IDispatcher
    {
        T Invoke<T>(Func<T> input);

        void Invoke(Action input);
    }
}
