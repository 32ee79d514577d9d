/*
 * Drives a fixed number of streaming channels, each tied by index to one slot in every source
 * array, one streaming view model, one name view model and one network stats service.
 * ExecuteChannelAsync compares a requested Channel with the live state that GetChannel reads back
 * from those view models. If they differ, it stops every input in that slot, waits until all
 * report stopped, and then starts the one input the channel selects. It then applies the channel's
 * output settings and may start streaming with retries. The Create* helpers and GetInputType turn
 * the live view model state back into a Channel.
 */
using SoldeNia.Core.Enums;
using SoldeNia.Core.Features.Client;
using SoldeNia.Core.Models;
using DravaFen.Features.Channels;
using DravaFen.Features.Rayfin;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Models;
using SoldeNiaTools.SoldeNiaLive.Services;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DravaFen.Features.Clients;

/// <summary>
/// Class used to control a subset of channel profiles.
/// </summary>
public class ChannelService
{
    /// <summary>
    /// Finder whose Cameras list is searched by IP address to decide whether an ethernet source's
    /// address belongs to a known ONVIF camera.
    /// </summary>
    private readonly OnvifCameraService cameraFinder;
    /// <summary>
    /// May be empty; the indexing code checks Length or Any before reading an entry by channel
    /// index.
    /// </summary>
    private readonly CaptureSourceVM[] captureSources;
    private readonly ChannelNameVM[] channelNameVMs;
    /// <summary>
    /// Entries may be null; CreatePresentationInputState and GetInputType test for that before use.
    /// </summary>
    private readonly PresentationInputVM[] cloudSources;
    private readonly IDispatcher dispatcher;
    private readonly LiveSourceVM[] livesources;
    private readonly NetworkStatsService[] networkStatsServices;
    /// <summary>
    /// Loop bound for GetChannels and StopAllAsync; every per-channel array must hold at least this
    /// many entries or those loops index out of range.
    /// </summary>
    private readonly int numberOfChannels;
    private readonly PresentationSourcesService presentationService;
    private readonly ProgressService progressService;
    /// <summary>
    /// Entries may be null, so every access goes through a null check or the null-conditional
    /// operator.
    /// </summary>
    private readonly RayfinService[] rayfinServices;
    private readonly SoldeNiaFileClass[] ethernetSources;
    private readonly IRTSPGrabber rtspGrabber;
    private readonly SoldeNiaMultiStreamingVM[] streamingVMs;
    /// <summary>
    /// Presentations from the latest GetPresentationSourcesAsync call in ExecuteChannelAsync,
    /// replaced on each streaming update.
    /// </summary>
    private IEnumerable<SoldeNia.Standard.Models.Presentation>? presentations;

    /// <summary>
    /// Constructor used to create a profile service.
    /// </summary>
    /// <param name="livesources">LiveSourceVMs used by the subset of profiles.</param>
    /// <param name="ethernetSources">EthernetVMs used by the subset of profiles.</param>
    /// <param name="captureSources">CaptureSourceVMs used by the subset of profiles.</param>
    /// <param name="cloudSources">CloudSourceVMs used by the subset of profiles.</param>
    /// <param name="dispatcher">The UI Dispatcher.</param>
    /// <param name="streamingVMs">SoldeNiaStreamingVMs used by the subset of profiles.</param>
    /// <param name="networkStatsServices">NetworkStatsServices used to get latency and packet loss, for the subset of profiles.</param>
    /// <param name="presentationService">Service used to retrieve presentations.</param>
    /// <param name="cameraFinder">Service used to retrieve IP Cameras.</param>
    /// <param name="progressService">Service used to control the progress bar.</param>
    /// <param name="rtspGrabber">Service used to retrieve an RTSP stream from an IP Camera.</param>
    /// <param name="numberOfChannels">The number of channels this service is capable of controlling.</param>
    /// <param name="channelNameVMs">A subset of channel name viewmodels.</param>
    /// <param name="rayfinServices">A subset of Rayfin services.</param>
    public ChannelService(LiveSourceVM[] livesources, SoldeNiaFileClass[] ethernetSources, CaptureSourceVM[] captureSources, PresentationInputVM[] cloudSources, IDispatcher dispatcher, SoldeNiaMultiStreamingVM[] streamingVMs, NetworkStatsService[] networkStatsServices, PresentationSourcesService presentationService, OnvifCameraService cameraFinder, ProgressService progressService, IRTSPGrabber rtspGrabber, int numberOfChannels, ChannelNameVM[] channelNameVMs, RayfinService[] rayfinServices)
    {
        this.livesources = livesources;
        // Only this array is null-checked here; GetChannel reads it first for every index to
        // obtain the source address.
        this.ethernetSources = ethernetSources ?? throw new ArgumentNullException(nameof(ethernetSources));
        this.captureSources = captureSources;
        this.cloudSources = cloudSources;
        this.dispatcher = dispatcher;
        this.streamingVMs = streamingVMs;
        this.networkStatsServices = networkStatsServices;
        this.presentationService = presentationService;
        this.cameraFinder = cameraFinder;
        this.progressService = progressService;
        this.rtspGrabber = rtspGrabber;
        this.numberOfChannels = numberOfChannels;
        this.channelNameVMs = channelNameVMs;
        this.rayfinServices = rayfinServices;
    }

