// Stand-in for the maker's SoldeNia.Standard.Helpers: copies a property by name from one object
// to another.
namespace SoldeNia.Standard.Helpers
{
    public static class PropertyInfoHelper
    {
        public static void CopyProperty(string propertyName, object source, object target)
        {
            var property = source.GetType().GetProperty(propertyName);
            property.SetValue(target, property.GetValue(source));
        }
    }
}
