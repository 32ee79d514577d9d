// Stand-in for the maker's SoldeNia.Core.Desktop.Services: a transitioner keeps the index of the
// slide a view shows, and tells when it moves.
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace SoldeNia.Core.Desktop.Services
{
    public class TransitionerService : ObservableObject
    {
        private int activeSlideIndex;
        private RelayCommand moveDefaultCmd;

        public event EventHandler<int> SlideIndexChanged;

        /// <summary>The slide MoveDefaultCmd shows.</summary>
        public int DefaultSlideIndex { get; set; }

        public RelayCommand MoveDefaultCmd => moveDefaultCmd ??= new RelayCommand(() => ActiveSlideIndex = DefaultSlideIndex);

        public int ActiveSlideIndex
        {
            get => activeSlideIndex;
            set
            {
                if (Set(ref activeSlideIndex, value))
                {
                    SlideIndexChanged?.Invoke(this, value);
                }
            }
        }
    }
}
