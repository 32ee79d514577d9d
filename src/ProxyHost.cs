/*
 * Declares a static CoMLProxyClass field and a static File string shared by all instances.
 */
using MLPROXYLib;

public sealed class ProxyHost
{
    private static CoMLProxyClass proxy;
    public ProxyHost() { }
    private static string File = "hit";
}
