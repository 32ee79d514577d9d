using SoldeNiaTools.Communicators;
using SoldeNiaTools.Messaging.Interfaces;

namespace DravaFen.Features.DataRouting
{
    /// <summary>
    /// Sends the data the inputs receive, as the message router passes it on, out through the
    /// output relay.
    /// </summary>
    public class DataRoutingService
    {
        public DataRoutingService(IMessageRouter router, DataRelayService output)
        {
            Output = output;
            router.Routed += (_, data) => _ = output.SendAsync(data);
        }

        public DataRelayService Output { get; }
    }
}
