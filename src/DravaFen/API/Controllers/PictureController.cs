using System.Threading.Tasks;
using DravaFen.Features.Inspector;
using EmbedIO;
using EmbedIO.Routing;
using EmbedIO.WebApi;

namespace DravaFen.API.Controllers
{
    /// <summary>
    /// The framegrab API: takes a channel's inspection still and answers with the file saved, or
    /// null when none was.
    /// </summary>
    public class PictureController : WebApiController
    {
        private readonly InspectionFramegrabService framegrabService;

        public PictureController(InspectionFramegrabService framegrabService)
        {
            this.framegrabService = framegrabService;
        }

        [Route(HttpVerbs.Post, "/")]
        public Task<string> TakeFramegrab() => framegrabService.TakeFramegrabAsync();
    }
}
