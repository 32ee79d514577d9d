namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The camera's system information.
    /// </summary>
    public class SystemInfoVM
    {
        public SystemInfoVM(RestHelper restHelper)
        {
        }
    }
}
