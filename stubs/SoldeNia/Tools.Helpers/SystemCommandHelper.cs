// Stand-in for the maker's SoldeNiaTools.Helpers: opens a file or folder with the program the
// system gives it.
using System.Diagnostics;

namespace SoldeNiaTools.Helpers
{
    public static class SystemCommandHelper
    {
        public static void OpenWithDefaultProgram(string path)
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
