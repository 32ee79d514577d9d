using MLCHARGENLib;
using SoldeNiaTools.SoldeNiaLive.ViewModels;

namespace DravaFen.Features.Nexus
{
    /// <summary>
    /// Writes the text Nexus sends on the channel's character generator, as one item.
    /// </summary>
    public class NexusOverlayer
    {
        public const string ItemId = "Nexus";
        private readonly CoMLCharGenClass charGen;

        public NexusOverlayer(PreviewVM previewVM, CoMLCharGenClass charGen)
        {
            this.charGen = charGen;
        }

        public void Write(string text) => charGen.ItemTextSet(ItemId, text);
    }
}
