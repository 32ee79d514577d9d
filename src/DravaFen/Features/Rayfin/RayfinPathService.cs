namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Whether the camera can name its own media of a kind ("Still" or "Recording"): both its
    /// folder and file name templates are set.
    /// </summary>
    public class RayfinPathService
    {
        private readonly RayfinFileService rayfinFileService;

        public RayfinPathService(RayfinFileService rayfinFileService)
        {
            this.rayfinFileService = rayfinFileService;
        }

        public bool IsPathValid(string type, out string reason)
        {
            (string? directory, string? filename) = type == "Still"
                ? (rayfinFileService.StillDirectoryTemplate, rayfinFileService.StillFilenameTemplate)
                : (rayfinFileService.RecordingDirectoryTemplate, rayfinFileService.RecordingFilenameTemplate);

            reason = string.IsNullOrEmpty(directory) || string.IsNullOrEmpty(filename) ? $"Please set the camera's {type.ToLower()} folder and file name." : string.Empty;
            return reason.Length == 0;
        }
    }
}
