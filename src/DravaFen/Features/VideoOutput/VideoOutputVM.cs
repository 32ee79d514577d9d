/*
 * Sends a channel's preview source to the output device the user picks, through the renderer.
 * Render runs when SelectedOutput changes and whenever the preview raises IsStartedChanged. Each
 * run first closes what the renderer holds, then starts the source on the chosen device only when
 * both an output and a source exist. The JSON constructor makes an instance with no preview or
 * renderer that only carries the saved selection.
 */
using GalaSoft.MvvmLight;
using MPLATFORMLib;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using SoldeNiaTools.Attributes;
using SoldeNiaTools.SoldeNiaLive.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DravaFen.Features.VideoOutput
{
    /// <summary>
    /// Shows a channel's preview on the video output chosen, through the engine's renderer, again
    /// whenever the preview starts another source; none while no output is chosen.
    /// </summary>
    public class VideoOutputVM : ObservableObject, ISetting, IId
    {
        private readonly SoldeNiaPreview preview;
        private readonly MRendererClass renderer;
        private string selectedOutput;

        [JsonConstructor]
        public VideoOutputVM(int id)
        {
            Id = id;
        }

        public VideoOutputVM(SoldeNiaPreview preview, IEnumerable<string> outputs, int id, MRendererClass renderer) : this(id)
        {
            this.preview = preview;
            this.renderer = renderer;
            Outputs = outputs;
            // Rendering again on each start or stop lets the output follow the preview's current
            // source.
            preview.IsStartedChanged += (_, _) => Render();
        }

        [PrimaryKey]
        public int Id { get; set; }

        [JsonIgnore]
        public IEnumerable<string> Outputs { get; } = Array.Empty<string>();

        public string SelectedOutput
        {
            get => selectedOutput;
            set
            {
                // Set returns false when the value is the same, so picking the same output again
                // does not restart rendering.
                if (Set(ref selectedOutput, value))
                    Render();
            }
        }

        public Task ApplySettingsAsync(object clone)
        {
            // The value goes through the setter, so applying a different output renders at once.
            SelectedOutput = ((VideoOutputVM)clone).SelectedOutput;
            return Task.CompletedTask;
        }

        private void Render()
        {
            if (renderer is null)
                return;
            // The close comes before the checks, so clearing the output or losing the source
            // leaves the renderer closed.
            renderer.ObjectClose();
            // The pattern fails when GetSource returns null, which means there is nothing to
            // start.
            if (SelectedOutput is null || preview.GetSource() is not object source)
                return;
            renderer.DeviceSet("renderer", SelectedOutput, string.Empty);
            renderer.ObjectStart(source);
        }
    }
}
