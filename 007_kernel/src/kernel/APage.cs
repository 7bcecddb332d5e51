/*
 * Base page class for the site. On Init it finds the signed-in member from the session or from a
 * persistent-auth cookie. It then picks the current project from the session, the request domain,
 * a details-page query parameter or the configured default. From these it decides between normal
 * access, guest mode, or a redirect to login, logout, agreement, password change, dashboard or an
 * error page. The chosen project is kept both in a field and in Session["ProjectId"], and the
 * ProjectId setter also derives the project CSS path that Init later adds to the metaheader
 * control. Member, Consumer and APIAuth are built lazily on first read, and GetPermission depends
 * on Init having set ProjectId first.
 */
using System;
using System.Web.UI;
using System.Configuration;
using kernel.Scorm;
using log4net;
using galrovex;

namespace kernel
{
    [Serializable]
    public class APage : _SPage
    {
        /// <summary>
        /// Filled in Init from Session["MemberId"] or from the persistent-auth check; 0 means no
        /// member was resolved.
        /// </summary>
        private int _nMemberId;
        private Member _oMember;
        //******** Project Management ********
        private int _nProjectId;
        /// <summary>
        /// Either null or "/logos/" followed by the project's Css value; Init adds it to the page
        /// only when it is non-empty.
        /// </summary>
        private string _sProjectCss;
        /// <summary>
        /// Copied into EnableViewState during Init, so a derived page must set UseViewState before
        /// Init fires for it to take effect.
        /// </summary>
        private bool _bUseViewState;

        private APIAuth _APIAuth;
        private Consumer _Consumer;

        /// <summary>
        /// With a member id, the first read constructs Member(id) and stores it in
        /// Session["Member"] only if that slot is empty. Without an id and with GuestMode unset,
        /// the first read only sets GuestMode to "On" and returns null, so only a later read yields
        /// an empty Member. If GuestMode holds any other value, such as "Off", the result stays
        /// null.
        /// </summary>
        public Member Member
        {
            get
            {
                if (_oMember == null && _nMemberId != 0)
                {
                    _oMember = new Member(_nMemberId);

                    if (Session["Member"] == null)
                        Session["Member"] = _oMember;
                }
                else if (_oMember == null && Session["GuestMode"] != null && Session["GuestMode"].ToString() == "On")
                {
                    // With guest mode on and no member loaded, the read builds an empty Member.
                    _oMember = new Member();
                }
                else if (_oMember == null && Session["GuestMode"] == null)
                {
                    Session["GuestMode"] = "On";
                }

                return _oMember;
            }
        }

        /// <summary>
        /// A new PMember is built on every read, and null is returned when ProjectId is 0 or less.
        /// It dereferences Member, so a non-null Member is needed whenever a project is set.
        /// </summary>
        public PMember PMember
        {
            get
            {
                PMember oPMember = null;

                if (ProjectId > 0)
                    oPMember = new PMember(Member.GetProjectMemberId(ProjectId));

                return oPMember;
            }
        }
        /// <summary>
        /// Built on first read from the APIConsumerKey application setting; the setter lets a
        /// caller replace it.
        /// </summary>
        public APIAuth APIAuth
        {
            get
            {
                if (_APIAuth == null)
                    _APIAuth = new APIAuth(ConfigurationManager.AppSettings["APIConsumerKey"]);

                return _APIAuth;
            }
            set { _APIAuth = value; }
        }

        /// <summary>
        /// Loaded once per page instance from Session["AuthKey"] through LoadFromKey, then reused
        /// until the setter replaces it.
        /// </summary>
        public Consumer Consumer
        {
            get
            {
                if (_Consumer == null)
                {
                    string sAuthKey = (string)Session["AuthKey"];
                    Consumer oConsumer = new Consumer();
                    oConsumer.LoadFromKey(sAuthKey);
                    _Consumer = oConsumer;
                }
                return _Consumer;
            }
            set { _Consumer = value; }
        }

        public int MemberId
        {
            get { return _nMemberId; }
        }

