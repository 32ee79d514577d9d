/*
 * Coordinates a set of frame grab channels: it copies PathTemplate into the picture path services,
 * starts and stops the RDI view models whose Id matches a frame grab service, and takes one
 * picture per frame grab service on demand. PathTemplate must be set before StartRDI or
 * TakeFramegrab, since both read it with the null-forgiving operator. Each saved picture is
 * reported through FramegrabTaken with its full path and through OnFileEvent as a comma-separated
 * "Channel,Id,File Saved,path" line.
 */
using SoldeNia.Core.Interfaces;
using DravaFen.Features.RDI;
using DravaFen.Features.Stills;
using DravaFen.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DravaFen.Features.Grid {
    public class CompositeFramegrabber {
        // Constructor working fields
        private readonly IEnumerable<(FrameGrabService service, IPathParsingService pathParsingService)> frameGrabServices;
        private readonly IList<PathService> picturePathServices;
        private readonly PictureSavingService pictureSavingService;
        private readonly IEnumerable<RDIVM> rdiVMs;
        private readonly ITimeSourceService timeSource;

        public CompositeFramegrabber(IEnumerable<(FrameGrabService service, IPathParsingService pathParsingService)> frameGrabServices, ITimeSourceService timeSource, PictureSavingService pictureSavingService, IEnumerable<RDIVM> rdiVMs, IList<PathService> picturePathServices) {
            this.frameGrabServices = frameGrabServices;
            this.timeSource = timeSource;
            this.pictureSavingService = pictureSavingService;
            this.rdiVMs = rdiVMs;
            this.picturePathServices = picturePathServices;
        }

        public event EventHandler<string>? FramegrabTaken;
        public event EventHandler<string>? OnFileEvent;

        public string? PathTemplate { get; set; }

        public async Task StartRDI() {
            // Every picture path service gets the same template, and Parallel.ForEach blocks until
            // all assignments are done, so the template is in place before any RDI is started.
            Parallel.ForEach(this.picturePathServices, p => {
                p.PathTemplate = PathTemplate!;
            });

            // FIRST Setup the RDI so when started it knows its timing
            Parallel.ForEach(this.GetRDIVMs(), r => {
                r.RDIRate = 1;
            });

            // Provide some time for the SoldeNia RDI code to stage itself
            await Task.Delay(200);

            // Then, in parallel, begin all the RDIs
            await Task.WhenAll(
                this.GetRDIVMs().Select(vm => Task.Run(async () => {
                    try {
                        vm.StartRDI();
                    }
                    catch (Exception) {

                    }
                }))
            );
        }

        public async Task StopRDIAsync() {
            // Stop it in parallel
            await Task.WhenAll(
                this.GetRDIVMs().Select(vm => Task.Run(async () => {
                    try {
                        vm.StopRDICmd.Execute(null!);
                    }
                    catch (Exception) {

                    }
                }))
            );
        }

        public void TakeFramegrab() {
            // The time is resolved once, before the loop, so every channel's file name carries the
            // same timestamp; each channel's parser then fills in the rest.
            string parsedTimeFilename = PathParsingService.Parse(PathTemplate!, timeSource.Now(), "${type}");

            foreach (var frameGrabService in this.frameGrabServices) {
                // Each capture is started without being awaited, so TakeFramegrab returns before
                // any picture is taken, and results arrive only through the two events.
                Task.Run(async () => {
                    string parsedPicturePath = frameGrabService.pathParsingService.Parse(parsedTimeFilename) + ".jpg";

                    try {
                        if (await frameGrabService.service.TakePictureAsync() is Stream picture) {
                            FileInfo? fi = await pictureSavingService.SavePictureAsync(picture, parsedPicturePath);
                            // If the picture could not be saved, try again under a timestamped name
                            if (fi == null) {
                                // The retry inserts an underscore and the current local time,
                                // formatted as yyyyMMddhhmmssfff, in front of the .jpg extension.
                                fi = await pictureSavingService.SavePictureAsync(picture, parsedPicturePath.Replace(".jpg", DateTime.Now.ToString("_yyyyMMddhhmmssfff") + ".jpg"));
                            }
                            if (fi != null) {
                                FramegrabTaken?.Invoke(this, fi.FullName);
                                this.OnFileEvent?.Invoke(this, $"Channel,{frameGrabService.service.Id},File Saved,{fi.FullName}");

                            }
                        }
                    } catch {
                        // fail silently
                    }
                });
            }
        }

        /// <summary>
        /// Determines the indicies of the various framegrabbers on the client
        /// </summary>
        /// <returns></returns>
        private IEnumerable<int> GetFramegrabIDs() => frameGrabServices.Select(r => r.service.Id);

        /// <summary>
        /// Gets RDIVMs related to framegrabbers
        /// </summary>
        /// <returns></returns>
        private IEnumerable<RDIVM> GetRDIVMs() => this.rdiVMs.Where(r => GetFramegrabIDs().Contains(r.Id));
    }
}
