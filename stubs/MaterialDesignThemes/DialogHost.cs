// Stand-in for MaterialDesignThemes.Wpf (not served here): the members the program uses.
// DialogHost shows its DialogContent over its content while IsOpen, and raises DialogOpened.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

    public class DialogOpenedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// The args carry no dialog session, unlike MaterialDesign's DialogOpenedEventArgs, whose
        /// Session lets a handler close the dialog.
        /// </summary>
        public DialogOpenedEventArgs(object source) : base(null, source) { }
    }

    public class DialogHost : ContentControl
    {
        public static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register(nameof(DialogContent), typeof(object), typeof(DialogHost));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(DialogHost),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public DialogHost()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            grid.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            var dialog = new FrameworkElementFactory(typeof(ContentPresenter));
            dialog.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding(nameof(DialogContent)) { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            dialog.SetBinding(VisibilityProperty, new System.Windows.Data.Binding(nameof(IsOpen))
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter()
            });
            dialog.SetValue(BackgroundProperty, Brushes.White);
            grid.AppendChild(dialog);
            // The dialog content sits in the same grid over the host's content on a plain white
            // background, not in MaterialDesign's popup over a dimmed overlay.
            Template = new ControlTemplate(typeof(DialogHost)) { VisualTree = grid };
        }

        public object DialogContent
        {
            get => GetValue(DialogContentProperty);
            set => SetValue(DialogContentProperty, value);
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public event DialogOpenedEventHandler DialogOpened;

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is true && d is DialogHost host)
            {
                host.DialogOpened?.Invoke(host, new DialogOpenedEventArgs(host));
            }
        }
    }
}
