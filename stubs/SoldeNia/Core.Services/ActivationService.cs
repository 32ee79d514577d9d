// Stand-in for the maker's SoldeNia.Core.Services: the cloud's activation of this machine's
// channels. It always refuses, so it never reports an activation.
using System;
using SoldeNia.Core.Models;

namespace SoldeNia.Core.Services
{
    public class ActivationService
    {
        public ActivationService(int numberOfChannels)
        {
        }

#pragma warning disable CS0067 // Never raised: no activation succeeds.
        public event EventHandler<ActivationResult> Activated;
#pragma warning restore CS0067
    }
}
