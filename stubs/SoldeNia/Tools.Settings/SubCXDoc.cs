// Stand-in for the maker's SoldeNiaTools.Settings: settings kept in an XML file; it holds the
// file's path.
using SoldeNiaTools.Settings.Interfaces;

namespace SoldeNiaTools.Settings
{
    public class SubCXDoc : ISettingsService
    {
        public SubCXDoc(string path, bool isReadOnly)
        {
            Path = path;
            IsReadOnly = isReadOnly;
        }

        public string Path { get; }

        public bool IsReadOnly { get; }
    }
}
