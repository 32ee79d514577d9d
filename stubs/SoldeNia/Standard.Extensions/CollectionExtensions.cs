// Stand-in for the maker's SoldeNia.Standard.Extensions: adds many items to a collection, or makes
// it hold the given items in place.
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>Removes the items not given and adds the given ones missing, keeping the others.</summary>
        public static void MakeEqualTo<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            var wanted = items.ToList();
            foreach (T item in collection.Where(i => !wanted.Contains(i)).ToList())
            {
                collection.Remove(item);
            }
            collection.AddRange(wanted.Where(i => !collection.Contains(i)).ToList());
        }
    }
}
