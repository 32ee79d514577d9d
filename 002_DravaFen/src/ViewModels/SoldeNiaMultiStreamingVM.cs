using GalaSoft.MvvmLight;
using DravaFen.Services;
using SoldeNia.Core.Enums;
using SoldeNia.Standard.Models;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// A channel's streams to the cloud.
    /// </summary>
    public class SoldeNiaMultiStreamingVM : ObservableObject
    {
        private bool? isStreaming = false;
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

        public int DataEmbedFrequency { get; set; }

        public double FrameRate { get; set; }

        public int Id { get; }

        public IEnumerable<IPreviewInput> Inputs { get; } = Array.Empty<IPreviewInput>();

        public bool IsDataEmbedded { get; set; }

        public bool? IsStreaming { get => isStreaming; private set => Set(ref isStreaming, value); }

        public FileLoggingService Logger { get; }

        /// <summary>The cloud presentation the stream goes to.</summary>
        public Presentation Presentation { get; set; }

        public Size Resolution { get; set; }

        /// <summary>The streamer in use, for example WebRTC or SRT.</summary>
        public ISoldeNiaStream SelectedStreamer { get; set; }

        public Server SelectedServer { get; set; }

        /// <summary>The cloud's servers the stream can go to.</summary>
        public IEnumerable<Server> Servers { get; set; } = new List<Server>();

        public Size SourceResolution { get; set; }

        public IEnumerable<ISoldeNiaStream> Streamers { get; } = Array.Empty<ISoldeNiaStream>();

        /// <summary>
        /// Whether streaming starts when the program opens.
        /// </summary>
        public bool StreamOnStart
        {
            get => streamOnStart;
            set => Set(nameof(StreamOnStart), ref streamOnStart, value);
        }

        public TransmissionTypes TransmissionType { get; private set; }

        /// <summary>The stream's key on the cloud: the presentation's, empty without one.</summary>
        public string GetStreamKey() => Presentation is null ? string.Empty : Presentation.Id.ToString();

        public void SetTransmissionType(TransmissionTypes transmissionType) => TransmissionType = transmissionType;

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
