// Stand-in for the client hub's control of the channel's camera connection and stream. The hub's
// calls to it are not known, so it answers none.
using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Core.Features.Hub;
using DravaFen.ViewModels;

namespace DravaFen.Features.Rayfin
{
    public class RayfinSignalRConnectionController
    {
        public RayfinSignalRConnectionController(HubConnection hubConnection, HubService hubService, RayfinDetectionService rayfinDetectionService, RayfinRTSPInputVM rayfinInputVM, SoldeNiaMultiStreamingVM streamingVM)
        {
        }
    }
}
