using DravaFen.Features.EthernetInput;
using SoldeNiaTools.SoldeNiaLive.Models;
using System;
using System.Threading.Tasks;

namespace DravaFen.Features.Reconnection
{
    /// <summary>
    /// Once started, plays a channel's network stream again a second after it drops while its input
    /// is on; a stream the operator stops stays stopped.
    /// </summary>
    public class InputReconnectionService
    {
        public InputReconnectionService(EthernetInputVM input, SoldeNiaFileClass source)
        {
            source.Disconnected += async (_, _) =>
            {
                if (!IsStarted || input.IsStarted != true)
                {
                    return;
                }

                await Task.Delay(TimeSpan.FromSeconds(1));
                await input.StartAsync();
            };
        }

        public bool IsStarted { get; private set; }

        public void Start() => IsStarted = true;
    }
}
