// Stand-in for EmbedIO.WebApi: the base of a Web API controller. A new controller answers each
// request.
namespace EmbedIO.WebApi
{
    public abstract class WebApiController
    {
    }
}
