// Stand-in for the maker's SoldeNiaTools.Overlay.ViewModels: a channel's overlay, drawn by the
// engine's character generator from the data the definitions name; the engine draws nothing.
using System.Collections.Generic;
using MLCHARGENLib;
using SoldeNiaTools.Settings.Interfaces;
using SoldeNiaTools.ViewModels;

namespace SoldeNiaTools.Overlay.ViewModels
{
    public class SoldeNiaOverlayVM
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

        public int Id { get; }

        public CoMLCharGenClass CharGen { get; }

        public ISettingsService Settings { get; }

        public string Name { get; }

        public DataIOCollectionVM DataIO { get; }

        public IEnumerable<string> DataDefinitions { get; }
    }
}
