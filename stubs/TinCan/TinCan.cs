// Stand-in for the TinCan xAPI client library (not served by any registry here): only the members that
// kernel.TraceLog calls. It sends a statement as xAPI JSON to the LRS with basic authentication.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;

namespace TinCan
{
    public class LanguageMap : Dictionary<string, string> { }

    public class Agent
    {
        public string objectType { get { return "Agent"; } }
        public string mbox { get; set; }
        public string name { get; set; }
    }

    public class Verb
    {
        public Uri id { get; set; }
        public LanguageMap display { get; set; }
    }

    public class ActivityDefinition
    {
        public LanguageMap name { get; set; }
        public Uri type { get; set; }
    }

    public class Activity
    {
        public string objectType { get { return "Activity"; } }
        public Uri id { get; set; }
        public ActivityDefinition definition { get; set; }
    }

    public class ContextActivities
    {
        public List<Activity> parent { get; set; }
    }

    public class Context
    {
        public ContextActivities contextActivities { get; set; }
    }

    public class Result
    {
        public string response { get; set; }
    }

    public class Statement
    {
        public Guid? id { get; set; }
        public Agent actor { get; set; }
        public Verb verb { get; set; }
        [JsonProperty("object")]
        public Activity target { get; set; }
        public Context context { get; set; }
        public Result result { get; set; }
    }

    public class StatementLRSResponse
    {
        public bool success { get; set; }
        public string errMsg { get; set; }
        public Statement content { get; set; }
    }

    public class RemoteLRS
    {
        private readonly string endpoint;
        private readonly string auth;

        public RemoteLRS(string endpoint, string username, string password)
        {
            this.endpoint = endpoint.EndsWith("/") ? endpoint : endpoint + "/";
            auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
        }

        /// <summary>
        /// PUTs the statement under its id (a new one when it has none); the LRS answers 204 when it is stored.
        /// </summary>
        public StatementLRSResponse SaveStatement(Statement statement)
        {
            // A statement without an id gets a new one here and is PUT under it, whereas the
            // TinCan library POSTs such a statement and takes the id that the LRS returns.
            if (statement.id == null)
                statement.id = Guid.NewGuid();
            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Put, endpoint + "statements?statementId=" + statement.id);
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", auth);
                request.Headers.Add("X-Experience-API-Version", "1.0.3");
                request.Content = new StringContent(JsonConvert.SerializeObject(statement, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");
                var response = client.SendAsync(request).Result;
                if (!response.IsSuccessStatusCode)
                    return new StatementLRSResponse { errMsg = response.Content.ReadAsStringAsync().Result };
                return new StatementLRSResponse { success = true, content = statement };
            }
        }
    }
}
