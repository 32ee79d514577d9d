using SoldeNia.Core.Desktop.Services;

namespace DravaFen.Services
{
    /// <summary>
    /// The slide the streaming view shows.
    /// </summary>
    public class StreamTransitionerService : TransitionerService
    {
    }
}
