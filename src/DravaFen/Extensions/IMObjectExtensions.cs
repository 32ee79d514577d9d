/*
 * Converts the loudness of a media object's first audio track into a 0 to 100 meter level,
 * returning 0 for null, -100 when there is no audio track and -1 when any call throws.
 */
using MPLATFORMLib;
using System;

namespace DravaFen.Extensions
{
    public static class IMObjectExtensions
    {
        public static double GetAudioLevel(this IMObject obj)
        {
            if (obj == null) return 0;
            try
            {
                var audioObj = obj as IMAudio;
                if (audioObj is null) return -100;
                audioObj.AudioTracksGetCount(out var count);
                if (count <= 0) return -100;
                audioObj.AudioTrackGetByIndex(0,out _, out var track);
                if (track is null) return -100;
                track.TrackLoudnessGet(out _, out var trackLoudness);
                track.TrackChannelsGet(out _, out _, out var channels);
                // The last channel's VU entry v gives 10^(v/20+2)*2: -20 yields 20, -40 yields 2,
                // and anything above about -6 is clamped to 100.
                float vum = trackLoudness.arrVUMeter[channels - 1]/20;
                double level = Math.Pow(10,vum + 2) * 2;
                level = level > 100 ? 100 : level;
                level = level < 0 ? 0 : level;
                return level;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
