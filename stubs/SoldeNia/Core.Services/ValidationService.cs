// Stand-in for the maker's SoldeNia.Core.Services: the cloud's validation of this machine's
// streaming licence. It always refuses.
using System;
using System.Threading.Tasks;
using SoldeNia.Core.Models;

namespace SoldeNia.Core.Services
{
    public class ValidationService
    {
        public ValidationService(Uri address)
        {
        }

        public event EventHandler<ActivationResult> Validated;

        public Task<ActivationResult> ValidateAsync()
        {
            var result = new ActivationResult(false, "This machine's licence cannot be validated.");
            Validated?.Invoke(this, result);
            return Task.FromResult(result);
        }
    }
}
