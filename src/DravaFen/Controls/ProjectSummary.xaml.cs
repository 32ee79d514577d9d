/*
 * Project summary view that exposes a bindable OpensFolder flag, which is false by default.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for ProjectSummary.xaml
    /// </summary>
    public partial class ProjectSummary : UserControl
    {
        public ProjectSummary()
        {
            InitializeComponent();
        }

        public bool OpensFolder
        {
            get => (bool)GetValue(OpensFolderProperty);
            set => SetValue(OpensFolderProperty, value);
        }

        public static readonly DependencyProperty OpensFolderProperty =
            DependencyProperty.Register(nameof(OpensFolder), typeof(bool), typeof(ProjectSummary), new PropertyMetadata(false));
    }
}
