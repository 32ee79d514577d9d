// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.ViewModels: a channel's preview, which
// the media engine would render; here it keeps its started state.
using System.Threading.Tasks;
using GalaSoft.MvvmLight;

namespace SoldeNiaTools.SoldeNiaLive.ViewModels
{
    public class PreviewVM : ObservableObject
    {
        private bool isStarted = true;
        private bool isSoftwareFallbackEnabled;

        public bool IsStarted
        {
            get => isStarted;
            private set => Set(ref isStarted, value);
        }

        /// <summary>Whether the preview may render in software when the graphics card cannot.</summary>
        public bool IsSoftwareFallbackEnabled
        {
            get => isSoftwareFallbackEnabled;
            set => Set(ref isSoftwareFallbackEnabled, value);
        }

        public Task StopAsync()
        {
            IsStarted = false;
            return Task.CompletedTask;
        }
    }
}
