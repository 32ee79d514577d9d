namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The camera's expansion port.
    /// </summary>
    public class ExpansionVM
    {
        public ExpansionVM(RestHelper restHelper)
        {
        }
    }
}
