// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: watches a channel's inputs; the
// selected input is the one last started, and each change of an input's state is passed on, as
// is a selection of another kind of input.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class InputMonitorService
    {
        private IPreviewInputVM selectedInput;

        public InputMonitorService(IEnumerable<IPreviewInputVM> inputs)
        {
            foreach (var input in inputs)
            {
                input.IsStartedChanged += (sender, started) =>
                {
                    if (started == true)
                    {
                        SelectedInput = input;
                    }
                    IsStartedChanged?.Invoke(sender, started);
                };
            }
        }

        public event EventHandler<bool?> IsStartedChanged;

        public event EventHandler<IPreviewInputVM> SelectedInputTypeChanged;

        /// <summary>Makes the input the channel's selected one.</summary>
        public Task SelectInput(IPreviewInputVM input)
        {
            SelectedInput = input;
            return Task.CompletedTask;
        }

        public IPreviewInputVM SelectedInput
        {
            get => selectedInput;
            private set
            {
                bool isOtherType = selectedInput?.GetType() != value?.GetType();
                selectedInput = value;
                if (isOtherType)
                {
                    SelectedInputTypeChanged?.Invoke(this, value);
                }
            }
        }
    }
}
