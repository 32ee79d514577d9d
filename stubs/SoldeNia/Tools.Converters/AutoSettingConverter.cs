// Stand-in for the maker's SoldeNiaTools.Converters: the converter a settings view shows an
// automatic value (a zero frame rate, an empty size) through; only its type is named.
namespace SoldeNiaTools.Converters
{
    public class AutoSettingConverter
    {
    }
}
