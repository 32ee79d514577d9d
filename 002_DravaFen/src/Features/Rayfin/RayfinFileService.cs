using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The folder and file name templates of the stills and recordings the camera keeps inside.
    /// </summary>
    public class RayfinFileService
    {
        private readonly RestHelper restHelper;

        public RayfinFileService(RestHelper restHelper)
        {
            this.restHelper = restHelper;
        }

        public Task<bool> SetRecordingDirectoryTemplate(string template) => restHelper.SetCameraAsync("RecordingDirectoryTemplate", template);

        public Task<bool> SetRecordingFilenameTemplate(string template) => restHelper.SetCameraAsync("RecordingFilenameTemplate", template);

        public Task<bool> SetStillDirectoryTemplate(string template) => restHelper.SetCameraAsync("StillDirectoryTemplate", template);

        public Task<bool> SetStillFilenameTemplate(string template) => restHelper.SetCameraAsync("StillFilenameTemplate", template);
    }
}
