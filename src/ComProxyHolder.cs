/*
 * A holder class with a static slot for the COM proxy and a fixed name string.
 */
using MLPROXYLib;

public sealed class ComProxyHolder
{
    private static CoMLProxyClass? _comLProxy;

    public ComProxyHolder()
    {
    }

    private static string _dicVar = "dicMachine";
}