        public int ProjectId
        {
            get { return _nProjectId; }
            // A request to switch project is ignored when the session already holds a different
            // non-zero project whose Kind is SubProject. For example, with session project 12
            // being a subproject, assigning 7 returns at once and leaves both the field and the
            // session unchanged. Assigning 12 itself, or any value when the session project is 0
            // or absent, goes through. A non-numeric session value makes int.Parse throw.
            set
            {
                if (Session["ProjectId"] != null) 
                {
                    if (int.Parse(Session["ProjectId"].ToString())!=0)
                    {
                        //already known
                        if (int.Parse(Session["ProjectId"].ToString())!=value)
                        {
                            //but different
                            Project oProject = new Project(int.Parse(Session["ProjectId"].ToString()));
                            //ok if it's a subproject
                            if (oProject.Kind == Enums.ProjectKind.SubProject)
                                return;
                        }
                    }
                }
                
                _nProjectId = value;
                Session["ProjectId"] = value;
                Project oMPrj = new Project(_nProjectId);
                // A project whose Css is "blue.css" gives "/logos/blue.css"; an empty Css gives
                // null, which Init uses to skip the metaheader step.
                string s = string.IsNullOrEmpty(oMPrj.Css) ? null : "/logos/" + oMPrj.Css;
                _sProjectCss = s;
                Session["ProjectCss"] = s;
            }
        }

        public string ProjectCss
        {
            get { return _sProjectCss; }
        }

        public string ImgFolder
        {
            get { return "/skin/" + CfgVar.DEFAULT_SKIN + "/img/"; }
        }

        public string[] DurationLitteralLoc
        {
            get
            {
                // The order is fixed as singular/plural pairs for second, minute and hour, then
                // yesterday and days, then month(s) and year(s): twelve entries in all.
                string[] aReturn = { 
                                       GetLocString("tSecond"), 
                                       GetLocString("tSeconds"), 
                                       GetLocString("tMinute"), 
                                       GetLocString("tMinutes"), 
                                       GetLocString("tHour"), 
                                       GetLocString("tHours"), 
                                       GetLocString("tYesterday"), 
                                       GetLocString("tDays"),
                                       GetLocString("tMonth"),
                                       GetLocString("tMonths"),
                                       GetLocString("tYear"),
                                       GetLocString("tYears")
                                   };
                return aReturn;
            }
        }
        public bool UseViewState
        {
            get { return _bUseViewState; }
            set { _bUseViewState = value; }
        }
        /// <summary>
        /// Hooking Init here makes the authentication and project logic run for every derived page
        /// before its own Load handling.
        /// </summary>
        public APage()
        {
            Init += new EventHandler(APage_init);
        }

