using System;
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features
{
    /// <summary>
    /// Reconnects a hub connection for as long as it is lost: at once, then after 2 and 10
    /// seconds, then every 30 seconds, never giving up.
    /// </summary>
    public class ForeverRetryPolicy : IRetryPolicy
    {
        private static readonly TimeSpan[] delays = { TimeSpan.Zero, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(30) };

        public TimeSpan? NextRetryDelay(RetryContext retryContext)
            => delays[Math.Min(retryContext.PreviousRetryCount, delays.Length - 1)];
    }
}
