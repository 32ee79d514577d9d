// Stand-in for the maker's SoldeNia.Standard.Interfaces: a settings object that takes the values
// of a saved copy of itself.
using System.Threading.Tasks;

namespace SoldeNia.Standard.Interfaces
{
    public interface ISetting
    {
        Task ApplySettingsAsync(object clone);
    }
}
