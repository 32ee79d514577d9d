// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a channel's WebRTC stream, sent
// through the engine's WebRTC plug-in. It keeps its properties and the source it was started on;
// the engine sends nothing.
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
        public SoldeNiaWebRTCOutput(MWebRTC_PluginClass plugin)
        {
            Plugin = plugin;
        }

        public SoldeNiaWebRTCOutput(MWebRTC_PluginClass plugin, ILogger logger) : this(plugin)
        {
        }

        public event EventHandler<string> Error;

        public int BitRate { get; set; }

        public string Encoder { get; set; }

        public bool? IsStarted => Plugin.IsStarted;

        public MWebRTC_PluginClass Plugin { get; }

        public TransmissionTypes TransmissionType => TransmissionTypes.WebRTC;

        public void PropsSet(string name, string value) => Plugin.PropsSet(name, value);

        public Task StartAsync(IMPlugins source)
        {
            Plugin.ObjectStart(source);
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            Plugin.ObjectClose();
            return Task.CompletedTask;
        }

#pragma warning disable CS0067 // Never raised: the engine sends nothing.
        public event EventHandler<string> Warning;
#pragma warning restore CS0067
    }
}
