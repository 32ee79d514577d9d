/*
 * Holds the edge server's address and port for the settings and drives the connection through the
 * sources service. The settings copy built by the JSON constructor has no service or dialog.
 * ApplySettingsAsync copies the copy's address and port into the live instance, whose model is the
 * one handed to its constructor. The connected state comes from the service's IsConnectedChanged,
 * passed through the dispatcher so bindings update on its thread.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Interfaces;
using System.Net;
using System.Threading.Tasks;
using System.Windows;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// The edge server this machine joins and publishes to: its address and port (loopback and
    /// 44301 when unset), saved with the settings, and the connection to it.
    /// </summary>
    public class EdgeServerVM : ObservableObject, ISetting, IId
    {
        private readonly IDialogService dialogService;
        /// <summary>
        /// The full constructor replaces this with the injected model; the settings copy keeps this
        /// empty one, so its Address and Port start null.
        /// </summary>
        private readonly EdgeServerModel model = new();
        private readonly EdgeSourcesService sourcesService;
        private RelayCommand connectCmd;
        private RelayCommand disconnectCmd;
        private bool isConnected;

        [JsonConstructor]
        public EdgeServerVM(int id)
        {
            Id = id;
        }

        public EdgeServerVM(int id, EdgeSourcesService sourcesService, IDispatcher dispatcher, IDialogService dialogService, EdgeServerModel model) : this(id)
        {
            this.sourcesService = sourcesService;
            this.dialogService = dialogService;
            this.model = model;
            sourcesService.IsConnectedChanged += (_, e) => dispatcher.Invoke(() => IsConnected = e);
        }

        public string Address
        {
            get => model.Address?.ToString();
            set
            {
                model.Address = IPAddress.TryParse(value, out IPAddress address) ? address : null;
                RaisePropertyChanged();
            }
        }

        [PrimaryKey]
        public int Id { get; set; }

        [JsonIgnore]
        public bool IsConnected { get => isConnected; private set => Set(ref isConnected, value); }

        public int? Port
        {
            get => model.Port;
            set
            {
                model.Port = value;
                RaisePropertyChanged();
            }
        }

        [JsonIgnore]
        public RelayCommand ConnectCmd => connectCmd ??= new RelayCommand(async () =>
        {
            await sourcesService.ConnectAsync($"{model.Address ?? IPAddress.Loopback}:{model.Port ?? 44301}");
            if (!sourcesService.IsConnected)
                dialogService.Show("The edge server could not be reached.", "SoldeNia", MessageBoxButton.OK);
        });

        [JsonIgnore]
        public RelayCommand DisconnectCmd => disconnectCmd ??= new RelayCommand(async () => await sourcesService.DisconnectAsync());

        public Task ApplySettingsAsync(object clone)
        {
            var settings = (EdgeServerVM)clone;
            Address = settings.Address;
            Port = settings.Port;
            return Task.CompletedTask;
        }
    }
}
