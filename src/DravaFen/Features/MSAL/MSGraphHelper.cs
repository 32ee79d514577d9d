// Stand-in for the sign-in with a Microsoft account: reads no groups, since no account signs in.
namespace DravaFen.Features.MSAL
{
    public class MSGraphHelper
    {
        public MSGraphHelper(MSGraphApiConfig config, MSALClientHelper msalClient)
        {
        }
    }
}
