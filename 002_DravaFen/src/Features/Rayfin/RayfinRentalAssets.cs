using System.Collections.Generic;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The rental cameras this installation is licensed to connect to, by camera name.
    /// </summary>
    public class RayfinRentalAssets
    {
        private readonly HashSet<string> licensedRayfins = new();

        public bool IsRayfinLicensed(string cameraName) => cameraName != null && licensedRayfins.Contains(cameraName);
    }
}
