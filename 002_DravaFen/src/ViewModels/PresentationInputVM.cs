using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// A channel's input from a cloud presentation.
    /// </summary>
    public class PresentationInputVM : ObservableObject
    {
        private bool ignoreAccessCode;

        /// <summary>
        /// Whether a presentation is joined without asking for its access code.
        /// </summary>
        public bool IgnoreAccessCode
        {
            get => ignoreAccessCode;
            set => Set(nameof(IgnoreAccessCode), ref ignoreAccessCode, value);
        }

        /// <summary>
        /// The cloud presentations the signed-in group offers as inputs.
        /// </summary>
        public ObservableCollection<PresentationSources> PresentationSources { get; } = new();
    }
}
