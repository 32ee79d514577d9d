/*
 * Acts as the picture taker the rest of the app calls and forwards each capture to one selected
 * taker from the injected list. The selection changes on its own when the monitored input changes,
 * and SelectCmd toggles it between a Rayfin still taker and the first other taker. A flag records
 * whether the user chose frame grabbing while a Rayfin input was active, so that choice survives
 * later input changes. Only the selected taker's type name is persisted and matched back on load.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using DravaFen.API.Interfaces;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DravaFen.Features.Stills;

[Obfuscation(Exclude = true)]
public class PictureSourceSelectionService : ObservableObject, IAsyncPictureTaker, ISetting, IId
{
    private readonly InputMonitorService inputMonitorService;
    private RelayCommand? selectCmd;
    private IAsyncPictureTaker? selectedPictureTaker;
    private bool wasRayfinOnFramegrab = false;

    [JsonConstructor]
    public PictureSourceSelectionService(int id)
    {
        Id = id;
    }

    public PictureSourceSelectionService(IEnumerable<IAsyncPictureTaker> pictureTakers, InputMonitorService inputMonitorService, int id) : this(id)
    {
        PictureTakers = pictureTakers;
        this.inputMonitorService = inputMonitorService;

        // Throws if the list is empty. The first taker stays selected until an input change or a
        // saved setting replaces it.
        SelectedPictureTaker = PictureTakers.First();

        inputMonitorService.SelectedInputTypeChanged += InputMonitorService_SelectedInputChanged;
    }

    public event EventHandler<IAsyncPictureTaker?>? SelectedPictureTakerChanged;

    [PrimaryKey]
    public int Id { get; set; }

    [JsonIgnore]
    public IEnumerable<IAsyncPictureTaker> PictureTakers { get; }

    [JsonIgnore]
    public RelayCommand SelectCmd => selectCmd ??= new RelayCommand(() =>
                                                                    {
                                                                        // Each branch needs a matching taker in the list,
                                                                        // otherwise First throws.
                                                                        SelectedPictureTaker = SelectedPictureTaker is RayfinStillService ? PictureTakers.First(p => p is not RayfinStillService) : PictureTakers.First(p => p is RayfinStillService);
                                                                        if (inputMonitorService.SelectedInput is RayfinRTSPInputVM)
                                                                        {
                                                                            // Example: with a Rayfin input showing, toggling
                                                                            // from RayfinStillService onto a FrameGrabService
                                                                            // sets the flag, so the next Rayfin input keeps
                                                                            // frame grabbing.
                                                                            wasRayfinOnFramegrab = SelectedPictureTaker is FrameGrabService;
                                                                        }
                                                                    });

    [JsonIgnore]
    public IAsyncPictureTaker? SelectedPictureTaker
    {
        get => selectedPictureTaker;
        set
        {
            if (!Set(ref selectedPictureTaker, value))
            {
                return;
            }

            // The name comes from the runtime type, so the value must not be null.
            SelectedPictureTakerName = selectedPictureTaker!.GetType().Name;
            SelectedPictureTakerChanged?.Invoke(this, value);
        }
    }

    public string? SelectedPictureTakerName { get; set; }

    public Task ApplySettingsAsync(object clone)
    {
        PictureSourceSelectionService settings = (PictureSourceSelectionService)clone;

        if (settings.SelectedPictureTakerName is not null)
        {
            // Matched by simple type name. A saved name with no matching taker makes First throw,
            // and a null name keeps the current choice.
            SelectedPictureTaker = PictureTakers.First(p => p.GetType().Name == settings.SelectedPictureTakerName);
        }

        return Task.CompletedTask;
    }

    public Task<System.IO.Stream?> TakePictureAsync()
    {
        return SelectedPictureTaker!.TakePictureAsync();
    }

    private void InputMonitorService_SelectedInputChanged(object sender, IPreviewInputVM e)
    {
        if (e is RayfinRTSPInputVM && !wasRayfinOnFramegrab)
        {
            SelectedPictureTaker = PictureTakers.First(p => p is RayfinStillService);
            return;
        }

        // Every non-Rayfin input selects the first FrameGrabService, and so does a Rayfin input
        // after the user chose frame grabbing.
        SelectedPictureTaker = PictureTakers.First(p => p is FrameGrabService);
    }
}
