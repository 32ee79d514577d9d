// Stand-in for MLCHARGENLib, the media engine's character generator that Windows alone has; it
// draws nothing.
namespace MLCHARGENLib
{
    public class CoMLCharGenClass
    {
    }
}
