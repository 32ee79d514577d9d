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

        public virtual void ObjectClose()
        {
            IsStarted = false;
        }

        /// <summary>The formats set by type; an unset one reads as empty.</summary>
        public Dictionary<eMFormatType, M_AUD_PROPS> AudioFormats { get; } = new();

        public Dictionary<eMFormatType, M_VID_PROPS> VideoFormats { get; } = new();

        public void FormatAudioGet(eMFormatType eType, out M_AUD_PROPS pAudProps, out int pnBytesPerSec, out string pbsLayout)
        {
            AudioFormats.TryGetValue(eType, out pAudProps);
            pnBytesPerSec = pAudProps.nChannels * pAudProps.nBitsPerSample / 8 * pAudProps.nSamplesPerSec;
            pbsLayout = string.Empty;
        }

        public void FormatAudioSet(eMFormatType eType, ref M_AUD_PROPS pAudProps) => AudioFormats[eType] = pAudProps;

        public void FormatVideoGet(eMFormatType eType, out M_VID_PROPS pVidProps, out int pnAvgTimePerFrame, out string pbsLayout)
        {
            VideoFormats.TryGetValue(eType, out pVidProps);
            pnAvgTimePerFrame = 0;
            pbsLayout = string.Empty;
        }

        public void FormatVideoSet(eMFormatType eType, ref M_VID_PROPS pVidProps) => VideoFormats[eType] = pVidProps;
    }

    public class MLiveClass : MObjectBase
    {
    }

    public class MRendererClass : MObjectBase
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

    public enum eMFormatType
    {
        eMFT_Input,
        eMFT_Output,
        M_FORMAT_TYPE_NATIVE,
        M_FORMAT_TYPE_INTERMEDIATE,
        M_FORMAT_TYPE_REQUIRED_ACTIVE,
        M_FORMAT_TYPE_MIDDLEWARE_NATIVE,
    }

    public enum eMState
    {
        M_STATE_CLOSED,
        M_STATE_PLAYING,
    }

    public enum eMVideoFormat
    {
        MVID_FULL_HD_5994P,
    }

    public struct M_AUD_PROPS
    {
        public int nChannels;
        public int nBitsPerSample;
        public int nSamplesPerSec;

        public override string ToString() => $"{nChannels} ch {nBitsPerSample} bit {nSamplesPerSec} Hz";
    }

    public struct M_VID_PROPS
    {
        public eMVideoFormat eVideoFormat;
    }

    /// <summary>A file or network source: it keeps its name and plays once started.</summary>
    public class MFileClass : MObjectBase
    {
        public string FileName { get; private set; }

        public string FileProps { get; private set; }

        public void FileNameSet(string bsFileName, string bsProps)
        {
            FileName = bsFileName;
            FileProps = bsProps;
        }

        public virtual void FilePlayStart() => ObjectStart(null);

        public void ObjectStateGet(out eMState peState) => peState = IsStarted ? eMState.M_STATE_PLAYING : eMState.M_STATE_CLOSED;
    }

    public class MItem
    {
        public string Id { get; init; }

        public object Source { get; init; }
    }

    public interface IMElements
    {
        void ElementsAdd(string bsID, string bsType, string bsProps, out MElement ppElement, double dblTimeForChange);
    }

    /// <summary>A scene element of a mixer: its type, its properties and the elements inside it.</summary>
    public class MElement : IMElements
    {
        public string Type { get; init; }

        public string Props { get; init; }

        public List<MElement> Elements { get; } = new();

        public void ElementsAdd(string bsID, string bsType, string bsProps, out MElement ppElement, double dblTimeForChange)
        {
            ppElement = new MElement { Type = bsType, Props = bsProps };
            Elements.Add(ppElement);
        }
    }

    /// <summary>A mixer: the streams added to it and its scene, whose root element is at index 0.</summary>
    public class MMixerClass : MFileClass
    {
        public List<MItem> Streams { get; } = new();

        public MElement Scene { get; } = new() { Type = "scene" };

        public bool IsPreviewEnabled { get; private set; }

        public void ElementsGetByIndex(int nIndex, out MElement ppElement) => ppElement = nIndex == 0 ? Scene : null;

        public void StreamsAdd(string bsStreamID, object pSource, string bsFileName, string bsParams, out MItem ppItem, double dblTimeForChange)
        {
            ppItem = new MItem { Id = bsStreamID, Source = pSource };
            Streams.Add(ppItem);
        }

        public void StreamsGetCount(out int pnCount) => pnCount = Streams.Count;

        public void StreamsRemoveByIndex(int nIndex, int nReserved, double dblTimeForChange) => Streams.RemoveAt(nIndex);

        public void PreviewEnable(string bsChannel, int bAudio, int bVideo) => IsPreviewEnabled = bVideo != 0;
    }

    public class MWebRTC_PluginClass : MObjectBase
    {
    }
}
