/*
 * Network statistics view that exposes the server name as a bindable dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    public partial class NetworkStats : UserControl
    {
        public NetworkStats()
        {
            InitializeComponent();
        }

        public string Server
        {
            get => (string)GetValue(ServerProperty);
            set => SetValue(ServerProperty, value);
        }

        /// <summary>
        /// Starts as an empty string rather than null until a server is assigned.
        /// </summary>
        public static readonly DependencyProperty ServerProperty =
            DependencyProperty.Register(nameof(Server), typeof(string), typeof(NetworkStats), new PropertyMetadata(string.Empty));
    }
}
