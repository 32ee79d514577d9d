/*
 * Asks the channel's camera, through RestHelper, to take a still and hands back the image body.
 */
using DravaFen.API.Interfaces;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Takes a still with the camera and gives its image.
    /// </summary>
    public class RayfinStillService : IAsyncPictureTaker
    {
        private readonly RestHelper restHelper;

        public RayfinStillService(RestHelper restHelper)
        {
            this.restHelper = restHelper;
        }

        public async Task<Stream?> TakePictureAsync()
        {
            HttpResponseMessage response = await restHelper.RestPostAsync("/still", null, 10000);
            // Null covers both no answer and a refusing status; any success body is passed on as
            // the image stream.
            return response?.IsSuccessStatusCode == true ? await response.Content.ReadAsStreamAsync() : null;
        }
    }
}
