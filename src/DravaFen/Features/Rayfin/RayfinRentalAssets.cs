using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeNia.Core.Services;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The rental cameras this installation is licensed to connect to, by camera name.
    /// </summary>
    public class RayfinRentalAssets
    {
        private readonly HashSet<string> licensedRayfins = new();

        /// <summary>
        /// The licences come from the cloud's stream functions; none is granted here.
        /// </summary>
        public RayfinRentalAssets(StreamFunctionsService streamFunctionsService)
        {
        }

        /// <summary>Reads the licensed cameras from the cloud, which grants none here.</summary>
        public Task UpdateLicensedRayfins() => Task.CompletedTask;

        public bool IsRayfinLicensed(string cameraName) => cameraName != null && licensedRayfins.Contains(cameraName);
    }
}
