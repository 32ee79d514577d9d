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
    }
}
