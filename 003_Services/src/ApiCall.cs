/*
 * Wraps web API handlers in a fixed sequence. The session token is checked first. Some overloads
 * then resolve a member from an auth key and test a rights predicate. Finally the handler's
 * result, or the exception it throws, becomes a JSON response. The three CallApi overloads differ
 * only in how many of these gates run before the handler. All responses come from
 * ServicesAPIAuth.CheckToken or ServicesJsonWebApi, so status codes line up across endpoints: 401
 * for a bad token or key, 403 for failed rights, 404 for a null result and 500 for a caught
 * exception.
 */
using System;
using Entities;
using log4net;

namespace Services
{
    public static class ApiCall
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ApiCall));

        public static System.Net.Http.HttpResponseMessage CallApi<T>(string token, Func<T> method)
        {
            // CheckToken runs outside the try block, so anything it throws reaches the caller
            // instead of becoming a 500 response.
            var response = Services.ServicesAPIAuth.CheckToken(token);

            // Only an OK token response lets the handler run; otherwise the 401 response from
            // CheckToken is returned unchanged.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                try
                {
                    response = Services.ServicesJsonWebApi.FormatJsonApiResponse<T>(method());
                }
                catch (Exception ex)
                {
                    response = Services.ServicesJsonWebApi.FormatJsonApiResponse(ex);
                }
            }

            return response;
        }

        public static System.Net.Http.HttpResponseMessage CallApi<T>(string token, string authKey, Func<EntityPMember, T> method)
        {
            var response = Services.ServicesAPIAuth.CheckToken(token);

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                try
                {
                    // A member counts as found only when Get returns an entity with a positive
                    // PMemberId; null or an id of 0 or below gives 401 "Invalid Key" and the
                    // handler never runs.
                    EntityPMember member = Services.ServicesPMember.Get(authKey);
                    if (member == null || member.PMemberId <= 0)
                        response = Services.ServicesJsonWebApi.FormatJsonApiResponse(System.Net.HttpStatusCode.Unauthorized, "Invalid Key");
                    else
                        response = Services.ServicesJsonWebApi.FormatJsonApiResponse<T>(method(member));
                }
                catch (Exception ex)
                {
                    response = Services.ServicesJsonWebApi.FormatJsonApiResponse(ex);
                }
            }

            return response;
        }

        public static System.Net.Http.HttpResponseMessage CallApi<T>(string token, string authKey, Func<EntityPMember, bool> rights, Func<EntityPMember, T> method)
        {
            var response = Services.ServicesAPIAuth.CheckToken(token);

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                try
                {
                    EntityPMember member = Services.ServicesPMember.Get(authKey);
                    // The rights predicate is evaluated only after the member passes this check,
                    // so it never receives null.
                    if (member == null || member.PMemberId <= 0)
                        response = Services.ServicesJsonWebApi.FormatJsonApiResponse(System.Net.HttpStatusCode.Unauthorized, "Invalid Key");
                    else if (rights(member))
                        response = Services.ServicesJsonWebApi.FormatJsonApiResponse<T>(method(member));
                    else
                        response = Services.ServicesJsonWebApi.FormatJsonApiResponse(System.Net.HttpStatusCode.Forbidden, "User not authorized");
                }
                catch (Exception ex)
                {
                    response = Services.ServicesJsonWebApi.FormatJsonApiResponse(ex);
                }
            }

            return response;
        }
    }
}
