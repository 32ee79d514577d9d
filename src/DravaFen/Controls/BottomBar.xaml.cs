/*
 * Code-behind for a bottom bar view that only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    public partial class BottomBar : UserControl
    {
        public BottomBar()
        {
            InitializeComponent();
        }
    }
}
