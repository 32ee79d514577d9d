// Stand-in for EmbedIO.Routing: the verb and route a Web API controller's method answers. A route
// segment in braces, such as "/{id}", is handed to the method's parameter of that name.
using System;

namespace EmbedIO.Routing
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(HttpVerbs verb, string route)
        {
            Verb = verb;
            Route = route;
        }

        public HttpVerbs Verb { get; }

        public string Route { get; }
    }
}
