using DravaFen.Features.EthernetInput;
using Newtonsoft.Json;
using DravaFen.Features.Onvif;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;

namespace DravaFen.Features.STR
{
    /// <summary>
    /// A channel's input from a SeaView camera's stream; the cameras are those of the finder.
    /// </summary>
    public class STRSeaViewInputVM : EthernetInputVM
    {
        [JsonConstructor]
        public STRSeaViewInputVM(int id) : base(id)
        {
        }

        public STRSeaViewInputVM(int id, SoldeNiaFileClass fileClass, IDialogService dialog, ILogger logger, FilteredOnvifCameraService cameraFinder) : base(id, fileClass, dialog, logger)
        {
        }
    }
}
