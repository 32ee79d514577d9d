/*
 * Drives a live audio capture object whose level is shown in the UI. The constructor starts the
 * capture object, fills MicInputs and prepares a level timer. Choosing a microphone reassigns the
 * capture device. StartAudioAsync attaches a writer named after the host and a free UDP port, then
 * posts that name as JSON to the server at the configured address on port 8080. Only if the post
 * completes does it set IsAudioConnected to true and start the timer that feeds AudioLevel.
 */
using DravaFen.Extensions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Standard.Extensions;
using SoldeNiaTools;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;

public sealed partial class MicrophoneViewModel : ObservableObject
{
    private readonly AddressSettings _addressSettings;
    private double _audioLevel;
    private bool? _isAudioConnected;
    private bool _isMuted;
    private RelayCommand? _muteCmd;
    private RelayCommand? _refreshCmd;

    private string _selectedMic = "default";
    private RelayCommand? _startCmd;
    private Timer? _timer;

    private readonly MPLATFORMLib.MLiveClass MLiveImpl = new();
    private readonly MPLATFORMLib.MWriterClass MWriterImpl = new();
    private readonly ObservableCollection<string> _micInputs = new();

    public MicrophoneViewModel(AddressSettings addressSettings)
    {
        // The live object gets its device and is started before the input list is read.
        MLiveImpl.DeviceSet("LIVE", "DEVICE", string.Empty);
        MLiveImpl.ObjectStart(null);
        _micInputs.AddRange(GetMicInputs());

        _addressSettings = addressSettings;

        // Fires every 100 ms once started; each tick reads the live input's level.
        _timer = new Timer(100);
        _timer.Elapsed += AudioTimerOnElapsed;
    }

    public double AudioLevel
    {
        get => _audioLevel;
        set => Set(ref _audioLevel, value);
    }

    public bool? IsAudioConnected
    {
        get => _isAudioConnected;
        private set => Set(ref _isAudioConnected, value);
    }

    public bool IsMuted
    {
        get => _isMuted;
        private set => Set(ref _isMuted, value);
    }

    public ObservableCollection<string> MicInputs => _micInputs;

    public RelayCommand MuteCmd
    {
        get => _muteCmd ?? (_muteCmd = new RelayCommand(Mute));
    }

    public RelayCommand RefreshCmd
    {
        get => _refreshCmd ?? (_refreshCmd = new RelayCommand(Refresh));
    }

    public string SelectedMic
    {
        get => _selectedMic;

        set
        {
            // Set returns true only when the value differs, so choosing the already selected name
            // does not call DeviceSet again.
            if (Set(ref _selectedMic, value))
            {
                MLiveImpl.DeviceSet("DEVICE", SelectedMic, string.Empty);
            }
        }
    }

    public RelayCommand StartCmd
    {
        get => _startCmd ?? (_startCmd = new RelayCommand(StartAudio));
    }

    private void AudioTimerOnElapsed(object? sender, ElapsedEventArgs e)
    {
        // System.Timers.Timer raises Elapsed on a thread-pool thread, so this change notification
        // comes from that thread and not from the UI thread.
        AudioLevel = MLiveImpl.GetAudioLevel();
    }

    internal async Task StartAudioAsync()
    {
        // A null or empty name, or any name containing "silence" in any letter case (for example
        // "Silence Input"), marks audio as not connected without contacting the server.
        if (string.IsNullOrEmpty(SelectedMic) || SelectedMic.ToLowerInvariant().Contains("silence"))
        {
            IsAudioConnected = false;
            return;
        }

        using var client = new HttpClient
        {
            BaseAddress = new Uri($"http://{_addressSettings.IPAddress}:8080")
        };

        var webPort = await Ethernet.GetOpenUDPPortAsync(30000, 65000);
        var webDeviceName = AddressSettings.GetHostName();
        // Host name and port are joined with a dot, for example host "STUDIO" and port 30123 give
        // "STUDIO.30123".
        var webName = $"{webDeviceName}.{webPort}";
        MWriterImpl.WriterNameSet(webName, "LIVE");
        // The writer is named and started on the live object before the server is told its name.
        MWriterImpl.ObjectStart(MLiveImpl);

        try
        {
            var myHttpContent = JsonConvert.SerializeObject(new Dictionary<string, string> { { "URI", webName } });
            // The response status is discarded, so only an exception counts as failure, not a
            // non-success code.
            _ = await client.PostAsync("/MarantzDM/Audio/MLive", new StringContent(myHttpContent));
            IsAudioConnected = true;
        }
        catch
        {
            // Returning here skips the timer start, so AudioLevel keeps its last value.
            IsAudioConnected = false;

            return;
        }

        _timer?.Start();
    }
}
