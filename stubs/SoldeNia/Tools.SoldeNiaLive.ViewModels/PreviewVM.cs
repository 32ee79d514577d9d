// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.ViewModels: a channel's preview, which
// the media engine would render; here it keeps its started state, and a snapshot of it is a black
// frame, the engine showing no picture.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SoldeNia.Core.Enums;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;

namespace SoldeNiaTools.SoldeNiaLive.ViewModels
{
    public class PreviewVM : ObservableObject
    {
        private bool isStarted = true;
        private bool isSoftwareFallbackEnabled;

        public PreviewVM()
        {
        }

        /// <summary>A channel's preview, started while its engine preview is.</summary>
        public PreviewVM(SoldeNiaPreview preview, int id)
        {
            Preview = preview;
            Id = id;
            isStarted = preview.IsStarted == true;
            preview.IsStartedChanged += (_, e) => IsStarted = e == true;
        }

        /// <summary>
        /// A channel's preview of its inputs: each time one of them starts or stops, it shows the
        /// first input that is started, or stops when none is.
        /// </summary>
        public PreviewVM(SoldeNiaPreview preview, IPreviewInput[] inputs, InputMonitorService inputMonitor, int id) : this(preview, id)
        {
            inputMonitor.IsStartedChanged += (_, _) =>
            {
                IPreviewInput shown = inputs.FirstOrDefault(i => i?.IsStarted == true);
                if (shown != null)
                {
                    preview.Start(shown);
                }
                else if (preview.IsStarted == true)
                {
                    preview.Stop();
                }
            };
        }

        public event EventHandler<bool> IsStartedChanged;

        public int Id { get; }

        public SoldeNiaPreview Preview { get; }

        public bool IsStarted
        {
            get => isStarted;
            private set
            {
                if (Set(ref isStarted, value))
                {
                    IsStartedChanged?.Invoke(this, value);
                }
            }
        }

        /// <summary>Whether the preview may render in software when the graphics card cannot.</summary>
        public bool IsSoftwareFallbackEnabled
        {
            get => isSoftwareFallbackEnabled;
            set => Set(ref isSoftwareFallbackEnabled, value);
        }

        public Task StopAsync()
        {
            Preview?.Stop();
            IsStarted = false;
            return Task.CompletedTask;
        }

        /// <summary>The current frame, full HD, in the given file type; none while stopped.</summary>
        public async Task<Stream> TakeSnapshotAsync(ImageFileTypes type)
        {
            if (!IsStarted)
            {
                return null;
            }

            using Image<Rgb24> frame = new(1920, 1080);
            MemoryStream stream = new();
            if (type == ImageFileTypes.Png)
            {
                await frame.SaveAsPngAsync(stream);
            }
            else
            {
                await frame.SaveAsJpegAsync(stream);
            }

            stream.Position = 0;
            return stream;
        }
    }
}
