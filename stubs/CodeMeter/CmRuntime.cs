// Stand-in for the CodeMeter runtime, the licence server (dongles and licence files) that holds
// the program's licences and that this machine does not have: it finds no licence.
using System;
using System.Collections.Generic;

namespace CodeMeter
{
    /// <summary>A licence entry of the runtime: its product code, expiry, units and feature bits.</summary>
    public class CmProductItem
    {
        public uint ProductCode { get; init; }

        public DateTime Expiration { get; init; }

        public int UnitCounter { get; init; }

        public uint FeatureMap { get; init; }
    }

    public static class CmRuntime
    {
        /// <summary>The licence entries the runtime holds for this program: none here.</summary>
        public static IReadOnlyList<CmProductItem> FindProductItems() => Array.Empty<CmProductItem>();
    }
}
