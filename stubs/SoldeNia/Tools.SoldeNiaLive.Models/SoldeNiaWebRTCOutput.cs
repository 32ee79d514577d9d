// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a WebRTC stream sent by the media
// engine's WebRTC plugin. It keeps its properties and the source it was started on; it sends nothing.
using System;
using System.Threading.Tasks;
using MPLATFORMLib;
using SoldeNia.Core.Enums;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaWebRTCOutput : ISoldeNiaStream
    {
        private readonly MWebRTC_PluginClass plugin;

        public SoldeNiaWebRTCOutput(MWebRTC_PluginClass plugin, ILogger logger = null)
        {
            this.plugin = plugin;
        }

        public event EventHandler<string> Error;

        public int BitRate { get; set; }

        public string Encoder { get; set; }

        public bool? IsStarted => plugin.IsStarted;

        public TransmissionTypes TransmissionType => TransmissionTypes.WebRTC;

        public void PropsSet(string name, string value) => plugin.PropsSet(name, value);

        public Task StartAsync(IMPlugins source)
        {
            plugin.ObjectStart(source);
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            plugin.ObjectClose();
            return Task.CompletedTask;
        }
    }
}
