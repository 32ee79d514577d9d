// Stand-in for the maker's SoldeNia.Standard.Inspections.Services: the recent inspections, which
// the inspector service is handed.
namespace SoldeNia.Standard.Inspections.Services
{
    public class RecentInspectionService
    {
    }
}