    /// <summary>
    /// Executes the indexed profile, and controls all sources as described by the profile.
    /// </summary>
    /// <param name="index">The index of the profile to execute.</param>
    /// <param name="channel">The channel object or the state object that is used to execute the profile.</param>
    /// <param name="startStream">Determines whether or not it will attempt to start the stream.</param>
    public async Task ExecuteChannelAsync(int index, Channel channel, bool startStream = true)
    {
        // Read by the progress item lambdas created below, so flipping these locals to false is
        // what lets each progress entry report completion.
        var stopping = true;
        var starting = true;
        // A screen capture channel is ignored entirely when the SKU hides screen capture or no
        // capture sources were supplied.
        if (channel.SelectedType == InputTypes.ScreenCapture && (!SKUService.ShowScreenCapture || captureSources == null))
            return;

        if (channel.SelectedType == InputTypes.Rayfin && !SKUService.ShowRayfin)
            return;

        // An empty streaming array means there is no channel to drive, so the call does nothing.
        if (streamingVMs != null && !streamingVMs.Any())
            return;

        var streamingVM = streamingVMs[index];
        var channelNameVM = channelNameVMs[index];

        // Stop everything
        if (!channel.Equals(GetChannel(index)))
        {
            // Make progress
            progressService.Add(new(() => !stopping, $"Stopping channel {channel.Name}..."));

            var livesource = livesources[index];
            var ethernetSource = ethernetSources[index];
            var cloudSource = cloudSources[index];
            // With no capture sources the slot is null, which ExecuteStopInputProfileAsync treats
            // as already stopped.
            var captureSource = captureSources.Any() ? captureSources[index] : null;
            var rayfinSource = rayfinServices[index]?.RayfinInput;
            // The stream is stopped before the inputs, so the stream is not left running while its
            // input goes away.
            await streamingVM.StopAsync();
            channelNameVM.ChannelName = channel.Name;
            // Returns only after every non-null source reports IsStarted as not true, so the new
            // input below never starts while the old one is still running.
            await ExecuteStopInputProfileAsync(livesource, ethernetSource, captureSource, cloudSource, rayfinSource);

            stopping = false;

            // A None channel only stops the slot: the stop progress item is already satisfied, and
            // the output settings are not touched.
            if (channel.SelectedType == InputTypes.None)
            {
                progressService.EvaluateTriggers();
                return;
            }
            // Make progress
            progressService.Add(new(() => !starting, $"Starting Channel {channel.Name}..."));

            switch (channel.SelectedType)
            {
                case InputTypes.Livesource:
                    {
                        // Start capture card.
                        try
                        {
                            // Device, input and format are applied before StartAsync, so the card
                            // opens with the profile's settings.
                            ExecuteLivesourceProfile(channel.LivesourceState, livesource);
                            await livesource.StartAsync();
                        }
                        catch
                        {
                            Error("Unable to start capture card.");
                        }
                        // A start that returns without throwing can still leave IsStarted false,
                        // so the state is checked separately from the exception.
                        if (livesource.IsStarted == false)
                        {
                            Error("Failed to start capture card.");
                        }
                        break;
                    }

                case InputTypes.IPCamera:
                    {
                        // Error throws, so null credentials end the call here, before any
                        // connection is tried.
                        if (channel.IPCameraState.Username is null || channel.IPCameraState.Password is null)
                        {
                            Error("Username or password cannot be null.");
                        }

                        // Start ip camera.
                        try
                        {
                            await ExecuteIPCameraProfileAsync(channel.IPCameraState, ethernetSource);
                        }
                        catch
                        {
                            Error("Unable to start IP Camera.");
                        }

                        break;
                    }

                case InputTypes.RTSPAddress:
                    {
                        // Start RTSP address.
                        try
                        {
                            string rtspParameters;
                            // SRT addresses and a protocol of None get no transport option.
                            // Otherwise the protocol name is lowercased, so TCP gives
                            // "rtsp_transport=tcp".
                            if (channel.RTSPAddressState.RTSPAddress.StartsWith("srt") || channel.RTSPAddressState.Protocol == CommunicationProtocols.None)
                                rtspParameters = string.Empty;
                            else
                                // it is a rtsp source.
                                rtspParameters = $"rtsp_transport={channel.RTSPAddressState.Protocol.ToString().ToLower()}";

                            // Advanced options are appended after a space. TCP plus "-x 5" gives
                            // "rtsp_transport=tcp -x 5"; with no protocol the string becomes " -x
                            // 5". CreateRTSPAddressState trims that back when it parses
                            // Parameters.
                            if (!string.IsNullOrEmpty(channel.RTSPAddressState.Advanced))
                                rtspParameters += $" {channel.RTSPAddressState.Advanced}";

                            await ethernetSource.StartAsync(channel.RTSPAddressState.RTSPAddress, rtspParameters);
                        }
                        catch
                        {
                            Error("Unable to start RTSP stream.");
                        }

                        break;
                    }
                case InputTypes.Rayfin:
                    {
                        // Start Rayfin input.
                        try
                        {
                            // The address is stored on the input as well as passed to StartAsync;
                            // CreateRayfinInputState later reads it back from IPAddress.
                            rayfinSource.IPAddress = channel.RayfinInputState.IP;
                            await rayfinSource.StartAsync(channel.RayfinInputState.IP);
                        }
                        catch
                        {
                            Error("Unable to start Rayfin input.");
                        }
                        // The property pattern also covers a null rayfinSource, so a missing
                        // Rayfin service ends in the same error.
                        if (rayfinSource is not { IsStarted: true })
                        {
                            Error("Unable to start Rayfin input.");
                        }
                        break;
                    }
                case InputTypes.ScreenCapture:
                    {
                        // Start screen capture.
                        try
                        {
                            // The VideoDevice text must match the "Screen Capture" literal that
                            // GetInputType and CreateScreenCaptureState compare against, or the
                            // running capture is not recognised later.
                            captureSource.VideoDevice = "Screen Capture";
                            await captureSource.StartAsync();
                        }
                        catch
                        {
                            Error("Unable to start screen capture.");
                        }
                        if (captureSource.IsStarted == false)
                        {
                            Error("Unable to start screen capture.");
                        }
                        break;
                    }

                case InputTypes.WindowCapture:
                    {
                        captureSource.VideoDevice = "Window Capture";
                        // The window handle is stored as a string, the same form
                        // CreateWindowCaptureState reads back as Pointer.
                        captureSource.SelectedWindow = new(channel.WindowCaptureState.WindowName, channel.WindowCaptureState.Pointer.ToString());

                        // Start Window capture.
                        try
                        {
                            await captureSource.StartAsync();
                        }
                        catch
                        {
                            Error("Unable to start window capture.");
                        }
                        if (captureSource.IsStarted == false)
                        {
                            Error("Unable to start window capture.");
                        }
                        break;
                    }

                case InputTypes.PresentationInput:
                    {
                        // The source list is refreshed first, so the lookups below see
                        // presentations and channels that exist now rather than a stale list.
                        await cloudSource.RefreshPresentationSourceAsync();

                        // The presentation is matched by Id. The channel is then searched across
                        // the channels of all presentations by stream key, not only within the
                        // selected presentation.
                        cloudSource.SelectedPresentation = cloudSource.PresentationSources.FirstOrDefault(p => p.Presentation.Id == channel.PresentationInputState.Presentation.Id);
                        var pi = cloudSource.PresentationSources.SelectMany(p => p.Channels).FirstOrDefault(c => c.Output.StreamKey == channel.PresentationInputState.Channel.Output.StreamKey);
                        if (pi == null)
                        {
                            Error("Unable to start presentation input. No matching channels found.");
                        }
                        cloudSource.Channel = pi;

                        // Start Presentation Input
                        try
                        {
                            await cloudSource.StartAsync();
                        }
                        catch
                        {
                            Error("Unable to start presentation input.");
                        }

                        // Returns without reaching the streaming section, so a presentation input
                        // channel never applies output settings or starts a stream.
                        StartingReset();
                        return;
                    }
                default:
                    {
                        // Any other input type also returns early, skipping the streaming section.
                        StartingReset();
                        return;
                    }
            }

        }

        // Edit the channel, and turn streaming on or off.
        if (SKUService.ShowStreaming)
        {
            // The streaming section runs whether or not inputs were restarted, so it also updates
            // output settings on a running input.
            var sources = await presentationService.GetPresentationSourcesAsync();
            if (sources == null || !sources.Any())
            {
                StartingReset();
                throw new Exception("PresentationSources is null or empty.");
            }
            presentations = sources.Select(p => p.Presentation);

            // The transmission type is set before the streamer fields below are written, because
            // those writes go through SelectedStreamer.
            streamingVM.SetTransmissionType(channel.Output.TransmissionType);
            streamingVM.FrameRate = channel.Output.Framerate;
            streamingVM.Resolution = channel.Output.Resolution;
            streamingVM.SelectedStreamer.BitRate = channel.Output.Bitrate;
            streamingVM.SelectedStreamer.Encoder = channel.Output.Encoder;
            // Only an SRT streamer carries a latency; for other streamers the channel's latency
            // value is not applied.
            if (streamingVM.SelectedStreamer is SRTStreamer srt)
            {
                srt.Latency = channel.Output.Latency;
            }

            // Falls back to the first available presentation when none has the channel's
            // PresentationId, such as the 0 that GetChannel stores when nothing was selected.
            var presentation = presentations?.FirstOrDefault(p => p.Id == channel.PresentationId) ?? presentations?.FirstOrDefault();
            if (presentation is null)
            {
                StartingReset();
                throw new NullReferenceException($"Presentation with Id {channel.PresentationId} no longer exists. Was it deleted, or archived?");
            }
            if (presentation.IsArchived)
            {
                StartingReset();
                throw new ArgumentOutOfRangeException($"Presentation with Id {channel.PresentationId} is archived. Please restore it before trying to stream to it.");
            }
            streamingVM.Presentation = presentation;

            // The server is matched by Id; if no server matches, SelectedServer becomes null.
            var server = streamingVM.Servers.FirstOrDefault(s => s.Id == channel.Output.Server.Id);
            streamingVM.SelectedServer = server;

            if (startStream)
            {
                // Streaming is tried up to five times with one second between failed attempts. If
                // attempts one to four fail, four delays are waited; after a fifth failure the
                // loop breaks and Error throws.
                var startAttempts = 0;
                while (streamingVM.IsStreaming == false)
                {
                    startAttempts++;
                    await streamingVM.StartAsync();
                    if (streamingVM.IsStreaming == false)
                    {
                        if (startAttempts >= 5)
                            break;
                        await Task.Delay(1000);
                    }

                }
                if (streamingVM.IsStreaming == false)
                {
                    Error("Failed to start streaming.");
                }
            }
            
        }
        StartingReset();

        // Throws after StartingReset. StartingReset sets starting to false before its first await,
        // so the progress item is already released when the exception leaves.
        void Error(string error)
        {
            StartingReset();

            throw new Exception(error);
        }

        // Runs as fire and forget: callers continue, or throw, right away, and the trigger
        // evaluation happens about 500 ms later.
        async void StartingReset()
        {
            // Give the UI time to load in the InputsStatusIndicators
            starting = false;
            await Task.Delay(500);
            progressService.EvaluateTriggers();
        }
    }

