// Stand-in for the maker's SoldeNiaTools.Helpers: opens files and folders the way the system does.
using System.Diagnostics;

namespace SoldeNiaTools.Helpers
{
    public static class SystemCommandHelper
    {
        /// <summary>Opens a file or folder with the program the system gives it.</summary>
        public static void OpenWithDefaultProgram(string path)
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
