/*
 * Keeps the channel shown large in priority mode. It starts as the first given priority video, and
 * the command replaces it with the entry its parameter matches, then asks the global settings to
 * switch to priority mode.
 */
using DravaFen.Models;
using DravaFen.ViewModels;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SoldeNiaTools.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace DravaFen.Services
{
    /// <summary>
    /// The channel shown large in priority mode, the first until another is chosen; choosing one
    /// (by its parts, its camera or its preview) leaves grid mode.
    /// </summary>
    public class PriorityVideoService : ObservableObject
    {
        private readonly IDispatcher dispatcher;
        private readonly GlobalSettingsVM globalSettings;
        private readonly IEnumerable<PriorityVideo> priorityVideos;
        private PriorityVideo priorityVideo;
        private RelayCommand<object> setPriorityVideoCmd;

        public PriorityVideoService(IEnumerable<PriorityVideo> priorityVideos, GlobalSettingsVM globalSettings, SKUVM skuVM, IDispatcher dispatcher)
        {
            this.priorityVideos = priorityVideos;
            // An empty sequence leaves this null until the command picks one.
            priorityVideo = priorityVideos.FirstOrDefault();
            this.globalSettings = globalSettings;
            this.dispatcher = dispatcher;
        }

        public PriorityVideo PriorityVideo
        {
            get => priorityVideo;
            private set => Set(ref priorityVideo, value);
        }

        /// <summary>
        /// Built on first use and reused after that.
        /// </summary>
        public RelayCommand<object> SetPriorityVideoCmd => setPriorityVideoCmd ??= new RelayCommand<object>(source =>
        {
            // The parameter is an object, so each == compares references against the entry, its
            // RayfinService or its PreviewVM.
            PriorityVideo chosen = priorityVideos.FirstOrDefault(p => p == source || p.RayfinService == source || p.PreviewVM == source);
            if (chosen is null)
                return;
            // The setter raises the change notification on the dispatcher.
            dispatcher.Invoke(() => PriorityVideo = chosen);
            // Without global settings the selection still changes, but the mode stays as it is.
            globalSettings?.ToPriorityModeCmd.Execute(null);
        });
    }
}
