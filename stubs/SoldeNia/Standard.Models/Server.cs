// Stand-in for the maker's SoldeNia.Standard.Models: a cloud server a stream is sent to.
namespace SoldeNia.Standard.Models
{
    public record Server(int Id);
}
