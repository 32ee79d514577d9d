/*
 * Adds nothing to the ethernet input it derives from. The JSON constructor passes only the id to
 * the base, and the other constructor passes the id together with its services.
 */
using DravaFen.Features.EthernetInput;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;

namespace DravaFen.Features.Orphie
{
    /// <summary>
    /// A channel's input from an Orphie camera's RTSP stream.
    /// </summary>
    public class OrphieInputVM : EthernetInputVM
    {
        [JsonConstructor]
        public OrphieInputVM(int id) : base(id)
        {
        }

        public OrphieInputVM(int id, SoldeNiaFileClass fileClass, IDialogService dialog, ILogger logger) : base(id, fileClass, dialog, logger)
        {
        }
    }
}
