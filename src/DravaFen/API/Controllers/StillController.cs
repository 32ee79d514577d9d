using System.Threading.Tasks;
using DravaFen.Features.Stills;
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;

namespace DravaFen.API.Controllers
{
    /// <summary>
    /// The stills API: takes a still on a channel, numbered from 1, through its still taking.
    /// </summary>
    public class StillController : WebApiController
    {
        private readonly PictureTakingVM[] pictureTakingVMs;

        public StillController(PictureTakingVM[] pictureTakingVMs)
        {
            this.pictureTakingVMs = pictureTakingVMs;
        }

        [Route(HttpVerbs.Post, "/{channel}")]
        public Task TakePicture(int channel) => pictureTakingVMs[channel - 1].TakePictureAsync();
    }
}
