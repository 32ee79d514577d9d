// Stand-in for the maker's SoldeNiaTools.Extras: a dictionary the views bind to; only filled here.
using System.Collections.Generic;

namespace SoldeNiaTools.Extras
{
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
