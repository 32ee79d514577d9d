// Stand-in for the maker's SoldeNia.Core.Models: a version major.minor.revision.build with the
// environment its pre-release label names (none: Release; beta, rc or uat: UAT; other: Development).
using System.Text.RegularExpressions;
using SoldeNiaTools.Enums;

namespace SoldeNia.Core.Models
{
    public class SoldeNiaVersion
    {
        public SoldeNiaVersion(int major, int minor, int revision, int build, DeploymentEnvironments environment)
        {
            Major = major;
            Minor = minor;
            Revision = revision;
            Build = build;
            Environment = environment;
        }

        public SoldeNiaVersion(int major, int minor, int revision, DeploymentEnvironments environment)
            : this(major, minor, revision, 0, environment)
        {
        }

        public int Major { get; }

        public int Minor { get; }

        public int Revision { get; }

        public int Build { get; }

        public DeploymentEnvironments Environment { get; }

        public static bool TryParse(string text, out SoldeNiaVersion version)
        {
            version = null;
            Match m = Regex.Match(text ?? string.Empty, @"^\s*v?(\d+)\.(\d+)(?:\.(\d+))?(?:\.(\d+))?(?:[\s-]?([a-zA-Z][a-zA-Z0-9\.]*))?\s*$");
            if (!m.Success)
            {
                return false;
            }

            string label = m.Groups[5].Value.ToLowerInvariant();
            DeploymentEnvironments environment = label.Length == 0 ? DeploymentEnvironments.Release
                : label.StartsWith("beta") || label.StartsWith("rc") || label.StartsWith("uat") ? DeploymentEnvironments.UAT
                : DeploymentEnvironments.Development;
            version = new SoldeNiaVersion(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value),
                m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0, m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : 0, environment);
            return true;
        }

        /// <summary>Orders by major, minor, revision and build.</summary>
        public static bool operator <(SoldeNiaVersion left, SoldeNiaVersion right) => Compare(left, right) < 0;

        public static bool operator >(SoldeNiaVersion left, SoldeNiaVersion right) => Compare(left, right) > 0;

        private static int Compare(SoldeNiaVersion left, SoldeNiaVersion right)
            => (left.Major, left.Minor, left.Revision, left.Build).CompareTo((right.Major, right.Minor, right.Revision, right.Build));

        public override string ToString() => $"{Major}.{Minor}.{Revision}.{Build}";
    }
}
