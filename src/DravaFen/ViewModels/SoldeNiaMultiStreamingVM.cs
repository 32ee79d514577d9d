using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNia.Core.Features.Client;
using DravaFen.API.Interfaces;
using DravaFen.Services;
using SoldeNia.Core.Enums;
using SoldeNia.Standard.Models;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// A channel's streams to the cloud; the stream's settings are saved with the settings.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class SoldeNiaMultiStreamingVM : ObservableObject, IStreamConfiguration, ISetting
    {
        private bool? isStreaming = false;
        private Presentation presentation;
        private bool streamOnStart;

        public SoldeNiaMultiStreamingVM()
        {
        }

        /// <summary>
        /// The streamers send the channel's inputs; the first is the one in use until another is chosen.
        /// </summary>
        public SoldeNiaMultiStreamingVM(IEnumerable<ISoldeNiaStream> streamers, IEnumerable<IPreviewInput> inputs, int id, FileLoggingService logger)
        {
            Streamers = streamers;
            SelectedStreamer = streamers.FirstOrDefault();
            Inputs = inputs;
            Id = id;
            Logger = logger;
        }

        public event EventHandler<bool?> IsStreamingChanged;

        [JsonProperty]
        public int DataEmbedFrequency { get; set; }

        [JsonProperty]
        public double FrameRate { get; set; }

        [PrimaryKey]
        public int Id { get; }

        public IEnumerable<IPreviewInput> Inputs { get; } = Array.Empty<IPreviewInput>();

        [JsonProperty]
        public bool IsDataEmbedded { get; set; }

        public bool? IsStreaming
        {
            get => isStreaming;
            private set
            {
                if (Set(ref isStreaming, value))
                    IsStreamingChanged?.Invoke(this, value);
            }
        }

        public FileLoggingService Logger { get; }

        [JsonProperty]
        public Size Resolution { get; set; }

        /// <summary>The streamer in use, for example WebRTC or SRT.</summary>
        public ISoldeNiaStream SelectedStreamer { get; set; }

        public Server SelectedServer { get; set; }

        /// <summary>The cloud's servers the stream can go to.</summary>
        public IEnumerable<Server> Servers { get; set; } = new List<Server>();

        public Size SourceResolution { get; set; }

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

        [JsonProperty]
        public int PresentationId { get; set; }

        /// <summary>
        /// The cloud client the channel's stream is handed to.
        /// </summary>
        public StreamClientInfo StreamClientInfo { get; set; }

        /// <summary>
        /// Whether streaming starts when the program opens.
        /// </summary>
        [JsonProperty]
        public bool StreamOnStart
        {
            get => streamOnStart;
            set => Set(nameof(StreamOnStart), ref streamOnStart, value);
        }

        public TransmissionTypes TransmissionType { get; private set; }

        public Task ApplySettingsAsync(object clone)
        {
            var settings = (SoldeNiaMultiStreamingVM)clone;
            DataEmbedFrequency = settings.DataEmbedFrequency;
            FrameRate = settings.FrameRate;
            IsDataEmbedded = settings.IsDataEmbedded;
            PresentationId = settings.PresentationId;
            Resolution = settings.Resolution;
            StreamOnStart = settings.StreamOnStart;
            return Task.CompletedTask;
        }

        /// <summary>The stream's key on the cloud: the presentation's, empty without one.</summary>
        public string GetStreamKey() => Presentation is null ? string.Empty : Presentation.Id.ToString();

        public void SetTransmissionType(TransmissionTypes transmissionType) => TransmissionType = transmissionType;

        /// <summary>
        /// The presentations come from the cloud, which cannot be reached from here: none is added.
        /// </summary>
        public Task RefreshPresentationsAsync() => Task.CompletedTask;

        /// <summary>Streams to the presentation, which only the cloud can take.</summary>
        public Task StartAsync()
        {
            IsStreaming = false;
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            IsStreaming = false;
            return Task.CompletedTask;
        }
    }
}
