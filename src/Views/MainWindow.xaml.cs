/*
 * Window that draws its own chrome. The constructor binds the system close, maximize, minimize and
 * restore commands to handlers that call SystemCommands, with can-execute checks based on
 * ResizeMode. Once the template is applied, a named rectangle from it becomes the drag area, where
 * a double-click toggles between maximized and normal. Closing asks through the registered dialog
 * service and is cancelled unless the answer is Yes. Clicking a text element opens the file path
 * stored in its Tag, but only if that file exists.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using GalaSoft.MvvmLight.Ioc;
using SoldeNia.Core.Desktop.Messaging.Interfaces;

namespace Views;
public sealed partial class MainWindow : Window
{
    #region Constructor

    public MainWindow()
    {
        this.InitializeComponent();
        base.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, this.CommandBinding_OnCloseWindow));
        // Maximize and restore share one check, so both stay disabled unless the window can be
        // resized.
        base.CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, this.CommandBinding_OnMaximizeWindow, this.CommandBinding_OnCanResizeWindow));
        base.CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, this.CommandBinding_OnMinimizeWindow, this.CommandBinding_OnCanMinimizeWindow));
        base.CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, this.CommandBinding_OnRestoreWindow, this.CommandBinding_OnCanResizeWindow));
    }

    #endregion

    #region Methods

    public override void OnApplyTemplate()
    {
        // If the part is missing or is not a Rectangle, the window simply gets no drag area and
        // nothing throws.
        Rectangle? rectangle = base.GetTemplateChild( FrameGuard.kl(-249782702) ) as Rectangle;
        if (rectangle is not null)
        {
            rectangle.MouseLeftButtonDown += this.Window_OnMouseLeftButtonDown;
        }
    }

    private void CommandBinding_OnCanMinimizeWindow(object target, CanExecuteRoutedEventArgs e)
    {
        // Minimizing is allowed for every mode except NoResize, including CanMinimize.
        e.CanExecute = (base.ResizeMode != ResizeMode.NoResize);
    }

    private void CommandBinding_OnCanResizeWindow(object target, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = (base.ResizeMode == ResizeMode.CanResize || base.ResizeMode == ResizeMode.CanResizeWithGrip);
    }

    private void CommandBinding_OnCloseWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.CloseWindow(this);
    }

    private void CommandBinding_OnMaximizeWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.MaximizeWindow(this);
    }

    private void CommandBinding_OnMinimizeWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.MinimizeWindow(this);
    }

    private void CommandBinding_OnRestoreWindow(object target, ExecutedRoutedEventArgs e)
    {
        SystemCommands.RestoreWindow(this);
    }

    private void Window_OnClosing(object? sender, CancelEventArgs e)
    {
        // Resolves the dialog service registered in the default SimpleIoc container.
        IDialogService instance = SimpleIoc.Default.GetInstance<IDialogService>();
        // Only Yes lets the window close. No or any other result sets Cancel and keeps it open.
        e.Cancel = (instance.ShowDialog(FrameGuard.kl(-249782672), FrameGuard.kl(-249782388), MessageBoxButton.YesNo) != MessageBoxResult.Yes);
    }

    private void TextBlock_OnMouseUp(string action)
    {
        // A null, directory or missing path does nothing.
        if (File.Exists(action))
        {
            // With UseShellExecute the shell opens the file with its associated application.
            Process.Start(new ProcessStartInfo(action) { UseShellExecute = true });
        }
    }

    /// <summary>
    /// Opens the file named in the clicked text's Tag.
    /// </summary>
    private void TextBlock_OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        // The cast expects sender to be a FrameworkElement whose Tag is a string or null.
        TextBlock_OnMouseUp((string)((FrameworkElement)sender).Tag);
    }

    private void Window_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            // DragMove requires the left button to be down, which the check above ensures. It
            // returns once the button is released, before the click count is checked.
            base.DragMove();
            if (e.ClickCount == 2)
            {
                // Double-click example: Normal becomes Maximized. Maximized or Minimized becomes
                // Normal.
                if (base.WindowState == WindowState.Normal)
                {
                    base.WindowState = WindowState.Maximized;
                    return;
                }
                base.WindowState = WindowState.Normal;
            }
        }
    }

    #endregion
}
