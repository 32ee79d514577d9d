/*
 * Keeps the four templates the camera uses to name its own stills and recordings, and sends each
 * new one to the camera through RestHelper; RayfinPathService reads them to tell whether the
 * camera can name a kind of media.
 */
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The folder and file name templates of the stills and recordings the camera keeps inside, as
    /// last sent to it.
    /// </summary>
    public class RayfinFileService
    {
        private readonly RestHelper restHelper;

        public RayfinFileService(RestHelper restHelper)
        {
            this.restHelper = restHelper;
        }

        public string RecordingDirectoryTemplate { get; private set; }

        public string RecordingFilenameTemplate { get; private set; }

        public string StillDirectoryTemplate { get; private set; }

        public string StillFilenameTemplate { get; private set; }

        /// <summary>
        /// Each setter stores the template before the request goes out, so the property holds it
        /// even when the camera refuses; only the returned bool tells whether the camera took it.
        /// </summary>
        public Task<bool> SetRecordingDirectoryTemplate(string template) => restHelper.SetCameraAsync("RecordingDirectoryTemplate", RecordingDirectoryTemplate = template);

        public Task<bool> SetRecordingFilenameTemplate(string template) => restHelper.SetCameraAsync("RecordingFilenameTemplate", RecordingFilenameTemplate = template);

        public Task<bool> SetStillDirectoryTemplate(string template) => restHelper.SetCameraAsync("StillDirectoryTemplate", StillDirectoryTemplate = template);

        public Task<bool> SetStillFilenameTemplate(string template) => restHelper.SetCameraAsync("StillFilenameTemplate", StillFilenameTemplate = template);
    }
}
