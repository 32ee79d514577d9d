// Stand-in for the maker's SoldeNia.Inspector.WPF.ViewModels: the dive plan the locator exposes;
// nothing creates or calls it.
namespace SoldeNia.Inspector.WPF.ViewModels
{
    public class DivePlanVM
    {
    }
}
