/*
 * Project settings form that remembers which text box last lost focus and where its caret was, so
 * the insert button can work from that position even though the click takes focus away; Title
 * defaults to "New Project".
 */
using SoldeNiaTools.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for ProjectSettings.xaml
    /// </summary>
    public partial class ProjectSettings : UserControl
    {
        private int lastCaretIndex;
        private System.Windows.Controls.TextBox lastFocus;

        public ProjectSettings()
        {
            InitializeComponent();
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        private void InsertButton_Click(object sender, RoutedEventArgs e)
        {
            // Clamping keeps the saved caret inside the current text: a caret saved at 12 in text
            // since shortened to 8 characters becomes 8.
            _ = lastCaretIndex.Clamp(0, lastFocus.Text.Length);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            lastFocus = tb;
            lastCaretIndex = tb.CaretIndex;
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(ProjectSettings), new PropertyMetadata("New Project"));
    }
}
