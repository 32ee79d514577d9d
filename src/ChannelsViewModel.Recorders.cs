/*
 * Talks to the server about recording and mirrors its recording state onto the preview channels.
 * Each call builds a fresh HttpClient from the configured address. State and clip commands go to
 * port 8080 and framegrabs to port 15055. Failed commands and framegrabs are reported through the
 * notification host and not rethrown, while IsRecording lets its exceptions escape. Two handlers
 * take updates from the recording service and set each channel's IsRecording flag on the
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using SoldeNiaTools.Enums;

public sealed partial class ChannelsViewModel
{
    /// <summary>
    /// Asks the server whether any recorder is recording; throws when the server cannot be reached.
    /// </summary>
    private bool IsRecording()
    {
        using HttpClient client = new()
        {
            BaseAddress = new($"http://{addressSettings.IPAddress}:8080/"),
            Timeout = TimeSpan.FromSeconds(5)
        };
        using HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, "MarantzDM/Recording/GetState"));
        // A non-success status throws here as well, before the body is read.
        response.EnsureSuccessStatusCode();
        // The body maps recorder numbers to states. The result is true once any value is
        // Recording, and false for an empty map.
        Dictionary<int, RecordingStates> states = JsonSerializer.Deserialize<Dictionary<int, RecordingStates>>(response.Content.ReadAsStream());
        return states.Values.Any(state => state == RecordingStates.Recording);
    }

    private async void StartClip()
    {
        // The clip state is fetched after the command returns, even when the command failed and
        // was only reported.
        await SendRecordingCommandAsync("/MarantzDM/Recording/StartClip", "Unable to start the clip.");
        await recordingService.GetClipRecording();
    }

    private async void StopClip()
    {
        await SendRecordingCommandAsync("/MarantzDM/Recording/StopClip", "Unable to stop the clip.");
        await recordingService.GetClipWaiting();
    }

    private async Task SendRecordingCommandAsync(string route, string failure)
    {
        using HttpClient client = new()
        {
            BaseAddress = new($"http://{addressSettings.IPAddress}:8080"),
            Timeout = TimeSpan.FromSeconds(10)
        };
        // Any failure, including a timeout or a non-success status, is turned into a notification
        // with the given text, so the caller carries on.
        try
        {
            (await client.GetAsync(route)).EnsureSuccessStatusCode();
        }
        catch (Exception)
        {
            notificationHost.Invoke(failure);
        }
    }

    /// <summary>
    /// Asks the capture server for a framegrab of each open channel; a channel it refuses is
    /// reported and the others go on.
    /// </summary>
    private async void TakeFramegrab()
    {
        using HttpClient client = new()
        {
            BaseAddress = new($"http://{addressSettings.IPAddress}:15055/")
        };

        // The loop runs over a copy of the list, and channels are posted one at a time. Each
        // request body is the channel's Id as text, and one failure does not stop the rest.
        foreach (PreviewItem channel in Channels.ToList())
        {
            try
            {
                (await client.PostAsync("framegrab", new StringContent(channel.Id.ToString()))).EnsureSuccessStatusCode();
            }
            catch (Exception)
            {
                notificationHost.Invoke($"Unable to take a framegrab of channel {channel.Id}");
            }
        }
    }

    private void RecordingService_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only IsRecording changes matter. The value is read on the raising thread and then
        // applied to every channel on the dispatcher.
        if (e.PropertyName == nameof(RecordingService.IsRecording))
        {
            bool isRecording = recordingService.IsRecording;
            dispatcher.Invoke(() =>
            {
                foreach (PreviewItem channel in Channels)
                {
                    channel.IsRecording = isRecording;
                }
            });
        }
    }

    private void RecordingService_RecordingStateUpdated(object sender, Dictionary<int, RecordingStates> states)
    {
        dispatcher.Invoke(() =>
        {
            foreach (PreviewItem channel in Channels)
            {
                // Channels missing from the map keep their flag. For example, with states {1:
                // Recording}, channel 1 is set on and channel 2 stays as it was.
                if (states.TryGetValue(channel.Id, out RecordingStates state))
                {
                    channel.IsRecording = state == RecordingStates.Recording;
                }
            }
        });
    }
}
