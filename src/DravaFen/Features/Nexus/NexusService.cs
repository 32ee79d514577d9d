using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace DravaFen.Features.Nexus
{
    /// <summary>
    /// Hands the lines a Nexus client sends to the channel: "START" and "STOP" start and stop its
    /// recorder, "OVERLAY text" writes the text on its overlay, and "VERSION" is answered with the
    /// program's version. Other lines are left alone.
    /// </summary>
    public class NexusService
    {
        public NexusService(PreviewVM previewVM, NexusRecordingService recordingService, NexusTCPServer server, NexusOverlayer overlayer, string version)
        {
            server.MessageReceived += async (_, message) =>
            {
                string[] parts = message.Split(' ', 2);
                switch (parts[0].ToUpperInvariant())
                {
                    case "START":
                        await recordingService.StartAsync();
                        break;
                    case "STOP":
                        await recordingService.StopAsync();
                        break;
                    case "OVERLAY":
                        overlayer.Write(parts.Length > 1 ? parts[1] : string.Empty);
                        break;
                    case "VERSION":
                        await server.SendAsync(version);
                        break;
                }
            };
        }
    }
}
