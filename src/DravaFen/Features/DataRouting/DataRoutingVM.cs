using Newtonsoft.Json;
using SoldeNiaTools.Communicators.Interfaces;
using SoldeNiaTools.ViewModels;

namespace DravaFen.Features.DataRouting
{
    /// <summary>
    /// The data outputs of the routing, saved with the settings.
    /// </summary>
    public class DataRoutingVM : DataIOCollectionVM
    {
        // A saved copy has no routing service.
        public DataRoutingVM(DataRoutingService routingService, int id) : base(routingService?.Output, id)
        {
        }

        /// <summary>The input offered to route from.</summary>
        [JsonIgnore]
        public ICommunicator InputToAdd { get; set; }
    }
}
