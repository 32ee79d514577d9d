// Stand-in for the maker's SoldeNia.Core.Desktop.Services: a transitioner keeps the index of the
// slide a view shows, and tells when it moves.
using System;
using GalaSoft.MvvmLight;

namespace SoldeNia.Core.Desktop.Services
{
    public class TransitionerService : ObservableObject
    {
        private int activeSlideIndex;

        public event EventHandler<int> SlideIndexChanged;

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
