/*
 * Code-behind for a WPF user control that exposes two boolean settings as dependency properties,
 * so they can be set in XAML or bound to a view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Recording;

public partial class RecordingSettings : UserControl
{
    /// <summary>
    /// Defaults to true, so audio is on unless a binding or setter turns it off.
    /// </summary>
    public static readonly DependencyProperty IsAudioEnabledProperty = DependencyProperty.Register(nameof(IsAudioEnabled), typeof(bool), typeof(RecordingSettings), new PropertyMetadata(true));

    /// <summary>
    /// Defaults to false.
    /// </summary>
    public static readonly DependencyProperty SaveAsSeparateProperty = DependencyProperty.Register(nameof(SaveAsSeparate), typeof(bool), typeof(RecordingSettings), new PropertyMetadata(false));

    public RecordingSettings()
    {
        InitializeComponent();
    }

    public bool IsAudioEnabled
    {
        get => (bool)GetValue(IsAudioEnabledProperty);
        set => SetValue(IsAudioEnabledProperty, value);
    }

    public bool SaveAsSeparate
    {
        get => (bool)GetValue(SaveAsSeparateProperty);
        set => SetValue(SaveAsSeparateProperty, value);
    }
}
