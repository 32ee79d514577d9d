// Stand-in for MLPROXYLib, the media engine's COM proxy that Windows alone has; the program only
// holds references to it.
namespace MLPROXYLib
{
    public class CoMLProxyClass
    {
    }
}
