// Stand-in for the maker's SoldeNiaTools.Services: the wizard that adds a data source to a
// collection and its relay. The program creates it at start-up; no member of it is called.
using SoldeNiaTools.Communicators;
using SoldeNiaTools.ViewModels;

namespace SoldeNiaTools.Services
{
    public class DataWizardService
    {
        public DataWizardService(DataIOCollectionVM collection, DataRelayService relay, string name)
        {
        }
    }
}
