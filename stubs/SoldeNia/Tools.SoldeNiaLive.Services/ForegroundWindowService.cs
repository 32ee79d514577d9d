// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Services: finds the open windows by their
// titles and brings one to the front. Windows are the main windows of the running processes; the
// front is set on Windows alone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace SoldeNiaTools.SoldeNiaLive.Services
{
    public class ForegroundWindowService
    {
        public Task<IDictionary<nint, string>> GetWindowsAsync()
        {
            IDictionary<nint, string> windows = Process.GetProcesses()
                .Where(p => p.MainWindowHandle != 0 && !string.IsNullOrEmpty(p.MainWindowTitle))
                .GroupBy(p => p.MainWindowHandle)
                .ToDictionary(g => g.Key, g => g.First().MainWindowTitle);
            return Task.FromResult(windows);
        }

        public Task SetForegroundWindowAsync(nint window)
        {
            if (OperatingSystem.IsWindows())
            {
                SetForegroundWindow(window);
            }

            return Task.CompletedTask;
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(nint hWnd);
    }
}
