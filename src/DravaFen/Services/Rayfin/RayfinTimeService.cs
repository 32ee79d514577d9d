using DravaFen.Features.Rayfin;

namespace DravaFen.Services.Rayfin
{
    /// <summary>
    /// The camera's clock, over its REST API.
    /// </summary>
    public class RayfinTimeService
    {
        public RayfinTimeService(RestHelper restHelper)
        {
        }
    }
}
