namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The camera's motion sensor (IMU).
    /// </summary>
    public class IMUVM
    {
        public IMUVM(RestHelper restHelper)
        {
        }
    }
}