    /// <summary>
    /// Gets the Channel (<see cref="Channel"/>) object at that index.
    /// This object is used to construct a channel profile.
    /// </summary>
    public Channel GetChannel(int index)
    {
        // The ethernet address feeds both the IP camera detection and the RTSP address state, so
        // both views of that slot come from one read.
        var address = ethernetSources[index].GetAddress();

        // ipCam is set only when a camera in the finder's list has the IP address found in this
        // address.
        var isIpCam = TryParseIpCam(address, out OnvifCameraControlVM ipCam);

        var livesourceState = CreateLiveSourceState(index);
        var ipCameraState = CreateIPCameraState(index, isIpCam, ipCam);
        var rtspAddressState = CreateRTSPAddressState(index, address, isIpCam);
        var screenCaptureState = CreateScreenCaptureState(index);
        var windowCaptureState = CreateWindowCaptureState(index);
        var presentationInputState = CreatePresentationInputState(index);
        var rayfinInputState = CreateRayfinInputState(index);
        var output = CreateOutput(index);

        // The selected type is inferred from which source is running, not stored anywhere, so it
        // reflects live state at the moment of the call.
        var selectedType = GetInputType(index, isIpCam);

        // PresentationId falls back to 0 when the streaming view model has no presentation.
        return new(index)
        {
            Name = channelNameVMs[index].ChannelName,
            LivesourceState = livesourceState,
            RTSPAddressState = rtspAddressState,
            IPCameraState = ipCameraState,
            ScreenCaptureState = screenCaptureState,
            WindowCaptureState = windowCaptureState,
            PresentationInputState = presentationInputState,
            Output = output,
            SelectedType = selectedType,
            PresentationId = streamingVMs[index].Presentation?.Id ?? 0,
            RayfinInputState = rayfinInputState
        };
    }

