// Stand-in for MPLATFORMLib, the COM media engine that Windows alone has: the called members.
// Objects keep what the code sets and reads (devices, names, started state, the attached source)
// and produce no video or sound: each has one stereo audio track whose level is silence unless set.
using System.Collections.Generic;

namespace MPLATFORMLib
{
    public interface IMObject
    {
    }

    /// <summary>An object other engine objects can take their picture and sound from.</summary>
    public interface IMPlugins
    {
    }

    public interface IMAudio
    {
        void AudioTracksGetCount(out int pnCount);

        void AudioTrackGetByIndex(int nIndex, out string pbsTrackID, out MAudioTrack pTrack);
    }

    /// <summary>Loudness of a track: the VU meter of each channel in dB.</summary>
    public struct M_AUDIO_LOUDNESS
    {
        public float[] arrVUMeter;
    }

    public class MAudioTrack
    {
        /// <summary>The level the track reports; silence (minus infinity dB) on every channel until set.</summary>
        public M_AUDIO_LOUDNESS Loudness { get; set; } = new() { arrVUMeter = new[] { float.NegativeInfinity, float.NegativeInfinity } };

        public void TrackLoudnessGet(out int pnFlags, out M_AUDIO_LOUDNESS pLoudness)
        {
            pnFlags = 0;
            pLoudness = Loudness;
        }

        /// <summary>The track has as many channels as its meter.</summary>
        public void TrackChannelsGet(out int pnSourceChannels, out int pnChannelsMask, out int pnChannels)
        {
            pnSourceChannels = pnChannels = Loudness.arrVUMeter.Length;
            pnChannelsMask = (1 << pnChannels) - 1;
        }
    }

    public class MObjectBase : IMObject, IMPlugins, IMAudio
    {
        public MAudioTrack AudioTrack { get; } = new();

        public void AudioTracksGetCount(out int pnCount) => pnCount = 1;

        public void AudioTrackGetByIndex(int nIndex, out string pbsTrackID, out MAudioTrack pTrack)
        {
            pbsTrackID = nIndex == 0 ? "track-0" : null;
            pTrack = nIndex == 0 ? AudioTrack : null;
        }

        /// <summary>Devices set by type, for example "DEVICE" to the chosen input.</summary>
        public Dictionary<string, (string Name, string Param)> Devices { get; } = new();

        public bool IsStarted { get; private set; }

        /// <summary>The object handed to ObjectStart, for example the live source a writer records.</summary>
        public object StartedWith { get; private set; }

        public void DeviceSet(string bsDeviceType, string bsName, string bsParam)
        {
            Devices[bsDeviceType] = (bsName, bsParam);
        }

        /// <summary>Properties set by name, for example "object::audio_gain".</summary>
        public Dictionary<string, string> Props { get; } = new();

        public void PropsSet(string bsPropsName, string bsPropsValue)
        {
            Props[bsPropsName] = bsPropsValue;
        }

        public void ObjectStart(object pSourceObject)
        {
            StartedWith = pSourceObject;
            IsStarted = true;
        }

        public void ObjectClose()
        {
            IsStarted = false;
        }
    }

    public class MLiveClass : MObjectBase
    {
    }

    public class MMixerClass : MObjectBase
    {
    }

    public class MPreviewClass : MObjectBase
    {
    }

    public class MWebRTC_PluginClass : MObjectBase
    {
    }

    public class MWriterClass : MObjectBase
    {
        public string WriterName { get; private set; }

        public string WriterProps { get; private set; }

        public void WriterNameSet(string bsName, string bsProps)
        {
            WriterName = bsName;
            WriterProps = bsProps;
        }
    }
}
