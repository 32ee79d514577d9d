/*
 * Maps PUT routes onto the recorders array, each route naming a channel and a value taken from the
 * path. The channel number is shifted down by one to index the array, so channel 1 is
 * recorders[0]. Channel 0, or a number above the array length, makes the indexer throw.
 */
using System.IO;
using DravaFen.Features.Recording;
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;

namespace DravaFen.API.Controllers
{
    /// <summary>
    /// The recorders' settings API, a channel's recorder numbered from 1: its folder, file name,
    /// restart on failure, splitting and templating.
    /// </summary>
    public class RecorderSettingsController : WebApiController
    {
        /// <summary>
        /// Index 0 holds channel 1's recorder, so the array length is the number of channels
        /// served.
        /// </summary>
        private readonly SoldeNiaRecorder[] recorders;

        public RecorderSettingsController(SoldeNiaRecorder[] recorders)
        {
            this.recorders = recorders;
        }

        /// <summary>
        /// The directory text becomes a DirectoryInfo as given, and no folder is created here.
        /// </summary>
        [Route(HttpVerbs.Put, "/{channel}/directory/{directory}")]
        public void SetDirectory(int channel, string directory) => recorders[channel - 1].Directory = new DirectoryInfo(directory);

        [Route(HttpVerbs.Put, "/{channel}/filename/{filename}")]
        public void SetFilename(int channel, string filename) => recorders[channel - 1].SetFilename(filename);

        [Route(HttpVerbs.Put, "/{channel}/restartonfailure/{restart}")]
        public void SetRestartOnFailure(int channel, bool restart) => recorders[channel - 1].RestartOnFailure = restart;

        /// <summary>
        /// A single flag route chooses between the enable and disable calls. Sending true twice
        /// calls EnableSplitting twice.
        /// </summary>
        [Route(HttpVerbs.Put, "/{channel}/splitting/{enabled}")]
        public void SetSplitting(int channel, bool enabled)
        {
            if (enabled)
                recorders[channel - 1].EnableSplitting();
            else
                recorders[channel - 1].DisableSplitting();
        }

        [Route(HttpVerbs.Put, "/{channel}/templating/{enabled}")]
        public void SetTemplating(int channel, bool enabled)
        {
            if (enabled)
                recorders[channel - 1].EnableTemplating();
            else
                recorders[channel - 1].DisableTemplating();
        }
    }
}
