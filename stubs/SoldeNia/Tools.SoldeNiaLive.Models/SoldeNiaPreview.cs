// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: the media engine's preview of a
// source. It keeps the source it shows and its started state; it produces no picture.
using System;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaPreview
    {
        private object source;

        public SoldeNiaPreview()
        {
        }

        public SoldeNiaPreview(int index)
        {
            Index = index;
        }

        public event EventHandler<bool?> IsStartedChanged;

        public int Index { get; }

        public bool? IsStarted { get; private set; } = false;

        /// <summary>The engine object shown, which a mixer takes as a stream.</summary>
        public object GetSource() => source;

        public void Start(object source)
        {
            this.source = source;
            IsStarted = true;
            IsStartedChanged?.Invoke(this, IsStarted);
        }

        public void Stop()
        {
            source = null;
            IsStarted = false;
            IsStartedChanged?.Invoke(this, IsStarted);
        }
    }
}
