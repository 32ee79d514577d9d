using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using SoldeNiaTools.Enums;

public sealed partial class RecordingService
{
    /// <summary>
    /// Raised with the recorder states whenever a poll changes one of them.
    /// </summary>
    public event EventHandler<Dictionary<int, RecordingStates>> RecordingStateUpdated
    {
        add => _recorderStatesChanged += value;
        remove => _recorderStatesChanged -= value;
    }

    /// <summary>
    /// Asks the recorders to stream; a failure is logged and leaves the state as it is.
    /// </summary>
    public async Task StartStreamingAsync()
    {
        using var client = new HttpClient
        {
            BaseAddress = new($"http://{_addressSettings.IPAddress}:8080"),
            Timeout = TimeSpan.FromMilliseconds(10000)
        };
        try
        {
            var response = await client.GetAsync("/MarantzDM/Recording/StartStreaming");
            response.EnsureSuccessStatusCode();
        }
        catch (Exception ex)
        {
            Console.WriteLine("Exception while starting streaming: " + ex.Message);
        }
    }
}