        /// <summary>
        /// Sets EnableViewState from UseViewState, then resolves member and project. Several later
        /// steps run for every request that is not ended earlier by a redirect or by the guest-mode
        /// return: the SCORM access check, the consumer project check, the project-member check,
        /// the activity update, the keep-alive script and the project CSS.
        /// </summary>
        protected void APage_init(object sender, EventArgs e)
        {
            // Define view state orientation

            EnableViewState = _bUseViewState;

            /* AUTHENTICATION:
            If not authenticated then redirect to login page
            */
            bool bIsAuthenticated = true;
            // A missing or unparsable session value leaves _nMemberId at 0.
            if (Session["MemberId"] != null)
            {
                try
                {
                    _nMemberId = int.Parse(Session["MemberId"].ToString());
                }
                catch (Exception)
                {
                    bIsAuthenticated = false;
                }
            }
            else
            {
                bIsAuthenticated = false;
            }


            // The final decision rests on the parsed id alone: a missing, non-numeric, zero or
            // negative session MemberId all count as not authenticated.
            bIsAuthenticated = _nMemberId > 0;

            var log = LogManager.GetLogger("APage");
            log.Debug(string.Format("bIsAuthenticated {0}", bIsAuthenticated));


            if (bIsAuthenticated)
            {

                //If project is already known
                if (Session["ProjectId"] != null)
                {
                    Int32 nTmpPrjId = 0;

                    try
                    {
                        // On a parse failure nTmpPrjId stays 0, and that 0 is what gets checked
                        // for access.
                        nTmpPrjId = int.Parse(Session["ProjectId"].ToString());
                    }
                    catch (Exception)
                    {
                    }

                    //Verify access
                    if (Member.HasProjectAccess(nTmpPrjId))
                    {
                        log.Debug(string.Format("has project access nTmpPrjId {0}", nTmpPrjId));
                        ProjectId = nTmpPrjId;
                    }
                    else
                    {
                        log.Debug(string.Format("no project access nTmpPrjId {0}", nTmpPrjId));
                        // Clearing the session project lets the next block try to find a project
                        // from the URL or configuration instead.
                        Session["ProjectId"] = null;
                    }
                }
                //If project is not known yet
                if (Session["ProjectId"] == null)
                {
                    // TryToGetProjectId returns -1 when nothing matches and no default is
                    // configured, and in that case the session project stays unset.
                    int nTmpPrjId = TryToGetProjectId();
                    log.Debug(string.Format("TryToGetProjectId nTmpPrjId {0}", nTmpPrjId));
                    if (nTmpPrjId > 0)
                    {
                        if (Member.HasProjectAccess(nTmpPrjId))
                        {
                            log.Debug(string.Format("has project access nTmpPrjId {0}", nTmpPrjId));
                            ProjectId = nTmpPrjId;
                        }
                        else
                        {
                            log.Debug(string.Format("no project access nTmpPrjId {0}", nTmpPrjId));
                            Session["ProjectId"] = null;
                        }
                    }
                }

                // The agreement check is skipped while a SCORM connector is stored in the session.
                if (Session["ProjectId"] != null  && Session["Session_ScormConnector"] == null)
                {
                    log.Debug("no scorm connector");
                    Project oPrj = new Project(_nProjectId);
                    CheckAgreement(oPrj);
                }

                if (Session["ProjectId"] != null)
                {
                    // _nProjectId matches the session here because every path that leaves
                    // Session["ProjectId"] set went through the ProjectId setter.
                    Project oPrj = new Project(_nProjectId);
                    CheckChangePassword(oPrj);
                    log.Debug("CheckChangePassword ok");
                }
            }
            else
            {
                //Check persistent auth cookie
                if (CfgVar.PERSISTENTAUTH == 1)
                    _nMemberId = CheckPersistentAuth();

                // A member recovered from the persistent cookie is written back into the session,
                // so the next request takes the authenticated branch.
                if (_nMemberId > 0)
                {
                    Member oMember = new Member(_nMemberId);

                    Session["MemberId"] = _nMemberId;
                    CultureName = oMember.Culture;
                    // Switching guest mode off keeps the Member getter from treating this visitor
                    // as a guest.
                    Session["GuestMode"] = "Off";

                    int nTmpPrjId = TryToGetProjectId();
                    if (nTmpPrjId > 0)
                    {
                        if (oMember.HasProjectAccess(nTmpPrjId))
                            ProjectId = nTmpPrjId;
                        else
                            Session["ProjectId"] = null;
                    }
                    if (Session["ProjectId"] != null)
                    {
                        Project oPrj = new Project(_nProjectId);
                    }
                }
                else
                {
                    //Use project if given in session
                    if (Session["ProjectId"] != null)
                    {
                        Int32 nTmpPrjId = 0;
                        try
                        {
                            // A non-numeric session value falls back to project 0.
                            nTmpPrjId = int.Parse(Session["ProjectId"].ToString());
                        }
                        catch (Exception) { }
                        Project oPrj = new Project(nTmpPrjId);
                        if (oPrj.HasGuestAccess)
                        {
                            // Guest access needs three things: the project allows guests, the
                            // client IP is inside the configured guest range, and the path does
                            // not contain "/spoc/". Anything else goes to login.
                            if (Utils.IPIsInRange(Utils.GetIPAddress(), CfgVar.GUESTMODE_IPRANGE_FROM, CfgVar.GUESTMODE_IPRANGE_TO) && !Request.Path.Contains("/spoc/"))
                            {
                                ProjectId = nTmpPrjId;
                                Session["GuestMode"] = "On";
                                // This early return skips all the checks after the authentication
                                // block, so a guest page never reaches the SCORM, consumer,
                                // activity, keep-alive or CSS steps.
                                return;
                            }
                            else
                            {
                                Response.Redirect(CfgVar.LOGIN_PATH);
                                Response.End();
                            }
                        }
                        else
                        {
                            Response.Redirect(CfgVar.LOGIN_PATH);
                            Response.End();
                        }
                    }

                    //Try to get the project from link parameters
                    if (Session["ProjectId"] == null)
                    {
                        int nTmpPrjId = TryToGetProjectId();
                        if (nTmpPrjId > 0)
                        {
                            Project oPrj = new Project(nTmpPrjId);
                            if (oPrj.HasGuestAccess)
                            {
                                if (Utils.IPIsInRange(Utils.GetIPAddress(), CfgVar.GUESTMODE_IPRANGE_FROM, CfgVar.GUESTMODE_IPRANGE_TO) && !Request.Path.Contains("/spoc/"))
                                {
                                    ProjectId = nTmpPrjId;
                                    Session["GuestMode"] = "On";
                                }
                                else
                                {
                                    // A project reached by link without guest rights goes through
                                    // logout with the current URL as the return target, rather
                                    // than straight to login.
                                    ManageDirectAccess();
                                    Response.End();
                                }
                            }
                            else
                            {
                                ManageDirectAccess();
                                Response.End();
                            }
                        }
                        else
                        {
                            // When guests are allowed globally and the IP is in range, the request
                            // carries on with no project. ProjectId then stays 0, so the later
                            // check sends every page except account.aspx to the account error
                            // page.
                            if (CfgVar.GUESTMODE_ISALLOWED == 1 && Utils.IPIsInRange(Utils.GetIPAddress(), CfgVar.GUESTMODE_IPRANGE_FROM, CfgVar.GUESTMODE_IPRANGE_TO))
                            {
                                //Guest mode
                            }
                            else
                            {
                                //Project unknown  -> Then go to login!
                                Response.Redirect(CfgVar.LOGIN_PATH);
                                Response.End();
                            }
                        }
                    }
                }
            }

            var _isScormConnector = IsScormConnector();
            log.Debug(string.Format("_isScormConnector {0}", _isScormConnector));

            var _hasAcces = ScormServices.HasAcces();
            log.Debug(string.Format("_hasAcces {0}", _hasAcces));

            // A request on a SCORM connector without SCORM access goes to the forbidden page.
            if (_isScormConnector && !_hasAcces)
            {
                Response.Redirect("/forbidden/");
            }

            /*
            Check whether the authenticated member has access to project Id
             */
            if (ProjectId > 0)
            {
                // The consumer is loaded here from Session["AuthKey"] directly, not through the
                // cached Consumer property.
                string sAuthKey = (string)Session["AuthKey"];
                Consumer oConsumer = new Consumer();
                oConsumer.LoadFromKey(sAuthKey);
                if (!oConsumer.HasProjectAccess(ProjectId))
                {
                    log.Debug(string.Format("no project id haccess {0}", ProjectId));
                    Response.Redirect("/dashboard/");
                    Response.End();
                }
            }
            else
            {
                // Leaving account.aspx out keeps the account error page itself from being
                // redirected again.
                if (!Request.Url.AbsolutePath.Contains("account.aspx"))
                {
                    log.Debug("account error " + Request.Url.AbsolutePath);
                    Response.Redirect("/errorpages/account.aspx");
                }
            }

            if (Member != null && Member.MemberId > 0)
            {
                // A member with no membership record for the current project, signalled by -1, is
                // sent to login with error=1.
                if (Member.GetProjectMemberId(ProjectId) == -1)
                {
                    Response.Redirect(CfgVar.LOGIN_PATH + "?error=1");
                }
            }
            // Reading Member here can itself set GuestMode to "On" when no member is loaded and
            // guest mode was unset.
            if (Member != null)
                Member.UpdateActivity();

            // Prevents session time-out (that client receives an error page)
            PreventSessionTimeOut();

            //other stuff
            if (!string.IsNullOrEmpty(_sProjectCss))
            {
                // The project stylesheet is added only when the page has a control with ID
                // "metaheader"; that control must be a galrovex.Metaheader, or the cast throws.
                object oMeta = FindControl("metaheader");
                if (oMeta != null)
                ((galrovex.Metaheader)oMeta).AddCss(_sProjectCss);
            }
        }

