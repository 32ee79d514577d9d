// Stand-in for the maker's SoldeNia.Core.Desktop.Messaging.Interfaces: asks the user a question.
using System.Windows;

namespace SoldeNia.Core.Desktop.Messaging.Interfaces
{
    public interface IDialogService
    {
        MessageBoxResult ShowDialog(string text, string title, MessageBoxButton buttons);
    }
}
