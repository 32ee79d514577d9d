// Stand-in for the maker's SoldeNia.Standard.Models: a presentation of the cloud, which channels
// stream to.
namespace SoldeNia.Standard.Models
{
    public class Presentation
    {
        public int Id { get; set; }

        public bool IsArchived { get; set; }

        /// <summary>Whether the presentation carries data along with its streams.</summary>
        public bool IsDataEnabled { get; set; }

        public bool IsOneTime { get; set; }
    }
}
