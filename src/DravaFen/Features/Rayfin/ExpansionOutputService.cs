namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// One output of the camera's expansion port, by its number.
    /// </summary>
    public class ExpansionOutputService
    {
        public ExpansionOutputService(RestHelper restHelper, string output)
        {
        }
    }
}
