namespace DravaFen.Features.Inspector
{
    /// <summary>
    /// The inspection's audio service; the inspector service is handed it and calls nothing on it.
    /// </summary>
    public class InspectorAudioService
    {
    }
}
