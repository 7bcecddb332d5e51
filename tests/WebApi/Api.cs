using System;
using System.Configuration;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using System.Web.SessionState;
using galrovex;
using Newtonsoft.Json.Linq;

namespace Tests.WebApi
{
    /// <summary>
    /// The Web API in process, routed as the application routes it (WebApiConfig.Register).
    /// </summary>
    public static class Api
    {
        public const string ConsumerSecret = "b8e2d4f6a1c3e5f7091b2d3c4e5f6a7b";

        private static readonly Lazy<HttpClient> Client = new Lazy<HttpClient>(() =>
        {
            // Loads the web application's assembly, so that its controller (api/GetToken) is routed too.
            GC.KeepAlive(typeof(global::WebApi.Controllers.ApiFondationController));
            KeepTheTestsConfiguration();
            // The application's virtual path in the host's application domain, from which HttpRequest.MapPath maps.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            var config = new HttpConfiguration();
            WebApi2.WebApiConfig.Register(config);
            return new HttpClient(new HostContext(new HttpServer(config))) { BaseAddress = new Uri("http://localhost/") };
        });

        /// <summary>
        /// Outside a web host, Mono's HttpRuntime puts a web configuration in place of the application's, and that one
        /// finds no Web.config here: the tests' own configuration (App.config) is put back once HttpRuntime has started.
        /// </summary>
        private static void KeepTheTestsConfiguration()
        {
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var own = configSystem.GetValue(null);
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            configSystem.SetValue(null, own);
        }

        /// <summary>
        /// What the web host gives each request under ~/api: an HttpContext of a local request, with a new session
        /// (Fondation's Application_PostAuthorizeRequest asks for one), as a client without cookies gets.
        /// </summary>
        private sealed class HostContext : DelegatingHandler
        {
            public HostContext(HttpMessageHandler inner) : base(inner)
            {
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var context = new HttpContext(new HostWorkerRequest(request.RequestUri.AbsolutePath.TrimStart('/'), request.RequestUri.Query.TrimStart('?'), request.Content));
                SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(Guid.NewGuid().ToString(), new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                HttpContext.Current = context;
                try
                {
                    return Task.FromResult(base.SendAsync(request, cancellationToken).Result);
                }
                finally
                {
                    HttpContext.Current = null;
                }
            }
        }

        /// <summary>
        /// A local request to the application at "/" in the tests' output folder, where Server.MapPath maps a path as the
        /// web host maps it in its folder; with the body sent, if any (the files of a form, that Request.Files reads).
        /// </summary>
        private sealed class HostWorkerRequest : SimpleWorkerRequest
        {
            private readonly string contentType;
            private readonly byte[] body;

            public HostWorkerRequest(string page, string query, HttpContent content)
                : base("/", AppDomain.CurrentDomain.BaseDirectory, page, query, TextWriter.Null)
            {
                contentType = content?.Headers.ContentType?.ToString();
                body = content?.ReadAsByteArrayAsync().Result;
            }

            public override string MapPath(string path) => Path.Combine(GetAppPathTranslated(), path.TrimStart('/'));

            public override string GetHttpVerbName() => body == null ? base.GetHttpVerbName() : "POST";

            public override string GetKnownRequestHeader(int index) =>
                body != null && index == HeaderContentType ? contentType
                : body != null && index == HeaderContentLength ? body.Length.ToString() : base.GetKnownRequestHeader(index);

            public override byte[] GetPreloadedEntityBody() => body;

            public override bool IsEntireEntityBodyIsPreloaded() => body != null;
        }

        /// <summary>The answer of a route as it comes, for one that answers with a file.</summary>
        public static HttpResponseMessage Send(string path)
        {
            return Client.Value.PostAsync(path, null).Result;
        }

        public static JObject Post(string path)
        {
            var response = Client.Value.PostAsync(path, null).Result;
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>A route called with a file sent as a form's file field.</summary>
        public static JObject PostFile(string path, string fileName, byte[] content)
        {
            var form = new MultipartFormDataContent { { new ByteArrayContent(content), "file", fileName } };
            return JObject.Parse(Client.Value.PostAsync(path, form).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>A route called with a JSON body and a request header.</summary>
        public static JObject PostJson(string path, JToken body, string header, string value)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(body.ToString(), System.Text.Encoding.UTF8, "application/json") };
            request.Headers.Add(header, value);
            return JObject.Parse(Client.Value.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
        }

        public static JObject Get(string path)
        {
            return JObject.Parse(Client.Value.GetAsync(path).Result.Content.ReadAsStringAsync().Result);
        }

        public static string Token()
        {
            var timeStamp = Utils.GenerateTimeStamp();
            return (string)Post($"api/authenticate/GetToken?TimeStamp={timeStamp}&Verifier={Utils.GetMD5(timeStamp + ConsumerSecret, "utf-8")}")["Data"];
        }
    }
}
