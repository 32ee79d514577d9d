/*
 * Runs still captures for the UI. Each capture first checks its target path and shows the reason
 * in a dialog when the path is invalid, then keeps IsTakingPicture true while it pulls a stream
 * from the picture taker. Ordinary captures hand the stream to the picture saver and raise
 * FramegrabTaken with the saved file's path. The Rayfin internal capture instead reads the stream
 * as a text reply and raises InternalRayfinPictureSaved unless the reply is one of two refusals.
 * Failures are logged and answered with the same generic dialog.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace DravaFen.Features.Stills;

[Obfuscation(Exclude = true)]
public class PictureTakingVM : ObservableObject
{
    private readonly IDialogService dialogService;
    private readonly PathService picturePathService;
    private readonly RayfinPathService rayfinPicturePathService;
    private readonly IAsyncPictureSaver pictureSaver;
    private readonly IAsyncPictureTaker pictureTaker;
    private bool isTakingPicture;
    private RelayCommand? takePictureCmd;
    private RelayCommand? takeInternalPictureCmd;

    public PictureTakingVM(IAsyncPictureTaker pictureTaker, IAsyncPictureSaver pictureSaver, PathService picturePathService, RayfinPathService rayfinPicturePathService, IDialogService dialogService)
    {
        this.pictureTaker = pictureTaker;
        this.pictureSaver = pictureSaver;
        this.picturePathService = picturePathService;
        this.rayfinPicturePathService = rayfinPicturePathService;
        this.dialogService = dialogService;
    }

    public event EventHandler<string>? FramegrabTaken;

    #region Properties

    public bool IsTakingPicture
    {
        get => isTakingPicture;
        set => Set(ref isTakingPicture, value);
    }

    #endregion Properties

    #region Commands

    /// <summary>
    /// Created once on first access. The command does not await the lambda, so each called method
    /// handles its own errors.
    /// </summary>
    public RelayCommand TakePictureCmd => takePictureCmd ??= new RelayCommand(async () => await TakePictureAsync());

    public RelayCommand TakeInternalPictureCmd => takeInternalPictureCmd ??= new RelayCommand(async () => await RayfinInternalTakePictureAsync());

    #endregion Commands

    public event EventHandler InternalRayfinPictureSaved;

    public async Task RayfinInternalTakePictureAsync()
    {
        // Checks the Rayfin path for stills; nothing is captured when it is invalid.
        if (!rayfinPicturePathService.IsPathValid("Still", out string reason))
        {
            dialogService.Show(reason, "SoldeNia", MessageBoxButton.OK);
            return;
        }

        IsTakingPicture = true;

        try
        {
            Stream? imageStream = await pictureTaker.TakePictureAsync();

            using (StreamReader reader = new StreamReader(imageStream!, Encoding.UTF8))
            {
                // The Rayfin taker's stream carries a UTF-8 text reply. Any text other than the
                // two refusals counts as success and leads to InternalRayfinPictureSaved.
                string response = await reader.ReadToEndAsync();
                if (response == "You cannot take a still while recording 4K" || response == "Storage is full. Cannot take any more stills")
                {
                    dialogService.Show(response, "SoldeNia", MessageBoxButton.OK);
                    IsTakingPicture = false;
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            await Console.Out.WriteLineAsync(ex.Message);
            System.Diagnostics.EventLog.WriteEntry("PictureTakingVM:TakePictureAsync", ex.Message + "\n" + ex.InnerException?.Message);
            dialogService.Show("There was an error taking a picture, please try again. If it continues to fail, please reboot the camera.", "SoldeNia", MessageBoxButton.OK);
            // A failed capture is not reported as saved either.
            IsTakingPicture = false;
            return;
        }

        InternalRayfinPictureSaved?.Invoke(this, EventArgs.Empty);

        IsTakingPicture = false;
    }

    public async Task TakePictureAsync()
    {
        // Uses the templated picture path; the saver produces the actual file name later.
        if (!picturePathService.IsPathValid(out string reason))
        {
            dialogService.Show(reason, "SoldeNia", MessageBoxButton.OK);
            return;
        }

        IsTakingPicture = true;
        
        try
        {
            // Errors from the taker, the saver and FramegrabTaken handlers all land in the catch
            // below, and IsTakingPicture is reset after it in every case.
            Stream? imageStream = await pictureTaker.TakePictureAsync();

            FileInfo? pic = await pictureSaver.SavePictureAsync(imageStream);

            FramegrabTaken?.Invoke(this, pic!.FullName);
        }
        catch (Exception ex)
        {
            await Console.Out.WriteLineAsync(ex.Message);
            System.Diagnostics.EventLog.WriteEntry("PictureTakingVM:TakePictureAsync", ex.Message + "\n" + ex.InnerException?.Message);
            dialogService.Show("There was an error taking a picture, please try again. If it continues to fail, please reboot the camera.", "SoldeNia", MessageBoxButton.OK);
        }

        IsTakingPicture = false;
    }

    public async Task TakePictureAsync(string path)
    {
        // An explicit path is checked with the static validator, and an invalid one is dropped
        // silently without a dialog.
        if (!PathService.IsPathValid(path, out _))
        {
            return;
        }

        IsTakingPicture = true;

        try
        {
            using Stream? imageStream = await pictureTaker.TakePictureAsync();
            // With PictureSavingService, an existing file or a failed write gives null here.
            FileInfo? pic = await pictureSaver.SavePictureAsync(imageStream, path);

            // As above, a null result throws here and so ends in the generic error dialog.
            FramegrabTaken?.Invoke(this, pic!.FullName);
        }
        catch (Exception ex)
        {
            // Unlike the other capture methods, this one writes no console message.
            System.Diagnostics.EventLog.WriteEntry("PictureTakingVM:TakePictureAsync", ex.Message + "\n" + ex.InnerException?.Message);
            dialogService.Show("There was an error taking a picture, please try again. If it continues to fail, please reboot the camera.", "SoldeNia", MessageBoxButton.OK);
        }

        IsTakingPicture = false;
    }
}
