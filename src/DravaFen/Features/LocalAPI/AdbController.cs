using EmbedIO.WebApi;

namespace DravaFen.Features.LocalAPI
{
    /// <summary>
    /// The local API's ADB controller. It is handed nothing to work on, so it answers no route.
    /// </summary>
    public class AdbController : WebApiController
    {
    }
}
