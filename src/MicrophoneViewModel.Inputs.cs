using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.CoreAudioApi;
using SoldeNia.Standard.Extensions;

public sealed partial class MicrophoneViewModel
{
    /// <summary>
    /// The names of the active audio inputs; none where the machine has no Core Audio.
    /// </summary>
    private static IEnumerable<string> GetMicInputs()
    {
        try
        {
            using var enumerator = new MMDeviceEnumerator();
            return enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active)
                .Select(device => device.FriendlyName)
                .ToList();
        }
        catch (Exception ex) when (ex is DllNotFoundException or System.Runtime.InteropServices.COMException)
        {
            return Enumerable.Empty<string>();
        }
    }

    private async void StartAudio() => await StartAudioAsync();

    /// <summary>
    /// Mutes or unmutes the live input that the server pulls.
    /// </summary>
    private void Mute()
    {
        IsMuted = !IsMuted;
        MLiveImpl.PropsSet("object::audio_gain", IsMuted ? "-100" : "0");
    }

    private void Refresh()
    {
        MicInputs.Clear();
        MicInputs.AddRange(GetMicInputs());
    }
}
