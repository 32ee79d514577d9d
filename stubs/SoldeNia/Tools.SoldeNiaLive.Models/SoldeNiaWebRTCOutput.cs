// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a channel's WebRTC stream, sent
// through the engine's WebRTC plug-in; the engine sends nothing.
using System;
using MPLATFORMLib;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaWebRTCOutput : ISoldeNiaStream
    {
        public SoldeNiaWebRTCOutput(MWebRTC_PluginClass plugin)
        {
            Plugin = plugin;
        }

        public MWebRTC_PluginClass Plugin { get; }

#pragma warning disable CS0067 // Never raised: the engine sends nothing.
        public event EventHandler<string> Warning;
#pragma warning restore CS0067
    }
}
