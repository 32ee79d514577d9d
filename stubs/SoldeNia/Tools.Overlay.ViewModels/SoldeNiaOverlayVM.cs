// Stand-in for the maker's SoldeNiaTools.Overlay.ViewModels: a channel's overlay, drawn by the
// engine's character generator from the data the definitions name, which the message router hands
// it and it passes on; the engine draws nothing, so it has no items to load.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MLCHARGENLib;
using SoldeNiaTools.Communicators.DataTypes;
using SoldeNiaTools.Messaging.Interfaces;
using SoldeNiaTools.Settings.Interfaces;
using SoldeNiaTools.ViewModels;

namespace SoldeNiaTools.Overlay.ViewModels
{
    public class SoldeNiaOverlayVM : IMessageRouter
    {
        public SoldeNiaOverlayVM(int id, CoMLCharGenClass charGen, ISettingsService settings, string name, DataIOCollectionVM dataIO, IEnumerable<string> dataDefinitions)
        {
            Id = id;
            CharGen = charGen;
            Settings = settings;
            Name = name;
            DataIO = dataIO;
            DataDefinitions = dataDefinitions;
        }

        public event EventHandler<CommunicationData> Routed;

        public int Id { get; }

        public CoMLCharGenClass CharGen { get; }

        public ISettingsService Settings { get; }

        public string Name { get; }

        public DataIOCollectionVM DataIO { get; }

        public IEnumerable<string> DataDefinitions { get; }

        public Task LoadAsync() => Task.CompletedTask;

        public void Route(object sender, CommunicationData data) => Routed?.Invoke(sender, data);
    }
}
