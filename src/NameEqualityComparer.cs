/*
 * Two directory nodes are equal when their Name values match, with a null node counting as a null
 * Name; the hash also uses Name alone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

public sealed class NameEqualityComparer : IEqualityComparer<DirectoryNode>
{
    public NameEqualityComparer()
    {
    }

    public bool Equals(DirectoryNode? x, DirectoryNode? y)
    {
        return x?.Name == y?.Name;
    }

    public int GetHashCode([DisallowNull] DirectoryNode obj)
    {
        return HashCode.Combine(obj.Name);
    }
}
