// Stand-in for the sign-in with a Microsoft account: the account's application settings.
namespace DravaFen.Features.MSAL
{
    public class AzureADConfig
    {
        public string ClientId { get; set; }

        public string TenantId { get; set; }

        public string Authority { get; set; }

        public string RedirectURI { get; set; }

        public string CacheFileName { get; set; }

        public string CacheDir { get; set; }
    }
}
