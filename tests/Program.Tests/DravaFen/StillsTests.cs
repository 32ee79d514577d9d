/*
 * Builds one channel's stills chain. A source selection offers a camera still, a preview frame
 * grab and a camera-internal still, and watches an ethernet input. A PathService for channel "Bow"
 * and type "Stills" has its view model, and a saver writes EXIF time from a PC time source. The
 * tests check that starting the input switches the source to the frame grab, that a still is saved
 * once into the templated folder with a current EXIF time, that a restored file type survives, and
 * that operator and restored choices win over the input.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DravaFen.API.Interfaces;
using DravaFen.Features.EthernetInput;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Stills;
using DravaFen.Services;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SoldeNia.Core.Enums;
using SoldeNia.Core.Interfaces;
using SoldeNia.Core.Services;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using Xunit;

namespace Program.Tests.DravaFen;

/// <summary>
/// One channel's stills joined as the locator joins them: the camera still, the preview framegrab
/// and the camera-internal still behind the source selection, saved through the channel's path.
/// </summary>
public class StillsTests
{
    private readonly ITimeSourceService time = new PCTimeSource();
    /// <summary>
    /// The input the source selection watches; starting it switches the selected taker to the frame
    /// grab.
    /// </summary>
    private readonly EthernetInputVM ethernet = new(1, new SoldeNiaFileClass(), null, null);
    private readonly PictureSourceSelectionService source;
    private readonly PathService path;
    private readonly PicturePathVM pathVM;
    private readonly PictureSavingService saver;

    public StillsTests()
    {
        SoldeNiaPreview preview = new(1);
        preview.Start(new SoldeNiaFileClass());
        // The camera is addressed on a loopback address; the tests that take stills use the frame
        // grab, not the camera.
        RestHelper camera = new(new RayfinIPService { IPAddress = System.Net.IPAddress.Parse("127.0.0.9") });
        source = new(new IAsyncPictureTaker[] { new RayfinStillService(camera), new FrameGrabService(new PreviewVM(preview, 1), 1), new RayfinInternalStillService(camera) },
                     new InputMonitorService(new IPreviewInputVM[] { ethernet }), 1);
        path = new(new PathParsingService(1, () => "Bow", time, "Stills"));
        pathVM = new(1, path);
        saver = new(path, new ExifService(null, () => false), time);
    }

    [Fact]
    public async Task AStillIsTakenFromThePreviewAndSavedOnceWithTheTimeSourcesExifTime()
    {
        pathVM.BaseDirectory = Directory.CreateTempSubdirectory();
        pathVM.DirectoryTemplate = "${channelname}/${type}";
        pathVM.FilenameTemplate = "${HH}${mm}${ss}_${fff}";
        // PathTemplate joins the templates without parsing them, so the slash in the directory
        // template stays as typed.
        Assert.Equal(Path.Combine(pathVM.BaseDirectory.FullName, "${channelname}/${type}", "${HH}${mm}${ss}_${fff}"), path.PathTemplate);

        await ethernet.StartAsync("rtsp://127.0.0.1/bow");
        Assert.IsType<FrameGrabService>(source.SelectedPictureTaker);
        FileInfo saved = null;
        saver.PictureSaved += (_, e) => saved = e;

        // PictureTakingVM's TakePictureAsync takes from the source and saves the same way; its
        // error dialogs speak in WPF types, which do not load here.
        DateTime before = DateTime.Now.AddSeconds(-1);
        string taken = (await saver.SavePictureAsync(await source.TakePictureAsync())).FullName;

        Assert.Equal(saved.FullName, taken);
        // ${channelname}/${type} became Bow/Stills under the base folder.
        Assert.Equal(Path.Combine(pathVM.BaseDirectory.FullName, "Bow", "Stills"), saved.DirectoryName);
        Assert.EndsWith(".jpeg", taken);
        using (Image image = Image.Load(taken))
        {
            DateTime exif = DateTime.ParseExact(image.Metadata.ExifProfile.GetValue(ExifTag.DateTimeOriginal).Value, "yyyy:MM:dd HH:mm:ss", null);
            Assert.InRange(exif, before, DateTime.Now);
        }

        // Passing the path of the existing file is expected to return null and write nothing, so
        // the folder still holds one file.
        Assert.Null(await saver.SavePictureAsync(await source.TakePictureAsync(), taken));
        Assert.Single(Directory.GetFiles(saved.DirectoryName));
    }

    [Fact]
    public async Task AppliedPathSettingsKeepTheChosenFileType()
    {
        // The copy sets only the file type, and that value must survive the restore.
        await pathVM.ApplySettingsAsync(new PicturePathVM(1) { FileType = ImageFileTypes.Png });
        Assert.Equal(ImageFileTypes.Png, pathVM.FileType);
    }

    [Fact]
    public async Task TheSourceFollowsTheInputAndTheOperatorsChoiceIsRestored()
    {
        Assert.IsType<RayfinStillService>(source.SelectedPictureTaker);
        await ethernet.StartAsync("rtsp://127.0.0.1/bow");
        Assert.IsType<FrameGrabService>(source.SelectedPictureTaker);

        // With no parameter, the command brings back the camera still even though the input is
        // running.
        source.SelectCmd.Execute(null);
        Assert.IsType<RayfinStillService>(source.SelectedPictureTaker);

        // The restore selects the taker by its type name.
        await source.ApplySettingsAsync(new PictureSourceSelectionService(1) { SelectedPictureTakerName = nameof(RayfinInternalStillService) });
        Assert.IsType<RayfinInternalStillService>(source.SelectedPictureTaker);
    }
}
