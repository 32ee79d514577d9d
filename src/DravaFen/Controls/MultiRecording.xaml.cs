/*
 * Code-behind for a multi-recording view; it only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    public partial class MultiRecording : UserControl
    {
        public MultiRecording()
        {
            InitializeComponent();
        }
    }
}
