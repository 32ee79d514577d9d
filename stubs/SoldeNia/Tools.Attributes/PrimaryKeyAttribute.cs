// Stand-in for the maker's SoldeNiaTools.Attributes: marks the property that keys a saved setting.
using System;

namespace SoldeNiaTools.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }
}
