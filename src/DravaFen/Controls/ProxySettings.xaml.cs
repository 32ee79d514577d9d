using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for ProxySettings.xaml
    /// </summary>
    public partial class ProxySettings : UserControl
    {
        /// <summary>
        /// Proxy settings panel; logic lives in bindings.
        /// </summary>
        public ProxySettings()
        {
            InitializeComponent();
        }
    }
}
