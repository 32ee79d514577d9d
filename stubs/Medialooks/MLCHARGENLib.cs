// Stand-in for MLCHARGENLib, the media engine's character generator that Windows alone has; it
// keeps the text items it is given and draws nothing.
using System.Collections.Generic;

namespace MLCHARGENLib
{
    public class CoMLCharGenClass
    {
        /// <summary>The text of each item shown, by item id.</summary>
        public Dictionary<string, string> Items { get; } = new();

        public void ItemTextSet(string itemId, string text) => Items[itemId] = text;
    }
}
