// Stand-in for the maker's SoldeNia.Standard.Interfaces: an object with a numeric identity.
namespace SoldeNia.Standard.Interfaces
{
    public interface IId
    {
        int Id { get; set; }
    }
}
