// Stand-in for the sign-in with a Microsoft account: the sign-in service is not rebuilt here, so no
// account signs in through it.
namespace DravaFen.Features.MSAL
{
    public class MSALClientHelper
    {
        public MSALClientHelper(AzureADConfig config)
        {
        }
    }
}
