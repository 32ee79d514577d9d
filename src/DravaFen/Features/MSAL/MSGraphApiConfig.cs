// Stand-in for the sign-in with a Microsoft account: where the account's groups are read.
namespace DravaFen.Features.MSAL
{
    public class MSGraphApiConfig
    {
        public string MSGraphBaseUrl { get; set; }

        public string Scopes { get; set; }
    }
}
