using System;
using System.Threading.Tasks;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Services;
using DravaFen.Features.MSAL;

namespace DravaFen.Services
{
    /// <summary>
    /// Logs the program in at start: the machine's licence is validated (Validated tells the
    /// answer); a refused validation ends the log-in, a valid one signs the user in, and LoggedIn
    /// gives the id of the user's group. The services are taken from the container when the
    /// log-in runs, since they are registered after this one.
    /// </summary>
    public class StreamLogInService
    {
        private readonly SimpleIoc ioc;

        public StreamLogInService(SimpleIoc ioc, int numberOfChannels)
        {
            this.ioc = ioc;
        }

        public event EventHandler<string> LoggedIn;

        public async Task LogIn()
        {
            if (!(await ioc.GetInstance<ValidationService>().ValidateAsync()).IsSuccess)
                return;
            string groupId = await ioc.GetInstance<SignInService>().SignInAsync();
            LoggedIn?.Invoke(this, groupId);
        }
    }
}
