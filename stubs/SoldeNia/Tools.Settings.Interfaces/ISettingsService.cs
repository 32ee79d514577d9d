// Stand-in for the maker's SoldeNiaTools.Settings.Interfaces: a store of settings.
namespace SoldeNiaTools.Settings.Interfaces
{
    public interface ISettingsService
    {
    }
}
