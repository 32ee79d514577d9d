// Stand-in for the maker's SoldeNia.Inspector.WPF.UI.Services: the inspection file picker the
// locator exposes; nothing creates or calls it.
namespace SoldeNia.Inspector.WPF.UI.Services
{
    public class InspectionFilePickingService
    {
    }
}
