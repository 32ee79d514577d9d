using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNiaTools.Enums;
using SoldeNiaTools.Services;

namespace DravaFen.Services
{
    /// <summary>
    /// Checks the maker's update container of this build for a newer version. The container is a
    /// cloud store not rebuilt here; the program creates the service at start-up and calls none of
    /// its members.
    /// </summary>
    public class UpdateService
    {
        public UpdateService(string container, string currentVersion, IDialogService dialogService, DeploymentEnvironments environment, EmailService emailService = null)
        {
            Container = container;
            CurrentVersion = currentVersion;
        }

        public string Container { get; }

        public string CurrentVersion { get; }
    }
}
