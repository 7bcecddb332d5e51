/*
 * Static facade over the data-access classes for member lookups, registration confirmation,
 * country and status lists, project lookups by incoming email or sync-feed key, and Web API keys
 * and logging. Most string inputs go through Utils.Nvl with an empty default and are trimmed
 * before reaching the DAL. The Web API methods pass their arguments unchanged.
 */
using System;
using System.Data;
using galrovex;
using Dal;
using Dal.WebApi;

namespace kernel
{
    [Serializable()]
    public class SQLUtils
    {
        public static bool EmailExists(string pEmail)
        {
            return Dal.DalMember.EmailExists(Utils.Nvl(pEmail, "").Trim());
        }

        public static int GetMemberIdFromExtId(string pExtId)
        {
            return Dal.DalMember.GetMemberIdFromExtId(Utils.Nvl(pExtId, "").Trim());
        }

        /// <summary>
        /// The configured AUTOJOIN_PRJ project id is passed along with the trimmed email and key;
        /// the result comes straight from the DAL.
        /// </summary>
        public static bool ConfirmRegistration(string pEmail, string pCKey)
        {
            int nAutoJoinProject = CfgVar.AUTOJOIN_PRJ;

            string sEmail = Utils.Nvl(pEmail, "").Trim();
            string sCKey = Utils.Nvl(pCKey, "").Trim();
            var bReturn = Dal.DalMember.ConfirmRegistration(sEmail, sCKey, nAutoJoinProject);

            return bReturn;
        }

        public static DataSet GetCountryDS()
        {
            return Dal.DalCommon.GetCountryDS();
        }

        public static string GetLitteralCountry(string pCountryCode)
        {
            return Dal.DalCommon.GetLitteralCountry(pCountryCode);
        }

        public static DataSet GetStatusDS()
        {
            return Dal.DalCommon.GetStatusDS();
        }
        /// <summary>
        /// These overloads take a project id and forward it to the project-scoped DAL calls; the
        /// overloads without it call the general ones.
        /// </summary>
        public static DataSet GetStatusDS(int pProjectId)
        {
            return Dal.DalCommon.GetStatusDS(pProjectId);
        }
        public static string GetStatusLabel(string pStatus, string pLng)
        {
            return Dal.DalCommon.GetStatusLabel(pStatus, pLng);
        }
        public static string GetStatusLabel(int pProjectId, string pStatus, string pLng)
        {
            return Dal.DalCommon.GetStatusLabel(pProjectId, pStatus, pLng);
        }

        public static DataSet GetDigestPeriodDS()
        {
            return Dal.Newsletter.DalNewsletter.GetDigestPeriodDS();
        }

        /// <summary>
        /// ATTENTION: Met en cache durant 5 minutes
        /// </summary>
        public static int GetMemberIdFromEmail(string pEmail)
        {
            string sEmail = Utils.Nvl(pEmail, "").Trim();
            // The cache key uses the trimmed email, so " a@b " and "a@b" share one entry while
            // different letter case gives separate entries. The lookup delegate runs only when no
            // entry exists for the key.
            return CacheManager<int>.Get(string.Format("CachedGetMemberIdFromEmail_{0}", sEmail), () =>
            {
                return DalMember.GetMemberIdFromEmail(sEmail);
            }, 5, false);
        }

        public static int GetProjectIdFromIncomingEmail(string pEmail)
        {
            return Dal.Project.DalProject.GetProjectIdFromIncomingEmail(Utils.Nvl(pEmail, "").Trim());
        }

        public static int GetProjectIdFromSyncFeedKey(string pKey)
        {
            return Dal.Project.DalProject.GetProjectIdFromSyncFeedKey(Utils.Nvl(pKey, "").Trim());
        }

        #region WebApi
        public static string GetOAuthKey(string pExtId, int pProjectId)
        {
            return DalWebApi.GetOAuthKey(pExtId, pProjectId);
        }
        public static DataSet GetAuthInfo(string pAuthKey)
        {
            return DalWebApi.GetAuthInfo(pAuthKey);
        }
        /// <summary>
        /// pProjectId defaults to -1 when the caller gives no project.
        /// </summary>
        public static void WriteLogLine(int pConsumerId, int pMemberId, string pAction, int pProjectId = -1)
        {
            DalWebApi.WriteLogLine(pConsumerId, pMemberId, pAction, pProjectId);
        }
        #endregion


    }
}
