namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The camera's functional safety: its lamp and lasers against the defined data.
    /// </summary>
    public class FunctionalSafety
    {
        public FunctionalSafety(RayfinDefinedDataVM definedData, LEDSettingsVM ledSettings, LaserSettingsVM laserSettings)
        {
        }
    }
}
