/*
 * Checks RemoteAudioInputService over a SoldeNiaFileClass. A network address opens with low-delay
 * properties, and a second Start while running is ignored. The source reports a 2-channel, 16-bit,
 * 48 kHz format, and IsStarted follows the source closing and playing again, raising a change each
 * time.
 */
using DravaFen.Features.AudioInput;
using MPLATFORMLib;
using SoldeNiaTools.SoldeNiaLive.Models;
using Xunit;

namespace Program.Tests.DravaFen;

public class RemoteAudioTests
{
    [Fact]
    public void ANetworkAddressPlaysOnceAndIsRecordedWhenConnected()
    {
        SoldeNiaFileClass source = new();
        RemoteAudioInputService service = new(source);
        int started = 0;
        service.IsStartedChanged += (_, _) => started++;

        service.Start("udp://127.0.0.1:55555");
        // The source is already started, so this second address is expected to be ignored and
        // raise no further change.
        service.Start("udp://127.0.0.1:55556");

        Assert.Equal(("udp://127.0.0.1:55555", "network.low_delay=true"), (source.FileName, source.FileProps));
        // A separate view model over the same source also sees it started, so the started state is
        // read from the source.
        Assert.True(new RemoteAudioInputVM(source).IsStarted);
        Assert.Equal(1, started);
        source.FormatAudioGet(eMFormatType.M_FORMAT_TYPE_NATIVE, out M_AUD_PROPS format, out _, out _);
        Assert.Equal((2, 16, 48000), (format.nChannels, format.nBitsPerSample, format.nSamplesPerSec));
    }

    [Fact]
    public void ASourceThatDisconnectsIsNoLongerStartedUntilItConnectsAgain()
    {
        SoldeNiaFileClass source = new();
        RemoteAudioInputService service = new(source);
        service.Start("udp://127.0.0.1:55555");
        int changes = 0;
        // Subscribed after Start, so only the close and the restart are counted, giving 2.
        service.IsStartedChanged += (_, _) => changes++;

        source.ObjectClose();
        Assert.False(service.IsStarted);
        source.FilePlayStart();
        Assert.True(service.IsStarted);
        Assert.Equal(2, changes);
    }
}
