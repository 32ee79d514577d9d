/*
 * Exposes app-wide flags and a count for previews, recordings and RDI as one observable object.
 * The constructor subscribes to each source's change event and answers with PropertyChanged for
 * the flags that event can affect. The flags hold no state of their own and are recomputed from
 * the stored collections on every read, so a notification only tells bindings to re-read, and the
 * value they read reflects the sources at that moment.
 */
using GalaSoft.MvvmLight;
using DravaFen.API.Interfaces;
using DravaFen.Features.RDI;
using DravaFen.Features.Recording;
using SoldeNiaTools.Enums;
using SoldeNiaTools.SoldeNiaLive.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DravaFen.Features.Grid {
    public class GlobalStateListener : ObservableObject {
        private readonly IEnumerable<PreviewVM> previewVMs;
        private readonly IEnumerable<RDIService> rdiServices;
        private readonly IEnumerable<RecordingSelectionService> rayfinRecordings;
        private readonly IEnumerable<IRecorder> recorders;

        public GlobalStateListener(
            IEnumerable<PreviewVM> previewVMs,
            IEnumerable<IRecorder> recorders,
            IEnumerable<RDIService> rdiServices,
            IEnumerable<RecordingSelectionService> rayfinRecordings
        ) {
            // Each null collection is rejected with ArgumentException, not ArgumentNullException,
            // before any subscription is made.
            if (previewVMs == null) {
                throw new ArgumentException($"{nameof(previewVMs)} cannot be null");
            }
            if (recorders == null) {
                throw new ArgumentException($"{nameof(recorders)} cannot be null");
            }
            if (rdiServices == null) {
                throw new ArgumentException($"{nameof(rdiServices)} cannot be null");
            }
            if (rayfinRecordings == null) {
                throw new ArgumentException($"{nameof(rayfinRecordings)} cannot be null");
            }

            foreach (PreviewVM previewVM in previewVMs) {
                // A preview starting or stopping can change both the any-started flag and the
                // count, so both are raised.
                previewVM.IsStartedChanged += (_, __) => {
                    RaisePropertyChanged(nameof(IsAnyPreviewStarted));
                    RaisePropertyChanged(nameof(NumberOfStartedInputs));
                };
            }

            foreach (IRecorder recorder in recorders) {
                // Recorders feed only the topside recording flag.
                recorder.IsRecordingChanged += (_, __) => {
                    RaisePropertyChanged(nameof(IsAnyTopsideRecordingStarted));
                };
            }

            foreach (RDIService rdiService in rdiServices) {
                // An RDI change raises both RDI flags, since the topside flag is the general one
                // narrowed to services whose IsInternalRDI is false.
                rdiService.IsRDIingChanged += (_, __) => {
                    RaisePropertyChanged(nameof(IsAnyTopsideRDIStarted));
                    RaisePropertyChanged(nameof(IsAnyRDIStarted));
                };
            }

            foreach (RecordingSelectionService rayfinRecording in rayfinRecordings) {
                // Null entries are skipped here, and IsAnyRecordingStarted excludes them in the
                // same way.
                if (rayfinRecording is not null) {
                    rayfinRecording.RecordingStateChanged += (_, __) => {
                        RaisePropertyChanged(nameof(IsAnyRecordingStarted));
                    };
                }

            }

            // The collections are stored after subscribing, and the flags enumerate them again on
            // every read instead of caching results.
            this.previewVMs = previewVMs;
            this.recorders = recorders;
            this.rdiServices = rdiServices;
            this.rayfinRecordings = rayfinRecordings;
        }

        /// <summary>
        /// There are a limited number of started inputs, this will check the count of started inputs and inform the UI
        /// </summary>
        public int NumberOfStartedInputs => previewVMs.Where(p => p.IsStarted == true).ToList().Count;

        /// <summary>
        /// Are any nessecary inputs at all started
        /// </summary>
        public bool IsAnyPreviewStarted => previewVMs
            .Any(p => p.IsStarted);

        /// <summary>
        /// Is there anything using *topside* RDI
        /// </summary>
        public bool IsAnyTopsideRDIStarted => this.rdiServices
            .Any(r => r?.IsRDIing == true && r?.IsInternalRDI == false);

        /// <summary>
        /// Is there anything using RDI
        /// </summary>
        public bool IsAnyRDIStarted => this.rdiServices
            .Any(r => r?.IsRDIing == true);

        /// <summary>
        /// Is there anything using recording at the topside
        /// </summary>
        public bool IsAnyTopsideRecordingStarted => this.recorders
            .Any(r => r?.IsRecording == true);

        /// <summary>
        /// Is any Rayfin recording started
        /// </summary>
        public bool IsAnyRecordingStarted => this.rayfinRecordings.Any(r => r is not null && r.RecordingState == RecordingStates.Started);
    }
}
