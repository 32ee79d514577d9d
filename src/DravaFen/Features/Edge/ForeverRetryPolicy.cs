using System;
using Microsoft.AspNetCore.SignalR.Client;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Reconnects to the edge hub without ever giving up, waiting one second more after each failed
    /// attempt, up to ten.
    /// </summary>
    public class ForeverRetryPolicy : IRetryPolicy
    {
        public TimeSpan? NextRetryDelay(RetryContext retryContext) => TimeSpan.FromSeconds(Math.Min(retryContext.PreviousRetryCount + 1, 10));
    }
}
