/*
 * Routes four POSTs to the inspector service. The /recording routes go to its RecordingService and
 * the /clip routes to its ClipRecordingService, each returning that service's start or stop task.
 * Both members are read on every request rather than kept, so the routes follow whatever the
 * service holds at that moment.
 */
using System.Threading.Tasks;
using DravaFen.Features.Inspector;
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;

namespace DravaFen.API.Controllers
{
    /// <summary>
    /// The inspector API: starts and stops the inspection's recording of all channels and its clip.
    /// </summary>
    public class RestInspectorController : WebApiController
    {
        private readonly InspectorService inspectorService;

        public RestInspectorController(InspectorService inspectorService)
        {
            this.inspectorService = inspectorService;
        }

        [Route(HttpVerbs.Post, "/recording/start")]
        public Task StartRecording() => inspectorService.RecordingService.StartRecordingAsync();

        [Route(HttpVerbs.Post, "/recording/stop")]
        public Task StopRecording() => inspectorService.RecordingService.StopRecordingAsync();

        [Route(HttpVerbs.Post, "/clip/start")]
        public Task StartClip() => inspectorService.ClipRecordingService.StartRecordingAsync();

        [Route(HttpVerbs.Post, "/clip/stop")]
        public Task StopClip() => inspectorService.ClipRecordingService.StopRecordingAsync();
    }
}
