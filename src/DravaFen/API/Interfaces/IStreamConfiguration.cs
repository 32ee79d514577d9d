namespace DravaFen.API.Interfaces
{
    /// <summary>
    /// A channel's stream configuration, as the cloud services get it.
    /// </summary>
    public interface IStreamConfiguration
    {
    }
}
