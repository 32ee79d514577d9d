// Stand-in for the maker's SoldeNiaTools.Helpers: commands run on the operating system.
using System.Diagnostics;

namespace SoldeNiaTools.Helpers
{
    public static class SystemCommandHelper
    {
        public static void KillAllProcesses(string name)
        {
            foreach (var process in Process.GetProcessesByName(name))
                process.Kill();
        }

        /// <summary>Opens a file or folder with the program the system gives it.</summary>
        public static void OpenWithDefaultProgram(string path)
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
