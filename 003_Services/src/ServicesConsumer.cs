/*
 * Lets an API consumer work with the platform. It loads consumer records and checks a
 * timestamp-plus-MD5 verifier. It also maps member external ids, lists linked projects, members,
 * articles, invitations and badges, and creates projects under a per-consumer cap. Calls go to
 * DalWebApi, and dataset results are either returned raw or mapped to entities through Mapper.
 * Methods that validate input first return sentinel values (-4, -10, 0, null or an empty string)
 * instead of reaching the DAL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dal.WebApi;
using Entities;
using kernel;
using galrovex;

namespace Services
{
    /// <summary>
    /// Base authentification methodes for API authentification with verifier. And methodes for link or unlink projects.
    /// </summary>
    public static class ServicesConsumer
    {
        /// <param name="authKey">Authentification Key</param>
        /// <returns>Consumer get by consumerId or consumerKey or authKey.</returns>
        public static EntityConsumer Get(int consumerId, string consumerKey = "", string authKey = "")
        {
            // Uses the same DalWebApi.Load lookup as ServicesAPIAuth.Get, but maps the result to
            // EntityConsumer; consumerId has no default here.
            var ds = DalWebApi.Load(consumerId, consumerKey, authKey);
            var mapper = new Mapper<EntityConsumer>();
            return mapper.MapRow(ds);
        }

        public static EntityConsumer LoadFromKey(string authKey)
        {
            // Looks up by auth key only, with consumerId 0 and an empty consumer key.
            return Services.ServicesConsumer.Get(0, "", authKey);
        }

        public static EntityConsumer LoadFromAppname(string appName)
        {
            var ds = DalWebApi.LoadFromAppname(appName);
            var mapper = new Mapper<EntityConsumer>();
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// Authentificates API calls.
        /// </summary>
        /// <param name="pVerifier">MD5 of the timestamp followed by the consumer secret</param>
        public static string Authenticate(string pTimeStamp, string pVerifier, string consumerSecret, int consumerId)
        {
            if (!Utils.CheckTimeStamp(pTimeStamp, CfgVar.API_TIMESTAMP_DELTA))
                return null;

            // Unlike ServicesAPIAuth.Authenticate, neither side is lowercased and GetMD5's default
            // encoding is used, so the verifier must match the hash's letter case exactly.
            if (!VerifierEquals(Utils.GetMD5(pTimeStamp + consumerSecret), pVerifier))
                return null;

            return DalWebApi.Authenticate(consumerId);
        }

        private static bool VerifierEquals(string expected, string provided)
        {
            // Two nulls compare equal and one null returns false. Otherwise every character is
            // compared with no early exit, and a length mismatch alone makes diff nonzero.
            if (expected == null || provided == null)
                return expected == provided;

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
            int memberId = 0;
            // Only the ext id is validated. Null first or last names pass through as null, while a
            // null email or password throws on Trim.
            var extId = pExtId != null ? pExtId.Trim() : pExtId;
            var email = pEmail.Trim();
            var firstname = pFirstName!=null ? pFirstName.Trim() : pFirstName;
            var lastname = pLastName != null ? pLastName.Trim() : pLastName;
            var password = pPassword.Trim();
            
            if (string.IsNullOrEmpty(extId))
                memberId = -4;

            if (memberId > -1)
                memberId = DalWebApi.AutoRegisterMember(extId, email, firstname, lastname, pPassword, consumerId);

            return memberId;
        }

        public static int GetMemberIdFromExtId(string pExtId, int consumerId)
        {
            int memberId = 0;
            
            // The blank test uses the trimmed value, but the DAL receives pExtId as given, so "
            // abc " is looked up with its spaces.
            if (string.IsNullOrEmpty(Utils.Nvl(pExtId, "").Trim()))
                memberId = -4;

            if (memberId > -1)
                memberId = DalWebApi.GetMemberIdFromExtId(pExtId, consumerId);

            return memberId;
        }

        public static string GetExtIdFromMemberId(int memberId, int consumerId)
        {
            int result = 1;
            string extId = string.Empty;

            // A member id of 0 or below returns an empty string without calling the DAL.
            if (memberId <= 0)
                result = -4;

            if (result > 0)
                extId = DalWebApi.GetExtIdFromMemberId(memberId, consumerId);

            return extId;
        }

        public static DataSet GetLinkedProjects(int consumerId)
        {
            return DalWebApi.GetLinkedProjects(consumerId);
        }

        private static string _GetOAuthKey(int memberId, int pProjectId, int consumerId)
        {
            // A member id of 0 or below returns null without a DAL call.
            if (memberId > 0)
                return DalWebApi.GetOAuthKey(memberId, pProjectId, consumerId);

            return null;
        }

        public static System.Data.DataSet GetMemberProjects(int pMemberId, int consumerId)
        {
            return DalWebApi.GetMemberProjects(pMemberId, consumerId);
        }

        public static System.Data.DataSet GetGuestProjects(int consumerId)
        {
            return DalWebApi.GetGuestProjects(consumerId);
        }

        public static System.Data.DataSet GetMemberArticles(int pMemberId, int consumerId, int pRowCount = 0)
        {
            return DalWebApi.GetMemberArticles(pMemberId, consumerId, pRowCount);
        }

        public static System.Data.DataSet GetArticles(int consumerId, int pRowCount = 0)
        {
            // DalWebApi.GetArticles takes the row count first and the consumer id second, the
            // reverse of this method's parameter order.
            return DalWebApi.GetArticles(pRowCount, consumerId);
        }

        public static int CreateTipi(string pTipiName, string pTipiDescr, int memberId, int maxTipiCount, int consumerId)
        {
            // A cap of 0 or less disables the limit. Example: with maxTipiCount 5 and five rows in
            // the linked projects' Result table, the method returns -10 and creates nothing. The
            // dataset must contain a table named Result, or reading Rows throws.
            if (maxTipiCount > 0 && ServicesConsumer.GetLinkedProjects(consumerId).Tables["Result"].Rows.Count >= maxTipiCount)
                return -10;

            // The project is created as MiniTool, owned by memberId, and linked to the consumer
            // only if creation returned a positive id. Otherwise the method returns 0 and links
            // nothing.
            var projectId = ServicesProject.Create(memberId, pTipiName, kernel.Enums.ProjectKind.MiniTool, pTipiDescr);

            if (projectId > 0)
            {
                ServicesConsumer.LinkProject(projectId, consumerId);
                return projectId;
            }
            else
                return 0;
        }

        public static System.Data.DataSet GetMemberInvitations(int pMemberId, int consumerId)
        {
            return DalWebApi.GetMemberInvitations(pMemberId, consumerId);
        }

        public static System.Data.DataSet GetLinkedMembers(int consumerId)
        {
            return DalWebApi.GetLinkedMembers(consumerId);
        }

        public static List<EntityBadge> GetBadgesList(int pMemberId, int consumerId)
        {
            Mapper<EntityBadge> mapper = new Mapper<EntityBadge>();

            DataSet data = DalWebApi.GetBadgesList(pMemberId, consumerId);

            return mapper.MapList(data);
        }

        public static void UpdateApiConsumerMemberExternalId(int memberId, int consumerId, string externalId)
        {
            DalWebApi.UpdateApiConsumerMemberExternalId(memberId, consumerId, externalId);
        }

        public static bool SetExtId(int consumerId, int memberId, string extId)
        {
            return DalWebApi.SetExtId(consumerId, memberId, extId);
        }
    }
}
