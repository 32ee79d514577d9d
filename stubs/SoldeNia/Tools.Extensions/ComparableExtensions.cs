// Stand-in for the maker's SoldeNiaTools.Extensions: holds a value within a range.
using System;

namespace SoldeNiaTools.Extensions
{
    public static class ComparableExtensions
    {
        public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
            => value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;
    }
}
