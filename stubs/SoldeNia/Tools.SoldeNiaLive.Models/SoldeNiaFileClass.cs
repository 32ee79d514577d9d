// Stand-in for the maker's SoldeNiaTools.SoldeNiaLive.Models: a media file or network source of
// the engine. It keeps the address and parameters it was started with and its started state, and
// tells when it connects (at once, when it starts playing) and disconnects (when it is closed); it
// plays nothing.
using System;
using System.Threading.Tasks;
using MPLATFORMLib;
using SoldeNiaTools.Interfaces;
using SoldeNiaTools.SoldeNiaLive.Interfaces;

namespace SoldeNiaTools.SoldeNiaLive.Models
{
    public class SoldeNiaFileClass : MFileClass, IFileClass, IPreviewInput
    {
        public SoldeNiaFileClass()
        {
        }

        public SoldeNiaFileClass(ILogger logger)
        {
        }

        public event EventHandler<bool?> IsStartedChanged;

        public event EventHandler Connected;

        public event EventHandler Disconnected;

        public string Address => FileName;

        public string Parameters => FileProps;

        public new bool? IsStarted => base.IsStarted;

        public string GetAddress() => Address ?? string.Empty;

        public Task StartAsync(string address) => StartAsync(address, string.Empty);

        public Task StartAsync(string address, string parameters)
        {
            FileNameSet(address, parameters);
            FilePlayStart();
            return Task.CompletedTask;
        }

        public Task StopAsync()
        {
            ObjectClose();
            return Task.CompletedTask;
        }

        public override void FilePlayStart()
        {
            base.FilePlayStart();
            IsStartedChanged?.Invoke(this, IsStarted);
            Connected?.Invoke(this, EventArgs.Empty);
        }

        public override void ObjectClose()
        {
            base.ObjectClose();
            IsStartedChanged?.Invoke(this, IsStarted);
            Disconnected?.Invoke(this, EventArgs.Empty);
        }
    }
}
