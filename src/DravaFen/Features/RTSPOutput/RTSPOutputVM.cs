/*
 * Keeps one RTSP writer in step with a channel's preview. Serve does all the work: it closes the
 * writer, then, when enabled and the preview has a source, names the writer with the address in
 * RTSP format and starts it on that source. Serve runs when Address or IsEnabled really changes
 * and whenever the preview's started state changes. An instance from the JSON constructor has no
 * writer, so Serve returns at once for it.
 */
using GalaSoft.MvvmLight;
using MPLATFORMLib;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.SoldeNiaLive.Models;
using System.Threading.Tasks;

namespace DravaFen.Features.RTSPOutput
{
    /// <summary>
    /// While enabled, serves a channel's preview as an RTSP stream at its address through the
    /// engine's writer, again whenever the preview starts another source.
    /// </summary>
    public class RTSPOutputVM : ObservableObject, ISetting, IId
    {
        private readonly SoldeNiaPreview preview;
        private readonly MWriterClass writer;
        private string address;
        private bool isEnabled;

        [JsonConstructor]
        public RTSPOutputVM(int id)
        {
            Id = id;
            // The default path ends in the channel's id, so each channel has its own path on the
            // same port.
            address = $"rtsp://0.0.0.0:8554/channel{id}";
        }

        public RTSPOutputVM(SoldeNiaPreview preview, int id, MWriterClass writer) : this(id)
        {
            this.preview = preview;
            this.writer = writer;
            // Runs Serve on every change of the preview's started state, so a newly started source
            // is picked up.
            preview.IsStartedChanged += (_, _) => Serve();
        }

        public string Address
        {
            get => address;
            set
            {
                // Set returns true only when the value differs, so assigning the same address does
                // not restart the stream.
                if (Set(ref address, value))
                    Serve();
            }
        }

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (Set(ref isEnabled, value))
                    Serve();
            }
        }

        public Task ApplySettingsAsync(object clone)
        {
            var settings = (RTSPOutputVM)clone;
            // Address is applied before IsEnabled, so when both differ Serve runs twice.
            Address = settings.Address;
            IsEnabled = settings.IsEnabled;
            return Task.CompletedTask;
        }

        private void Serve()
        {
            if (writer is null)
                return;
            // Closed before any start, and left closed when output is disabled or there is no
            // source.
            writer.ObjectClose();
            // The pattern fails on null, so a preview without a source leaves the writer closed.
            if (!IsEnabled || preview.GetSource() is not object source)
                return;
            writer.WriterNameSet(Address, "format='rtsp'");
            writer.ObjectStart(source);
        }
    }
}
