// Stand-in for the maker's SoldeNiaTools.DVR.Helpers: the engine's video output devices (the video
// cards' outputs), which Windows alone has: none is found here.
using System;
using System.Collections.Generic;

namespace SoldeNiaTools.DVR.Helpers
{
    public static class OutputHelper
    {
        public static IEnumerable<string> GetValidOutputs() => Array.Empty<string>();
    }
}
