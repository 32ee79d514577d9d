/*
 * Merges several recording timers into one: every source's duration event overwrites one shared
 * duration, so the latest report from any source wins. Listeners get a property-change
 * notification and RecordingDurationChanged only when the value actually differs.
 */
using GalaSoft.MvvmLight;
using SoldeNiaTools.Interfaces;
using System;

namespace DravaFen.Features.Recording;

public class CompositeRecordingTimer : ObservableObject, IRecordingTimer
{
    private TimeSpan recordingDuration;

    public CompositeRecordingTimer(params IRecordingTimer[] recordingTimers)
    {
        foreach (IRecordingTimer recordingTimer in recordingTimers)
        {
            recordingTimer.RecordingDurationChanged += (s, e) => RecordingDuration = e;
        }
    }

    public event EventHandler<TimeSpan>? RecordingDurationChanged;

    public TimeSpan RecordingDuration
    {
        get => recordingDuration;
        private set
        {
            if (!Set(ref recordingDuration, value))
            {
                return;
            }

            RecordingDurationChanged?.Invoke(this, recordingDuration);
        }
    }
}
