using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Whether a channel's recordings and stills are kept inside the camera (internal) or on this
    /// computer.
    /// </summary>
    public class RayfinStorageService : ObservableObject
    {
        private bool isInternal;
        private RelayCommand<bool> setStorageCmd;

        public bool IsInternal { get => isInternal; set => Set(ref isInternal, value); }

        public RelayCommand<bool> SetStorageCmd => setStorageCmd ??= new RelayCommand<bool>(isInternal => IsInternal = isInternal);
    }
}
