// Stand-in for the maker's SoldeNia.Core.Extensions: runs an asynchronous action on each item,
// at most a given number at a time.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SoldeNia.Core.Extensions
{
    public static class EnumerableExtensions
    {
        public static Task ParallelForEachAsync<T>(this IEnumerable<T> items, Func<T, Task> action, int maxDegreeOfParallelism)
            => Parallel.ForEachAsync(items, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism }, async (item, _) => await action(item));
    }
}
