// Stand-in for the maker's SoldeNia.Core.Communicators: a link that receives data.
using System;

namespace SoldeNia.Core.Communicators
{
    public interface ISenderReceiver<T>
    {
        event EventHandler<T> DataReceived;
    }
}
