using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Directory Equality Comparer
/// </summary>
public sealed class DirectoryItemComparer : IEqualityComparer<DirectoryNode>
{ 
    /// <summary>
    /// Equals two objects
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public bool Equals(DirectoryNode x, DirectoryNode y)
    {
        // Two nodes are equal when their names match; two nulls are equal, and a null node
        // equals a node whose key is null.
        return x?.GetName() == y?.GetName();
    }

    public int GetHashCode(DirectoryNode obj)
    {
        var _key = obj?.GetName();
        // Nodes with a null key and null nodes all hash to 0, matching Equals.
        return _key is null ? 0 : _key.GetHashCode();
    }
}
