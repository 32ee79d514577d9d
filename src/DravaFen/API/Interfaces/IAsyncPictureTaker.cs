using System.IO;
using System.Threading.Tasks;

namespace DravaFen.API.Interfaces
{
    /// <summary>
    /// A source of stills: each call gives one image as a stream, or null when there is none.
    /// </summary>
    public interface IAsyncPictureTaker
    {
        Task<Stream?> TakePictureAsync();
    }
}
