// Stand-in for the maker's SoldeNiaTools.SubCUI.Services: the folder picker of the settings views.
// The program creates it at start-up; no member of it is called.
namespace SoldeNiaTools.SubCUI.Services
{
    public class FolderPickingService
    {
    }
}
