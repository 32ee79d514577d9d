using SoldeNiaTools.Enums;

namespace DravaFen.Helpers
{
    public static class EnvironmentHelpers
    {
        /// <summary>A release's update container has no suffix; another environment's is "-" and its name.</summary>
        public static string ContainerSuffix(DeploymentEnvironments environment)
            => environment is DeploymentEnvironments.Release or DeploymentEnvironments.Production ? string.Empty : "-" + environment.ToString().ToLowerInvariant();
    }
}
