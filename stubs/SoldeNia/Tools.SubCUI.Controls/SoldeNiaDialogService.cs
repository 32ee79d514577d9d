// Stand-in for the maker's SoldeNiaTools.SubCUI.Controls: the dialog service asks through a
// message box.
using System.Windows;
using SoldeNia.Core.Desktop.Messaging.Interfaces;

namespace SoldeNiaTools.SubCUI.Controls
{
    public class SoldeNiaDialogService : IDialogService
    {
        public MessageBoxResult ShowDialog(string text, string title, MessageBoxButton buttons)
        {
            return MessageBox.Show(text, title, buttons);
        }

        public MessageBoxResult ShowDialog(string text, string title = "")
        {
            return MessageBox.Show(text, title);
        }

        public void Show(string text, string title = "")
        {
            MessageBox.Show(text, title);
        }

        public MessageBoxResult Show(string text, string title, MessageBoxButton buttons)
        {
            return MessageBox.Show(text, title, buttons);
        }
    }
}
