// Stand-in for Swashbuckle 5 (not served by any registry here): only what SwaggerConfig calls.
// EnableSwagger serves a Swagger 2.0 document of the Web API routes, built from the ApiExplorer, at
// swagger/docs/{apiVersion}; EnableSwaggerUi serves a page at swagger that lists them.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using Newtonsoft.Json.Linq;

namespace Swashbuckle.Application
{
    public static class HttpConfigurationExtensions
    {
        public static SwaggerEnabledConfiguration EnableSwagger(this HttpConfiguration httpConfig, Action<SwaggerDocsConfig> configure)
        {
            var docs = new SwaggerDocsConfig();
            configure(docs);
            httpConfig.Routes.MapHttpRoute("swagger_docs", "swagger/docs/{apiVersion}", null, null, new SwaggerDocsHandler(httpConfig, docs));
            return new SwaggerEnabledConfiguration(httpConfig, docs);
        }
    }

    public class SwaggerDocsConfig
    {
        internal string Version { get; private set; }
        internal string Title { get; private set; }

        public void SingleApiVersion(string version, string title)
        {
            Version = version;
            Title = title;
        }
    }

    /// <summary>
    /// Has no settings, so the configure callback that EnableSwaggerUi passes it to can change
    /// nothing.
    /// </summary>
    public class SwaggerUiConfig
    {
    }

    public class SwaggerEnabledConfiguration
    {
        private readonly HttpConfiguration _httpConfig;
        private readonly SwaggerDocsConfig _docs;

        internal SwaggerEnabledConfiguration(HttpConfiguration httpConfig, SwaggerDocsConfig docs)
        {
            _httpConfig = httpConfig;
            _docs = docs;
        }

        public void EnableSwaggerUi(Action<SwaggerUiConfig> configure)
        {
            configure(new SwaggerUiConfig());
            // The route at swagger is a plain HTML table of the routes here, unlike Swashbuckle,
            // which serves the swagger-ui pages under swagger/ui and redirects swagger to them.
            _httpConfig.Routes.MapHttpRoute("swagger_ui", "swagger", null, null, new SwaggerUiHandler(_httpConfig, _docs));
        }
    }

    internal class SwaggerDocsHandler : HttpMessageHandler
    {
        private readonly HttpConfiguration _httpConfig;
        private readonly SwaggerDocsConfig _docs;

        public SwaggerDocsHandler(HttpConfiguration httpConfig, SwaggerDocsConfig docs)
        {
            _httpConfig = httpConfig;
            _docs = docs;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if ((string)request.GetRouteData().Values["apiVersion"] != _docs.Version)
                return Task.FromResult(request.CreateResponse(HttpStatusCode.NotFound));
            var paths = new JObject();
            foreach (var api in _httpConfig.Services.GetApiExplorer().ApiDescriptions)
            {
                var path = "/" + api.RelativePath.Split('?')[0];
                var item = (JObject)paths[path] ?? new JObject();
                paths[path] = item;
                // Each operation lists only application/json under produces and a fixed 200 "OK"
                // response with no schema, unlike Swashbuckle, which takes the media types from
                // the formatters and describes the action's return type.
                item[api.HttpMethod.Method.ToLowerInvariant()] = new JObject
                {
                    ["tags"] = new JArray(api.ActionDescriptor.ControllerDescriptor.ControllerName),
                    ["operationId"] = api.ActionDescriptor.ControllerDescriptor.ControllerName + "_" + api.ActionDescriptor.ActionName,
                    ["produces"] = new JArray("application/json"),
                    ["parameters"] = new JArray(api.ParameterDescriptions.Select(p => Parameter(p, path))),
                    ["responses"] = new JObject { ["200"] = new JObject { ["description"] = "OK" } }
                };
            }
            var document = new JObject
            {
                ["swagger"] = "2.0",
                ["info"] = new JObject { ["version"] = _docs.Version, ["title"] = _docs.Title },
                ["host"] = request.RequestUri.Authority,
                ["basePath"] = VirtualPathUtility.ToAbsolute("~/").TrimEnd('/') + "/",
                ["schemes"] = new JArray(request.RequestUri.Scheme),
                ["paths"] = paths
            };
            return Task.FromResult(new HttpResponseMessage { Content = new StringContent(document.ToString(), Encoding.UTF8, "application/json") });
        }

        private static JObject Parameter(ApiParameterDescription parameter, string path)
        {
            var result = new JObject { ["name"] = parameter.Name };
            if (parameter.Source == ApiParameterSource.FromBody)
            {
                result["in"] = "body";
                result["required"] = true;
                // A body parameter gets a bare object schema here, whereas Swashbuckle builds a
                // schema, with definitions, from the parameter's type.
                result["schema"] = new JObject { ["type"] = "object" };
                return result;
            }
            var type = parameter.ParameterDescriptor.ParameterType;
            type = Nullable.GetUnderlyingType(type) ?? type;
            result["in"] = path.Contains("{" + parameter.Name + "}") ? "path" : "query";
            result["required"] = !parameter.ParameterDescriptor.IsOptional;
            result["type"] = type == typeof(bool) ? "boolean"
                : type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte) ? "integer"
                : type == typeof(float) || type == typeof(double) || type == typeof(decimal) ? "number" : "string";
            if (type == typeof(int) || type == typeof(long))
                result["format"] = type == typeof(int) ? "int32" : "int64";
            if (type == typeof(DateTime))
                result["format"] = "date-time";
            if (parameter.ParameterDescriptor.IsOptional && parameter.ParameterDescriptor.DefaultValue != null)
                result["default"] = JToken.FromObject(parameter.ParameterDescriptor.DefaultValue);
            return result;
        }
    }

    internal class SwaggerUiHandler : HttpMessageHandler
    {
        private readonly HttpConfiguration _httpConfig;
        private readonly SwaggerDocsConfig _docs;

        public SwaggerUiHandler(HttpConfiguration httpConfig, SwaggerDocsConfig docs)
        {
            _httpConfig = httpConfig;
            _docs = docs;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var html = new StringBuilder();
            html.AppendFormat("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{0}</title></head><body><h1>{0} {1}</h1>", HttpUtility.HtmlEncode(_docs.Title), HttpUtility.HtmlEncode(_docs.Version));
            html.AppendFormat("<p><a href=\"swagger/docs/{0}\">swagger/docs/{0}</a></p><table>", HttpUtility.UrlEncode(_docs.Version));
            foreach (var api in _httpConfig.Services.GetApiExplorer().ApiDescriptions.OrderBy(a => a.RelativePath))
            {
                html.AppendFormat("<tr><td>{0}</td><td>/{1}</td><td>{2}</td></tr>", api.HttpMethod.Method, HttpUtility.HtmlEncode(api.RelativePath.Split('?')[0]),
                    HttpUtility.HtmlEncode(string.Join(", ", api.ParameterDescriptions.Select(p => p.Name))));
            }
            html.Append("</table></body></html>");
            return Task.FromResult(new HttpResponseMessage { Content = new StringContent(html.ToString(), Encoding.UTF8, "text/html") });
        }
    }
}
