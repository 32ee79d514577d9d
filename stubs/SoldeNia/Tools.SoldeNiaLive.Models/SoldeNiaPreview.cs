// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: the media engine's preview of a
// source; it produces no picture. Its engine object is the source other outputs take.
using System;
using MPLATFORMLib;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaPreview
    {
        private readonly MPreviewClass preview = new();

        public event EventHandler<bool?> IsStartedChanged;

        public object GetSource() => preview;
    }
}
