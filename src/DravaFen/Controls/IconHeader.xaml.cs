/*
 * Header control that exposes its text, a vector icon geometry and its own margin as dependency
 * properties, so XAML can bind, style or animate them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for IconHeader.xaml
    /// </summary>
    public partial class IconHeader : UserControl
    {
        public IconHeader()
        {
            InitializeComponent();
        }

        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public Geometry Icon
        {
            get => (Geometry)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// Hides the inherited Margin with a property backed by IconHeader's own MarginProperty,
        /// whose default leaves 15 above and 5 below.
        /// </summary>
        public Thickness Margin
        {
            get => (Thickness)GetValue(MarginProperty);
            set => SetValue(MarginProperty, value);
        }

        // Using a DependencyProperty as the backing store for Header.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(string), typeof(IconHeader), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Defaults to null, so the header has no icon geometry until one is assigned.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(Geometry), typeof(IconHeader),new PropertyMetadata(null));

        public static readonly DependencyProperty MarginProperty =
            DependencyProperty.Register("Margin", typeof(Thickness), typeof(IconHeader), new PropertyMetadata(new Thickness(0,15,0,5)));

    }
}
