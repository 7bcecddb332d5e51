using System;
using System.Net.Http;
using System.Web.Http;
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
            var config = new HttpConfiguration();
            WebApi2.WebApiConfig.Register(config);
            return new HttpClient(new HttpServer(config)) { BaseAddress = new Uri("http://localhost/") };
        });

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
