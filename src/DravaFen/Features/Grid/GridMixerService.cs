/*
 * Builds one mixed preview that tiles every started input into a grid. The constructor creates the
 * mixer, gives its output the input's format with only the video format changed, and starts it.
 * Preview then toggles between two steps: adding one stream and one positioned video element per
 * started input, and removing every stream. The mixer preview is switched on or off to match, and
 * the isPreviewing flag is the only record of which step ran last.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using DravaFen.Features.Rayfin;
using SoldeNiaTools.SoldeNiaLive.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DravaFen.Features.Grid
{
    public class GridMixerService : ObservableObject
    {
        private readonly IEnumerable<SoldeNiaPreview> inputs;
        private readonly MMixerClass mixer;
        private int columns;
        private bool isPreviewing;
        private RelayCommand previewCmd;
        private int rows;
        private GridColumnConverter columnConverter = new GridColumnConverter();
        private GridRowConverter rowConverter = new GridRowConverter();

        public GridMixerService(IEnumerable<SoldeNiaPreview> inputs)
        {
            this.inputs = inputs;

            mixer = new MMixerClass();

            mixer.FormatVideoGet(eMFormatType.eMFT_Input, out M_VID_PROPS preview, out _, out _);
            preview.eVideoFormat = eMVideoFormat.MVID_FULL_HD_5994P;
            mixer.FormatVideoSet(eMFormatType.eMFT_Output, ref preview);

            mixer.ObjectStart(null);

            mixer.FilePlayStart();
        }

        public RelayCommand PreviewCmd => previewCmd ?? (previewCmd = new RelayCommand(Preview, false));

        public void AddVideosToMixer()
        {
            // Inputs whose IsStarted is null count as not started. The array is fixed here, so the
            // grid size and the loop both use the same count.
            var ptrs = inputs.Where(p => p.IsStarted ?? false).Select(p => p.GetSource()).ToArray();
            rows = (int)rowConverter.Convert(ptrs.Count(), null, null, CultureInfo.InvariantCulture);
            columns = (int)columnConverter.Convert(ptrs.Count(), null, null, CultureInfo.InvariantCulture);

            // Every new video element goes beneath the element at index 0. When that element is
            // null, the loop adds no streams at all.
            mixer.ElementsGetByIndex(0, out MElement element);

            for (int n = 0; n < ptrs.Count(); n++)
            {
                int col = n % columns;
                int row = (int)Math.Floor((double)n / columns);
                string id = $"stream_{n}";


                if (element != null)
                {
                    // Positions are centred on zero. With 2 columns and 2 rows, stream 3 gets col
                    // 1, row 1 and w = h = 0.5, so x = 0.5*1.5-0.5 = 0.25 and y = 0.5+0.5*(-1.5) =
                    // -0.25; stream 0 gets x = -0.25 and y = 0.25.
                    double w = 1.0 / columns;
                    double h = 1.0 / rows;

                    ///Add stream
                    mixer.StreamsAdd(id, ptrs[n], "live_src", string.Empty, out MItem item, 0);

                    ///Add elements for each stream
                    ((IMElements)element).ElementsAdd(string.Empty, "video", $"stream_id={id} w={w} h={h} x={w * (0.5 + col) - 0.5} y={0.5 + h * (-0.5 - row)} show=1", out MElement elem, 0);
                }
            }
        }

        public void Preview()
        {
            if (isPreviewing)
            {
                RemoveVideosFromMixer();
            }
            else
            {
                AddVideosToMixer();
            }

            // The flag flips after the streams change, so the preview is enabled exactly when
            // streams were just added.
            isPreviewing = !isPreviewing;
            mixer.PreviewEnable(string.Empty, 0, Convert.ToInt32(isPreviewing));
        }

        private void RemoveVideosFromMixer()
        {
            mixer.StreamsGetCount(out int count);

            // Index 0 is removed each time and the count is read again, because each removal
            // shifts the remaining streams down.
            while (count > 0)
            {
                mixer.StreamsRemoveByIndex(0, 0, 0);
                mixer.StreamsGetCount(out count);
            }
        }
    }
}
