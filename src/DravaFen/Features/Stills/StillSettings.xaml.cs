using System.Windows.Controls;

namespace DravaFen.Features.Stills;

/// <summary>
/// Interaction logic for StillSettings.xaml
/// </summary>
public partial class StillSettings : UserControl
{
    /// <summary>
    /// Code-behind for the still settings view.
    /// </summary>
    public StillSettings()
    {
        InitializeComponent();
    }
}
