// Stand-in for the maker's SoldeNia.Core.Enums: the file types a still is saved as.
namespace SoldeNia.Core.Enums
{
    public enum ImageFileTypes
    {
        Jpeg,
        Png,
    }
}
