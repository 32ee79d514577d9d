// Stand-in for the maker's SoldeNia.Standard.Extensions: adds many items to a collection.
using System.Collections.Generic;

namespace SoldeNia.Standard.Extensions
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