    /// <summary>
    /// Gets a list of all controlled channels (<see cref="Channel"/>). 
    /// This object is used to construct a channel profile.
    /// </summary>
    public List<Channel> GetChannels()
    {
        // Builds one Channel per index from 0 to numberOfChannels minus 1, each read independently
        // through GetChannel.
        var channels = new List<Channel>();
        for (int i = 0; i < numberOfChannels; i++)
        {
            channels.Add(GetChannel(i));
        }
        return channels;
    }

    /// <summary>
    /// Stops all controlled inputs and streams.
    /// </summary>
    public async Task StopAllAsync()
    {
        for (int i = 0; i < numberOfChannels; i++)
        {
            // Channels are stopped one after another, each finishing its input shutdown before the
            // next begins.
            await StopAsync(i);
        }
    }

    /// <summary>
    /// Stops a controlled input and stream at that index.
    /// </summary>
    /// <param name="index">The index of the input and stream to stop.</param>
    public async Task StopAsync(int index)
    {
        var streaming = streamingVMs[index];
        await streaming.StopAsync();
        // Same stop sequence as in ExecuteChannelAsync, but a capture source is passed only when
        // the array is long enough for this index.
        await ExecuteStopInputProfileAsync(livesources[index], ethernetSources[index],
            captureSources.Length > index ? captureSources[index] : null,
            cloudSources[index], rayfinServices[index]?.RayfinInput);
    }

