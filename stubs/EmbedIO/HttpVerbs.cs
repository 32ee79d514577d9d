// Stand-in for EmbedIO: the HTTP methods a route answers.
namespace EmbedIO
{
    public enum HttpVerbs
    {
        Any,
        Delete,
        Get,
        Head,
        Options,
        Patch,
        Post,
        Put,
    }
}