        /// <summary>
        /// Sends the user to the dashboard when the current project member lacks the given
        /// permission.
        /// </summary>
        public void CheckPermission(string pObj, string pAction)
        {
            if (!GetPermission(pObj, pAction))
            {
                Response.Redirect("/dashboard/");
                Response.End();
            }
        }
        /// <summary>
        /// One of the two actions is enough to pass.
        /// </summary>
        public void CheckPermission2(string pObj, string pAction1, string pAction2)
        {
            if (!GetPermission(pObj, pAction1) && !GetPermission(pObj, pAction2))
            {
                Response.Redirect("/dashboard/");
                Response.End();
            }
        }

        /// <summary>
        /// The result is true only when ProjectId is above 0 and the project member's GetPermission
        /// returns exactly 1. Any exception, such as a missing member, yields false instead of
        /// propagating.
        /// </summary>
        public bool GetPermission(string pObj, string pAction)
        {
            bool bReturn = false;

            try
            {
                if (ProjectId > 0)
                {
                    PMember oPMember = new PMember(Member.GetProjectMemberId(ProjectId));
                    bReturn = (oPMember.GetPermission(pObj, pAction) == 1);
                }
            }
            catch (Exception) { }

            return bReturn;
        }

        /// <summary>
        /// Client is about to timeout - attempt a PreventSessionTimeOut callback
        /// </summary>
        private void PreventSessionTimeOut()
        {
            // The interval sits one minute under the session timeout, in milliseconds. With a
            // 20-minute timeout it is (20 - 1) * 60000 = 1,140,000 ms.
            int nSTimeOut = (Session.Timeout - 1) * 60000;

            // nCount++ < nMax lets the ping fire for counts 0 to 4, so at most five reconnect
            // requests are sent. With a 20-minute timeout that keeps the session alive for about
            // 95 minutes of browser inactivity.
            string sScript =
                "var nCount = 0, nMax = 5;\n" +
                "function PreventSessionTimeOut() { if (nCount++ < nMax) { var oImg = new Image(1, 1); oImg.src = '/login/reconnect.aspx';} }\n" +
                "window.setInterval('PreventSessionTimeOut()', " + nSTimeOut.ToString() + ");\n";

            // Registering under a fixed type and key means the script is emitted once per page,
            // however often the method is called.
            ClientScript.RegisterStartupScript(GetType(), "PreventSessionTimeOut", sScript, true);
        }