    private IPCameraState CreateIPCameraState(int index, bool isIpCam, OnvifCameraControlVM ipCam)
    {
        // In the Rayfin-only SKU this state is null rather than empty, so consumers must handle a
        // null IPCameraState.
        if (SKUService.ShowRayfinOnly)
        {
            return null;
        }

        // When the address matches no known camera, the result is a non-null state with empty
        // strings and IsInitialized false.
        if (ipCam == null || !isIpCam)
        {
            return new()
            {
                Username = string.Empty,
                Password = string.Empty,
                CameraName = string.Empty,
                IPAddress = string.Empty,
                IsInitialized = false,
            };
        }

        return new()
        {
            Username = ipCam.Username,
            Password = ipCam.Password,
            CameraName = ipCam.Camera.CameraName,
            IPAddress = ipCam.Camera.IPAddress,
            IsInitialized = ethernetSources[index].IsStarted.GetValueOrDefault()
        };
    }

    private LivesourceState CreateLiveSourceState(int index)
    {
        if (SKUService.ShowRayfinOnly)
        {
            return null;
        }

        return new()
        {
            DeviceName = livesources[index].VideoDevice,
            Input = livesources[index].VideoInput,
            Format = livesources[index].VideoFormat,
            IsInitialized = livesources[index].IsStarted,
        };
    }

