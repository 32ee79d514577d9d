namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// The inspection's events; the inspector service is handed it and calls nothing on it.
    /// </summary>
    public class EventsService
    {
    }
}
