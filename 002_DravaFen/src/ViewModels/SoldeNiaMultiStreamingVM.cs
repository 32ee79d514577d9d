using GalaSoft.MvvmLight;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// A channel's streams to the cloud.
    /// </summary>
    public class SoldeNiaMultiStreamingVM : ObservableObject
    {
        private bool streamOnStart;

        /// <summary>
        /// Whether streaming starts when the program opens.
        /// </summary>
        public bool StreamOnStart
        {
            get => streamOnStart;
            set => Set(nameof(StreamOnStart), ref streamOnStart, value);
        }
    }
}
