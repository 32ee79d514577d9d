namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// A channel's camera: its video input and its own media naming.
    /// </summary>
    public class RayfinService
    {
        public RayfinService(RayfinRTSPInputVM rayfinInput, RayfinFileVM rayfinfileVM)
        {
            RayfinInput = rayfinInput;
            RayfinfileVM = rayfinfileVM;
        }

        public RayfinRTSPInputVM RayfinInput { get; }

        public RayfinFileVM RayfinfileVM { get; }
    }
}
