// Stand-in for the obfuscator's runtime (FrameGuard.kl and g.fj). Its string table did not ship:
// kl gives the id's invariant decimal text, never the hidden string, and fj does nothing.
using System.Globalization;

public static class FrameGuard
{
    public static string kl(int id) => id.ToString(CultureInfo.InvariantCulture);
}

public static class g
{
    public static void fj() { }
}
