// Stand-in for the maker's SoldeNia.Core.Features.MAPI: the client of the cloud's management API.
// Nothing in the program calls it.
using System;

namespace SoldeNia.Core.Features.MAPI
{
    public class MAPIService
    {
        public MAPIService(Uri address)
        {
        }
    }
}
