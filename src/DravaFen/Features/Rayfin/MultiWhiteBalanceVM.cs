using System.Collections.Generic;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The white balance of every camera at once, beside the multi-camera control; each camera's
    /// white balance keeps nothing here, so neither does this.
    /// </summary>
    public class MultiWhiteBalanceVM
    {
        public MultiWhiteBalanceVM(IEnumerable<RayfinService> rayfinServices, MultiRayfinControlVM multiRayfinControlVM)
        {
        }
    }
}
