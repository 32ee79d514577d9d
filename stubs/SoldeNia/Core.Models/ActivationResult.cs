// Stand-in for the maker's SoldeNia.Core.Models: the answer to a validation or an activation.
namespace SoldeNia.Core.Models
{
    public record ActivationResult(bool IsSuccess, string Message);
}
