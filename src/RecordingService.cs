/*
 * Controls and watches remote recorders over HTTP on port 8080 at the configured address.
 * StartRecording and StopRecording send the command, put RecordingState into Waiting and set a
 * flag that tells the 5-second poll which confirmation to look for. Each poll reads every
 * recorder's state, merges it into RecorderStates and raises the change event. A poll timeout
 * resets the state to Idle and asks the connection to reconnect. The clip queries set
 * IsClipRecording to null while waiting, then to true or false.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNiaTools;
using SoldeNiaTools.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Timers;

public sealed partial class RecordingService : ObservableObject
{
    private readonly ConnectionViewModel _connection;
    private readonly AddressSettings _addressSettings;
    /// <summary>
    /// When invoked, it receives the RecorderStates dictionary itself.
    /// </summary>
    private EventHandler<Dictionary<int, RecordingStates>>? _recorderStatesChanged;

    /// <summary>
    /// Started only after a successful start command; it stops whenever RecordingState becomes
    /// Idle.
    /// </summary>
    private readonly Timer _stateTimer = new()
    {
        Interval = TimeSpan.FromSeconds(5).TotalMilliseconds
    };
    private bool? _isClipRecording;
    private bool _isRecording;
    /// <summary>
    /// Set by StartRecording: while true, a poll that finds any recorder Recording sets Recording.
    /// </summary>
    private bool _recStateChanged;
    /// <summary>
    /// Set by StopRecording: while true, a poll that finds every recorder Idle sets Idle.
    /// </summary>
    private bool _recStateStop;
    private readonly Dictionary<int, RecordingStates> _recorderStates = new();
    private RecordingStates _recState;
    public RecordingService(AddressSettings addressSettings, ConnectionViewModel connection)
    {
        _connection = connection ?? throw new ArgumentNullException(nameof(connection));
        _addressSettings = addressSettings ?? throw new ArgumentNullException(nameof(addressSettings));
        _stateTimer.Elapsed += _stateTimer_Elapsed;
    }

    public bool? IsClipRecording
    {
        get => _isClipRecording;
        private set => Set(ref _isClipRecording, value);
    }

    public bool IsRecording
    {
        get => _isRecording;
        private set => Set(ref _isRecording, value);
    }

    public Dictionary<int, RecordingStates> RecorderStates => _recorderStates;

    public RecordingStates RecordingState
    {
        get => _recState;

        set
        {
            // Only a real change updates IsRecording, stops polling on Idle and clears both flags,
            // so the next poll does not apply the same confirmation again.
            if (Set(ref _recState, value))
            {
                IsRecording = _recState == RecordingStates.Recording;

                if (_recState == RecordingStates.Idle)
                {
                    _stateTimer.Stop();
                }

                _recStateChanged = false;
                _recStateStop = false;
            }
        }
    }

    private async void _stateTimer_Elapsed(object? sender, ElapsedEventArgs e)
    {
        // A null IsConnected counts as not connected, so the poll is skipped.
        if (_connection.IsConnected != true)
        {
            return;
        }

        using var client = new HttpClient
        {
            BaseAddress = new($"http://{_addressSettings.IPAddress}:8080"),
            Timeout = TimeSpan.FromSeconds(2)
        };
        // The client times out after 2 s; the catch filter below treats a TaskCanceledException
        // wrapping a TimeoutException as that timeout.
        var isTimedOut = false;
        try
        {
            var response = await client.GetAsync("/MarantzDM/Recording/GetState");
            response.EnsureSuccessStatusCode();
            var recStates = await response.Content.ReadFromJsonAsync<Dictionary<int, RecordingStates>>();

            var isChanged = false;
            var hasRecording = recStates.Any(x => x.Value == RecordingStates.Recording);
            // All is true for an empty result, so a poll with no recorders counts as all stopped.
            var hasAllStop = recStates.All(x => x.Value == RecordingStates.Idle);

            if(_recStateChanged && hasRecording)
            {
                RecordingState = RecordingStates.Recording;
            }

            // For example, after StopRecording a poll returning {1: Idle, 2: Idle} sets Idle,
            // which also stops this timer.
            if(_recStateStop && hasAllStop)
            {
                RecordingState = RecordingStates.Idle;
            }

            // Entries are added or updated, never removed, so a recorder missing from a later poll
            // keeps its last state.
            foreach(var recState in recStates)
            {
                if(RecorderStates.ContainsKey(recState.Key))
                {
                    if(RecorderStates[recState.Key] != recState.Value)
                    {
                        RecorderStates[recState.Key] = recState.Value;
                        isChanged = true;
                    }
                }
                else
                {
                    RecorderStates.Add(recState.Key, recState.Value);
                    isChanged = true;
                }
            }
            
            if(isChanged)
            {
                _recorderStatesChanged?.Invoke(this, RecorderStates);
            }
        }
        catch (TaskCanceledException ex) when(ex.InnerException is TimeoutException)
        {
            isTimedOut = true;
        }
        catch (Exception ex)
        {
            // Other failures are only logged and leave every state unchanged.
            Console.WriteLine("Exception while getting states: " + ex.Message);
        }
        // A timeout is treated as a lost connection: Idle stops polling, then a reconnect is
        // attempted.
        if(isTimedOut)
        {
            RecordingState = RecordingStates.Idle;
            await _connection.ConnectAsync();
        }
    }

    public async Task GetClipRecording()
    {
        // Only a 200 status gives true; any other status or an exception falls through to false.
        IsClipRecording = null;

        using var client = new HttpClient
        {
            BaseAddress = new($"http://{_addressSettings.IPAddress}:8080"),
            Timeout = TimeSpan.FromMilliseconds(10000)
        };
        try
        {
            var response = await client.GetAsync("/MarantzDM/Recording/GetClipRecord");
            if (response.StatusCode == HttpStatusCode.OK)
            {
                IsClipRecording = true;
                return;
            }
        }
        catch { }

        IsClipRecording = false;
    }
    public async Task GetClipWaiting()
    {
        // The mapping is inverted here: 200 means waiting, so false; any other status or an
        // exception gives true.
        IsClipRecording = null;

        using var client = new HttpClient
        {
            BaseAddress = new($"http://{_addressSettings.IPAddress}:8080")
        };
        try
        {
            var response = await client.GetAsync("/MarantzDM/Recording/GetClipWaiting");
            if (response.StatusCode == HttpStatusCode.OK)
            {
                IsClipRecording = false;
                return;
            }
        }
        catch { }

        IsClipRecording = true;
    }
    public async Task StartRecording()
    {
        // Waiting is assigned before the flags because a changing assignment clears them.
        RecordingState = RecordingStates.Waiting;

        _recStateChanged = true;
        _recStateStop = false;

        using var client = new HttpClient
        {
            BaseAddress = new($"http://{_addressSettings.IPAddress}:8080"),
            Timeout = TimeSpan.FromMilliseconds(10000)
        };

        try
        {
            var response = await client.GetAsync("/MarantzDM/Recording/StartRecordingAll");
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // A 200 sets Recording at once, which clears _recStateChanged, so the poll then
                // only tracks per-recorder states and the timeout reset.
                _stateTimer.Start();
                RecordingState = RecordingStates.Recording;
                return;
            }
        }
        catch(TaskCanceledException)
        {
            EventLog.WriteEntry("SoldeNia Inspector", "Timedout while starting recording.");
        }
        catch (Exception ex)
        {
            EventLog.WriteEntry("SoldeNia Inspector", "Exception while starting recording. " + ex.Message);
        }

        // A non-200 status or an exception ends in Idle, which also stops the timer.
        RecordingState = RecordingStates.Idle;
    }
    public async Task StopRecording()
    {
        // The previous state is restored on failure; after a 200 the state stays Waiting until a
        // poll sees every recorder Idle.
        var recPrev = RecordingState;
        RecordingState = RecordingStates.Waiting;

        _recStateChanged = false;
        _recStateStop = true;

        using var client = new HttpClient
        {
            BaseAddress = new($"http://{_addressSettings.IPAddress}:8080")
        };
        try
        {
            var response = await client.GetAsync("/MarantzDM/Recording/StopRecordingAll");
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return;
            }
        }
        catch { }

        RecordingState = recPrev;
    }
}
