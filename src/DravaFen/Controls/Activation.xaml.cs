/*
 * Hosts the activation view and passes clicked hyperlinks to the operating system shell, so they
 * open in the default handler rather than inside the app.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace DravaFen.Controls;

public partial class Activation : UserControl
{
    public Activation()
    {
        InitializeComponent();
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri)
        {
            UseShellExecute = true
        });
        e.Handled = true;
    }
}
