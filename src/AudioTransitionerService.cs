/*
 * Exposes a command that runs MoveToAudio; the command is created on first read and reused
 * afterwards.
 */
using System.Windows;
using SoldeNia.Core.Desktop.Services;

/// <summary>
/// Transitioner Service for this application<br/>
/// </summary>
public sealed partial class AudioTransitionerService : TransitionerService
{
    GalaSoft.MvvmLight.CommandWpf.RelayCommand moveToAudioCmd;

    public GalaSoft.MvvmLight.CommandWpf.RelayCommand MoveToAudioCmd
    {
        get
        {
            // False leaves MvvmLight's keepTargetAlive off, so the command holds MoveToAudio's
            // target only weakly.
            return moveToAudioCmd ??= new(MoveToAudio, false);
        }
    }
}