    private Output CreateOutput(int index)
    {
        var streaming = streamingVMs[index];

        // Bitrate falls back to 256 when no streamer is selected; the other streamer fields read
        // SelectedStreamer directly.
        var output = new Output()
        {
            Bitrate = streaming.SelectedStreamer?.BitRate ?? 256,
            Resolution = streaming.Resolution,
            Server = streaming.SelectedServer,
            ServerPingTime = networkStatsServices[index].Latency,
            ServerPacketLoss = networkStatsServices[index].PacketLoss,
            IsStreaming = streaming.IsStreaming,
            TransmissionType = streaming.SelectedStreamer.TransmissionType,
            Encoder = streaming.SelectedStreamer.Encoder,
            Framerate = streaming.FrameRate,
        };

        // Non-SRT streamers report a latency of 1.
        output.Latency = (streaming.SelectedStreamer is SRTStreamer srt) ? srt.Latency : 1;
        // Room and StreamKey both take the value of GetStreamKey.
        output.Room = streaming.GetStreamKey();
        output.StreamKey = streaming.GetStreamKey();
        output.IsDataEmbedded = streaming.IsDataEmbedded;
        output.EmbeddedDataFrequency = streaming.DataEmbedFrequency;
        output.SourceResolution = streaming.SourceResolution;
        output.SourceResolutionString = streaming.SourceResolution.ToString();

        return output;
    }

    private PresentationInputState CreatePresentationInputState(int index)
    {
        if (SKUService.ShowRayfinOnly)
        {
            return null;
        }

        // A missing presentation view model for this slot gives a null state, the same as in the
        // Rayfin-only SKU.
        if (cloudSources[index] == null)
        {
            return null;
        }

        return new()
        {
            Presentation = cloudSources[index].SelectedPresentation?.Presentation,
            Channel = cloudSources[index].Channel,
        };
    }

    private RayfinInputState CreateRayfinInputState(int index)
    {
        // Null when the SKU hides Rayfin or this slot has no Rayfin service, so
        // Channel.RayfinInputState can be null.
        if (!SKUService.ShowRayfin || rayfinServices[index] == null)
        {
            return null;
        }

        return new()
        {
            IsInitialized = rayfinServices[index].RayfinInput.IsStarted,
            IP = rayfinServices[index].RayfinInput.IPAddress,
            Name = rayfinServices[index].RayfinInput.CameraName
        };
    }

    private RTSPAddressState CreateRTSPAddressState(int index, string address, bool isIpCam)
    {
        if (SKUService.ShowRayfinOnly)
        {
            return null;
        }

        CommunicationProtocols protocol = CommunicationProtocols.None;
        var advanced = string.Empty;

        var rtspAddressState = new RTSPAddressState()
        {
            RTSPAddress = address,
            IsInitialized = ethernetSources[index].IsStarted == true && isIpCam == false,
            Protocol = protocol,
            Advanced = advanced,
        };

        // With no stored parameters, the protocol stays None and Advanced stays empty.
        if (string.IsNullOrEmpty(ethernetSources[index].Parameters))
        {
            return rtspAddressState;
        }

        // channel.Parameters is, theoretically, the advanced portion of the RTSP Address state..
        // attempt to get the protocol, and the parameters.
        // we may instead have generated that parameter string already.
        var rtspMatch = Regex.Match(ethernetSources[index].Parameters, "(?:rtsp_transport=(\\w\\w\\w))?(.*)");
        // The regex always succeeds because the trailing group can match an empty string.
        // "rtsp_transport=tcp -x 5" yields group 1 "tcp" and group 2 " -x 5"; "-x 5" alone yields
        // an empty group 1 and the whole text in group 2.
        if (rtspMatch.Success)
        {
            rtspAddressState.Protocol = GetRtspProtocol(rtspMatch);
            rtspAddressState.Advanced = GetRtspParameters(rtspMatch);
        }
        return rtspAddressState;
    }

    private ScreenCaptureState CreateScreenCaptureState(int index)
    {
        if (!SKUService.ShowScreenCapture || SKUService.ShowRayfinOnly)
        {
            return null;
        }

        var screenCaptureState = new ScreenCaptureState()
        {
            Monitor = "0",
            IsInitialized = captureSources.Length != 0 && captureSources[index].IsStarted == true && captureSources[index].VideoDevice == "Screen Capture",
        };

        return screenCaptureState;
    }

