/*
 * Adds a PATCH extension method to HttpClient that builds the request by hand and sends it;
 * Api.PatchJsonAsync relies on it.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Seedwork.Infrastructure.Api
{
    public static class HttpClientExtensions
    {
        public const string MimeJson = "application/json";

        public static Task<HttpResponseMessage> PatchAsync(this HttpClient client, string requestUri, HttpContent content)
        {
            // RelativeOrAbsolute lets a relative path resolve against the client's BaseAddress.
            var request = new HttpRequestMessage
            {
                Method = new HttpMethod("PATCH"),
                RequestUri = new Uri(requestUri, UriKind.RelativeOrAbsolute),
                Content = content
            };

            return client.SendAsync(request);
        }
    }
}
