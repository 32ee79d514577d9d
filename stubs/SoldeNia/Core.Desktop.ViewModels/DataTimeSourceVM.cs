// Stand-in for the maker's SoldeNia.Core.Desktop.ViewModels: the saved choice of the data source,
// by its index among the data inputs (-1: none), whose data sets the data clock.
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SoldeNia.Core.Services;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.ViewModels;

namespace SoldeNia.Core.Desktop.ViewModels
{
    public class DataTimeSourceVM : ObservableObject, ISetting
    {
        private readonly DataIOCollectionVM dataInputs;
        private readonly DataTimeSource timeSource;
        private int index;

        public DataTimeSourceVM(int index, DataIOCollectionVM dataInputs, DataTimeSource timeSource)
        {
            this.dataInputs = dataInputs;
            this.timeSource = timeSource;
            Index = index;
        }

        public int Index
        {
            get => index;
            set
            {
                Set(ref index, value);
                // A saved copy has no time source.
                if (timeSource != null)
                    timeSource.Communicator = dataInputs.Communicators.ElementAtOrDefault(value);
            }
        }

        public Task ApplySettingsAsync(object clone)
        {
            Index = ((DataTimeSourceVM)clone).Index;
            return Task.CompletedTask;
        }
    }
}