        /// <summary>
        /// Nothing happens on the agreement page itself, in guest mode, or when pProject has no
        /// agreement. Otherwise a project member with an empty "charte" property is sent to
        /// /agreement/. The member is resolved from the page's ProjectId; pProject only supplies
        /// HasAgreement.
        /// </summary>
        public void CheckAgreement(Project pProject)
        {
            if (System.Web.HttpContext.Current.Request.Url.AbsoluteUri.ToLower().Contains("/agreement"))
                return;

            if (Session["GuestMode"] != null && Session["GuestMode"].ToString() == "On")
                return;

            if (!pProject.HasAgreement)
                return;

            var oPMember = new PMember(Member.GetProjectMemberId(ProjectId));

            if (string.IsNullOrEmpty(oPMember.GetExtProp("charte")))
            {
                Response.Redirect("/agreement/");
                Response.End();
            }

        }
        public void CheckChangePassword(Project pProject)
        {
            // The URL is lower-cased so the path checks ignore case.
            string uri = System.Web.HttpContext.Current.Request.Url.AbsoluteUri.ToLower();

            if (uri.Contains("/wbtportal") || uri.Contains("/profile"))
                return;

            if (Session["GuestMode"] != null && Session["GuestMode"].ToString() == "On")
                return;

            var oPMember = new PMember(Member.GetProjectMemberId(ProjectId));

            // Only the exact string "true" triggers the redirect. WBTPORTAL set to 1 chooses the
            // portal change-password page, and any other value chooses the profile page.
            if (oPMember.GetExtProp("MustChangePassword") == "true")
            {
                if (CfgVar.WBTPORTAL == 1)
                {
                    Response.Redirect("/wbtportal/wbtchangepwd.aspx");
                }
                else
                {
                    Response.Redirect("/presentation/profil/index/changepwd.aspx");
                }
                Response.End();
            }

        }

        /// <summary>
        /// Clears the four session slots named foundList, foundArticleList, foundMemberList and
        /// foundEventList.
        /// </summary>
        public void ResetSessionList()
        {
            Session["foundList"] = null;
            Session["foundArticleList"] = null;
            Session["foundMemberList"] = null;
            Session["foundEventList"] = null;
        }

