// Stand-in for EmbedIO.WebApi's module: hands a request to the controller method whose route
// attribute matches its verb and path, and answers with what the method returns, as JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using EmbedIO.Routing;

namespace EmbedIO.WebApi
{
    public class WebApiModule
    {
        private readonly List<(Type Type, Func<WebApiController> Create)> controllers = new();

        public WebApiModule WithController<TController>() where TController : WebApiController, new()
            => WithController(() => new TController());

        public WebApiModule WithController<TController>(Func<TController> factory) where TController : WebApiController
        {
            controllers.Add((typeof(TController), factory));
            return this;
        }

        internal async Task<bool> HandleAsync(HttpListenerContext context, string path)
        {
            foreach (var controller in controllers)
            {
                foreach (MethodInfo method in controller.Type.GetMethods())
                {
                    foreach (RouteAttribute route in method.GetCustomAttributes<RouteAttribute>())
                    {
                        if ((route.Verb != HttpVerbs.Any && !route.Verb.ToString().Equals(context.Request.HttpMethod, StringComparison.OrdinalIgnoreCase))
                            || !TryMatch(route.Route, path, out Dictionary<string, string> values))
                            continue;

                        // Unlike EmbedIO, which can also bind query, form and JSON data through
                        // parameter attributes, this stub fills arguments only from route
                        // segments, and a parameter with no segment of its name throws
                        // KeyNotFoundException, which WebServer answers with 500.
                        object[] arguments = method.GetParameters()
                            .Select(p => Convert.ChangeType(Uri.UnescapeDataString(values[p.Name]), p.ParameterType, System.Globalization.CultureInfo.InvariantCulture))
                            .ToArray();
                        object result = method.Invoke(controller.Create(), arguments);
                        if (result is Task task)
                        {
                            await task.ConfigureAwait(false);
                            result = method.ReturnType.IsGenericType ? task.GetType().GetProperty("Result").GetValue(task) : null;
                        }
                        if (method.ReturnType == typeof(void) || method.ReturnType == typeof(Task))
                        {
                            context.Response.StatusCode = (int)HttpStatusCode.NoContent;
                            return true;
                        }
                        context.Response.ContentType = "application/json";
                        await JsonSerializer.SerializeAsync(context.Response.OutputStream, result, result?.GetType() ?? typeof(object)).ConfigureAwait(false);
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool TryMatch(string route, string path, out Dictionary<string, string> values)
        {
            values = new Dictionary<string, string>();
            string[] routeSegments = route.Split('/', StringSplitOptions.RemoveEmptyEntries);
            string[] pathSegments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (routeSegments.Length != pathSegments.Length)
                return false;
            for (int i = 0; i < routeSegments.Length; i++)
            {
                if (routeSegments[i].StartsWith('{') && routeSegments[i].EndsWith('}'))
                    values[routeSegments[i].Trim('{', '}')] = pathSegments[i];
                else if (!routeSegments[i].Equals(pathSegments[i], StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }
    }
}
