// Stand-in for the sign-in with a Microsoft account: it signs in the local user with no group, so
// that the login flow runs.
using System.Threading.Tasks;

namespace DravaFen.Features.MSAL
{
    public class SignInService
    {
        public SignInService(MSALClientHelper msalClient, MSGraphHelper msGraphHelper)
        {
        }

        /// <summary>
        /// Signs in and gives the id of the user's group; empty, as the local user has none.
        /// </summary>
        public Task<string> SignInAsync() => Task.FromResult(string.Empty);
    }
}
