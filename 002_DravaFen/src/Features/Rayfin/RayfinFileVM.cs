namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The camera's own media naming, as shown to the user.
    /// </summary>
    public class RayfinFileVM
    {
        public RayfinFileVM(RayfinFileService rayfinFileService)
        {
            RayfinFileService = rayfinFileService;
        }

        public RayfinFileService RayfinFileService { get; }
    }
}
