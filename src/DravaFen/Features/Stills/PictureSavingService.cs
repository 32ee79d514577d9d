/*
 * Saves captured image streams to disk, naming files through a PathService and stamping them via
 * ExifService with the time source's current time. Each write runs on a worker task that gets
 * Timeout milliseconds (5000, five seconds). A write that takes longer ends in a TimeoutException,
 * but the worker task itself is not cancelled.
 */
using ExifLibrary;
using SoldeNia.Core.Interfaces;
using DravaFen.API.Interfaces;
using DravaFen.Services;
using System;
using System.IO;
using System.Threading.Tasks;

namespace DravaFen.Features.Stills;

public class PictureSavingService : IAsyncPictureSaver
{
    private const int Timeout = 5000;
    private readonly PathService pathService;
    private readonly ITimeSourceService timeSourceService;

    public PictureSavingService(PathService pathService, ExifService exifService, ITimeSourceService timeSourceService)
    {
        this.pathService = pathService;
        ExifService = exifService;
        this.timeSourceService = timeSourceService;
    }

    public event EventHandler<FileInfo?>? PictureSaved;

    public ExifService ExifService { get; }

    public static async Task WriteFileAsync(Stream stream, string path)
    {
        Task task = Task.Run(async () =>
        {
            using MemoryStream memoryStream = new();
            // The whole source stream is buffered in memory first, so the target file is only
            // created after the copy has finished.
            await stream.CopyToAsync(memoryStream);

            byte[] byteArray = memoryStream.ToArray();

            using FileStream fileStream = File.Create(path);
            await fileStream.WriteAsync(byteArray);
        });

        if (await Task.WhenAny(task, Task.Delay(Timeout)) != task)
        {
            throw new TimeoutException("Failed to write the file to storage:\n" + path);
        }
    }

    /// <summary>
    /// Reads the stream once to find the image format, whose lower-case name is used as the file
    /// extension. The stream is closed after saving, also when the detection or the save throws.
    /// </summary>
    public async Task<FileInfo?> SavePictureAsync(Stream imageStream)
    {
        try
        {
            ImageFile imageFile = await ImageFile.FromStreamAsync(imageStream);

            // The detected format name, lower-cased, becomes the extension argument; a format
            // named JPEG, for example, gives jpeg.
            string path = pathService.GetParsedPath(imageFile.Format.ToString().ToLower());

            FileInfo? file = await SavePictureAsync(imageStream, path);

            return file;
        }
        finally
        {
            imageStream.Close();
        }
    }

    public async Task<FileInfo?> SavePictureAsync(Stream imageStream, string path)
    {
        // Never overwrites: an empty path or one that already exists yields null without writing
        // anything.
        if (string.IsNullOrEmpty(path) || File.Exists(path))
        {
            return null;
        }

        Task task = Task.Run(async () =>
        {
            await ExifService.WriteFileWithExifAsync(path, imageStream, timeSourceService.Now());
        });

        if (await Task.WhenAny(task, Task.Delay(Timeout)) == task)
        {
            // A write that failed within the time limit is reported as null rather than as an
            // exception.
            if (task.Exception is not null)
            {
                return null;
            }

            // PictureSaved fires only after the file is confirmed to exist.
            if (File.Exists(path))
            {
                FileInfo file = new(path);

                PictureSaved?.Invoke(this, file);

                return file;
            }
        }
        else
        {
            throw new TimeoutException("Failed to write the file to storage:\n" + path);
        }

        return null;
    }
}
