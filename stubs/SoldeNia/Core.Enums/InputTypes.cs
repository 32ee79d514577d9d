// Stand-in for the maker's SoldeNia.Core.Enums: the kinds of input a channel profile can start.
namespace SoldeNia.Core.Enums
{
    public enum InputTypes
    {
        None,
        Livesource,
        IPCamera,
        RTSPAddress,
        Rayfin,
        ScreenCapture,
        WindowCapture,
        PresentationInput,
    }
}
