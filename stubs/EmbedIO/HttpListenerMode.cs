// Stand-in for EmbedIO: the listener a web server runs on. Both run on System.Net.HttpListener here.
namespace EmbedIO
{
    public enum HttpListenerMode
    {
        EmbedIO,
        Microsoft,
    }
}
