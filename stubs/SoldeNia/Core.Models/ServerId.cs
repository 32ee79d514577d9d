// Stand-in for the maker's SoldeNia.Core.Models: a streaming server by name and address.
namespace SoldeNia.Core.Models
{
    public class ServerId
    {
        public string Name { get; set; }

        public string Address { get; set; }
    }
}
