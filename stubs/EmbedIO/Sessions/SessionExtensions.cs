// Stand-in for EmbedIO.Sessions: the local session manager. No module of the program reads a
// session, so it keeps none.
namespace EmbedIO.Sessions
{
    public static class SessionExtensions
    {
        public static WebServer WithLocalSessionManager(this WebServer server) => server;
    }
}
