/*
 * Builds HttpResponseMessage objects whose body is a serialized JsonApiResponse envelope of
 * status, status text, errors and optional data. One overload turns an exception into a 500
 * response. Another takes an explicit status with an optional message. The generic overload wraps
 * handler results and turns null into a 404 response. Every overload logs the JSON at Debug before
 * returning.
 */
using System;
using System.Net;
using System.Net.Http;
using Entities;
using log4net;
using Newtonsoft.Json;

namespace Services
{
    public static class ServicesJsonWebApi
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServicesJsonWebApi));

		public static HttpResponseMessage FormatJsonApiResponse(Exception ex)
		{
			// The collection initializer adds to the Errors list that JsonApiResponse already
			// holds, so its constructor must create that list; the exception message reaches the
			// client as Details.
			var jsonOutput = JsonConvert.SerializeObject(new JsonApiResponse<object>
			{
				Errors = { new JsonApiResponseErrors()
				{
					Title = "Internal server error",
					Details = ex.Message
				} },
				Status = HttpStatusCode.InternalServerError,
				StatusText = HttpStatusCode.InternalServerError.ToString()
			});

			var response = new HttpResponseMessage();
			response.StatusCode = HttpStatusCode.InternalServerError;
			response.Content = new StringContent(jsonOutput);
			_log.Debug(jsonOutput);
			return response;
		}

        public static HttpResponseMessage FormatJsonApiResponse(HttpStatusCode status, string message)
        {
            JsonApiResponse<object> responseContent = new JsonApiResponse<object>();

            // A null or empty message gives an envelope with the given status and an empty Errors
            // list.
            if (!string.IsNullOrEmpty(message))
            {
                responseContent.Errors.Add(new JsonApiResponseErrors() { Title = "Message", Details = message });
            }

            responseContent.Status = status;
            responseContent.StatusText = status.ToString();

            var jsonOutput = JsonConvert.SerializeObject(responseContent as object); 

            var response = new HttpResponseMessage(status);
            response.Content = new StringContent(jsonOutput);
            _log.Debug(jsonOutput);
            return response;
        }

        public static HttpResponseMessage FormatJsonApiResponse<T>(T data)
        {
            var responseContent = new JsonApiResponse<T>();

            // Only reference or nullable types can reach this branch; a value type such as an int
            // of 0 is never null and returns 200 with Data 0.
            if (data == null)
            {
                responseContent.Status = HttpStatusCode.NotFound;
                responseContent.Errors.Add(new JsonApiResponseErrors() { Title = "Not found" });
            }
            else
            {
                responseContent.Status = HttpStatusCode.OK;
                responseContent.Data = data;
            }

            responseContent.StatusText = responseContent.Status.ToString();

            var jsonOutput = JsonConvert.SerializeObject(responseContent, typeof(T), new JsonSerializerSettings());

            var response = new HttpResponseMessage();
            response.StatusCode = responseContent.Status;
            response.Content = new StringContent(jsonOutput);
            _log.Debug(jsonOutput);
            return response;
        }
    }
}
