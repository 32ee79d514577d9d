// Stand-in for the maker's SoldeNiaTools.DVR.Features.Encoding: a channel's encoder, here only
// whether it scales its output down.
using GalaSoft.MvvmLight;

namespace SoldeNiaTools.DVR.Features.Encoding
{
    public class SoldeNiaWriter : ObservableObject
    {
        private bool forceScaling;

        public bool ForceScaling
        {
            get => forceScaling;
            set => Set(ref forceScaling, value);
        }
    }
}
