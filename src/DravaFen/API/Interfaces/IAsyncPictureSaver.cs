using System.IO;
using System.Threading.Tasks;

namespace DravaFen.API.Interfaces
{
    /// <summary>
    /// Saves a still, under a path of its own choosing or under the given one; null when nothing
    /// was saved.
    /// </summary>
    public interface IAsyncPictureSaver
    {
        Task<FileInfo?> SavePictureAsync(Stream imageStream);

        Task<FileInfo?> SavePictureAsync(Stream imageStream, string path);
    }
}
