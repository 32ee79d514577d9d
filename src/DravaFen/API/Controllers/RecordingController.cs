/*
 * Exposes one recorder through three routes. GET / returns its current RecordingStates value, and
 * POST /start and /stop return the recorder's own start and stop tasks for the server to await.
 */
using System.Threading.Tasks;
using DravaFen.Features.Recording;
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;
using SoldeNiaTools.Enums;

namespace DravaFen.API.Controllers
{
    /// <summary>
    /// One recorder's API: its state, start and stop.
    /// </summary>
    public class RecordingController : WebApiController
    {
        private readonly SoldeNiaRecorder recorder;

        public RecordingController(SoldeNiaRecorder recorder)
        {
            this.recorder = recorder;
        }

        [Route(HttpVerbs.Get, "/")]
        public RecordingStates GetState() => recorder.RecordingState;

        [Route(HttpVerbs.Post, "/start")]
        public Task Start() => recorder.StartAsync();

        [Route(HttpVerbs.Post, "/stop")]
        public Task Stop() => recorder.StopAsync();
    }
}
