// Stand-in for ExifLibrary, which reads and writes the EXIF of image files: the called members,
// handing on to SixLabors.ImageSharp for format detection, EXIF and encoding.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;

namespace ExifLibrary
{
    public enum ImageFileFormat
    {
        Unknown,
        JPEG,
        PNG,
    }

    public enum ExifTag
    {
        DateTime,
        DateTimeOriginal,
        ImageDescription,
    }

    /// <summary>An image read from a stream, with the EXIF properties set on it.</summary>
    public class ImageFile
    {
        private readonly byte[] data;
        private readonly ExifProfile profile = new();

        private ImageFile(byte[] data, ImageFileFormat format)
        {
            this.data = data;
            Format = format;
        }

        public ImageFileFormat Format { get; }

        /// <summary>
        /// Reads the image from the stream's position to its end; a stream that can seek is left
        /// where it was.
        /// </summary>
        public static async Task<ImageFile> FromStreamAsync(Stream stream)
        {
            long? start = stream.CanSeek ? stream.Position : null;
            using MemoryStream buffer = new();
            await stream.CopyToAsync(buffer);
            if (start is long position)
            {
                stream.Position = position;
            }

            byte[] data = buffer.ToArray();
            IImageFormat format = Image.DetectFormat(data);
            return new ImageFile(data, format switch
            {
                JpegFormat => ImageFileFormat.JPEG,
                PngFormat => ImageFileFormat.PNG,
                _ => ImageFileFormat.Unknown,
            });
        }

        public void SetProperty(ExifTag tag, DateTime value) => SetProperty(tag, value.ToString("yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture));

        public void SetProperty(ExifTag tag, string value)
        {
            switch (tag)
            {
                case ExifTag.DateTime:
                    profile.SetValue(SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.DateTime, value);
                    break;
                case ExifTag.DateTimeOriginal:
                    profile.SetValue(SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.DateTimeOriginal, value);
                    break;
                case ExifTag.ImageDescription:
                    profile.SetValue(SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag.ImageDescription, value);
                    break;
            }
        }

        /// <summary>Writes the image in its own format with the properties set on it.</summary>
        public async Task SaveAsync(Stream stream)
        {
            if (Format == ImageFileFormat.Unknown)
            {
                throw new NotSupportedException("The image format is not known.");
            }

            using Image image = Image.Load(data);
            image.Metadata.ExifProfile ??= new ExifProfile();
            foreach (IExifValue value in profile.Values)
            {
                image.Metadata.ExifProfile.SetValue((ExifTag<string>)value.Tag, (string)value.GetValue());
            }

            IImageEncoder encoder = Format == ImageFileFormat.JPEG ? new JpegEncoder { Quality = 95 } : new PngEncoder();
            await image.SaveAsync(stream, encoder);
        }
    }
}
