// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: the media engine's preview of a
// source; it produces no picture.
namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaPreview
    {
    }
}
