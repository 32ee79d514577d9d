using System.Configuration;

namespace DravaFen.Properties
{
    /// <summary>
    /// The program's user settings.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());
    }
}
