using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using SoldeNia.Core.Features.Client;
using SoldeNia.Standard.Models;
using DravaFen.API.Interfaces;
using DravaFen.Services;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Collections.Generic;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// A channel's streams to the cloud.
    /// </summary>
    public class SoldeNiaMultiStreamingVM : ObservableObject, IStreamConfiguration
    {
        private Presentation presentation;
        private bool streamOnStart;

        public SoldeNiaMultiStreamingVM()
        {
        }

        /// <summary>
        /// The streamers send the channel's inputs.
        /// </summary>
        public SoldeNiaMultiStreamingVM(IEnumerable<ISoldeNiaStream> streamers, IEnumerable<IPreviewInput> inputs, int id, FileLoggingService logger)
        {
            Streamers = streamers;
            Inputs = inputs;
            Id = id;
            Logger = logger;
        }

        public int Id { get; }

        public IEnumerable<IPreviewInput> Inputs { get; } = Array.Empty<IPreviewInput>();

        public FileLoggingService Logger { get; }

        public IEnumerable<ISoldeNiaStream> Streamers { get; } = Array.Empty<ISoldeNiaStream>();

        /// <summary>
        /// The presentation the channel streams to; PresentationId keeps its id for the next start.
        /// </summary>
        public Presentation Presentation
        {
            get => presentation;
            set
            {
                if (Set(nameof(Presentation), ref presentation, value) && value != null)
                    PresentationId = value.Id;
            }
        }

        public int PresentationId { get; set; }

        /// <summary>
        /// The cloud client the channel's stream is handed to.
        /// </summary>
        public StreamClientInfo StreamClientInfo { get; set; }

        /// <summary>
        /// Whether streaming starts when the program opens.
        /// </summary>
        public bool StreamOnStart
        {
            get => streamOnStart;
            set => Set(nameof(StreamOnStart), ref streamOnStart, value);
        }

        /// <summary>
        /// The presentations come from the cloud, which cannot be reached from here: none is added.
        /// </summary>
        public Task RefreshPresentationsAsync() => Task.CompletedTask;

        /// <summary>
        /// The stream goes to the cloud, which cannot be reached from here: none starts.
        /// </summary>
        public Task StartAsync() => Task.CompletedTask;
    }
}
