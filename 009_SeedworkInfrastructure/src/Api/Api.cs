/*
 * Wraps one HttpClient that has a base address, a cookie container and a JSON Accept header, so
 * callers send GET, POST and PATCH requests by relative path and get the body back deserialized
 * with Newtonsoft.Json. Authorization and custom headers set on an instance apply to every later
 * request it makes. Each request method times its call and appends the path and elapsed time to
 * calledUrls, a log shared by all calls on the instance. GetCookies and GetCookie instead use a
 * separate, short-lived client to read the cookies an absolute URL sets.
 */
using System;
using System.Dynamic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace Seedwork.Infrastructure.Api
{
    public class Api : IDisposable
    {
        protected HttpClient client { get; private set; }

        protected CookieContainer cookieContainer { get; private set; }

        /// <summary>
        /// Gains one line per timed request or caught failure and is never cleared by this class.
        /// </summary>
        public StringBuilder calledUrls { get; set; } = new StringBuilder();

        public Api(string url, Cookie cookie = null)
        {
            // ORs TLS 1.0, 1.1 and 1.2 into the process-wide ServicePointManager setting, so it
            // affects every connection in the process, not only this client.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            cookieContainer = new CookieContainer();
            // The optional cookie is scoped to the base URL, so it is sent with requests to that
            // host through the handler below.
            if (cookie != null)
                cookieContainer.Add(new Uri(url), cookie);
            HttpClientHandler handler = new HttpClientHandler
            {
                CookieContainer = cookieContainer
            };
            client = new HttpClient(handler)
            {
                BaseAddress = new Uri(url)
            };
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Joins the two values as "user:password", ASCII-encodes them (non-ASCII characters become
        /// '?') and Base64-encodes the bytes as a Basic header that applies to all later calls; a
        /// later AddToken call replaces it.
        /// </summary>
        public void Authorization(string user_name, string password)
        {
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", user_name, password))));
        }

        public void AddToken(string type, string token)
        {
            // Replaces any Authorization value already set, including one set by
            // Authorization.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(type, token);
        }

        /// <summary>
        /// Adds the header only when the key is absent, so a second call with the same key keeps
        /// the first value.
        /// </summary>
        public void AddHeader(string key, string value)
        {
            if (!client.DefaultRequestHeaders.Contains(key))
                client.DefaultRequestHeaders.Add(key, value);
        }

        /// <summary>
        /// Blocks until the body arrives, then deserializes it. Any failure, such as a non-success
        /// status, which GetStringAsync raises as an exception, or invalid JSON, is written to
        /// calledUrls, and the method returns null instead of throwing.
        /// </summary>
        public TResult GetAsync<TResult>(string api) where TResult : class, new()
        {
            TResult responseData = default(TResult);
            try
            {
                Stopwatch timer = new Stopwatch();
                timer.Start();

                var stringContentAsync = client.GetStringAsync(api);
                string response = stringContentAsync.Result;
                timer.Stop();
                calledUrls.AppendLine("url : " + api + " | elapsedTime : " + timer.Elapsed.ToString() + "");
                responseData = JsonConvert.DeserializeObject<TResult>(response);
            }
            catch (Exception ex)
            {
                calledUrls.AppendLine("url : " + api + " | error : " + ex.Message + "| InnerException : " + ex.StackTrace + "| InnerException : " + ex.StackTrace);               
                
            }
            return responseData;
        }

        /// <summary>
        /// Deserializes whatever body comes back without checking the status code; unlike GetAsync,
        /// exceptions reach the caller.
        /// </summary>
        public TResult PostAsync<TResult>(string api, FormUrlEncodedContent content) where TResult : class, new()
        {
            // Assigns rather than ORs, so the process-wide protocol set becomes exactly these
            // three flags.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            Stopwatch timer = new Stopwatch();
            timer.Start();
            HttpResponseMessage responseMessage = client.PostAsync(api, content).Result;
            string response = responseMessage.Content.ReadAsStringAsync().Result;
            timer.Stop();
            calledUrls.AppendLine("url : " + api + " | elapsedTime : " + timer.Elapsed.ToString() + "");

            TResult responseData = JsonConvert.DeserializeObject<TResult>(response);
            return responseData;
        }

        public async Task<TResult> PostJsonAsync<TResult>(string api, StringContent content) where TResult : class, new()
        {
            Stopwatch timer = new Stopwatch();
            timer.Start();
            var response = await client.PostAsync(api, content).Result.Content.ReadAsStringAsync();
            timer.Stop();
            calledUrls.AppendLine("url : " + api + " | elapsedTime : " + timer.Elapsed.ToString() + "");
            TResult responseData = JsonConvert.DeserializeObject<TResult>(response);
            return responseData;
        }

        /// <summary>
        /// Sends through the PatchAsync extension in HttpClientExtensions and, like PostAsync,
        /// ignores the status and lets exceptions propagate.
        /// </summary>
        public TResult PatchJsonAsync<TResult>(string api, StringContent content) where TResult : class, new()
        {
            Stopwatch timer = new Stopwatch();
            timer.Start();
            HttpResponseMessage responseMessage = client.PatchAsync(api, content).Result;
            var response = responseMessage.Content.ReadAsStringAsync().Result;
            timer.Stop();
            calledUrls.AppendLine("url : " + api + " | elapsedTime : " + timer.Elapsed.ToString() + "");
            TResult responseData = JsonConvert.DeserializeObject<TResult>(response);
            return responseData;
        }

        /// <summary>
        /// Sends a GET with a new client and an empty container, then returns the cookies that
        /// container holds for the URL. The instance's client, headers, base address and cookies
        /// play no part, so api must be an absolute URL.
        /// </summary>
        public async Task<List<Cookie>> GetCookies(string api)
        {
            try
            {
                var cookieContainer = new CookieContainer();

                var uri = new Uri(api);

                using (var handler = new HttpClientHandler())
                {
                    handler.CookieContainer = cookieContainer;
                    using (var httpClient = new HttpClient(handler))
                    {
                        try
                        {
                            await httpClient.GetAsync(uri).ConfigureAwait(false);
                        }
                        catch (Exception)
                        {

                            throw;
                        }
                        
                    }
                }
                return cookieContainer.GetCookies(uri).Cast<Cookie>().ToList();
            }
            catch (Exception ex)
            {
                // A relative or malformed URL or a failed request ends here and yields null rather
                // than an exception.
                calledUrls.AppendLine("url : " + api + " | error : " + ex.Message + "| InnerException : " + ex.StackTrace + "| InnerException : " + ex.StackTrace);
            }
            return null;            
        }
        /// <summary>
        /// Matches names case-insensitively by lowering both sides; returns null when nothing
        /// matches or the fetch failed.
        /// </summary>
        public async Task<Cookie> GetCookie(string api, string cookieName)
        {
            var cookies = await GetCookies(api).ConfigureAwait(false);
            if (cookies == null)
                return null;
            var cookie =  cookies.FirstOrDefault(x => x.Name.ToLower() == cookieName.ToLower());
            return cookie;
        }

        /// <summary>
        /// The cookie gets only a name and value, with no domain or path; passed to the
        /// constructor, it is scoped to that Api's base URL. A relative or malformed url makes new
        /// Uri throw.
        /// </summary>
        public Cookie CreateCookie(string url, string cookieName, string cookieValue)
        {
            var uri = new Uri(url);
            var authCookie = new Cookie();
            authCookie.Name = cookieName;
            authCookie.Value = cookieValue;
            return authCookie;
        }

        public void Dispose()
        {
            if (client != null)
                client.Dispose();
        }

    }
}
