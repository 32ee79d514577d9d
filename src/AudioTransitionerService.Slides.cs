public sealed partial class AudioTransitionerService
{
    /// <summary>
    /// These are slide indexes for ActiveSlideIndex, and ConnectionViewModel switches between the
    /// first two.
    /// </summary>
    public const int ConnectionSlide = 0;
    public const int InspectionSlide = 1;
    public const int AudioSlide = 2;

    private void MoveToAudio() => ActiveSlideIndex = AudioSlide;
}
