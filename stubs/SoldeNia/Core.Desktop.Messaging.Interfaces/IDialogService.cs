// Stand-in for the maker's SoldeNia.Core.Desktop.Messaging.Interfaces: tells the user something or
// asks a question.
using System.Windows;

namespace SoldeNia.Core.Desktop.Messaging.Interfaces
{
    public interface IDialogService
    {
        MessageBoxResult ShowDialog(string text, string title, MessageBoxButton buttons);

        MessageBoxResult ShowDialog(string text, string title = "");

        void Show(string text, string title = "");

        MessageBoxResult Show(string text, string title, MessageBoxButton buttons);
    }
}
