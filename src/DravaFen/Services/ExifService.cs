using ExifLibrary;
using SoldeNia.Core.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DravaFen.Services
{
    /// <summary>
    /// Writes stills to disk with their EXIF time and, when the camera's data may be added, the
    /// data its definitions give at that moment.
    /// </summary>
    public class ExifService
    {
        private readonly IDataDefinitionParsingService dataDefinitionParsingService;
        private readonly Func<bool> canAddExif;

        public ExifService(IDataDefinitionParsingService dataDefinitionParsingService, Func<bool> canAddExif)
        {
            this.dataDefinitionParsingService = dataDefinitionParsingService;
            this.canAddExif = canAddExif;
        }

        /// <summary>
        /// Reads the image from the start of the stream, when it can seek, so a stream already read
        /// for its format is written whole; the file's folder is created when missing.
        /// </summary>
        public async Task WriteFileWithExifAsync(string path, Stream stream, DateTime time)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }

            ImageFile image = await ImageFile.FromStreamAsync(stream);
            image.SetProperty(ExifTag.DateTime, time);
            image.SetProperty(ExifTag.DateTimeOriginal, time);
            if (canAddExif())
            {
                image.SetProperty(ExifTag.ImageDescription, string.Join("; ", dataDefinitionParsingService.Values.Select(v => $"{v.Key}={v.Value}")));
            }

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
            using FileStream file = File.Create(path);
            await image.SaveAsync(file);
        }
    }
}
