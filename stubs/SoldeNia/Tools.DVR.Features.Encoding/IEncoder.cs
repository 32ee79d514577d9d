// Stand-in for the maker's SoldeNiaTools.DVR.Features.Encoding: an encoder a channel's output is
// written by.
namespace SoldeNiaTools.DVR.Features.Encoding
{
    public interface IEncoder
    {
    }
}
