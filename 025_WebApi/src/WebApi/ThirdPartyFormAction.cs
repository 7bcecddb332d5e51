/*
 * Forwards two events, a notifier call and a log write, to the client post-process hook of
 * BusinessCommonClient, passing each method's own metadata and its arguments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Business;
using Entities;
using kernel;

namespace WebApi
{
    public class ThirdPartyFormAction
    {
        public static ApiResponse<string> PostNotifier(string type, string id, Consumer consumer, int projectId, ApiResponse<string> response, APIAuth aPIAuth)
        {
            // The argument list is built in a different order from the parameters: aPIAuth first,
            // type last.
            return Business.BusinessCommonClient.Instance.InvokeClientPostProcess<ApiResponse<string>>(MethodBase.GetCurrentMethod(), response,
                new List<object>() { aPIAuth, consumer, projectId, id, type });
        }

        public static void WriteLog(string url, bool isError, Exception ex = null, string status = "", string wsLogs = "")
        {
            // The hook's result is discarded, and a new empty ApiResponse is passed as the
            // response.
            Business.BusinessCommonClient.Instance.InvokeClientPostProcess<ApiResponse<string>>(MethodBase.GetCurrentMethod(), new ApiResponse<string>(),
                new List<object>() { url, isError, ex, status, wsLogs });
        }
    }
}
