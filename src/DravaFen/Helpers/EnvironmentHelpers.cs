using SoldeNiaTools.Enums;

namespace DravaFen.Helpers
{
    public static class EnvironmentHelpers
    {
        /// <summary>A release's update container has no suffix; another environment's is "-" and its name.</summary>
        public static string ContainerSuffix(DeploymentEnvironments environment)
            => environment is DeploymentEnvironments.Release or DeploymentEnvironments.Production ? string.Empty : "-" + environment.ToString().ToLowerInvariant();

        /// <summary>The name a cloud host carries for the environment: none for a release, else the environment's name.</summary>
        public static string EnvironmentToString(DeploymentEnvironments environment)
            => environment is DeploymentEnvironments.Release or DeploymentEnvironments.Production ? string.Empty : environment.ToString().ToLowerInvariant();

        /// <summary>The stream functions' keys did not ship with the program, so none is given.</summary>
        public static string GetFunctionsAuthCode(DeploymentEnvironments environment) => string.Empty;
    }
}
