using DravaFen.API.Interfaces;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Has the camera take a still and keep it in its own storage; gives the camera's reply text.
    /// </summary>
    public class RayfinInternalStillService : IAsyncPictureTaker
    {
        private readonly RestHelper restHelper;

        public RayfinInternalStillService(RestHelper restHelper)
        {
            this.restHelper = restHelper;
        }

        public async Task<Stream?> TakePictureAsync()
        {
            HttpResponseMessage response = await restHelper.RestPostAsync("/still/internal", null, 10000);
            return response is null ? null : await response.Content.ReadAsStreamAsync();
        }
    }
}
