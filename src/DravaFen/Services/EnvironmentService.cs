using SoldeNia.Core.Models;
using SoldeNiaTools.Enums;
using System.Diagnostics;
using System.Reflection;

namespace DravaFen.Services
{
    /// <summary>
    /// The environment this build is deployed to, as the pre-release label of its product version
    /// names it.
    /// </summary>
    public class EnvironmentService
    {
        public EnvironmentService()
        {
            string version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion?.Split('+')[0];
            DeploymentEnvironment = SoldeNiaVersion.TryParse(version, out SoldeNiaVersion v) ? v.Environment : DeploymentEnvironments.Release;
        }

        public DeploymentEnvironments DeploymentEnvironment { get; }
    }
}
