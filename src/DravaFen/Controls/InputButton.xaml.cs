/*
 * Input button view whose constructor hooks DataContextChanged before InitializeComponent, so a
 * data context assigned while the XAML loads also reaches the handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    public partial class InputButton : UserControl
    {
        public InputButton()
        {
            DataContextChanged += InputButton_DataContextChanged;
            InitializeComponent();
        }

        private void InputButton_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void InputButton_FrameGrabTaken(object sender, string file)
        {
        }
    }
}
