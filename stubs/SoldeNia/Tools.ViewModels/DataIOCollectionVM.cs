// Stand-in for the maker's SoldeNiaTools.ViewModels: the data sources (or outputs) of a relay,
// saved with the settings and joined to the relay again when the saved copy is applied; an input
// added by the program joins the relay without being saved.
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.Communicators;
using SoldeNiaTools.Communicators.Interfaces;

namespace SoldeNiaTools.ViewModels
{
    public class DataIOCollectionVM : ObservableObject, ISetting, IId
    {
        private readonly DataRelayService relay;

        public DataIOCollectionVM(DataRelayService relay, int id)
        {
            this.relay = relay;
            Id = id;
        }

        public event EventHandler SettingsApplied;

        [PrimaryKey]
        public int Id { get; set; }

        public ObservableCollection<ICommunicator> Communicators { get; } = new();

        [JsonIgnore]
        public string HintText { get; set; }

        [JsonIgnore]
        public string DataHeader { get; set; }

        public async Task ApplySettingsAsync(object clone)
        {
            foreach (var communicator in ((DataIOCollectionVM)clone).Communicators)
            {
                Communicators.Add(communicator);
                await relay.AddAsync(communicator);
            }
            SettingsApplied?.Invoke(this, EventArgs.Empty);
        }

        public Task Add(ICommunicator communicator) => relay.AddAsync(communicator);
    }
}
