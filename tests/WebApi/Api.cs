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
                var context = new HttpContext(new SimpleWorkerRequest("/", AppDomain.CurrentDomain.BaseDirectory, request.RequestUri.AbsolutePath.TrimStart('/'), request.RequestUri.Query.TrimStart('?'), TextWriter.Null));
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
