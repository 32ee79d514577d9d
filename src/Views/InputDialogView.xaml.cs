/*
 * Code-behind for a user control whose input box is emptied and focused each time its dialog host
 * opens, so text from an earlier use never carries over.
 */
using MaterialDesignThemes.Wpf;
using System.Windows.Controls;

namespace Views;
public sealed partial class InputDialogView : UserControl
{
    #region Constructor

    public InputDialogView()
    {
        this.InitializeComponent();
    }

    #endregion

    #region Methods

    private void DialogHost_OnDialogOpened(object? sender, DialogOpenedEventArgs eventargs)
    {
        this.inputTextBox.Clear();
        this.inputTextBox.Focus();
    }

    #endregion
}
