// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: watches a channel's inputs; the
// selected input is the one last started, and each change of an input's state is passed on.
using System;
using System.Collections.Generic;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class InputMonitorService
    {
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

        public IPreviewInputVM SelectedInput { get; private set; }
    }
}
