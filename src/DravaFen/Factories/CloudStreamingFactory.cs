/*
 * Builds one multi-destination streaming view model per index. It creates an SRT streamer on a new
 * writer and a WebRTC output whose plugin is in sender mode. It registers the chosen streamer set
 * in the container with the index as key, then creates the view model with a file logger and
 * registers it under that same key.
 */
using MPLATFORMLib;
using SoldeNia.Core.Desktop.IOC;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using System.Collections.Generic;
using System.IO;

namespace DravaFen.Factories
{
    public static class CloudStreamingFactory
    {
        public static SoldeNiaMultiStreamingVM CreateMultiStreamingVM(SimpleIoc ioc, int index, IEnumerable<IPreviewInput> inputs, bool webRtcOnly = false)
        {
            ISoldeNiaStream[] streamers;
            var srtStreamer = ioc.CreateInstance<SRTStreamer>(new MWriterClass());

            var webRtcPlugin = ioc.CreateInstance<MWebRTC_PluginClass>();
            webRtcPlugin.PropsSet("mode", "sender");
            var webRtc = ioc.CreateInstance<SoldeNiaWebRTCOutput>(webRtcPlugin);
            // With webRtcOnly set, the SRT streamer is still created but left out of the set;
            // otherwise WebRTC comes first, then SRT.
            if (webRtcOnly)
                streamers = new ISoldeNiaStream[] { webRtc };
            else
                streamers = new ISoldeNiaStream[] { webRtc, srtStreamer };
            ioc.Register<IEnumerable<ISoldeNiaStream>>(() => streamers, index.ToString());

            // StreamingVM
            var multiVM = ioc.CreateInstance<SoldeNiaMultiStreamingVM>(index.ToString(),
                                                inputs,
                                                index,
                                                new FileLoggingService(new FileInfo("./log/SoldeNiaMultiStreamingVM.log"), true));
            ioc.Register(() => multiVM, index.ToString());
            return multiVM;
        }
    }
}
