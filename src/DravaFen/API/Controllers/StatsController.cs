using EmbedIO.WebApi;

namespace DravaFen.API.Controllers
{
    /// <summary>
    /// The stats API. It is handed nothing to read stats from, so it answers no route.
    /// </summary>
    public class StatsController : WebApiController
    {
    }
}
