/*
 * Code-behind for a grid view that plays its FrameGrabTaken storyboard whenever a picture is saved
 * or a still is taken. It also lets a button send its own data item to the priority video command.
 * Subscriptions are made when the data context changes, through the application's Locator
 * resource. Each event handler hops onto the control's dispatcher before touching the UI. Columns
 * and Rows are dependency properties that default to 3.
 */
using DravaFen.Features.Rayfin;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Grid
{
    /// <summary>
    /// Interaction logic for GridMode.xaml
    /// </summary>
    public partial class GridMode : UserControl
    {
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
            "Columns", typeof(int), typeof(GridMode), new PropertyMetadata(3));

        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(
            "Rows", typeof(int), typeof(GridMode), new PropertyMetadata(3));

        public GridMode()
        {
            InitializeComponent();
            DataContextChanged += GridMode_DataContextChanged;
        }

        private void GridMode_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var locator = Application.Current.Resources["Locator"] as ViewModelLocator;

            // With an active control VM the saves are followed even before the still VM exists.
            if (locator == null || locator.MultiRayfinControlVM == null || (locator.MultiRayfinStillVM == null && !locator.MultiRayfinControlVM.IsActive))
            {
                return;
            }

            // Removing before adding keeps exactly one handler from this control attached, however
            // often the data context changes.
            locator.GridService.PictureSavingService.PictureSaved -= PictureSavingService_PictureSaved;
            locator.GridService.PictureSavingService.PictureSaved += PictureSavingService_PictureSaved;

            // When the guard lets an active control VM through before the still VM exists, this
            // subscription is skipped until a later data context change finds the still VM.
            if (locator.MultiRayfinStillVM != null)
            {
                locator.MultiRayfinStillVM.StillTaken -= MultiRayfinStillVM_StillTaken;
                locator.MultiRayfinStillVM.StillTaken += MultiRayfinStillVM_StillTaken;
            }
        }

        private void PictureSavingService_PictureSaved(object sender, System.IO.FileInfo e)
        {
            Dispatcher.Invoke(() =>
            {
                var source = DataContext as RayfinService;
                var locator = Application.Current.Resources["Locator"] as ViewModelLocator;

                // The runtime type must match exactly, so a sender whose type derives from
                // PictureSavingService starts no animation.
                if (sender.GetType() != typeof(Stills.PictureSavingService))
                {
                    return;
                }

                (FindResource("FrameGrabTaken") as System.Windows.Media.Animation.Storyboard).Begin(this);
            });
        }

        private void MultiRayfinStillVM_StillTaken(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                var locator = Application.Current.Resources["Locator"] as ViewModelLocator;

                // Events from a still VM that the locator no longer holds are ignored.
                if (sender != locator.MultiRayfinStillVM)
                {
                    return;
                }

                (FindResource("FrameGrabTaken") as System.Windows.Media.Animation.Storyboard).Begin(this);
            });
        }

        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        private void SelectVideo_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // The button's own data context is passed unchanged to the priority video command.
            var source = button.DataContext;

            var locator = Application.Current.Resources["Locator"] as ViewModelLocator;

            locator.PriorityVideoService.SetPriorityVideoCmd.Execute(source);
            System.Console.WriteLine();
        }
    }
}
