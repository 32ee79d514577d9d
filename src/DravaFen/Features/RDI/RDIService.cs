/*
 * Drives timed stills with a System.Timers.Timer. Start sets the interval and starts the timer,
 * each tick asks the picture taker for a still and hands it to the saver, and Stop halts the
 * timer. IsRDIing follows these calls and reports each change.
 */
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Stills;
using System;
using System.IO;
using System.Timers;

namespace DravaFen.Features.RDI
{
    /// <summary>
    /// Timed stills (RDI): while running, takes a still at every interval and saves it. A camera
    /// that keeps its stills itself (the camera-internal source) is only told to take them.
    /// </summary>
    public class RDIService
    {
        private readonly IAsyncPictureTaker pictureTaker;
        private readonly IAsyncPictureSaver pictureSaver;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so a still that takes longer
        /// than the interval can overlap the next tick.
        /// </summary>
        private readonly Timer timer = new();
        private bool isRDIing;

        public RDIService(IAsyncPictureTaker pictureTaker, IAsyncPictureSaver pictureSaver, PathService picturePathService, RestHelper restHelper)
        {
            this.pictureTaker = pictureTaker;
            this.pictureSaver = pictureSaver;
            timer.Elapsed += Timer_Elapsed;
        }

        public event EventHandler<bool>? IsRDIingChanged;

        public bool IsRDIing
        {
            get => isRDIing;
            private set
            {
                // Setting the same value again raises no event, so calling Start on a running
                // service does not notify a second time.
                if (isRDIing == value)
                {
                    return;
                }

                isRDIing = value;
                IsRDIingChanged?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Checked again on every tick, so a change of the selected source while running takes
        /// effect at the next still.
        /// </summary>
        public bool IsInternalRDI => pictureTaker is PictureSourceSelectionService { SelectedPictureTaker: RayfinInternalStillService };

        public void Start(TimeSpan interval)
        {
            // Interval is in milliseconds, so a span of 5 s gives 5000.
            timer.Interval = interval.TotalMilliseconds;
            timer.Start();
            IsRDIing = true;
        }

        public void Stop()
        {
            timer.Stop();
            IsRDIing = false;
        }

        private async void Timer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            try
            {
                Stream? picture = await pictureTaker.TakePictureAsync();
                // A null picture is not saved.
                if (picture is not null && !IsInternalRDI)
                {
                    await pictureSaver.SavePictureAsync(picture);
                }
            }
            catch (Exception ex)
            {
                // An error on one tick is written to the console and the timer keeps running, so
                // the next tick tries again.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
