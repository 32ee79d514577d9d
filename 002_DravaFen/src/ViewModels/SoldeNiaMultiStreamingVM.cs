using GalaSoft.MvvmLight;
using DravaFen.Services;
using SoldeNiaTools.SoldeNiaLive.Interfaces;
using System;
using System.Collections.Generic;

namespace DravaFen.ViewModels
{
    /// <summary>
    /// A channel's streams to the cloud.
    /// </summary>
    public class SoldeNiaMultiStreamingVM : ObservableObject
    {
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
        /// Whether streaming starts when the program opens.
        /// </summary>
        public bool StreamOnStart
        {
            get => streamOnStart;
            set => Set(nameof(StreamOnStart), ref streamOnStart, value);
        }
    }
}
