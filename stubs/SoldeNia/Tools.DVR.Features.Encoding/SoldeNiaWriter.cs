// Stand-in for the maker's SoldeNiaTools.DVR.Features.Encoding: a channel's encoder, which names
// the engine's writer after the file it records and hands it the source; it measures how long it
// has written. The engine writes no file.
using System;
using GalaSoft.MvvmLight;
using MPLATFORMLib;
using SoldeNiaTools.DVR.Services;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Services;

namespace SoldeNiaTools.DVR.Features.Encoding
{
    public class SoldeNiaWriter : ObservableObject, IRecordingTimer, IEncoder
    {
        private readonly string format;
        private readonly MWriterClass writer;
        private readonly PrecisionTimer timer = new();
        private bool forceScaling;

        public SoldeNiaWriter()
        {
        }

        public SoldeNiaWriter(string format, MWriterClass writer)
        {
            this.format = format;
            this.writer = writer;
            timer.Tick += (_, _) => RecordingDurationChanged?.Invoke(this, timer.Duration);
        }

        /// <summary>
        /// The protocol, application name, scaling and statistics are the engine's to use; the
        /// engine here writes nothing, so the writer keeps none of them.
        /// </summary>
        public SoldeNiaWriter(string format, string protocol, string appName, VideoScalingService scalingService, MWriterClass writer, RecordingStatsService stats) : this(format, writer)
        {
        }

        public event EventHandler<TimeSpan> RecordingDurationChanged;

        /// <summary>The engine's video encoders a recording can use; the engine lists none here.</summary>
        public static string[] GetFilteredCodecs() => Array.Empty<string>();

        public bool ForceScaling
        {
            get => forceScaling;
            set => Set(ref forceScaling, value);
        }

        /// <summary>Whether the encoder splits the recording into files by itself.</summary>
        public bool IsSplittingEnabled { get; set; } = true;

        /// <summary>The file being written, or the last one written.</summary>
        public string Filename { get; private set; }

        /// <summary>Starts writing the source to the path with the format's extension; gives the file name.</summary>
        public string Start(object source, string path)
        {
            Open(path);
            writer.ObjectStart(source);
            timer.Start();
            return Filename;
        }

        /// <summary>Goes on writing to a new file; gives its name.</summary>
        public string Split(string path)
        {
            Open(path);
            return Filename;
        }

        public void Stop()
        {
            timer.Stop();
            writer.ObjectClose();
        }

        private void Open(string path)
        {
            Filename = $"{path}.{format}";
            writer.WriterNameSet(Filename, $"format='{format}'");
        }
    }
}
