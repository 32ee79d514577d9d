// Stand-in for the maker's SoldeNiaTools: a timer that ticks while it runs and measures how long
// it has run since it was started.
using System;
using System.Diagnostics;
using System.Timers;

namespace SoldeNiaTools
{
    public class PrecisionTimer
    {
        private readonly Stopwatch stopwatch = new();
        private readonly Timer timer = new(100);

        public PrecisionTimer()
        {
            timer.Elapsed += (_, _) => Tick?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Tick;

        public TimeSpan Duration => stopwatch.Elapsed;

        public void Start()
        {
            stopwatch.Restart();
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
            stopwatch.Stop();
        }
    }
}
