/*
 * Builds JSON API responses and writes one log line per response. FormatJsonApiResponse wraps data
 * in a JsonApiResponse, lets a null payload or an exception override the HTTP status, adds error
 * entries, serializes the result as the body and then calls WriteLog. WriteLog writes to a daily
 * file named after the numeric status, and only when an HttpContext request exists.
 * APIAuth.CheckToken and ApiCall use it for both success and failure replies.
 */
using Entities;
using log4net;
using galrovex;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Web;

namespace kernel.WebApi
{
    public static class JsonWebApi
    {
        public static HttpResponseMessage FormatJsonApiResponse(object data, HttpStatusCode status = System.Net.HttpStatusCode.NotImplemented, Exception ex = null, string specificMessage = null)
        {
            var msg = new HttpResponseMessage(status);

            var apiResponse = new JsonApiResponse<object>
            {
                Data = data,
                Status = status
            };

            // A null payload forces HTTP 404, but the JSON Status keeps the status passed in.
            // Example: null data with OK gives a 404 message whose body says OK.
            if (data == null)
            {
                msg.StatusCode = System.Net.HttpStatusCode.NotFound;
                apiResponse.Status = status;
                apiResponse.Errors.Add(new JsonApiResponseErrors() { Title = "Not found" });
            }

            // The exception check runs after the null check, so with both set the HTTP status ends
            // as 500.
            if (ex != null)
            {
                msg.StatusCode = System.Net.HttpStatusCode.InternalServerError;
                apiResponse.Errors.Add(new JsonApiResponseErrors() { Title = "Internal server error", Details = ex.Message });
            }

            if (!string.IsNullOrEmpty(specificMessage))
            {
                apiResponse.Errors.Add(new JsonApiResponseErrors() { Title = "Message", Details = specificMessage });
            }

            // StatusText is the name of the status argument, not of the final HTTP status.
            apiResponse.StatusText = status.ToString();

            msg.Content = new StringContent(JsonConvert.SerializeObject(apiResponse));
            WriteLog(apiResponse.Status, JsonConvert.SerializeObject(apiResponse.Errors));

            return msg;
        }

        public static void WriteLog(HttpStatusCode status, string errors)
        {
            if (HttpContext.Current != null && HttpContext.Current.Request != null)
            {
                var full = "Date : " + DateTime.Now.ToString() + "| ";
                var wsName = HttpContext.Current.Request.Url.ToString();
                full += "Status Text : " + status.ToString() + " Url : " + wsName + Environment.NewLine;
                full += "WS LOG : " + errors + Environment.NewLine;

                if (Utils.CreateFolder(CfgVar.WEBAPI_LOGS_PATH))
                {
                    // WEBAPI_LOGS_PATH is concatenated directly, so it must end with a separator.
                    // A 404 gives a file such as "05_03_2024_STATUS_404.txt" in that folder.
                    // Nothing is written if CreateFolder returns false.
                    Utils.WriteFile(CfgVar.WEBAPI_LOGS_PATH + DateTime.Now.ToString("dd_MM_yyyy") + "_STATUS_" + ((int)status).ToString() + ".txt", full);
                }
            }
        }
    }
}
