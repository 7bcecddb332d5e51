/*
 * Static helpers shared by the web pages and services: localized strings read from resource
 * assemblies, per-user state kept in the ASP.NET session, raw SQL calls forwarded to DalCommon,
 * and client notifications injected as startup scripts. Several session getters, such as
 * CurrentMember, CurrentProject, CurrentProjectId, CurrentAPIAuth and Consumer, load their value
 * on first access and store it under a fixed session key, so later reads in the same session reuse
 * it until a setter replaces it. CurrentProject, CurrentPMember, IsShare, IsLearn and
 * HasPermission all depend on CurrentProjectId, which resolves the project from the request host
 * the first time. Members that index Session directly need HttpContext.Current with a session,
 * because Session is null outside a request.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Data.SqlClient;
using Dal;
using Entities;
using kernel;
using kernel.Enums;
using log4net;
using galrovex;
using Newtonsoft.Json;
using MailMessage = System.Net.Mail.MailMessage;

namespace Services
{
    public static class Common
    {
        /// <summary>
        /// Used both as the assembly name and as the resource base name by CommonResources; nothing
        /// there catches a failed load.
        /// </summary>
        private const string StringsAssemblyName = "strings";
        /// <summary>
        /// Loaded by ClientResources; if this assembly cannot be loaded, client lookups use the
        /// common strings instead.
        /// </summary>
        private const string ClientsAssemblyName = "clients";
        /// <summary>
        /// Suffix appended to a key for the variant that GetLocString tries first when
        /// CfgVar.TEXT_TUTOIEMENT is on.
        /// </summary>
        private const string RessourceNameThou = "_THOU";

        /// <summary>
        /// Guards the lazy creation of both resource managers; ClientResources can take it again
        /// through CommonResources on the same thread, which Monitor locks allow.
        /// </summary>
        private static readonly object _syncRoot = new object();
        private static ResourceManager _commonResources = null;
        private static ResourceManager _clientResources = null;
        /// <summary>
        /// Filled once by Version under padlock; null means it has not been read yet.
        /// </summary>
        private static string VersionNumber = null;

        /// <summary>
        /// Retourne la version de l'application.
        /// </summary>
        public static string Version
        {
            get
            {
                // Double-checked: the outer test skips the lock once the value is set, and the
                // inner test stops a thread that waited on the lock from reading it again.
                if (VersionNumber == null)
                {
                    lock (padlock)
                    {
                        if (VersionNumber == null)
                        {
                            // Gives the four-part major.minor.build.revision string of the
                            // assembly that contains this class.
                            VersionNumber = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        }
                    }
                }

                return VersionNumber;
            }
        }

        private static ResourceManager CommonResources
        {
            get
            {
                if (_commonResources == null)
                {
                    lock (_syncRoot)
                    {
                        if (_commonResources == null)
                        {
                            // Assembly.Load throws if the assembly is absent; the exception
                            // reaches the caller, and GetLocString absorbs it.
                            Assembly assembly = Assembly.Load(StringsAssemblyName);
                            _commonResources = new ResourceManager(StringsAssemblyName, assembly);
                        }
                    }
                }

                return _commonResources;
            }
        }
        private static ResourceManager ClientResources
        {
            get
            {
                if (_clientResources == null)
                {
                    lock (_syncRoot)
                    {
                        if (_clientResources == null)
                        {
                            // Any failure to load the client assembly makes the common manager
                            // stand in, so ClientResources never stays null and GetLocStringChild
                            // can tell the two apart by reference.
                            try
                            {
                                Assembly assembly = Assembly.Load(ClientsAssemblyName);
                                _clientResources = new ResourceManager(ClientsAssemblyName, assembly);
                            }
                            catch
                            {
                                // On utilise le common si on ne trouve pas le dll client
                                _clientResources = CommonResources;
                            }
                        }
                    }
                }

                return _clientResources;
            }
        }

        /// <summary>
        /// Executes the given additional function once the page loads.
        /// </summary>
        /// <param name="page">The webpage.</param>
        /// <param name="addionalFunction">The additional function.</param>
        public static void HandleFunction(Page page, string addionalFunction)
        {
            // RegisterStartupScript ignores a second registration with the same type and key, so
            // only the first call per page type in a request takes effect; the true argument wraps
            // the text in script tags.
            page.ClientScript.RegisterStartupScript(page.GetType(), "addionalFunction", addionalFunction, true);
        }

        /// <summary>
        /// Fonction permettant de récupèrer le message dans fichier resx adapté à la langue du navigateur
        /// et d'y remplacer des paramètres s'il le faut
        /// </summary>
        /// <param name="ressourceName">Nom de la variable dans le fichier de ressources resx</param>
        /// <param name="javascriptEncode">Encoder le résultat pour utilisation dans JS?</param>
        /// <returns>Message traduit</returns>
        public static string GetLocString(string ressourceName, bool javascriptEncode = false)
        {
            string localizedString = string.Empty;
            try
            {
                // With the flag on, the suffixed key is tried first; for example "Welcome" looks
                // up "Welcome_THOU" and falls back to "Welcome" only if that value is missing or
                // blank.
                if (CfgVar.TEXT_TUTOIEMENT)
                    localizedString = GetLocStringChild(ressourceName + RessourceNameThou);

                if (string.IsNullOrWhiteSpace(localizedString))
                    localizedString = GetLocStringChild(ressourceName);

                // Encoding runs only on a found value, so the placeholder built below is never
                // JavaScript-encoded.
                if (!string.IsNullOrWhiteSpace(localizedString) && javascriptEncode)
                    localizedString = HttpUtility.JavaScriptStringEncode(localizedString);
            }
            catch (Exception)
            {
                // ignored
            }

            // A missing or blank value, or an exception during lookup, yields a visible
            // placeholder; for example the key "Welcome" gives "[: Welcome :]".
            return (string.IsNullOrWhiteSpace(localizedString) ? "[: " + ressourceName + " :]" : localizedString);
        }

        /// <summary>
        /// Looks in the client resources first, then in the common resources when the client value
        /// is null or blank. The reference check avoids querying the same manager twice when the
        /// client assembly is missing. ResourceManager.GetString uses the thread's current UI
        /// culture, which the CurrentCulture setter assigns. A blank key returns an empty string
        /// without any lookup.
        /// </summary>
        public static string GetLocStringChild(string ressourceName)
        {
            string localizedString = string.Empty;
            if (!string.IsNullOrWhiteSpace(ressourceName))
            {
                localizedString = ClientResources.GetString(ressourceName);
                if (string.IsNullOrWhiteSpace(localizedString) && !ReferenceEquals(CommonResources, ClientResources))
                {
                    localizedString = CommonResources.GetString(ressourceName);
                }

            }

            return localizedString;
        }

        /// <summary>
        /// HttpSessionState
        /// </summary>
        public static HttpSessionState Session
        {
            get
            {
                // Null outside an HTTP request, for example on a background thread; members that
                // index Session without a null check then throw.
                if (HttpContext.Current != null)
                {
                    return HttpContext.Current.Session;
                }

                return null;
            }
        }

        /// <summary>
        /// EntityMember
        /// </summary>
        public static EntityMember CurrentMember
        {
            get
            {
                // A member already in session is returned, after a consistency probe when its id
                // is positive.
                if (Session["Member"] != null)
                {
                    EntityMember sessionMember = (EntityMember)Session["Member"];
                    if (sessionMember.MemberId > 0)
                    {
                        try
                        {
                            // Reading EmailCalcultated serves as a probe: if the getter throws,
                            // the session copy is replaced by a fresh load of the same member id.
                            var test = sessionMember.EmailCalcultated;
                        }
                        catch (Exception)
                        {
                            Session["Member"] = ServicesMember.Get(sessionMember.MemberId);
                        }
                    }

                    return (EntityMember)Session["Member"];
                }
                else if (Session["Member"] == null && CurrentMemberId != 0)
                {
                    // No member object yet but a logged-in id exists; for example MemberId 42 in
                    // session loads member 42, which the tail below returns.
                    Session["Member"] = ServicesMember.Get(CurrentMemberId);
                }
                else if (Session["GuestMode"] != null && Session["GuestMode"].ToString() == "On")
                {
                    // Second call of a guest: an empty member is stored so that later calls take
                    // the first branch.
                    Session["Member"] = new EntityMember();
                }
                else if (Session["GuestMode"] == null)
                {
                    // First call with neither a member nor a guest flag: guest mode is switched on
                    // but nothing is stored, so this call returns a new empty member and the next
                    // call stores one in the branch above.
                    Session["GuestMode"] = "On";
                }

                // Covers a load that returned null, guest mode set to "Off", and the branch that
                // stored nothing; this tail never returns null.
                if ((EntityMember)Session["Member"] == null)
                {
                    return new EntityMember();
                }

                return (EntityMember)Session["Member"];
            }
        }

        /// <summary>
        /// Int32
        /// </summary>
        public static int CurrentMemberId
        {
            get
            {
                int memberId = 0;
                if (Session["MemberId"] != null)
                {
                    // A missing or non-numeric session value leaves 0, which the other members
                    // treat as no logged-in member.
                    int.TryParse(Session["MemberId"].ToString(), out memberId);
                }

                return memberId;
            }
            set
            {
                Session["MemberId"] = value;
            }
        }

        /// <summary>
        /// EntityPMember
        /// </summary>
        public static EntityPMember CurrentPMember
        {
            get
            {
                // A guest session on a project that allows guests gets an empty project member
                // instead of null.
                if (GuestModeSessionEnabled())
                {
                    return new EntityPMember();
                }

                // Looked up through ServicesMember and ServicesPMember on every read and not
                // cached; null when there is no positive member id or no resolved project.
                if (CurrentMember?.MemberId > 0 && CurrentProjectId > 0)
                {
                    int pmemberId = ServicesMember.GetProjectMemberId(CurrentProjectId, CurrentMember.MemberId);
                    EntityPMember pmember = ServicesPMember.Get(pmemberId);
                    return pmember;
                }

                return null;
            }
            set
            {
                Session["PMember"] = value;
            }
        }

        /// <summary>
        /// True or false
        /// </summary>
        public static bool CurrentPMemberIsAdmin
        {
            get
            {
                // Returns false when there is no current project member.
                EntityPMember pmember = CurrentPMember;
                if (pmember == null)
                {
                    return false;
                }

                // Admin only when the "admin" extended property is exactly "true"; any other
                // value, including "True", gives false.
                return (ServicesPMember.GetExtProp("admin", pmember.PMemberId) == "true" ? true : false);
            }
        }
        /// <summary>
        /// EntityProject
        /// </summary>
        public static EntityProject CurrentProject
        {
            get
            {
                // Loaded on first access for CurrentProjectId and then kept in session; changing
                // CurrentProjectId alone does not replace it.
                if ((EntityProject)Session["Project"] == null)
                {
                    Session["Project"] = ServicesProject.Get(CurrentProjectId);
                }

                return (EntityProject)Session["Project"];
            }
            set
            {
                if (Session["Project"] != null)
                {
                    EntityProject currentProject = (EntityProject)Session["Project"];
                    EntityProject newProject = value;

                    // A session already on a Learn project cannot be switched to a Share project,
                    // and such an assignment is dropped silently; any other combination, or an
                    // empty session, takes the new value.
                    if ((currentProject.Kind == ProjectKind.Learn) && newProject.Kind == ProjectKind.Share)
                    {
                        return;
                    }
                }

                Session["Project"] = value;
            }
        }

        /// <summary>
        /// Int32
        /// </summary>
        public static int CurrentProjectId
        {
            get
            {
                int projectId = 0;
                // The cached id wins; the direct cast requires a boxed int in session, which is
                // the only type written here.
                if (Session["ProjectId"] != null) { return (int)Session["ProjectId"]; }

                // Authority is the host plus any non-default port; a project found for it is
                // cached in session.
                EntityProject project = ServicesProject.GetByDomain(HttpContext.Current?.Request?.Url?.Authority);
                if (project?.ProjectId > 0)
                {
                    Session["ProjectId"] = project.ProjectId;
                    projectId = project.ProjectId;
                }
                // Idéation par défaut
                else if (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.IsLocal)
                {
                    // Local requests with no domain match use the DefaultProjectId app setting;
                    // int.Parse throws if that setting is missing or not a number.
                    projectId = int.Parse(ConfigurationManager.AppSettings["DefaultProjectId"]);
                    Session["ProjectId"] = projectId;
                }

                // 0 when nothing matched; this result is not cached, so the domain lookup runs
                // again on the next read.
                return projectId;
            }
            set
            {
                if (Session["ProjectId"] != null)
                {
                    // Once an id is stored, a session whose current project is Learn keeps its id;
                    // projects of any other kind accept the new value.
                    if (CurrentProject.Kind == ProjectKind.Learn)
                    {
                        return;
                    }

                    Session["ProjectId"] = value;
                    return;
                }

                Session["ProjectId"] = value;
            }
        }

        /// <summary>
        /// EntityPMember
        /// </summary>
        public static EntityPMember CurrentCommunityPMember
        {
            get
            {
                // Reloaded on every call for a logged-in member and written back to the session;
                // CurrentCommunityProject must be set first, because its ProjectId is read.
                if (CurrentMember != null && CurrentMember.MemberId > 0)
                {
                    int pmemberId = ServicesMember.GetProjectMemberId(CurrentCommunityProject.ProjectId,
                        CurrentMember.MemberId);
                    EntityPMember pmember = ServicesPMember.Get(pmemberId);
                    Session["Community_PMember"] = pmember;
                }
                else
                {
                    return null;
                }

                return (EntityPMember)Session["Community_PMember"];
            }
            set
            {
                Session["Community_PMember"] = value;
            }
        }

        public static EntityProject CurrentCommunityProject
        {
            // Nothing here loads this value, so it stays null until the setter assigns it.
            get { return (EntityProject)Session["Community_Project"]; }
            set
            {
                Session["Community_Project"] = value;
            }
        }

        /// <summary>
        /// String
        /// </summary>
        public static string CurrentCulture
        {
            get
            {
                if (Session != null)
                {
                    // A non-blank session culture wins over the thread culture.
                    if ((Session["Session_Culture"]?.ToString() != null)? !string.IsNullOrWhiteSpace(Session["Session_Culture"].ToString()) : false )
                        return Session["Session_Culture"].ToString();
                }

                // Get the thread culture
                if ((Thread.CurrentThread.CurrentCulture != null) && !string.IsNullOrWhiteSpace(Thread.CurrentThread.CurrentCulture.Name) && Thread.CurrentThread.CurrentCulture.Name.Length > 2)
                {
                    // Accepted only when the name is longer than two characters, for example
                    // "fr-FR"; the neutral "fr" and the invariant culture's empty name fall
                    // through to the default.
                    return Thread.CurrentThread.CurrentCulture.Name;
                }

                return CfgVar.DEFAULT_CULTURE;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // An empty assignment falls back to the CultureName cookie, if that cookie has
                    // a value.
                    if (!string.IsNullOrEmpty(HttpContext.Current?.Request?.Cookies?["CultureName"]?.Value))
                    {
                        value = HttpContext.Current.Request.Cookies["CultureName"].Value;
                    }
                }

                // Values of two characters or fewer, for example "fr", are ignored and change
                // nothing.
                if (!string.IsNullOrEmpty(value) && value.Length > 2)
                {
                    try
                    {
                        // The session value is written before CultureInfo is constructed, so an
                        // unknown name throws and is replaced by CfgVar.DEFAULT_CULTURE, while the
                        // thread cultures stay as they were.
                        Session["Session_Culture"] = value;

                        Thread.CurrentThread.CurrentCulture = new CultureInfo(value);
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(value);
                    }
                    catch (Exception)
                    {
                        Session["Session_Culture"] = CfgVar.DEFAULT_CULTURE;
                    }
                }
            }
        }

        public static string CurrentCultureCountryCode
        {
            get
            {
                // Takes the first two characters of the culture name, for example "fr-FR" gives
                // "fr"; the name must have at least two characters.
                return CurrentCulture?.Substring(0, 2);
            }
        }

        /// <summary>
        /// EntityAPIAuth
        /// </summary>
        public static Entities.EntityAPIAuth CurrentAPIAuth
        {
            get
            {
                if (Session["Session_ApiAuth"] == null)
                {
                    // Loaded once per session for the consumer key held in the APIConsumerKey app
                    // setting.
                    Session["Session_ApiAuth"] =
                        ServicesAPIAuth.Get(ConfigurationManager.AppSettings["APIConsumerKey"]);
                }

                return (Entities.EntityAPIAuth)Session["Session_ApiAuth"];
            }
            set
            {
                Session["Session_ApiAuth"] = value;
            }
        }
        /// <summary>
        /// EntityConsumer
        /// </summary>
        public static EntityConsumer Consumer
        {
            get
            {
                // The consumer is resolved from Session["AuthKey"] when that key is present,
                // otherwise as consumer 1 for local requests.
                if (Session?["Session_Consumer"] == null)
                {
                    string authkey = (string)Session?["AuthKey"];

                    if (!string.IsNullOrWhiteSpace(authkey))
                    {
                        Session["Session_Consumer"] = ServicesConsumer.LoadFromKey(authkey);
                    }
                    else if (HttpContext.Current != null && HttpContext.Current.Request.IsLocal)
                    {
                        Session["Session_Consumer"] = ServicesConsumer.Get(1);
                    }
                }

                // Any request that still has no consumer, local or not, falls back to consumer 1.
                if (Session?["Session_Consumer"] == null)
                {
                    Session["Session_Consumer"] = ServicesConsumer.Get(1);
                }

                return (EntityConsumer)Session?["Session_Consumer"];
            }
            set
            {
                Session["Session_Consumer"] = value;
            }
        }


        /// <summary>
        /// True ou False
        /// </summary>
        public static bool GuestModeEnabled
        {
            get
            {
                // The getter compares "on" case-insensitively; the setter stores "On" or "Off".
                if (Session["GuestMode"] == null)
                {
                    return false;
                }

                return Session["GuestMode"].ToString().ToLower() == "on";
            }
            set
            {
                // Stores "On" or "Off", which both GuestModeEnabled and GuestModeSessionEnabled
                // read case-insensitively.
                Session["GuestMode"] = value ? "On" : "Off";
            }
        }

        /// <summary>
        /// Permet à partir d'un code SQL retournant un scalaire de trouver le scalaire correspondant
        /// </summary>
        /// <param name="sqlRequest">Code SQL retournant un scalaire</param>
        /// <returns>Scalaire retourné par le code</returns>
        public static object ExecuteScalar(string sqlRequest)
        {
            // Forwards the SQL text unchanged to DalCommon; the other Execute helpers below do the
            // same with their arguments.
            return DalCommon.ExecuteScalar(sqlRequest);
        }

        /// <summary>
        /// Permet d'exécuter un code SQL ne retournant pas de résultat
        /// </summary>
        /// <param name="sqlRequest">Code SQL dont on souhaite connaitre le résultat</param>
        /// <returns>Retourne le résultat du code sql</returns>
        public static string ExecuteNonQuery(string sqlRequest)
        {
            return DalCommon.ExecuteNonQuery(sqlRequest);
        }

        /// <summary>
        /// Permet d'exécuter une requête SQL retournant un résultat
        /// </summary>
        /// <param name="sqlRequest">Code SQL à executer</param>
        /// <returns>Retourne le résultat de la requête SQL</returns>
        public static DataSet ExecuteDataSet(string sqlRequest)
        {
            return DalCommon.ExecuteDataSet(sqlRequest);
        }

        /// <summary>
        /// Execute une commande SQL non requêtée
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static SqlCommand ExecuteSqlCommandNonQuery(SqlCommand cmd)
        {
            return DalCommon.ExecuteSqlCommandNonQuery(cmd);
        }

        public static bool IsShare
        {
            get
            {
                // Both flags read CurrentProject, so they trigger its first load and reflect the
                // cached project.
                return CurrentProject.Kind == ProjectKind.Share;
            }

        }

        public static bool IsLearn
        {
            get
            {
                return CurrentProject.Kind == ProjectKind.Learn;
            }
        }


        /// <summary>
        /// Permet d'afficher un message d'erreur à l'utilisateur
        /// </summary>
        /// <param name="page">La page actuelle</param>
        /// <param name="text">Texte de notification dans la console</param>
        /// <param name="title">Titre de la notification</param>
        public static void DisplayErrorMessage(Page page, string text, string title, string additionalFunction)
        {
            // The text goes through Utils.txt2htm and then JavaScriptStringEncode, so quotes
            // cannot end the single-quoted JavaScript literal; additionalFunction is appended as
            // raw script after the call. Every display helper here registers under the key
            // "Error", so only the first error or success message per page type in a request is
            // shown.
            page.ClientScript.RegisterStartupScript(page.GetType(), "Error", "SwalError('" +
                HttpUtility.JavaScriptStringEncode(Utils.txt2htm(text)) + "','" + HttpUtility.JavaScriptStringEncode(title) +
                "');" + additionalFunction + ";", true);

        }

        /// <summary>
        /// Permet d'afficher un message d'erreur à l'utilisateur
        /// </summary>
        /// <param name="page">La page actuelle</param>
        /// <param name="text">Texte de notification dans la console</param>
        /// <param name="title">Titre de la notification</param>
        public static void DisplayErrorMessage(Page page, string text, string title)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), "Error", "SwalError('" +
                HttpUtility.JavaScriptStringEncode(Utils.txt2htm(text)) + "','" + HttpUtility.JavaScriptStringEncode(title) +
                "')", true);

        }

        /// <summary>
        /// Permet d'afficher un message d'erreur à l'utilisateur
        /// </summary>
        /// <param name="page">La page actuelle</param>
        /// <param name="text">Texte de notification dans la console</param>
        public static void DisplayErrorMessage(Page page, string text)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), "Error", "SwalError('" +
                HttpUtility.JavaScriptStringEncode(Utils.txt2htm(text)) + "')", true);

        }
        
        /// <summary>
        /// Permet d'afficher un message de succès à l'utilisateur
        /// </summary>
        /// <param name="page">La page actuelle</param>
        /// <param name="text">Texte de notification dans la console</param>
        /// <param name="title">Titre de la notification</param>
        public static void DisplaySuccessMessage(Page page, string text, string title)
        {
            // Shares the "Error" key with the error helpers, so this message is dropped if an
            // error was registered earlier in the same request, and the reverse also holds.
            page.ClientScript.RegisterStartupScript(page.GetType(), "Error", "SwalSuccess('" +
               HttpUtility.JavaScriptStringEncode(Utils.txt2htm(text)) + "','" + HttpUtility.JavaScriptStringEncode(title) +
               "')", true);

        }
        /// <summary>
        /// Permet d'afficher un message de succès à l'utilisateur
        /// </summary>
        /// <param name="page">La page actuelle</param>
        /// <param name="text">Texte de notification dans la console</param>
        public static void DisplaySuccessMessage(Page page, string text)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), "Error", "SwalSuccess('" +
                HttpUtility.JavaScriptStringEncode(Utils.txt2htm(text)) + "')", true);
        }

        /// <summary>
        /// Renvoi une réponse dynamique vers le client
        /// </summary>
        /// <returns></returns>
        public static string GetSuccessDynamicResponse()
        {
            // Serializes to {"success":true}.
            return JsonConvert.SerializeObject(new { success = true });
        }
        public static string GetErrorDynamicResponse(string text, string title = "")
        {
            // Message and title are JavaScript-string-encoded before JSON serialization, so the
            // client receives the escaped text inside the JSON strings.
            return JsonConvert.SerializeObject(new { message = HttpUtility.JavaScriptStringEncode(Utils.txt2htm(text)), title = HttpUtility.JavaScriptStringEncode(title), success = false });
        }

        /// <summary>
        /// Permet de vérifier si l'utilisateur à la permission sur un objet et une action
        /// </summary>
        /// <param name="obj">Nom de l'objet</param>
        /// <param name="action">Nom de l'action</param>
        /// <returns>Retourne true ou false</returns>
        public static bool HasPermission(string obj, string action)
        {
            EntityPMember pmember = CurrentPMember;
            if (pmember == null)
            {
                return false;
            }

            // The cache key is built per project member and project, for example
            // "ProjectMemberPermissions_7_3" for member 7 in project 3; the lambda is the loader
            // CacheManager uses to fill that key.
            List<EntityProjectMemberPermission> permList =
                CacheManager<List<EntityProjectMemberPermission>>.Get(
                    string.Format("ProjectMemberPermissions_{0}_{1}", pmember.PMemberId, CurrentProjectId),
                    () => PermissionsService.GetAllPermissionsByProjectMemberId(pmember.PMemberId,
                        CurrentProjectId).ToList());

            // Requires a resolved project and an exact, case-sensitive match on both Object and
            // Action.
            if (CurrentProjectId > 0 && permList.Any(x => x.Object == obj && x.Action == action))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// For example, with CfgVar.DEFAULT_SKIN set to "blue" this gives "/skin/blue/img/".
        /// </summary>
        public static string ImageFolder()
        {
            return SkinFolder() + "/img/";
        }

        public static string SkinFolder()
        {
            return "/skin/" + CfgVar.DEFAULT_SKIN;
        }

        /// <summary>
        /// Permet de vérifier si la session guest mode est activé
        /// </summary>
        /// <returns></returns>
        public static bool GuestModeSessionEnabled()
        {
            // Stricter than GuestModeEnabled: the flag must read "on" in any case and the current
            // project must allow guest access; without a request or a session the result is false.
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                if (HttpContext.Current.Session["GuestMode"]?.ToString().ToLower() == "on" && CurrentProject != null && CurrentProject.HasGuestAccess)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Permet d'activée la session guest mode
        /// </summary>
        public static void SetGuestModeSession()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                // Does nothing outside a request that has a session; stores the same "On" value
                // that the GuestModeEnabled setter writes.
                HttpContext.Current.Session["GuestMode"] = "On";
            }
        }

        /// <summary>
        /// Guards only the lazy read of VersionNumber in Version.
        /// </summary>
        private static readonly object padlock = new object();

    }
}
