/*
 * Holds a static slot for a COM proxy instance and a path string.
 */
using MLPROXYLib;

public sealed class ComProxyHolder2
{
	private static CoMLProxyClass? _instance;

	public ComProxyHolder2()
	{
	}

	private static string path = "\\json\\edit\\";
}
