using System.Threading.Tasks;

namespace DravaFen.Features.DataSync
{
    /// <summary>
    /// A network stream input that carries data along with its picture.
    /// </summary>
    public interface IDataStreamInput
    {
        string GetAddress();

        /// <summary>Keeps the picture at the given resolution, for example "1920x1080".</summary>
        void LockResolution(string resolution);

        Task StartAsync(string address);

        Task StopAsync();
    }
}
