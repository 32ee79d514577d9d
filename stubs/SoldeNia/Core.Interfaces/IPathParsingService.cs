// Stand-in for the maker's SoldeNia.Core.Interfaces: fills the ${...} fields of a path template.
namespace SoldeNia.Core.Interfaces
{
    public interface IPathParsingService
    {
        string Parse(string template);
    }
}
