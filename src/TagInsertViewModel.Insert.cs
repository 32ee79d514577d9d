using System.Windows.Controls;

public sealed partial class TagInsertViewModel
{
    /// <summary>
    /// Inserts the selected tag at the caret of the text box that last had the focus, and leaves
    /// the caret after it.
    /// </summary>
    private void OnInsert()
    {
        if (_textBox is null || string.IsNullOrEmpty(SelectedTag))
        {
            return;
        }
        int caret = _textBox.CaretIndex;
        _textBox.Text = _textBox.Text.Insert(caret, SelectedTag);
        _textBox.CaretIndex = caret + SelectedTag.Length;
        _textBox.Focus();
    }

    private void OnIncludeBrowserSetFocus(TextBox textBox) => _textBox = textBox;
}