    private WindowCaptureState CreateWindowCaptureState(int index)
    {
        if (!SKUService.ShowScreenCapture || SKUService.ShowRayfinOnly)
        {
            return null;
        }

        var windowCaptureState = new WindowCaptureState()
        {
            WindowName = captureSources.Length != 0 ? captureSources[index].SelectedWindow?.Name ?? string.Empty : string.Empty,
            Pointer = captureSources.Length != 0 ? captureSources[index].SelectedWindow?.WindowHandle ?? string.Empty : string.Empty,
            IsInitialized = captureSources.Length != 0 && captureSources[index].IsStarted == true && captureSources[index].VideoDevice == "Window Capture",
        };

        return windowCaptureState;
    }

    private async Task ExecuteIPCameraProfileAsync(IPCameraState state, SoldeNiaFileClass ethernetVM)
    {
        // Fields are read before the await, so the state is not read again while the URI lookup is
        // in progress.
        var ipAddress = state.IPAddress;
        var username = state.Username;
        var password = state.Password;

        Uri? uri;
        // A camera whose name contains "Rayfin" gets a fixed RTSP URI built from its address
        // without contacting the camera. Any other camera's URI is requested from the grabber
        // using the stored credentials.
        if (state.CameraName.Contains("Rayfin"))
        {
            uri = new($"rtsp://{ipAddress}:5540/ch0");
        }
        else
        {
            uri = await rtspGrabber.GetRTSPUriAsync(username, password, ipAddress);
        }
        // A null URI from the grabber becomes an exception, which the IPCamera case turns into its
        // "Unable to start IP Camera." error.
        if (uri == null)
            throw new Exception("Failed to connect to IP Camera.");

        // AbsoluteUri passes the URI in normalized string form to the ethernet source.
        await ethernetVM.StartAsync(uri.AbsoluteUri);
    }

    private void ExecuteLivesourceProfile(LivesourceState state, LiveSourceVM livesource)
    {
        var deviceName = state.DeviceName;
        var input = state.Input;
        var format = state.Format; // resolution, fps, pixels, colorspace - describes the parameters of the video - think of it as a pipe size.

        livesource.SetVideoDevice(deviceName);
        livesource.SetVideoInput(input);
        try
        {
            // An exception from setting the format propagates, and the Livesource case turns it
            // into "Unable to start capture card."
            livesource.SetVideoFormat(format);
        }
        catch
        {
            throw;
        }
    }

    private async Task ExecuteStopInputProfileAsync(LiveSourceVM? livesource, IFileClass? ethernetSource, CaptureSourceVM? captureSource, PresentationInputVM? cloudSource, RayfinRTSPInputVM? rayfinSource)
    {
        // Returns at once when nothing in the slot is running; otherwise the awaited task below
        // would never be completed, because no change event would fire.
        if ((livesource is null || livesource.IsStarted == false) &&
            (ethernetSource is null || ethernetSource.IsStarted == false) &&
            (captureSource is null || captureSource.IsStarted == false) &&
            (cloudSource is null || cloudSource.IsStarted == false) &&
            (rayfinSource is null || rayfinSource.IsStarted == false))
            return;

        // Completed by the handler once a change event sees every non-null source stopped;
        // TrySetResult lets later events fire without error.
        var tcs = new TaskCompletionSource();
        // Ignores the event argument and re-checks all five sources, since any of them can be the
        // last to stop.
        void handler(object? sender, bool? IsStarted)
        {
            if ((livesource is null || livesource.IsStarted == false) &&
                (ethernetSource is null || ethernetSource.IsStarted == false) &&
                (captureSource is null || captureSource.IsStarted == false) &&
                (cloudSource is null || cloudSource.IsStarted == false) &&
                (rayfinSource is null || rayfinSource.IsStarted == false))
                tcs.TrySetResult();
        }

        // Listen for capture sources to stop, then unsubscribe
        if (livesource is not null)
            livesource.IsStartedChanged += handler;
        // Handlers are attached before any StopAsync call, so a source that stops at once still
        // raises an event that is observed.
        if (ethernetSource is not null)
            ethernetSource.IsStartedChanged += handler;
        if (captureSource is not null)
            captureSource.IsStartedChanged += handler;
        if (cloudSource is not null)
            cloudSource.IsStartedChanged += handler;
        if (rayfinSource is not null)
            rayfinSource.IsStartedChanged += handler;

        // The stop tasks are not awaited; completion is detected through IsStartedChanged instead
        // of through these tasks.
        _ = livesource?.StopAsync();
        _ = ethernetSource?.StopAsync();
        _ = captureSource?.StopAsync();
        _ = cloudSource?.StopAsync();
        _ = rayfinSource?.StopAsync();

        // Waits until a change event finds all sources stopped. A source that never raises
        // IsStartedChanged leaves this await pending.
        await tcs.Task;

        // Handlers are removed after the wait, so later start or stop events do not reach this
        // completed task.
        if (livesource is not null)
            livesource.IsStartedChanged -= handler;
        if (ethernetSource is not null)
            ethernetSource.IsStartedChanged -= handler;
        if (captureSource is not null)
            captureSource.IsStartedChanged -= handler;
        if (cloudSource is not null)
            cloudSource.IsStartedChanged -= handler;
        if (rayfinSource is not null)
            rayfinSource.IsStartedChanged -= handler;
    }

