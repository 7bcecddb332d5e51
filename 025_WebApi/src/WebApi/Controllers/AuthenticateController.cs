/*
 * Exposes POST actions under api/authenticate to issue a token, get an OAuth key for a member and
 * project, invalidate an auth key and check an app connection. GetToken looks up API credentials
 * by the APIConsumerKey app setting and maps each outcome to a JSON response. The other actions
 * either pass the token and a delegate to ApiCall.CallApi or check the token themselves first.
 */
using log4net;
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Entities;
using Services;

namespace WebApi.Controllers
{
    [RoutePrefix("api/authenticate")]
    public class AuthenticateController : ApiController
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(AuthenticateController));

        [Route("GetToken"), HttpPost]
        public HttpResponseMessage GetToken(string ConsumerKey = "", string TimeStamp = "", string Verifier = "")
        {
            // Placeholder status; each branch of the try and the catch replaces it before it is
            // returned.
            var result = new HttpResponseMessage(HttpStatusCode.NotImplemented);
            try
            {
                var apiAuth = ServicesAPIAuth.Get(ConfigurationManager.AppSettings["APIConsumerKey"]);
                if (apiAuth != null)
                {
                    // Combines the client's timestamp and verifier with the stored secret and
                    // consumer id; a null or empty result is answered with 401 below.
                    string token = ServicesAPIAuth.Authenticate(TimeStamp, Verifier, apiAuth.ConsumerSecret, apiAuth.ConsumerId, "utf-8");

                    if (!String.IsNullOrEmpty(token))
                    {
                        result = ServicesJsonWebApi.FormatJsonApiResponse<string>(token);
                    }
                    else
                    {
                        result = ServicesJsonWebApi.FormatJsonApiResponse(HttpStatusCode.Unauthorized, "Cannot generate key");
                    }

                }
                else
                {
                    result = ServicesJsonWebApi.FormatJsonApiResponse(HttpStatusCode.NotFound, "Api auth not found");
                }
            }
            catch (Exception ex)
            {
                // Any exception from lookup or authentication becomes an error response instead of
                // propagating.
                result = ServicesJsonWebApi.FormatJsonApiResponse(ex);
            }

            return result;
        }
        
        [Route("SSO"), HttpPost]
        public HttpResponseMessage SSO(string token, string memberExtId, int projectId)
        {
            return ApiCall.CallApi(token, () =>
            {
                var entityToken = ServicesAPIAuth.LoadFromKey(token);
                if (entityToken == null)
                {
                    // A token with no stored entity yields null, leaving the reply to how CallApi
                    // handles a null result.
                    return null;
                }
                return ServicesAPIAuth.GetOAuthKey(memberExtId, projectId, entityToken.ConsumerId);
            });
        }

        [Route("InvalidAuthKey"), HttpPost]
        public HttpResponseMessage InvalidAuthKey(string token, string authKey)
        {
            // This overload also takes authKey and gives the delegate an EntityPMember; the
            // delegate returns 1 as the payload once the key is invalidated.
            return ApiCall.CallApi(token, authKey, (EntityPMember pmember) =>
            {
                ServicesAPIAuth.InvalidAuthKey(new Guid(authKey));
                return 1;
            });
        }

        [Route("CheckConnection"), HttpPost]
        public HttpResponseMessage CheckConnection(string token, string email, string identifier)
        {
            // If the token check is not OK, its response is returned unchanged.
            var result = ServicesAPIAuth.CheckToken(token);
            if (result.StatusCode == HttpStatusCode.OK)
            {
                // identifier must be GUID text, or the Guid constructor throws a FormatException.
                var auth = ServicesMember.CheckAppConnection(email, new Guid(identifier));
                if (auth)
                {
                    // Success wraps the OK status code itself as the JSON payload.
                    result = ServicesJsonWebApi.FormatJsonApiResponse<HttpStatusCode>(HttpStatusCode.OK);
                }
                else
                {
                    result = ServicesJsonWebApi.FormatJsonApiResponse(HttpStatusCode.Unauthorized, "Not authorized");
                }
            }
            return result;
        }


    }
}
