// Stand-in for the maker's SoldeNia.Standard.Attributes: names the converter a settings view shows
// a property through.
using System;

namespace SoldeNia.Standard.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyConverterAttribute : Attribute
    {
        public PropertyConverterAttribute(Type converterType)
        {
        }
    }
}
