/*
 * Keeps the local time at which the relay last reported data, observable so bound views refresh;
 * it stays null until the first message arrives.
 */
using GalaSoft.MvvmLight;
using SoldeNiaTools.Communicators;
using System;

namespace DravaFen.Features.Data
{
    /// <summary>
    /// When the data inputs last received data.
    /// </summary>
    public class LastReceivedService : ObservableObject
    {
        private DateTime? lastReceived;

        public LastReceivedService(DataRelayService relay)
        {
            // DateTime.Now is local wall-clock time, not any shared time source.
            relay.DataReceived += (_, _) => LastReceived = DateTime.Now;
        }

        public DateTime? LastReceived
        {
            get => lastReceived;
            private set => Set(ref lastReceived, value);
        }
    }
}
