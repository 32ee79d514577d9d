// Stand-in for the maker's SoldeNia.Core.Desktop.ViewModels: the saved choice of the clock the
// program uses among those of a composite time source.
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SoldeNia.Core.Services;
using SoldeNia.Standard.Interfaces;

namespace SoldeNia.Core.Desktop.ViewModels
{
    public class TimeSourceVM : ObservableObject, ISetting
    {
        private readonly CompositeTimeSource timeSource;
        private int selectedIndex;

        public TimeSourceVM(CompositeTimeSource timeSource)
        {
            this.timeSource = timeSource;
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                // A saved copy has no time source.
                if (Set(ref selectedIndex, value) && timeSource != null)
                    timeSource.SelectedIndex = value;
            }
        }

        public Task ApplySettingsAsync(object clone)
        {
            SelectedIndex = ((TimeSourceVM)clone).SelectedIndex;
            return Task.CompletedTask;
        }
    }
}
