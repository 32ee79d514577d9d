// Stand-in for the maker's SoldeNia.Core.Services: the client of the cloud's stream functions.
// The cloud cannot be reached from here, so every function call fails as an unreachable cloud does.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SoldeNia.Core.Services
{
    public class StreamFunctionsService
    {
        private readonly Uri address;

        public StreamFunctionsService(Uri address, string authCode)
        {
            this.address = address;
        }

        public Task<T> ExecuteFunction<T>(string functionName)
            => Task.FromException<T>(new HttpRequestException($"The cloud at {address} cannot be reached: {functionName} was not run."));
    }
}
