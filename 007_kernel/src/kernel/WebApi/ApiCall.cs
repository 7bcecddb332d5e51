using System.Net;
using System.Net.Http;

namespace kernel.WebApi
{
    public static class ApiCall<T>
    {
        /// <summary>
        /// Methode permettant de faire un appel vers l'API
        /// </summary>
        /// <param name="token"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public static HttpResponseMessage CallApi(string token, T method)
        {            
            // The payload is returned only for a valid token; otherwise the 404 "Wrong token"
            // reply is passed through unchanged.
            var msg = APIAuth.CheckToken(token);            
            if (msg.StatusCode == HttpStatusCode.OK)
            {                
                msg = JsonWebApi.FormatJsonApiResponse(method, HttpStatusCode.OK);
            }
            return msg;
        }
    }
}
