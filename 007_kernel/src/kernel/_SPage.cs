/*
 * A base page that, during Init, makes sure the session holds a consumer auth key, and adds
 * helpers for persistent login, SCORM connector detection and per-IP failed-login throttling. The
 * key lives in Session["AuthKey"]. The constructor wires SPage_init, so every derived page checks
 * the key before page load, getting it in one of three ways chosen by app settings. Throttling
 * keeps a count and a last-failure time in CacheManager under keys built from REMOTE_ADDR:
 * InitFailedConnexion increments them, CheckFailedConnexion reads them to block the login or ask
 * for a captcha, and ResetFailedConnexion clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Configuration;

using galrovex;
using Newtonsoft.Json;

namespace kernel
{
	/// <summary>
	/// Class pour tous les page de l'application des herites de SPage
	/// </summary>
	[Serializable]
	public class _SPage : SPage
	{
        /// <summary>
        /// Static, so one value is shared by every page instance and request. Only
        /// CheckFailedConnexion assigns it, setting the captcha-hiding script call.
        /// </summary>
        protected static string AddionalFunction;
        /// <summary>
        /// Reset to false at the start of each CheckFailedConnexion, and set true only when the
        /// captcha threshold is reached without the block threshold.
        /// </summary>
        protected bool ShowCaptcha;

        /// <summary>
        /// Subscribing in the constructor makes the consumer check run during Init for every page
        /// derived from this class.
        /// </summary>
        public _SPage() {
            this.Init += new EventHandler(SPage_init);
		}

        /// <summary>
        /// Check le consumer authentication
        /// </summary>
        protected void SPage_init(object sender, EventArgs e) {

            // Consumer Authentication
            string pConsumerKey = ConfigurationManager.AppSettings["APIConsumerKey"];
            // The configured key and secret are used only in normal mode; the other two modes find
            // the consumer from the host name or from the posted form.
            string pConsumerSecret = ConfigurationManager.AppSettings["APIConsumerSecret"];
            string pConsumerMode = "normal";
            // The subdomain flag wins when both flags are set. Each flag must equal exactly
            // "true", so a value such as "True" falls back to normal mode.
            if (ConfigurationManager.AppSettings["APIConsumerFromSubdomain"] == "true") {
                pConsumerMode = "fromSubdomain";
            } else if(ConfigurationManager.AppSettings["APIConsumerFromXPT"] != null && ConfigurationManager.AppSettings["APIConsumerFromXPT"].ToString() == "true") {
                pConsumerMode = "fromXpt";
            }
            var pConsumer = new Consumer();
            // A missing session entry casts to null and takes the first branch.
            string checkAuthKey = (string) this.Session["AuthKey"];
            if (string.IsNullOrEmpty(checkAuthKey)) {
                switch (pConsumerMode) {
                    case "fromSubdomain":
                        this.SaveAuthKeyFromSubDomain(pConsumer);
                        break;
                    case "fromXpt":
                        this.SaveAuthKeyFromXPT(pConsumer);
                        break;
                    default:
                        this.SaveAuthKey(pConsumer, pConsumerKey, pConsumerSecret);
                        break;
                }

            } else {
                // An existing key is reloaded. A result of zero or less is treated as stale, and a
                // new key is obtained the same way as for a missing one.
                int consumerId = pConsumer.LoadFromKey(checkAuthKey);
                if (consumerId <= 0) {

                    switch (pConsumerMode) {
                        case "fromSubdomain":
                            this.SaveAuthKeyFromSubDomain(pConsumer);
                            break;
                        case "fromXpt":
                            this.SaveAuthKeyFromXPT(pConsumer);
                            break;
                        default:
                            this.SaveAuthKey(pConsumer, pConsumerKey, pConsumerSecret);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Retourner le auth key
        /// </summary>
        /// <param name="pConsumerKey"></param>
        /// <param name="pConsumerSecret"></param>
        /// <returns></returns>
        protected string GetAuthKey(Consumer pConsumer, string pConsumerKey, string pConsumerSecret) {
            // The verifier is the MD5 of the timestamp followed by the secret. This is the form
            // APIAuth.Authenticate recomputes from the stored secret after checking the timestamp
            // against API_TIMESTAMP_DELTA.
            string timeStamp = Utils.GenerateTimeStamp();
            string verifierDo = Utils.GetMD5(timeStamp + pConsumerSecret);
            return pConsumer.Authenticate(timeStamp, verifierDo);
        }

        /// <summary>
        /// Sauvegarder le auth key dans Session en utilisant les ConsumerKey et ConsumerSecret de WebConfig
        /// </summary>
        protected void SaveAuthKey(Consumer pConsumer, string pConsumerKey, string pConsumerSecret) {
            // The consumer is loaded by its configured key first, so Authenticate runs against
            // that consumer's record.
            pConsumer.Load(pConsumerKey);
            string authKey = GetAuthKey(pConsumer, pConsumerKey, pConsumerSecret);

            // A null or empty key means authentication failed.
            if (!string.IsNullOrEmpty(authKey)) {
                this.Session["AuthKey"] = authKey;
            } else {

                // If authentication error on local dev, default consumerKey on the first row
                if (Request.IsLocal) {
                    // Local requests fall back to consumer id 1 and authenticate with that
                    // consumer's own stored key and secret; the result is stored even if it is
                    // empty.
                    pConsumer.Load(1, "", "");
                    var localDevAuthKey = GetAuthKey(pConsumer, pConsumer.ConsumerKey, pConsumer.ConsumerSecretDoNotUse);
                    this.Session["AuthKey"] = localDevAuthKey;
                } else {
                    // Response.End stops the request, so on a non-local host the page never
                    // renders without a key.
                    Response.Write("Consumer Authentication Error. 1");
                    Response.End();
                }
            }
        }

        /// <summary>
        /// Sauvegarder le auth key dans Session en utilisant le subdomain
        /// </summary>
        protected void SaveAuthKeyFromSubDomain(Consumer pConsumer) {
            string error = ConfigurationManager.AppSettings["APIConsumerFromSubdomainErrorRedirect"];
            // The subdomain is the first dot-separated label of the host: "shop.example.com" gives
            // "shop", and a host with no dot, such as "localhost", is used whole.
            string subdomain = HttpContext.Current.Request.Url.Host.Split('.')[0];
            // LoadFromAppname returns a secret for the subdomain; an empty value sends the user to
            // the configured error redirect.
            string consumerSecret = pConsumer.LoadFromAppname(subdomain);
            if (!string.IsNullOrEmpty(consumerSecret)) {
                var authKey = GetAuthKey(pConsumer, pConsumer.ConsumerKey, consumerSecret);
                if (!string.IsNullOrEmpty(authKey)) {
                    Session["AuthKey"] = authKey;
                } else {
                    Response.Write("Consumer Authentication Error. (AppName)");
                    Response.End();
                }
            } else {
                Response.Redirect(error);
                Response.End();
            }
        }

        /// <summary>
        /// Sauvegarder le auth key dans Session en utilisant le auth key du xpt
        /// </summary>
        protected void SaveAuthKeyFromXPT(Consumer pConsumer) {
            string sessionKey = string.Empty;
            try {
                // A missing "session" form field makes ToString throw, and the empty catch turns
                // that into an empty key.
                sessionKey = Request.Form["session"].ToString();
            } catch(Exception) { }
            if (!string.IsNullOrEmpty(sessionKey)) {
                // The posted key itself becomes the session AuthKey when LoadFromKey accepts it;
                // this mode generates no new key.
                if (pConsumer.LoadFromKey(sessionKey) > 0) {
                    Session["AuthKey"] = sessionKey;
                }
                else
                {
                    Response.Write("Consumer Authentication Error. (APIConsumer Error)");
                    Response.End();
                }
            } else {
                Response.Write("Consumer Authentication Error. (APIConsumer Error)");
                Response.End();
            }
        }

        /*************************************************************************************
         * Persistent Authentication
         *************************************************************************************/
        /// <summary>
        /// Vérifier le user authentication
        /// </summary>
        /// <returns>
        ///  -11 : persistent cookie has not been set
        ///  -13 : No rights to acces the program
        ///  -15 : Wrong cookie
        /// </returns>
        public int CheckPersistentAuth() {
            int memberId = 0;
            string token = string.Empty;
            int pid = 0;

            // The "pa" cookie carries a token and a member id. A missing subkey or a non-numeric
            // id is swallowed, leaving the token empty or pid at 0, and either case gives -11.
            if (Request.Cookies["pa"] != null) {
                try {
                    token = Request.Cookies["pa"].Values["token"].ToString();
                    pid = int.Parse(Request.Cookies["pa"].Values["id"].ToString());
                } catch(Exception) { }
            }
            if (!string.IsNullOrEmpty(token) && pid > 0) {
                // The consumer comes from the session key set during Init and is used only for the
                // member access check below.
                string authKey = (string) this.Session["AuthKey"];
                var pConsumer = new Consumer();
                pConsumer.LoadFromKey(authKey);

                var pMember = new Member(pid);
                // PersistentAuth returns a replacement token; an empty one means the cookie was
                // not accepted and yields -15.
                string newToken = pMember.PersistentAuth(pid, token);
                if (!string.IsNullOrEmpty(newToken)) {
                    // A valid token whose member the consumer cannot access gives -13 and leaves
                    // the cookie unchanged.
                    if (!pConsumer.HasMemberAccess(pid)) {
                        memberId = -13; // No rights to acces the program
                    } else {
                        // Refresh le cookie
                        Response.Cookies.Remove("pa");
                        // On success the cookie is rebuilt with the new token and a 14-day expiry,
                        // and the member id is returned. Any positive result is therefore a member
                        // id, and negatives are the codes above. Example: cookie id 42 with a good
                        // token and access returns 42.
                        HttpCookie persistentAuthCookie = new HttpCookie("pa");
                        persistentAuthCookie.Values.Add("token", newToken);
                        persistentAuthCookie.Values.Add("id", pid.ToString());
                        persistentAuthCookie.Expires = DateTime.Now.AddDays(14);
                        Response.Cookies.Add(persistentAuthCookie);
                        return pid;
                    }
                } else {
                    memberId = -15; // Wrong cookie
                }
            } else {
                memberId = -11; // persistent cookie has not been set
            }
            return memberId;
        }

        public static bool IsScormConnector() {
            // Does a case-insensitive substring test of the full URL, query string included,
            // against SCORM_CONNECTOR_URL. With no current request the result is null, and the
            // method returns false.
            var isScorm = HttpContext.Current?.Request?.Url?.ToString().ToLower().ToString().Contains(CfgVar.SCORM_CONNECTOR_URL.ToLower());
            if (isScorm.HasValue && isScorm.Value) {
                return true;
            }
            // On a mismatch, both the actual and the expected URL are logged at Debug level.
            var log = log4net.LogManager.GetLogger("APAGE IsScormConnector");
            log.Debug("url :" + HttpContext.Current?.Request?.Url?.ToString().ToLower().ToString());
            log.Debug("url attendu :" + CfgVar.SCORM_CONNECTOR_URL.ToLower());
            return false;
        }

        /*******************************************************
         *  FONCTION DE CONTRÔLE DE CONNEXION
         * *****************************************************/

        /// <summary>
        /// Contrôle nombre d'essai de connexion
        /// </summary>
        protected void CheckFailedConnexion()
        {
            ShowCaptcha = false;
            // Throttling is skipped entirely when both thresholds are zero or less.
            if (CfgVar.MAX_NUMBER_FAILEDCONNEXION > 0 || CfgVar.CAPTCHA_NUMBER_FAILEDCONNEXION > 0)
            {
                var ipadress = GetRemoteAddress();
                // The count and the last-failure time are read per REMOTE_ADDR, from the keys
                // InitFailedConnexion writes.
                var numberFailedConnexion = CacheManager<int>.GetOnly(string.Format("IP_NumberFailedConnexion_{0}", ipadress), false);
                var lastFailedConnexion = CacheManager<DateTime>.GetOnly(string.Format("IP_LastFailedConnexion_{0}", ipadress), false);

                // Blocking takes precedence over the captcha; the captcha branch is only tried
                // when the block test does not apply.
                if (numberFailedConnexion != 0 && numberFailedConnexion > 0)
                {

                    //Blocage
                    if (CfgVar.MAX_NUMBER_FAILEDCONNEXION > 0 && numberFailedConnexion >= CfgVar.MAX_NUMBER_FAILEDCONNEXION)
                    {
                        // Example: max 5, duration 15, count 5. A last failure 10 minutes ago
                        // redirects to blockedConnexion.aspx. One 20 minutes ago clears both
                        // entries, and the page goes on with no captcha on this call.
                        if (DateTime.Now.Subtract(lastFailedConnexion).TotalMinutes <= CfgVar.DURATION_DISABLEDCONNEXION)
                        {
                            Response.Redirect(CfgVar.LOGIN_PATH + "blockedConnexion.aspx");
                            Response.End();
                            return;
                        }
                        else
                        {
                            //Reset
                            CacheManager<int>.Remove(string.Format("IP_NumberFailedConnexion_{0}", ipadress));
                            CacheManager<int>.Remove(string.Format("IP_LastFailedConnexion_{0}", ipadress));
                        }

                    }
                    else if (CfgVar.CAPTCHA_NUMBER_FAILEDCONNEXION > 0 && numberFailedConnexion >= CfgVar.CAPTCHA_NUMBER_FAILEDCONNEXION)
                    {
                        //Captcha
                        AddionalFunction = "HideTextCaptcha()";
                        // Reached only when the count is under the block threshold or blocking is
                        // off, e.g. captcha 3, max 5 and a count of 3 or 4.
                        ShowCaptcha = true;
                    }
                }
            }
        }

        public string GetIP()
        {
            // The forwarded header is preferred over the connection address. Its value is returned
            // unchanged, including when it holds a comma-separated list.
            string ip = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

            if (string.IsNullOrEmpty(ip))
            {
                ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            return ip;
        }

        /// <summary>
        /// Adresse de la connexion TCP, utilisée pour le comptage des essais de connexion
        /// </summary>
        private string GetRemoteAddress()
        {
            // Failure counting keys on REMOTE_ADDR only, unlike GetIP, so the forwarded header has
            // no effect on the counters.
            return HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// Ajout une connexion echoué et reset timestamp
        /// </summary>
        protected void InitFailedConnexion()
        {
            // The lifetime passed to the cache is the block duration times 60 plus 1, e.g. a
            // duration of 15 gives 901.
            var dureeMinuteCache = (CfgVar.DURATION_DISABLEDCONNEXION * 60) + 1;
            var ipadress = GetRemoteAddress();
            var numberFailedConnexion = CacheManager<int>.GetOnly(string.Format("IP_NumberFailedConnexion_{0}", ipadress), false);

            //Update add
            CacheManager<int>.Remove(string.Format("IP_NumberFailedConnexion_{0}", ipadress));
            // Removing and then adding replaces the count with the next value from
            // GetNumberFailedConnexion: 0 becomes 1, 3 becomes 4.
            CacheManager<int>.Add(string.Format("IP_NumberFailedConnexion_{0}", ipadress), GetNumberFailedConnexion(numberFailedConnexion), dureeMinuteCache);

            //Reset time
            CacheManager<int>.Remove(string.Format("IP_LastFailedConnexion_{0}", ipadress));
            // The last-failure time is renewed on every failure, so the block window in
            // CheckFailedConnexion runs from the most recent attempt.
            CacheManager<int>.Add(string.Format("IP_LastFailedConnexion_{0}", ipadress), GetLastFailedConnexion(), dureeMinuteCache);


        }

        private DateTime GetLastFailedConnexion()
        {
            return System.DateTime.Now;
        }

        private int GetNumberFailedConnexion(int numberFailed = 0)
        {

            // Any count of zero or less restarts at 1.
            if (numberFailed > 0)
            {
                return numberFailed + 1;
            }

            return 1;
        }

        /// <summary>
        /// Reset le comptage des essai de connexion
        /// </summary>
        protected void ResetFailedConnexion()
        {
            var ipadress = GetRemoteAddress();
            // Clears both entries for the current connection address, ending any block or captcha
            // for it.
            CacheManager<int>.Remove(string.Format("IP_NumberFailedConnexion_{0}", ipadress));
            CacheManager<int>.Remove(string.Format("IP_LastFailedConnexion_{0}", ipadress));
        }
    }
}
