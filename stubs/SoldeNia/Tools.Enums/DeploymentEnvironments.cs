// Stand-in for the maker's SoldeNiaTools.Enums: the environments a build is deployed to.
namespace SoldeNiaTools.Enums
{
    public enum DeploymentEnvironments
    {
        Development,
        UAT,
        Production,
        Release,
    }
}
