/*
 * Publishes this machine's edge outputs to hub peers. Each call is answered from the outputs'
 * current values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaFen.Features.Edge;
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features.Channels
{
    /// <summary>
    /// Answers a peer's "Channels" with the channels this machine publishes through the edge server.
    /// </summary>
    public class EdgeChannelController
    {
        public EdgeChannelController(HubConnection hubConnection, (EdgeWebRTCOutputVM Output, Func<string> GetChannelName)[] outputs)
        {
            // One EdgeChannel is built per output pair. IsStreaming counts only a true value. An
            // empty resolution gives an empty string, otherwise 1920 by 1080 becomes "1920x1080".
            hubConnection.On("Channels", () => outputs.Select(o => new EdgeChannel
            {
                Index = o.Output.Id,
                Name = o.GetChannelName(),
                Address = o.Output.IP,
                Port = o.Output.Port,
                Room = o.Output.Room,
                Key = o.Output.Key,
                IsStreaming = o.Output.IsStreaming == true,
                InputReslution = o.Output.Resolution.IsEmpty ? string.Empty : $"{o.Output.Resolution.Width}x{o.Output.Resolution.Height}",
            }).ToList());
        }
    }
}
