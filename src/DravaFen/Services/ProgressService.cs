using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DravaFen.Services
{
    /// <summary>
    /// The progress shown while the program starts and works: each entry's text shows until its
    /// condition turns true.
    /// </summary>
    public class ProgressService : ObservableObject
    {
        private readonly List<Tuple<Func<bool>, string>> triggers = new();
        private string text = string.Empty;
        private Timer timer;

        /// <summary>The texts of the entries still waiting, one a line.</summary>
        public string Text
        {
            get => text;
            private set => Set(ref text, value);
        }

        public void Add(Tuple<Func<bool>, string> trigger)
        {
            lock (triggers)
                triggers.Add(trigger);
            EvaluateTriggers();
        }

        /// <summary>Evaluates the conditions four times a second from now on.</summary>
        public void Run() => timer ??= new Timer(_ => EvaluateTriggers(), null, TimeSpan.Zero, TimeSpan.FromMilliseconds(250));

        public void EvaluateTriggers()
        {
            lock (triggers)
            {
                triggers.RemoveAll(t => t.Item1());
                Text = string.Join(Environment.NewLine, triggers.Select(t => t.Item2));
            }
        }
    }
}
