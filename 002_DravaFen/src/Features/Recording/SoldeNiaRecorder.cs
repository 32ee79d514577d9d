using GalaSoft.MvvmLight;

namespace DravaFen.Features.Recording
{
    /// <summary>
    /// A channel's recorder.
    /// </summary>
    public class SoldeNiaRecorder : ObservableObject
    {
        private bool restartOnFailure;

        /// <summary>
        /// Whether a recording that fails is started again.
        /// </summary>
        public bool RestartOnFailure
        {
            get => restartOnFailure;
            set => Set(nameof(RestartOnFailure), ref restartOnFailure, value);
        }
    }
}
