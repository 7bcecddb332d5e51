/*
 * Facade over DalWebApi for API consumers. It checks a consumer's timestamp-plus-MD5 verifier,
 * validates session tokens for incoming calls and exposes a consumer's links to projects, members,
 * articles and events. Most methods pass their arguments straight to DalWebApi. The logic sits in
 * Authenticate, CheckSessionKey and CheckToken, and in the input checks of AutoRegisterMember and
 * GetMemberIdFromExtId, which return negative codes instead of calling the DAL. CheckToken builds
 * the HTTP response whose status ApiCall inspects before running any handler.
 */
using System;
using System.Net.Http;
using Dal.WebApi;
using Entities;
using kernel;
using log4net;
using galrovex;

namespace Services
{
    /// <summary>
    /// Base authentification methodes for API authentification with verifier.
    /// </summary>
    public static class ServicesAPIAuth
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServicesAPIAuth));

        /// <param name="consumerKey">Consumer Key uniq</param>
        /// <param name="authKey">Authentification Key</param>
        /// <returns>Consumer get by consumerId or consumerKey or authKey.</returns>
        public static EntityAPIAuth Get(int consumerId = 0, string consumerKey = "", string authKey = "")
        {
            // All three lookup values always reach DalWebApi.Load; the overloads below set one of
            // them by name and leave the others at 0 or the empty string.
            var ds = DalWebApi.Load(consumerId, consumerKey, authKey);
            var mapper = new Mapper<EntityAPIAuth>();
            return mapper.MapRow(ds);
        }

        public static EntityAPIAuth Get(string pConsumerKey)
        {
            return Services.ServicesAPIAuth.Get(consumerKey: pConsumerKey);
        }

        public static EntityAPIAuth LoadFromKey(string pAuthKey)
        {
            return ServicesAPIAuth.Get(authKey: pAuthKey);
        }

        public static void InvalidAuthKey(Guid authKey)
        {
            DalWebApi.InvalidAuthKey(authKey);
        }

        /// <summary>
        /// Authentificates API calls.
        /// </summary>
        /// <param name="pVerifier">MD5 of the timestamp followed by the consumer secret</param>
        public static string Authenticate(string pTimeStamp, string pVerifier, string consumerSecret, int consumerId, string encoding = "unicode")
        {
            // The timestamp is checked against CfgVar.API_TIMESTAMP_DELTA before any hash is
            // computed; a rejected timestamp returns null at once.
            if (!Utils.CheckTimeStamp(pTimeStamp, CfgVar.API_TIMESTAMP_DELTA))
                return null;

            // The expected verifier is the MD5 of the timestamp followed by the secret, in the
            // given encoding. Both sides are lowercased, so letter case does not matter. pVerifier
            // must not be null, as ToLower would throw.
            if (!VerifierEquals(Utils.GetMD5(pTimeStamp + consumerSecret, encoding).ToLower(), pVerifier.ToLower()))
                return null;

            return DalWebApi.Authenticate(consumerId);
        }

        /// <summary>
        /// Compares every character pair with no early exit and folds the length difference in
        /// first, so unequal lengths never match. Example: "ab" against "abc" starts with 2 ^ 3 =
        /// 1, so the result is false even though the shared prefix agrees. Either side null returns
        /// false.
        /// </summary>
        private static bool VerifierEquals(string expected, string provided)
        {
            if (expected == null || provided == null)
                return false;

            var diff = expected.Length ^ provided.Length;
            for (var i = 0; i < expected.Length && i < provided.Length; i++)
                diff |= expected[i] ^ provided[i];

            return diff == 0;
        }

        public static void LinkProject(int pProjectId, int consumerId)
        {
            DalWebApi.LinkProject(pProjectId, consumerId);
        }

        public static void UnlinkProject(int pProjectId, int consumerId)
        {
            DalWebApi.UnlinkProject(pProjectId, consumerId);
        }

        public static bool HasProjectAccess(int pProjectId, int consumerId)
        {
            return DalWebApi.HasProjectAccess(pProjectId, consumerId);
        }

        public static bool HasMemberAccess(int pMemberId, int consumerId)
        {
            return DalWebApi.HasMemberAccess(pMemberId, consumerId);
        }

        public static int AutoRegisterMember(string pExtId, string pEmail, string pFirstName, string pLastName, string pPassword, int consumerId)
        {
            var memberId = 0;
            // Only the external id may be null; email, names and password are trimmed
            // unconditionally, and a null in any of them throws NullReferenceException.
            var extId = pExtId != null ? pExtId.Trim() : pExtId;
            var email = pEmail.Trim();
            var firstname = pFirstName.Trim();
            var lastname = pLastName.Trim();
            var password = pPassword.Trim();

            // Checks run in order and later ones overwrite earlier codes: -4 blank ext id, -2
            // empty first name, -3 empty last name. Example: a blank ext id with an empty last
            // name returns -3, not -4.
            if (string.IsNullOrEmpty(extId))
                memberId = -4;

            if (firstname == "")
                memberId = -2;

            if (lastname == "")
                memberId = -3;

            // memberId is still 0 only when every check passed; only then is the DAL called, and
            // its result is returned unchanged.
            if (memberId > -1)
                memberId = DalWebApi.AutoRegisterMember(extId, email, firstname, lastname, password, consumerId);
                
            return memberId;
        }

        public static int GetMemberIdFromExtId(string pExtId, int consumerId)
        {
            var memberId = 0;
            // A whitespace-only ext id trims to empty and yields -4 without a DAL query; the
            // trimmed id is what the DAL receives.
            var extId = Utils.Nvl(pExtId, "").Trim();

            if (string.IsNullOrEmpty(extId))
                memberId = -4;

            if (memberId > -1)
                memberId = DalWebApi.GetMemberIdFromExtId(extId, consumerId);

            return memberId;
        }

        public static System.Data.DataSet GetLinkedProjects(int consumerId)
        {
            return DalWebApi.GetLinkedProjects(consumerId);
        }

        public static string GetOAuthKey(string extId, int projectId, int consumerId)
        {
            // The member id comes from GetMemberIdFromExtId, so a blank ext id sends -4 on to
            // DalWebApi.GetOAuthKey as the member id.
            return _GetOAuthKey(ServicesAPIAuth.GetMemberIdFromExtId(extId, consumerId), projectId, consumerId);
        }

        public static string GetOAuthKey(int memberId)
        {
            // Relies on _GetOAuthKey's defaults: project -1 and consumer 0.
            return _GetOAuthKey(memberId);
        }

        public static string GetOAuthKey(int memberId, int pProjectId, int consumerId)
        {
            return DalWebApi.GetOAuthKey(memberId, pProjectId, consumerId);
        }

        private static string _GetOAuthKey(int memberId, int pProjectId = -1, int consumerId = 0)
        {
            return DalWebApi.GetOAuthKey(memberId, pProjectId, consumerId);
        }

        public static System.Data.DataSet GetMemberProjects(int pMemberId, int consumerId)
        {
            return DalWebApi.GetMemberProjects(pMemberId, consumerId);
        }

        public static System.Data.DataSet GetMemberArticles(int pMemberId, int consumerId)
        {
            return DalWebApi.GetMemberArticles(pMemberId, consumerId, 0);
        }

        public static System.Data.DataSet GetMemberEvents(int pMemberId, int consumerId)
        {
            return DalWebApi.GetMemberEvents(pMemberId, consumerId);
        }

        public static bool CheckSessionKey(string sessionKey)
        {
            Guid token;
            // A key that is blank or does not parse as a GUID is rejected before configuration or
            // the database is consulted.
            if (string.IsNullOrWhiteSpace(sessionKey) || !Guid.TryParse(sessionKey, out token))
                return false;

            bool disableCheckToken;
            // A missing or unparsable setting leaves disableCheckToken false, so the database
            // check stays on. Only a parsable true skips the check, and then any well-formed GUID
            // is accepted.
            bool.TryParse(CfgVar.WEBAPI_DISABLE_CHECK_TOKEN, out disableCheckToken);
            if (!disableCheckToken)
            {
                var apiSession = Services.ServicesAPIAuth.LoadFromKey(sessionKey);

                // With the check on, the key is valid only when it loads an auth row with a
                // positive ConsumerId.
                if (apiSession == null || apiSession.ConsumerId <= 0)
                    return false;
            }

            return true;
        }

        public static HttpResponseMessage CheckToken(string token)
        {
            HttpResponseMessage result = null;
            
            // On success the token goes through the generic FormatJsonApiResponse, which gives 200
            // because the token is non-null; ApiCall depends on that OK status. On failure the
            // response is 401 "Wrong token".
            if (ServicesAPIAuth.CheckSessionKey(token))
                result = ServicesJsonWebApi.FormatJsonApiResponse(token);
            else
                result = ServicesJsonWebApi.FormatJsonApiResponse(
                    System.Net.HttpStatusCode.Unauthorized, "Wrong token");

            return result;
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

        public static void DeleteAuthenticationKey(string token)
        {
            DalWebApi.DeleteAuthenticationKey(token);
        }

    }
}
