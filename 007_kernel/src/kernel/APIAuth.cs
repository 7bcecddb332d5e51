using System;
using System.Data;
using System.Web;
using System.Net;
using System.Net.Http;


using Entities;
using Dal.WebApi;
using kernel.WebApi;
using log4net;
using galrovex;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace kernel
{
    /// <summary>
    /// Loads an API consumer and forwards consumer-scoped queries to DalWebApi using ConsumerId.
    /// </summary>
    public class APIAuth : EntityAPIAuth
    {
        public APIAuth()
        {
        }

        public APIAuth(string pConsumerKey)
        {
            Load(pConsumerKey);
        }

        public APIAuth(int pConsumerId)
        {
            Load(pConsumerId, "", "");
        }

        /// <summary>
        /// Charger un client dans la base de données
        /// </summary>
        /// <param name="pConsumerId"></param>
        /// <param name="pConsumerKey"></param>
        /// <param name="pAuthKey"></param>
        /// <returns></returns>
        public int Load(int pConsumerId = 0, string pConsumerKey = "", string pAuthKey = "")
        {
            DataSet oData;
            try
            {
                oData = DalWebApi.Load(pConsumerId, pConsumerKey, pAuthKey);

                if (Utils.IsDataSetValid(oData))
                {
                    base.ConsumerKey = Utils.Nvl(oData.Tables["Result"].Rows[0]["consumerkey"].ToString(), "");
                    base.ConsumerSecret = (string)Utils.Nvl(oData.Tables["Result"].Rows[0]["consumersecret"], (object)"");
                    base.AppName = (string)Utils.Nvl(oData.Tables["Result"].Rows[0]["appname"], (object)"");
                    base.DomainName = (string)Utils.Nvl(oData.Tables["Result"].Rows[0]["domainname"], (object)"");

                    //Additionnal info
                    if (oData.Tables["Result"].Rows[0]["consumer_id"] != DBNull.Value) base.ConsumerId = int.Parse(oData.Tables["Result"].Rows[0]["consumer_id"].ToString());
                    if (oData.Tables["Result"].Rows[0]["member_id"] != DBNull.Value) base.MemberId = int.Parse(oData.Tables["Result"].Rows[0]["member_id"].ToString());
                    if (oData.Tables["Result"].Rows[0]["maxtipicount"] != DBNull.Value) base.MaxTipiCount = int.Parse(oData.Tables["Result"].Rows[0]["maxtipicount"].ToString());
                    if (oData.Tables["Result"].Rows[0]["cdate"] != DBNull.Value) base.CreationDate = DateTime.Parse(oData.Tables["Result"].Rows[0]["cdate"].ToString());
                }
            }
            catch (Exception)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Charger un client d'après son clé API
        /// </summary>
        /// <param name="pConsumerKey"></param>
        /// <returns></returns>
        public int Load(string pConsumerKey)
        {
            return Load(0, pConsumerKey);
        }

        /// <summary>
        /// Charger un client d'après son auth key
        /// </summary>
        /// <param name="pConsumerKey"></param>
        /// <returns></returns>
        public int LoadFromKey(string pAuthKey)
        {
            return Load(0, "", pAuthKey);
        }

        /// <summary>
        /// Authentifier le consumer
        /// </summary>
        /// <param name="pTimeStamp"></param>
        /// <param name="pVerifier"></param>
        /// <returns></returns>
        public string Authenticate(string pTimeStamp, string pVerifier)
        {
            // Rejects a timestamp outside API_TIMESTAMP_DELTA before checking the hash, which
            // limits replay of a captured verifier.
            if (!Utils.CheckTimeStamp(pTimeStamp, CfgVar.API_TIMESTAMP_DELTA)) {
                return null;
            }
            if (Utils.GetMD5(pTimeStamp + this.ConsumerSecret) != pVerifier) {
                return null;
            }

            // The new auth key comes from the data layer and is tied to this ConsumerId, which
            // must be loaded first.
            return DalWebApi.Authenticate(this.ConsumerId);
        }

        /// <summary>
        /// Lier un projet custom avec le consumer
        /// </summary>
        /// <param name="pProjectId"></param>
        public void LinkProject(int pProjectId)
        {
            DalWebApi.LinkProject(pProjectId, this.ConsumerId);
        }

        /// <summary>
        /// Delier un projet custom avec le consumer
        /// </summary>
        /// <param name="pProjectId"></param>
        public void UnlinkProject(int pProjectId)
        {
            DalWebApi.UnlinkProject(pProjectId, this.ConsumerId);
        }

        public bool HasProjectAccess(int pProjectId)
        {
            return DalWebApi.HasProjectAccess(pProjectId, this.ConsumerId);
        }

        public bool HasMemberAccess(int pMemberId)
        {
            return DalWebApi.HasMemberAccess(pMemberId, this.ConsumerId);
        }


        /// <summary>
        /// Créé un utilisateur
        /// </summary>
        /// <param name="pExtId"></param>
        /// <param name="pEmail"></param>
        /// <param name="pFirstName"></param>
        /// <param name="pLastName"></param>
        /// <param name="pPassword"></param>
        /// <returns></returns>
        public int AutoRegisterMember(string pExtId, string pEmail, string pFirstName, string pLastName, string pPassword)
        {
            // Validation order matters: later checks overwrite earlier codes, so a missing last
            // name (-3) is reported over a missing first name (-2) or ext id (-4). A null ext id
            // counts as missing; the other Trim calls throw on null arguments.
            int ret = 0;
            string extId = pExtId != null ? pExtId.Trim() : pExtId;
            string email = pEmail.Trim();
            string firstName = pFirstName.Trim();
            string lastName = pLastName.Trim();
            string password = pPassword.Trim();

            if (string.IsNullOrEmpty(extId)) {
                ret = -4;
            }
            if (firstName == string.Empty) {
                ret = -2;
            }
            if (lastName == string.Empty) {
                ret = -3;
            }
            // Only calls the data layer when no validation code is set; email and password may be
            // empty.
            if (ret > -1) {
                ret = DalWebApi.AutoRegisterMember(extId, email, firstName, lastName, password, this.ConsumerId);
            }
            return ret;
        }

        /// <summary>
        /// récupérer l'ID d'un membreid
        /// </summary>
        /// <param name="pExtId"></param>
        /// <returns></returns>
        public int GetMemberIdFromExtId(string pExtId)
        {
            int ret = 0;
            // Nvl keeps a null ext id from throwing on Trim, so it yields -4 instead.
            string extId = Utils.Nvl(pExtId, "").Trim();
            if (string.IsNullOrEmpty(extId)) {
                ret = -4;
            }
            if (ret > -1) {
                ret = DalWebApi.GetMemberIdFromExtId(extId, this.ConsumerId);
            }
            return ret;
        }

        /// <summary>
        /// Récupérer les projects associés
        /// </summary>
        /// <returns></returns>
        public DataSet GetLinkedProjects()
        {
            return DalWebApi.GetLinkedProjects(this.ConsumerId);
        }

        /// <summary>
        /// Récupérer les accès
        /// </summary>
        /// <returns></returns>
        public string GetOAuthKey(string pExtId, int pProjectId)
        {
            int memberId = GetMemberIdFromExtId(pExtId);
            return _GetOAuthKey(memberId, pProjectId);
        }

        /// <summary>
        /// Récupérer les accès
        /// </summary>
        /// <returns></returns>
        public string GetOAuthKey(int memberId)
        {
            return _GetOAuthKey(memberId);
        }

        /// <summary>
        /// Récupérer les accès
        /// </summary>
        /// <returns></returns>
        public string GetOAuthKey(int memberId, int pProjectId, int pConsumerId)
        {
            return DalWebApi.GetOAuthKey(memberId, pProjectId, pConsumerId);
        }


        /// <summary>
        /// A project id of -1 is passed when no project is given. A member id of 0 or less, which
        /// includes the -4 error code, returns null without a data-layer call.
        /// </summary>
        private string _GetOAuthKey(int memberId, int pProjectId = -1)
        {
            string oAuthKey = null;
            if (memberId > 0)
            {
                oAuthKey = DalWebApi.GetOAuthKey(memberId, pProjectId, this.ConsumerId);
            }
            return oAuthKey;
        }

        /// <summary>
        /// Récupérer les projets d'un membre
        /// </summary>
        /// <param name="pMemberId"></param>
        /// <returns></returns>
        public DataSet GetMemberProjects(int pMemberId)
        {
            return DalWebApi.GetMemberProjects(pMemberId, this.ConsumerId);
        }

        /// <summary>
        /// Récupérer les articles d'un membre
        /// </summary>
        /// <param name="pMemberId"></param>
        /// <returns></returns>
        public DataSet GetMemberArticles(int pMemberId)
        {
            // The trailing 0 is passed unchanged to the data layer.
            return DalWebApi.GetMemberArticles(pMemberId, this.ConsumerId, 0);
        }

        public DataSet GetMemberEvents(int pMemberId)
        {
            return DalWebApi.GetMemberEvents(pMemberId, this.ConsumerId);
        }

        public static bool CheckSessionKey(string sessionKey)
        {
            bool isTokenValid = true;
            bool isDisable;
            // A missing or unparsable setting leaves the check enabled, since isDisable stays
            // false.
            bool.TryParse(CfgVar.WEBAPI_DISABLE_CHECK_TOKEN, out isDisable);

            if (!isDisable)
            {
                var apiAuth = new kernel.APIAuth();
                // Checks for a load error and for a matching row, because Load returns 1 whenever
                // it does not throw; ConsumerId is only set when a row matches.
                if (apiAuth.LoadFromKey(sessionKey) <= 0 || apiAuth.ConsumerId <= 0)
                {
                    isTokenValid = false;
                }
            }

            return isTokenValid;
        }
        
        public static HttpResponseMessage CheckToken(string token)
        {
            HttpResponseMessage msg = null;
            
            // An empty or null token goes to FormatJsonApiResponse as data, which turns a null
            // into 404 with "Not found".
            if (CheckSessionKey(token))
            {
                msg = JsonWebApi.FormatJsonApiResponse(token, HttpStatusCode.OK);
            }
            else
            {
                msg = JsonWebApi.FormatJsonApiResponse(token, HttpStatusCode.NotFound, null, "Wrong token");
            }
            
            return msg;
        }

        public static void PersistentAuthCreateRequest(string email, string token)
        {
            DalWebApi.PersistentAuthCreateRequest(email, token);
        }

        public static int PersistentAuthCheckRequest(string email, string token)
        {
            return DalWebApi.PersistentAuthCheckRequest(email, token);
        }

        public static int PersistentAuthCreateToken(int memberId, string token)
        {
            return DalWebApi.PersistentAuthCreateToken(memberId, token);
        }
    }
}