        private void ManageDirectAccess()
        {
            //Go to logout and come back!
            string sTmpRedirectURL = "/logout/";
            string sUrl = System.Web.HttpContext.Current.Request.Url.AbsoluteUri;
            // The full current URL is URL-encoded into the u parameter of the logout link.
            sTmpRedirectURL += "?u=" + Server.UrlEncode(sUrl);

            // A URL that Uri.IsWellFormedUriString rejects falls back to the plain login path.
            if (Uri.IsWellFormedUriString(sTmpRedirectURL, UriKind.RelativeOrAbsolute))
            {
                Response.Redirect(sTmpRedirectURL);
                Response.End();
            }
            else
            {
                Response.Redirect(CfgVar.LOGIN_PATH);
                Response.End();
            }

        }

        /// <summary>
        /// Sources are tried in order: a project whose domain matches the request authority, then
        /// an entity id from a details-page URL, then the DefaultProjectId setting. For example, a
        /// domain matching project 4 with "idea/details.aspx?i=15", where idea 15 belongs to
        /// project 9, returns 9. Only the first matching URL pattern in the else-if chain is used.
        /// </summary>
        private int TryToGetProjectId()
        {
            int nTmpProjId = -1;

            string sUrl = System.Web.HttpContext.Current.Request.Url.AbsoluteUri.ToLower();

            // 0) domain of the url matches the project's domain
            Project oProject = new Project();
            // Authority includes the port when it is not the default, so the domain lookup sees
            // "host:port".
            oProject.GetByDomain(System.Web.HttpContext.Current.Request.Url.Authority);
            if (oProject.ProjectId > 0)
            { nTmpProjId = oProject.ProjectId; }

            // 1) if idea details then get project from idea
            if (sUrl.Contains("idea/details.aspx?"))
            {
                int nTmpId = -1;
                try
                {
                    // A missing parameter makes ToString throw on null, which is caught and leaves
                    // the id at -1, so the domain result stands.
                    nTmpId = int.Parse(Request.QueryString["i"].ToString());
                }
                catch (Exception) { }
                if (nTmpId > 0)
                {
                    Idea oTmpIdea = new Idea(nTmpId);
                    nTmpProjId = oTmpIdea.ProjectId;
                }
            }
            else if (sUrl.Contains("message/details.aspx?"))
            {
                int nTmpId = -1;
                try
                {
                    nTmpId = int.Parse(Request.QueryString["m"].ToString());
                }
                catch (Exception) { }
                if (nTmpId > 0)
                {
                    Message oTmpMessage = new Message(nTmpId);
                    nTmpProjId = oTmpMessage.ProjectId;
                }
            }
            else if (sUrl.Contains("article/details.aspx?"))
            {
                int nTmpId = -1;
                try
                {
                    nTmpId = int.Parse(Request.QueryString["a"].ToString());
                }
                catch (Exception) { }
                if (nTmpId > 0)
                {
                    Article oTmpArticle = new Article(nTmpId);
                    nTmpProjId = oTmpArticle.ProjectId;
                }
            }
            else if (sUrl.Contains("event/details.aspx?"))
            {
                int nTmpId = -1;
                try
                {
                    nTmpId = int.Parse(Request.QueryString["e"].ToString());
                }
                catch (Exception) { }
                if (nTmpId > 0)
                {
                    Event oTmpEvent = new Event(nTmpId);
                    nTmpProjId = oTmpEvent.ProjectId;
                }
            }
            else if (sUrl.Contains("member/details.aspx?"))
            {
                int nTmpMemberId = -1;
                try
                {
                    // On member detail pages the m value is read as a project-member id, not as a
                    // Member id.
                    nTmpMemberId = int.Parse(Request.QueryString["m"].ToString());
                }
                catch (Exception) { }
                if (nTmpMemberId > 0)
                {
                    PMember oTmpMember = new PMember(nTmpMemberId);
                    nTmpProjId = oTmpMember.ProjectId;
                }
            }

            // 2) else use application default project id
            if (nTmpProjId <= 0)
            {
                // This is used only when no earlier source gave a positive id; a missing or
                // non-numeric setting leaves -1.
                try
                {
                    nTmpProjId = int.Parse(ConfigurationManager.AppSettings["DefaultProjectId"]);
                }
                catch (Exception) { }
            }

            return nTmpProjId;

        }


    }
}
