/*
 * Holds the settings that decide where stills are saved: a base folder, a directory template, a
 * filename template and an image file type. When built with a PathService, every change to the
 * folder or either template raises both template events and pushes the combined template from
 * GetFullPathTemplate into that service. The id-only constructor, used for JSON deserialization,
 * wires none of this, so such instances only carry values that ApplySettingsAsync can copy onto a
 * live instance.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core.Enums;
using SoldeNia.Standard.Interfaces;
using DravaFen.Services;
using SoldeNiaTools.Attributes;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace DravaFen.Features.Stills
{

    [Obfuscation(Exclude = true)]
    public class PicturePathVM : ObservableObject, ISetting, IId
    {
        private const ImageFileTypes DefaultFileType = ImageFileTypes.Jpeg;
        private readonly PathService picturePathService;
        private DirectoryInfo? baseDirectory;
        /// <summary>
        /// The default templates use ${...} placeholders, which this class stores and combines but
        /// never expands.
        /// </summary>
        private string directoryTemplate = @"${channelname}\${yyyy}\${MM}\${dd}";
        private string filenameTemplate = @"${HH}${mm}${ss}_${fff}";
        private ImageFileTypes fileType = DefaultFileType;
        private RelayCommand? selectDirectoryCmd;

        [JsonConstructor]
        public PicturePathVM(int id)
        {
            Id = id;
        }

        public PicturePathVM(int id, PathService picturePathService) : this(id)
        {
            this.picturePathService = picturePathService;
            PropertyChanged += PicturePathVM_PropertyChanged;
        }

        private void PicturePathVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (picturePathService is not null)
            {
                // FileType is not in this list, so changing it pushes nothing. Both template
                // events fire even when only one of the three values changed.
                if (e.PropertyName == nameof(BaseDirectory) || e.PropertyName == nameof(DirectoryTemplate) || e.PropertyName == nameof(FilenameTemplate))
                {
                    DirectoryTemplateChanged?.Invoke(this, DirectoryTemplate);
                    FilenameTemplateChanged?.Invoke(this, FilenameTemplate);
                    picturePathService.PathTemplate = GetFullPathTemplate();
                }
            }
        }

        public event EventHandler<string?>? DirectoryTemplateChanged;

        public event EventHandler<string?>? FilenameTemplateChanged;

        public DirectoryInfo? BaseDirectory
        {
            get => baseDirectory;
            set => Set(ref baseDirectory, value);
        }

        public string? DirectoryTemplate
        {
            get => directoryTemplate;
            set => Set(ref directoryTemplate, value);
        }

        public string? FilenameTemplate
        {
            get => filenameTemplate;
            set => Set(ref filenameTemplate, value);
        }

        public ImageFileTypes FileType
        {
            get => fileType;
            set => Set(ref fileType, value);
        }

        [PrimaryKey]
        public int Id { get; set; }

        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd => selectDirectoryCmd ??= new RelayCommand(() =>
                                                                    {
                                                                        using System.Windows.Forms.FolderBrowserDialog dialog = new();
                                                                        // Cancelling the dialog leaves BaseDirectory
                                                                        // unchanged, and the using disposes the WinForms
                                                                        // dialog either way.
                                                                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                                                        {
                                                                            BaseDirectory = new DirectoryInfo(dialog.SelectedPath);
                                                                        }
                                                                    });

        /// <summary>
        /// Copies the folder, templates and file type from a settings clone. Throws if the clone is
        /// not a PicturePathVM.
        /// </summary>
        public Task ApplySettingsAsync(object clone)
        {
            // Each assignment below goes through Set, so every changed folder or template value
            // triggers its own push to the path service, up to three per call.
            PicturePathVM settings = (PicturePathVM)clone;

            BaseDirectory = settings.BaseDirectory;
            DirectoryTemplate = settings.DirectoryTemplate;
            FilenameTemplate = settings.FilenameTemplate;
            FileType = settings.FileType;

            return Task.CompletedTask;
        }

        public string GetFullPathTemplate()
        {
            // Null parts become empty strings, which Path.Combine skips. Slashes are trimmed from
            // both ends because a rooted later part would make Path.Combine drop the base folder.
            // Example: base C:\Pics, directory template \${channelname}\${yyyy}\ and filename
            // ${HH}${mm} give C:\Pics\${channelname}\${yyyy}\${HH}${mm}.
            return Path.Combine(BaseDirectory?.FullName ?? string.Empty, (DirectoryTemplate ?? string.Empty).Trim('/', '\\'), (FilenameTemplate ?? string.Empty).Trim('/', '\\'));
        }

        /// <summary>
        /// True only when a filename template is set and a base folder has been chosen; an empty
        /// directory template still passes.
        /// </summary>
        private bool EnsureDirectorySelected()
        {
            if (string.IsNullOrEmpty(FilenameTemplate))
            {
                return false;
            }

            if (BaseDirectory is null)
            {
                return false;
            }

            return true;
        }
    }
}
