using GalaSoft.MvvmLight;
using SoldeNia.Standard.Interfaces;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// The proxy the program's web requests go through, saved with the settings.
    /// </summary>
    public class ProxyVM : ObservableObject, ISetting
    {
        private static readonly IWebProxy SystemProxy = HttpClient.DefaultProxy;
        private string address;

        /// <summary>Such as http://proxy:3128; empty for the system's proxy.</summary>
        public string Address
        {
            get => address;
            set
            {
                if (Set(ref address, value))
                    HttpClient.DefaultProxy = string.IsNullOrWhiteSpace(value) ? SystemProxy : new WebProxy(value);
            }
        }

        public Task ApplySettingsAsync(object clone)
        {
            Address = ((ProxyVM)clone).Address;
            return Task.CompletedTask;
        }
    }
}
