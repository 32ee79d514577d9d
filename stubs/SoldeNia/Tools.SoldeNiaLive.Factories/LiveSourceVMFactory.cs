// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Factories: builds a channel's live inputs,
// each over a new engine source, and registers them under the channel's number.
using MPLATFORMLib;
using SoldeNia.Core.Desktop.IOC;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace SoldeNiaTools.SoldeNiaLive.Factories
{
    public static class LiveSourceVMFactory
    {
        /// <summary>
        /// The capture card input: its source as ILiveSource under the number and as IMPlugins under
        /// the number and "l", and the view model under the number.
        /// </summary>
        public static LiveSourceVM Create(int channelIndex, SimpleIoc ioc)
        {
            var key = channelIndex.ToString();
            var source = Register(ioc, key, key + "l");
            var vm = new LiveSourceVM(source, channelIndex);
            ioc.Register(() => vm, key);
            return vm;
        }

        /// <summary>The screen or window capture input, its source registered under the number and "c".</summary>
        public static CaptureSourceVM CreateCaptureSourceVM(int channelIndex, SimpleIoc ioc)
        {
            var key = channelIndex.ToString();
            var source = Register(ioc, key + "c", key + "c");
            var vm = new CaptureSourceVM(source, channelIndex);
            ioc.Register(() => vm, key);
            return vm;
        }

        private static SoldeNiaLiveSource Register(SimpleIoc ioc, string sourceKey, string pluginKey)
        {
            SoldeNiaLiveSource source = new();
            ioc.Register<ILiveSource>(() => source, sourceKey);
            ioc.Register<IMPlugins>(() => source, pluginKey);
            return source;
        }
    }
}
