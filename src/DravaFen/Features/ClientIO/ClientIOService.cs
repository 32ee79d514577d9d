// Stand-in for the cloud client's input and output of a channel's streams. Nothing in the program
// calls it.
using System.Collections.Generic;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace DravaFen.Features.ClientIO
{
    public class ClientIOService
    {
        public ClientIOService(IEnumerable<ISoldeNiaStream> streams)
        {
        }
    }
}