    /// <summary>
    /// Checks sources in a fixed priority and returns the first one running: capture card, then
    /// ethernet (IP camera or RTSP depending on isIpCam), window capture, screen capture,
    /// presentation input, Rayfin, and otherwise None.
    /// </summary>
    private InputTypes GetInputType(int index, bool isIpCam)
    {
        if (livesources[index].IsStarted == true)
        {
            return InputTypes.Livesource;
        }
        if (isIpCam)
        {
            if (ethernetSources[index].IsStarted == true)
            {
                return InputTypes.IPCamera;
            }
        }
        if (!isIpCam)
        {
            if (ethernetSources[index].IsStarted == true)
            {
                return InputTypes.RTSPAddress;
            }
        }
        // The length check covers an empty capture source array, where no capture type can be
        // selected.
        if (captureSources.Length > index)
        {
            if (captureSources[index].IsStarted == true && captureSources[index].VideoDevice == "Window Capture")
            {
                return InputTypes.WindowCapture;
            }
        }
        if (captureSources.Length > index)
        {
            if (captureSources[index].IsStarted == true && captureSources[index].VideoDevice == "Screen Capture")
            {
                return InputTypes.ScreenCapture;
            }
        }
        if (cloudSources[index]?.IsStarted == true)
        {
            return InputTypes.PresentationInput;
        }
        if (rayfinServices[index]?.RayfinInput.IsStarted == true)
        {
            return InputTypes.Rayfin;
        }

        return InputTypes.None;
    }

    private static string GetRtspParameters(Match rtspMatch)
    {
        // Group 2 holds everything after the optional transport option, so " -x 5" becomes "-x 5"
        // and an empty remainder becomes an empty string.
        return !string.IsNullOrEmpty(rtspMatch.Groups[2].Value) ? rtspMatch.Groups[2].Value.Trim() : string.Empty;
    }

    private static CommunicationProtocols GetRtspProtocol(Match rtspMatch)
    {
        // An unmatched group has an empty Value rather than null, so a missing transport option
        // falls through to None.
        if (rtspMatch.Groups[1]?.Value != null)
        {
            // The comparison ignores case, so the lowercase "tcp" written by ExecuteChannelAsync
            // maps back to TCP.
            if (rtspMatch.Groups[1].Value.Equals("TCP", StringComparison.InvariantCultureIgnoreCase))
            {
                return CommunicationProtocols.TCP;
            }
            else if (rtspMatch.Groups[1].Value.Equals("UDP", StringComparison.InvariantCultureIgnoreCase))
            {
                return CommunicationProtocols.UDP;
            }
        }

        return CommunicationProtocols.None;
    }

    private bool TryParseIpCam(string address, out OnvifCameraControlVM ipCam)
    {
        OnvifCameraControlVM cam = null;
        var match = Regex.Match(address, "(\\d+.\\d+.\\d+.\\d+)");
        var ipAddress = match.Success ? match.Groups[1].Value : string.Empty;

        // The camera lookup runs through the dispatcher's Invoke, and the result is handed out
        // through the captured local cam.
        dispatcher.Invoke(() =>
        {
            cam = cameraFinder.Cameras.FirstOrDefault(a => a.Camera.IPAddress == ipAddress);
        });
        ipCam = cam;

        // The return value and ipCam always agree: true exactly when a camera was found.
        return ipCam != null;
    }
}
