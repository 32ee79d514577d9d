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
    }
}
