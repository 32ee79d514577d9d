namespace DravaFen.Features.SettingsWindow
{
    /// <summary>
    /// Opens the settings window. The program creates it at start-up; no member of it is called.
    /// </summary>
    public class SettingsWindowService
    {
    }
}
