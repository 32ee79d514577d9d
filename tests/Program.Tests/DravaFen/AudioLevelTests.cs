/*
 * Checks that GetAudioLevel gives 0 with no reading or for a null object, and otherwise a level
 * from 0 to 100 taken from the last VU-meter channel.
 */
using DravaFen.Extensions;
using MPLATFORMLib;
using Xunit;

namespace Program.Tests.DravaFen;

public class AudioLevelTests
{
    [Fact]
    public void TheLastChannelsMeterGivesALevelFrom0To100()
    {
        var live = new MLiveClass();
        Assert.Equal(0, live.GetAudioLevel());

        // Only -20, the last entry, counts, so the level is 20 and not the 100 that 0 dB would
        // give.
        live.AudioTrack.Loudness = new M_AUDIO_LOUDNESS { arrVUMeter = new[] { 0f, -20f } };
        Assert.Equal(20, live.GetAudioLevel(), 6);

        live.AudioTrack.Loudness = new M_AUDIO_LOUDNESS { arrVUMeter = new[] { -60f, 0f } };
        Assert.Equal(100, live.GetAudioLevel());
        Assert.Equal(0, ((IMObject)null).GetAudioLevel());
    }
}
