namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The camera's ROM update, through the ROM service.
    /// </summary>
    public class RayfinUpdateVM
    {
        public RayfinUpdateVM(RayfinRomService romService)
        {
        }
    }
}
