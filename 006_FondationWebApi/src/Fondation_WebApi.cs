/*
 * Hosts a Web API under the "api" prefix and provides its controller. The application class
 * requires session state for every request whose app-relative path starts with "~/api". After
 * handler mapping, it wraps the mapped async handler in one that declares a session need. The
 * controller hands out session keys through GetToken and accepts batches of account records on the
 * Efficy route. Each batch call checks a Token header, looks each record up through ApiEfficy,
 * then creates, re-enables or disables the matching project member, and answers with the gathered
 * status lines as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Web;
using System.Web.Http;
using BusinessClient;
using Newtonsoft.Json;
using System.Text;
using SeedworkInfrastructure.Efficy;
using Business;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using kernel;
using BusinessClient.Helpers;
using Services;

namespace Fondation_WebApi
{
    public class WebApiApplication : WebApi2.WebApiApplication
    {
        public static string UrlPrefix => "api";
        /// <summary>
        /// Becomes "~/api", the form that IsWebApiRequest compares against app-relative request
        /// paths; the controller's RoutePrefix is a separate literal.
        /// </summary>
        public static string UrlPrefixRelative => $"~/{UrlPrefix}";

        /// <summary>
        /// Runs after authorization for every request; only API requests are switched to required
        /// session state, and other requests are left untouched here.
        /// </summary>
        protected void Application_PostAuthorizeRequest()
        {
            if (IsWebApiRequest())
            {
                HttpContext.Current.SetSessionStateBehavior(System.Web.SessionState.SessionStateBehavior.Required);
            }
        }

        /// <summary>
        /// Mono's session module ignores SetSessionStateBehavior and gives a session only to a handler that
        /// implements IRequiresSessionState: the API's handler is handed on through one that does.
        /// </summary>
        protected void Application_PostMapRequestHandler()
        {
            if (IsWebApiRequest() && HttpContext.Current.Handler is IHttpAsyncHandler handler && !(handler is System.Web.SessionState.IRequiresSessionState))
            {
                HttpContext.Current.Handler = new SessionHandler(handler);
            }
        }

        /// <summary>
        /// A pass-through wrapper whose only added trait is the IRequiresSessionState marker; every
        /// call is forwarded unchanged to the wrapped handler.
        /// </summary>
        private sealed class SessionHandler : IHttpAsyncHandler, System.Web.SessionState.IRequiresSessionState
        {
            private readonly IHttpAsyncHandler _handler;

            public SessionHandler(IHttpAsyncHandler handler)
            {
                _handler = handler;
            }

            /// <summary>
            /// Not reusable, since each instance holds the handler mapped for one request.
            /// </summary>
            public bool IsReusable => false;

            public void ProcessRequest(HttpContext context) => _handler.ProcessRequest(context);

            public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object extraData) => _handler.BeginProcessRequest(context, cb, extraData);

            public void EndProcessRequest(IAsyncResult result) => _handler.EndProcessRequest(result);
        }

        /// <summary>
        /// Matches any app-relative path beginning with "~/api", for example "~/api/GetToken". The
        /// comparison is case-sensitive, so "~/API/GetToken" does not match.
        /// </summary>
        private bool IsWebApiRequest()
        {
            return HttpContext.Current.Request.AppRelativeCurrentExecutionFilePath.StartsWith(UrlPrefixRelative);
        }
    }
}

namespace WebApi.Controllers
{
    [RoutePrefix("api")]
    public class ApiFondationController : ApiController
    {
        /// <summary>
        /// Both instances are created on first use from the APIConsumerKey app setting, and the
        /// setters let a caller supply another instance before that.
        /// </summary>
        private Consumer _Consumer;
        private APIAuth _APIAuth;
        public Consumer Consumer
        {
            get
            {
                if (_Consumer == null)
                    _Consumer = new Consumer(System.Configuration.ConfigurationManager.AppSettings["APIConsumerKey"]);

                return _Consumer;
            }
            set { _Consumer = value; }
        }

        protected APIAuth APIAuth
        {
            get
            {
                if (_APIAuth == null)
                    _APIAuth = new APIAuth(System.Configuration.ConfigurationManager.AppSettings["APIConsumerKey"]);

                return _APIAuth;
            }
            set { _APIAuth = value; }
        }

        /// <summary>
        /// Always answers HTTP 200. Success or failure is carried in the serialized ApiResponse
        /// body, whose ErrorMessage holds a fixed text when Authenticate returns null or empty, or
        /// the message of any exception it throws.
        /// </summary>
        [Route("GetToken")]
        [HttpGet]
        public HttpResponseMessage GetToken(string ConsumerKey = "", string TimeStamp = "", string Verifier = "")
        {
            var apiResponse = new Entities.ApiResponse<string>();
            try
            {
                var sessionKeyresult = APIAuth.Authenticate(TimeStamp, Verifier);

                if (!string.IsNullOrEmpty(sessionKeyresult))
                {
                    apiResponse.Response = sessionKeyresult;
                    apiResponse.Success = true;
                }
                else
                {
                    apiResponse.Response = null;
                    apiResponse.ErrorMessage = "Cannot generate session key";
                    apiResponse.Success = false;
                }
            }
            catch (Exception e)
            {
                apiResponse.Response = null;
                apiResponse.ErrorMessage = e.Message;
                apiResponse.Success = false;
            }

            // The body is set directly as a StringContent holding the Newtonsoft JSON of
            // ApiResponse, bypassing content negotiation.
            var jsonResult = Request.CreateResponse(HttpStatusCode.OK);
            jsonResult.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(apiResponse));
            return jsonResult;
        }


        /// <summary>
        /// Every outcome is returned through Json(), so the HTTP status is 200 and only the
        /// StatusCode field in the body tells OK, Unauthorized and InternalServerError apart.
        /// </summary>
        [Route("Efficy")]
        [HttpPost]
        public IHttpActionResult Efficy([FromBody] BusinessClient.EfficyAccountRequest payload)
        {
            var result = new StringBuilder();
            string serializeObject = JsonConvert.SerializeObject(payload);
            // The whole payload is logged before any check, so calls with a bad token are logged
            // too.
            EfficyService.WriteAlphaLog($"POST /api/Efficy : {serializeObject}");
            try
            {
                string token = string.Empty;
                // A missing Token header leaves an empty token to be checked; when the header has
                // several values only the first counts.
                if (Request.Headers.Contains("Token"))
                {
                    token = Request.Headers.GetValues("Token").First();
                }

                var checkToken = ServicesAPIAuth.CheckToken(token);

                if (checkToken.StatusCode == HttpStatusCode.OK)
                {
                    // An empty records list skips the remote client altogether and returns OK with
                    // an empty result.
                    if (payload.records.Any())
                    {
                        // One client is shared by all records of this call.
                        ApiEfficy apiEfficy = new ApiEfficy(BusinessConfigurationClient.EfficyApiUrl, BusinessConfigurationClient.EfficyApiKey);


                        try
                        {
                            foreach (var record in payload.records)
                            {
                                // Records without a key are skipped and add no line to the result.
                                if (!string.IsNullOrEmpty(record.key))
                                {
                                    int key = 0;
                                    // A non-numeric key such as "A12" leaves key at 0, which is
                                    // then used for the user lookup and in messages, while Delete
                                    // works on the raw record.key string.
                                    Int32.TryParse(record.key, out key);
                                    // Fetched again for each record. If no BackOffice project
                                    // exists, First throws and the inner catch ends the batch with
                                    // a server error.
                                    var entityProject = ServicesProject.GetAll().First(p => p.Kind == kernel.Enums.ProjectKind.BackOffice);
                                    // Create and Update are handled alike. Any operation other
                                    // than these and Delete adds no result line.
                                    if (record.operation == "Create" || record.operation == "Update")
                                    {
                                        EfficyService.WriteAlphaLog($"Record : {JsonConvert.SerializeObject(record)}");

                                        // .Result blocks the request thread until the remote
                                        // lookup finishes. If the first element of the response is
                                        // null, no line is added for this record.
                                        var user = apiEfficy.GetUserById(key).Result;
                                        if (user.FirstOrDefault() != null)
                                        {
                                            // The chain walks the response, query, result and user
                                            // lists; a null or empty list at any level is reported
                                            // as not found.
                                            if (user?.FirstOrDefault()?.Query?.FirstOrDefault()?.Result?.User?.Any() == true)
                                            {
                                                var firstUser = user?.FirstOrDefault()?.Query?.FirstOrDefault()?.Result?.User?.FirstOrDefault();
                                                if (!string.IsNullOrEmpty(firstUser.EMAIL1) && !string.IsNullOrEmpty(record.key))
                                                {
                                                    EntityPMember projectMember;
                                                    var existingMember = ServicesMember.GetByEmail(firstUser.EMAIL1);
                                                    // Accounts are matched by email rather than by key,
                                                    // so an existing member with the same email is
                                                    // reused instead of creating a new one.
                                                    if (existingMember == null)
                                                    {
                                                        // Gender maps F_CIVILITY "1" to "Monsieur" and any
                                                        // other non-empty value to "Madame". Jobs uses
                                                        // R_F_VP_FDP_MISSION unless it equals "", otherwise
                                                        // V_F_EP_JOBTITLES, and a null mission still passes
                                                        // that test. Digit is a fresh six-digit code.
                                                        projectMember = Business.BusinessProjectMember.Save(new EditorForProjectMember
                                                        {
                                                            ProjectMember = null,
                                                            Gender = !string.IsNullOrEmpty(firstUser.F_CIVILITY) ? new VMDropDownList(firstUser.F_CIVILITY == "1" ? "Monsieur" : "Madame") : null,
                                                            FirstName = new VMTextBox(firstUser.FIRSTNAME),
                                                            LastName = new VMTextBox(firstUser.NAME),
                                                            Culture = "fr-FR",
                                                            Email = new VMTextBox(firstUser.EMAIL1),
                                                            Jobs = new VMDropDownList(firstUser.R_F_VP_FDP_MISSION != "" ? firstUser.R_F_VP_FDP_MISSION : firstUser.V_F_EP_JOBTITLES),
                                                            Digit = GenerateDigit(),
                                                            Token = Guid.NewGuid().ToString()
                                                        }, default(HttpRequestBase), default(List<object>), entityProject);
                                                        // A new member is switched with true, while the
                                                        // existing-member branch passes false when it
                                                        // re-activates a disabled one, so a new account
                                                        // starts in the state that branch reverses.
                                                        ServicesPMember.DisableOrEnable(true, projectMember.PMemberId);
                                                        //Send email with code and token
                                                        var accountValidationToken = ServicesPMember.GetExtProp("SYS_AccountValidationToken", projectMember.PMemberId);
                                                        var digit = ServicesPMember.GetExtProp("SYS_AccountValidationDigit", projectMember.PMemberId);
                                                        SendActivationEmail(projectMember, accountValidationToken, digit, entityProject);

                                                        result.AppendLine($"Account with ProjectMemberId :{projectMember.PMemberId} Created");
                                                        EfficyService.WriteAlphaLog($"Account with ProjectMemberId :{projectMember.PMemberId} Created", statusCode: HttpStatusCode.OK.ToString());
                                                    }
                                                    else
                                                    {
                                                        result.AppendLine($"Account with Email :{firstUser.EMAIL1} Already Exists");
                                                        EfficyService.WriteAlphaLog($"Account with Email :{firstUser.EMAIL1} Already Exists", statusCode: HttpStatusCode.OK.ToString());

                                                        // GetWithDisabled returns the membership in the
                                                        // BackOffice project even when it is disabled, so it
                                                        // can be re-enabled below.
                                                        projectMember = ServicesPMember.GetWithDisabled(entityProject.ProjectId, existingMember.MemberId);
                                                        if (projectMember.IsDisabled)
                                                        {
                                                            EfficyService.WriteAlphaLog($"Account with Email :{firstUser.EMAIL1} Activated", statusCode: HttpStatusCode.OK.ToString());

                                                            ServicesPMember.DisableOrEnable(false, projectMember.PMemberId, kernel.Enums.ProjectKind.BackOffice);
                                                        }
                                                    }
                                                    // Looked up again by email because existingMember is
                                                    // null on the create path; a null result skips the
                                                    // external-id link and both sync calls.
                                                    var Member = ServicesMember.GetByEmail(firstUser.EMAIL1);
                                                    if (Member != null)
                                                    {
                                                        // Stores record.key as this member's external id for
                                                        // the API consumer, which is the mapping a later
                                                        // Delete resolves through GetMemberIdFromExtId. The
                                                        // two EfficyService calls then sync account data
                                                        // using firstUser, the client and the key.
                                                        ServicesConsumer.UpdateApiConsumerMemberExternalId(Member.MemberId, APIAuth.ConsumerId, record.key);
                                                        EfficyService.UpdateAccountInfoFromEfficy(projectMember.Member, projectMember, firstUser);
                                                        EfficyService.UpdateEfficyAccountInfos(projectMember, apiEfficy, record.key);
                                                    }
                                                }
                                                else
                                                {
                                                    result.AppendLine($"User with key :{key} has empty email");
                                                    EfficyService.WriteAlphaLog($"User with key :{key} has empty email", statusCode: HttpStatusCode.BadRequest.ToString());
                                                }

                                            }
                                            else
                                            {
                                                result.AppendLine($"User with key :{key} not found");
                                                EfficyService.WriteAlphaLog($"User with key :{key} not found", statusCode: HttpStatusCode.NotFound.ToString());
                                            }
                                        }

                                    }

                                    if (record.operation == "Delete")
                                    {

                                        // Delete resolves the external key through the consumer
                                        // mapping, not through the remote service. A MemberId of 0
                                        // or less adds no result line.
                                        var MemberId = ServicesConsumer.GetMemberIdFromExtId(record.key, APIAuth.ConsumerId);
                                        if (MemberId > 0)
                                        {
                                            var currentProjectMember = ServicesMember.GetProjectMember(entityProject.ProjectId, MemberId);
                                            if (currentProjectMember != null)
                                            {
                                                ServicesPMember.DisableByOther(currentProjectMember.PMemberId, "SYS_DisabledByEfficy");
                                                result.AppendLine($"Account with ProjectMemberId :{currentProjectMember.PMemberId} Disabled");
                                                EfficyService.WriteAlphaLog($"Account with ProjectMemberId :{currentProjectMember.PMemberId} Disabled", statusCode: HttpStatusCode.OK.ToString());
                                            }
                                            else
                                            {
                                                result.AppendLine($"User with key :{key} not found");
                                                EfficyService.WriteAlphaLog($"User with key :{key} not found", statusCode: HttpStatusCode.NotFound.ToString());
                                            }

                                        }

                                    }
                                }

                            }


                            // The CRM session is logged out on both the normal and the failing
                            // path. A failure in one record ends processing of the remaining
                            // records, and the call answers it as a server error with the lines
                            // gathered so far.
                            if (apiEfficy != null)
                            {
                                apiEfficy.Logout();
                            }
                        }
                        catch (Exception ex)
                        {
                            if (apiEfficy != null)
                            {
                                apiEfficy.Logout();
                            }

                            EfficyService.WriteAlphaLog("unknown error", error: true, exception: ex, statusCode: HttpStatusCode.InternalServerError.ToString());
                            // Answers with the lines gathered before the failure, so if the third
                            // record throws, the result holds the lines of the first two. The
                            // exception itself is only logged.
                            return Json(new { StatusCode = HttpStatusCode.InternalServerError, result = result.ToString() });
                        }
                    }
                    // result holds one line per reported record, separated by the line breaks
                    // AppendLine adds.
                    return Json(new { StatusCode = HttpStatusCode.OK.ToString(), result = result.ToString() });
                }
                else
                {
                    EfficyService.WriteAlphaLog("Bad token", statusCode: HttpStatusCode.Unauthorized.ToString());
                    return Json(new { StatusCode = HttpStatusCode.Unauthorized, result = "Bad token" });
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the record loop, such as a null payload or a null
                // records list, and returns the exception message as result.
                EfficyService.WriteAlphaLog("unknown error", error: true, exception: ex, statusCode: HttpStatusCode.InternalServerError.ToString());
                return Json(new { StatusCode = HttpStatusCode.InternalServerError, result = ex.Message });
            }

        }

        /// <summary>
        /// Reads 4 random bytes as an unsigned integer and keeps its last six decimal digits,
        /// padded by "D6". For example, 4294967295 gives "967295" and 12345 gives "012345".
        /// </summary>
        private static string GenerateDigit()
        {
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                var bytes = new byte[4];
                rng.GetBytes(bytes);
                return (BitConverter.ToUInt32(bytes, 0) % 1000000).ToString("D6");
            }
        }

        private static void SendActivationEmail(EntityPMember projectMember, string accountValidationToken, string digit, EntityProject project)
        {
            var activationLink = $"{project.Domain}/presentation/login/activatedigit?token={accountValidationToken}";
            string emailParameters = "";
            emailParameters += $"{projectMember.RevertedFullName};";
            emailParameters += $"{digit};";
            emailParameters += $"{activationLink};";
            emailParameters += $"{projectMember.Member.Email.Replace("@nomail.com", "")};";
            // The template is looked up in the current culture, but the queued email is marked
            // fr-FR. When no ACTIVATE_ACCOUNT_BY_DIGIT template exists, nothing is sent and no
            // error is raised.
            var email = ServicesEmail.Get(project.ProjectId, "ACTIVATE_ACCOUNT_BY_DIGIT", Common.CurrentCulture);
            if (email != null)
            {
                var _emailAsynchrone = new EntityEmailAsynchrone();
                _emailAsynchrone.To = projectMember.Email;
                _emailAsynchrone.Subject = email.Subject;
                _emailAsynchrone.Body = email.Body;
                _emailAsynchrone.Parameters = emailParameters;
                _emailAsynchrone.Culture = "fr-FR";
                _emailAsynchrone.ProjectId = project.ProjectId;
                ServicesEmail.SendBodyEmailAsyncStateless(_emailAsynchrone);
            }
        }
    }
}
