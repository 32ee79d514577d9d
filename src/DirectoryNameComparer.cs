/*
 * Treats directory view models as equal when their directory names match, so same-named
 * directories in different locations count as duplicates.
 */
#nullable enable annotations

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Views;

public sealed class DirectoryNameComparer : IEqualityComparer<DirectoryNodeViewModel>
{
	public DirectoryNameComparer()
	{
	}

	public bool Equals(DirectoryNodeViewModel? a, DirectoryNodeViewModel? b)
	{
		// Two null arguments compare equal, since both sides become null.
		return a?.Directory.Name == b?.Directory.Name;
	}

	public int GetHashCode([DisallowNull] DirectoryNodeViewModel a)
	{
		return HashCode.Combine(a.Directory.Name);
	}
}
