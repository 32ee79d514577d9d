using System.Collections.Generic;
using System.Linq;

namespace DravaFen.Features.Reconnection
{
    /// <summary>
    /// Starts the reconnection of every channel's input once the program has logged in.
    /// </summary>
    public class MultiInputReconnectionService
    {
        private readonly InputReconnectionService[] services;

        public MultiInputReconnectionService(IEnumerable<InputReconnectionService> services)
        {
            this.services = services.ToArray();
        }

        public void Start()
        {
            foreach (InputReconnectionService service in services)
                service.Start();
        }
    }
}
