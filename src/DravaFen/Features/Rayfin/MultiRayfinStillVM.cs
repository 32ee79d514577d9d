/*
 * Takes one still per channel from a single command. The sample path is checked first. Its
 * template is then resolved once with the current time, keeping ${type} as a placeholder, so every
 * file name shares that moment. Each capture service is paired by position with a path service,
 * whose parser finishes the name before ".jpg" is added, and all captures run together. StillTaken
 * is raised after every capture has finished.
 */
using DravaFen.Features.Stills;
using DravaFen.MediaCaptureWizard;
using DravaFen.Services;
using GalaSoft.MvvmLight.Command;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Core.Interfaces;
using SoldeNiaTools.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// Takes a still on every channel at once, all named at the same time from the grid's path and
    /// each filled by its channel's stills parser, then tells that they were taken.
    /// </summary>
    public class MultiRayfinStillVM
    {
        private readonly IDialogService dialogService;
        private readonly IDispatcher dispatcher;
        private readonly IEnumerable<MediaCaptureService> mediaCaptureServices;
        private readonly IEnumerable<PathService> picturePathServices;
        private readonly PathService samplePathService;
        private RelayCommand takeStillsCmd;

        public MultiRayfinStillVM(IDispatcher dispatcher, IDialogService dialogService, IEnumerable<PathService> picturePathServices, IEnumerable<MediaCaptureService> mediaCaptureServices,
                                  MultiRayfinControlVM multiRayfinControlVM, PathService samplePathService, GridPathSourceService gridPathSourceService)
        {
            this.dispatcher = dispatcher;
            this.dialogService = dialogService;
            this.picturePathServices = picturePathServices;
            this.mediaCaptureServices = mediaCaptureServices;
            this.samplePathService = samplePathService;
        }

        public event EventHandler StillTaken;

        public RelayCommand TakeStillsCmd => takeStillsCmd ??= new RelayCommand(async () =>
        {
            // An invalid sample path stops the command before any channel takes a still.
            if (!samplePathService.IsPathValid(out string reason))
            {
                dialogService.Show(reason, "SoldeNia", MessageBoxButton.OK);
                return;
            }

            string template = PathParsingService.Parse(samplePathService.PathTemplate, DateTime.Now, "${type}");
            // Zip pairs by position and stops at the shorter list. Pairs with a null capture
            // service are skipped, so three capture services with the second one null give two
            // stills.
            await Task.WhenAll(mediaCaptureServices.Zip(picturePathServices)
                .Where(c => c.First != null)
                .Select(c => c.First.PictureTakingVM.TakePictureAsync(c.Second.PathParsingService.Parse(template) + ".jpg")));
            // Raised through the dispatcher so handlers run on its thread. If any capture throws,
            // WhenAll throws and this line is not reached.
            dispatcher.Invoke(() => StillTaken?.Invoke(this, EventArgs.Empty));
        });
    }
}
