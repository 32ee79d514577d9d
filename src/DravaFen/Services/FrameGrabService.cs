/*
 * Takes stills from a channel's preview and saves one setting, the image format, which is JPEG
 * unless IsJpeg is false. ApplySettingsAsync copies that flag from a clone. TakePictureAsync asks
 * the preview for a snapshot in the chosen format.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SoldeNia.Core.Enums;
using SoldeNia.Standard.Interfaces;
using DravaFen.API.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace DravaFen.Services
{
    /// <summary>
    /// Takes stills from a channel's preview, as JPEG or PNG.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class FrameGrabService : ObservableObject, IAsyncPictureTaker, ISetting, IId
    {
        private readonly PreviewVM previewVM;
        /// <summary>
        /// Starts as true, so stills are JPEG until the settings say otherwise.
        /// </summary>
        private bool isJpeg = true;

        /// <summary>
        /// Leaves previewVM unset, so the instance only carries IsJpeg for ApplySettingsAsync.
        /// </summary>
        [JsonConstructor]
        public FrameGrabService(int id)
        {
            Id = id;
        }

        public FrameGrabService(PreviewVM previewVM, int id) : this(id)
        {
            this.previewVM = previewVM;
        }

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsJpeg
        {
            get => isJpeg;
            set => Set(ref isJpeg, value);
        }

        public Task ApplySettingsAsync(object clone)
        {
            IsJpeg = ((FrameGrabService)clone).IsJpeg;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the preview's snapshot task as it is. The stream it gives may be null.
        /// </summary>
        public Task<Stream?> TakePictureAsync()
        {
            return previewVM.TakeSnapshotAsync(IsJpeg ? ImageFileTypes.Jpeg : ImageFileTypes.Png);
        }
    }
}
