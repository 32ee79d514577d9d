using System.Net.Http;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The folder and file name templates the camera names its own stills and recordings with,
    /// kept here and sent to the camera.
    /// </summary>
    public class RayfinFileService
    {
        private readonly RestHelper restHelper;

        public RayfinFileService(RestHelper restHelper)
        {
            this.restHelper = restHelper;
        }

        public string? RecordingDirectoryTemplate { get; private set; }

        public string? RecordingFilenameTemplate { get; private set; }

        public string? StillDirectoryTemplate { get; private set; }

        public string? StillFilenameTemplate { get; private set; }

        public Task SetRecordingDirectoryTemplate(string template) => Send("/files/recording/directory", RecordingDirectoryTemplate = template);

        public Task SetRecordingFilenameTemplate(string template) => Send("/files/recording/filename", RecordingFilenameTemplate = template);

        public Task SetStillDirectoryTemplate(string template) => Send("/files/still/directory", StillDirectoryTemplate = template);

        public Task SetStillFilenameTemplate(string template) => Send("/files/still/filename", StillFilenameTemplate = template);

        private Task<HttpResponseMessage> Send(string route, string template) => restHelper.RestPostAsync(route, new StringContent(template), 5000);
    }
}
