// Stand-in for the maker's SoldeNiaTools.ViewModels: the program's data inputs and outputs.
namespace SoldeNiaTools.ViewModels
{
    public class DataIOCollectionVM
    {
    }
}
