/*
 * Wraps an HTTP JSON API for contact records: each call builds a JSON array command as a string,
 * posts it to BaseUrl through the shared Api client, and deserializes the reply into the Objects
 * types. A constructor must run first, because it creates the client that carries the session
 * cookie and the X-Efficy-ApiKey header that later posts depend on. Queries choose a stored query
 * by key and pass their arguments as param1 to param3. CreateAccount and UpdateAccount set the
 * request action and pass it to BuildBody, which writes an edit command on the Cont entity, with
 * free text run through JsonEscape before it is spliced in.
 */
using Newtonsoft.Json;
using SeedworkInfrastructure.Efficy.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SeedworkInfrastructure.Efficy
{
    public class ApiEfficy
    {
        /// <summary>
        /// Each constructor replaces this once a session cookie is known, and the public Api
        /// property returns the same instance.
        /// </summary>
        Seedwork.Infrastructure.Api.Api _Api { get; set; }
        public Seedwork.Infrastructure.Api.Api Api { get => _Api; }
        /// <summary>
        /// Only InitializeSession writes this, and no post in this class reads it.
        /// </summary>
        private string CookieSession { get; set; }
        private Cookie Cookie { get; set; }
        private string BaseUrl { get; set; }
        private string ApiKey { get; set; }
        /// <summary>
        /// Makes a network round trip during construction: it blocks on GetCookie for the
        /// EfficySession cookie, then swaps the cookie-less client for one built with that cookie.
        /// </summary>
        public ApiEfficy(string url, string key)
        {
            this.BaseUrl = url;
            this.ApiKey = key;

            // A temporary client with no cookie, needed only to make the cookie request on the
            // next line.
            _Api = new Seedwork.Infrastructure.Api.Api(url, null);
            // GetResult blocks the constructor until the cookie arrives, and an exception from the
            // request surfaces here, so no instance is created.
            var cookie = Api.GetCookie(BaseUrl + "?EfficyAPIKey=" + ApiKey + "&keyContCreated=57", "EfficySession").ConfigureAwait(false).GetAwaiter().GetResult();

            _Api = new Seedwork.Infrastructure.Api.Api(url, cookie);
            _Api.AddHeader("X-Efficy-ApiKey", ApiKey);
        }

        /// <summary>
        /// Reuses an existing session: the cookie is built from the given name and value through
        /// CreateCookie instead of being requested with the API key.
        /// </summary>
        public ApiEfficy(string url, string key, string cookieName, string cookieValue)
        {
            this.BaseUrl = url;
            this.ApiKey = key;

            _Api = new Seedwork.Infrastructure.Api.Api(url, null);
            var cookie = _Api.CreateCookie(url, cookieName, cookieValue);

            _Api = new Seedwork.Infrastructure.Api.Api(url, cookie);
            _Api.AddHeader("X-Efficy-ApiKey", ApiKey);

        }


        /// <summary>
        /// Requests a new session cookie with the same URL as the first constructor and stores its
        /// value. _Api is not rebuilt here.
        /// </summary>
        public async Task<string> InitializeSession()
        {
            var cookie = await Api.GetCookie(BaseUrl + "?EfficyAPIKey=" + ApiKey + "&keyContCreated=57", "EfficySession");
            CookieSession = cookie.Value;
            return CookieSession;
        }

        public async Task<List<Users>> GetUserById(int id)
        {
            // The int is concatenated as digits, so it needs no escaping; for id 5 the body
            // carries "param1":"5".
            var body = "[{\"@name\":\"api\",\"@func\":[{\"@name\":\"query\",\"key\":\"88888024\",\"param1\":\"" + id + "\"}]}]";
            StringContent content = new StringContent(body, Encoding.UTF8, "application/json");

var user = await _Api.PostJsonAsync<List<Users>>(BaseUrl, content);

            return user;
        }

        /// <summary>
        /// Has the same request shape as GetUserById and differs only in the stored query key.
        /// </summary>
        public async Task<List<Users>> GestUserFusion(int id)
        {
            var body = "[{\"@name\":\"api\",\"@func\":[{\"@name\":\"query\",\"key\":\"88888158\",\"param1\":\"" + id + "\"}]}]";
            StringContent content = new StringContent(body, Encoding.UTF8, "application/json");

            var user = await _Api.PostJsonAsync<List<Users>>(BaseUrl, content);

            return user;
        }

        public async Task<List<Users>> GetUserByEmail(string email)
        {
            // In this verbatim string, doubled quotes become single quotes in the JSON. A null
            // email is sent as an empty string because JsonEscape maps null to empty.
            var body = @"[
 {
 ""@name"": ""api"",
 ""@func"": [
 {
 ""@name"": ""query"",
 ""key"": ""88888020"",
 ""param1"": """ + JsonEscape(email) + @""",
 ""#result"": {
 ""#class"": ""dataset"",
 ""#data"": []
 },
 ""#handled"": true
 }
 ],
 ""#handled"": true
 }
]";
            StringContent content = new StringContent(body, Encoding.UTF8, "application/json");

            var user =await _Api.PostJsonAsync<List<Users>>(BaseUrl, content);

            return user;
        }

        public async Task<List<Users>> GetUserByEmailAndFirstNameAndLastName(string email, string firstName, string lastName)
        {

            // Uses the same query key as GetUserByEmail, with the last name as param2 and the
            // first name as param3, which is not the order of this method's parameters.
            var body = @"[
 {
 ""@name"": ""api"",
 ""@func"": [
 {
 ""@name"": ""query"",
 ""key"": ""88888020"",
 ""param1"": """ + JsonEscape(email) + @""",
 ""param2"": """ + JsonEscape(lastName) + @""",
 ""param3"": """ + JsonEscape(firstName) + @""",
 ""#result"": {
 ""#class"": ""dataset"",
 ""#data"": []
 },
 ""#handled"": true
 }
 ],
 ""#handled"": true
 }
]";
            StringContent content = new StringContent(body, Encoding.UTF8, "application/json");

            var user = await _Api.PostJsonAsync<List<Users>>(BaseUrl, content);

            return user;
        }

        /// <summary>
        /// The reply is deserialized as object and then dropped.
        /// </summary>
        public async Task Logout()
        {
            var body = @"[
 {
 ""@name"": ""logoff""
 }
]
";
            StringContent content = new StringContent(body, Encoding.UTF8, "application/json");

            await _Api.PostJsonAsync<object>(BaseUrl, content);
        }

        /// <summary>
        /// Changes the caller's request: its action is overwritten with Add before the body is
        /// built.
        /// </summary>
        public async Task<List<Response>> CreateAccount(Request request)
        {
            request.action = Objects.ActionEnum.Add;

            var body = BuildBody(request);

            StringContent content = new StringContent(body, Encoding.UTF8, "application/json");
            var response = await _Api.PostJsonAsync<List<Response>>(BaseUrl, content);
            return response;
        }

        public async Task<List<Response>> UpdateAccount(Request request)
        {
            request.action = Objects.ActionEnum.Update;

            var body = BuildBody(request);

            StringContent content = new StringContent(body, Encoding.UTF8, "application/json");
            var response = await _Api.PostJsonAsync<List<Response>>(BaseUrl, content);
            return response;
        }

        private static string BuildBody(Request request)
        {
            StringBuilder sb = new StringBuilder();
            if (request.action == ActionEnum.Update || request.action == ActionEnum.Add)
            {
                sb.Append("[{");
                sb.Append(@"""@name"": ""edit"", ""entity"": ""Cont"",");
                sb.Append("\"key\":");
                // A null userKey is written as 0, which is what CreateAccount sends unless the
                // caller has set a key.
                sb.Append(request.userKey.GetValueOrDefault());
                sb.Append(",");
                sb.Append(@"""commit"": true, ""closecontext"": true,");
                sb.Append(" \"@func\": [");
                // The reflection check looks at every string property of UserData, and those are
                // exactly the five fields tested below, so this block always writes at least one
                // field and one trailing comma.
                if (IsAnyNotNullOrEmpty(request.UserData))
                {

                    sb.Append(@"{""@name"": ""update"",""@data"": {");

                    if (!string.IsNullOrEmpty(request.UserData.lastName))
                    {
                        sb.Append(@"""NAME"":");
                        sb.Append("\"" + JsonEscape(request.UserData.lastName) + "\"");
                        sb.Append(",");
                    }

                    if (!string.IsNullOrEmpty(request.UserData.firstName))
                    {
                        sb.Append(@"""FIRSTNAME"":");
                        sb.Append("\"" + JsonEscape(request.UserData.firstName) + "\"");
                        sb.Append(",");
                    }

                    if (!string.IsNullOrEmpty(request.UserData.gender))
                    {
                        sb.Append(@"""F_CIVILITY"":");
                        sb.Append("\"" + JsonEscape(request.UserData.gender) + "\"");
                        sb.Append(",");
                    }

                    if (!string.IsNullOrEmpty(request.UserData.email))
                    {
                        sb.Append(@"""EMAIL1"":");
                        sb.Append("\"" + JsonEscape(request.UserData.email) + "\"");
                        sb.Append(",");
                    }

                    if (!string.IsNullOrEmpty(request.UserData.linkedin))
                    {
                        sb.Append(@"""LINKEDIN"":");
                        sb.Append("\"" + JsonEscape(request.UserData.linkedin) + "\"");
                        sb.Append(",");
                    }


                    // Removes the trailing comma left by the last field, so {"NAME":"Doe", becomes
                    // {"NAME":"Doe".
                    sb.Length--;
                    // This block ends with a comma only when the marketing block follows it.
                    sb.Append(request.ExtProps != null ? "}}," : "}}");
                }
                // This block is written whenever ExtProps is non-null, even when both of its
                // fields are null, and in that case @data is {}.
                if (request.ExtProps != null)
                {
                    sb.Append(@"{ ""@name"": ""update"", ""category"": ""CONT$MARKETING"", ""@data"": {");
                    if (request.ExtProps.accountLink != null)
                    {
                        sb.Append(@"""F_MK_ACCOUNT_PATWEB"":");
                        sb.Append("\"" + JsonEscape(request.ExtProps.accountLink) + "\"");
                    }
                    if (request.ExtProps.status != null)
                    {
                        // The comma goes only between the two fields, because this block has no
                        // trailing-comma trim.
                        if (request.ExtProps.accountLink != null)
                        {
                            sb.Append(",");
                        }
                        sb.Append(@"""F_MK_STATUS"":");
                        sb.Append("\"" + JsonEscape(request.ExtProps.status) + "\"");
                    }
                    sb.Append("}}");
                }



                // With empty UserData and null ExtProps, @func is left as an empty array.
                sb.Append("]}]");
            }

            var res = sb.ToString();
            return res;
        }

        /// <summary>
        /// Returns JSON-escaped content without its surrounding quotes, ready to splice between
        /// literal quotes. For input a"b, JsonConvert.ToString gives "a\"b", and the substring
        /// keeps a\"b.
        /// </summary>
        private static string JsonEscape(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var quoted = JsonConvert.ToString(value);
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// Returns true when obj is non-null and at least one public string property holds a
        /// non-empty value; properties of other types are ignored.
        /// </summary>
        private static bool IsAnyNotNullOrEmpty(object obj)
        {
            if (obj != null)
            {
                foreach (System.Reflection.PropertyInfo pi in obj.GetType().GetProperties())
                {
                    if (pi.PropertyType == typeof(string))
                    {
                        string value = (string)pi.GetValue(obj);
                        if (!string.IsNullOrEmpty(value))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
