using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
using Dal.Newsletter;
using Dal.WebApi;
using Dal.Project;

namespace Dal
{
    /// <summary>
    /// Fonctions utilitaires pour accès base de données SQL
    /// </summary>

    [Serializable]
    public class SQLUtils_New
    {
		#region Member Methods
        /// <summary>
        /// Renvoi l'existence de l'email du membre
        /// </summary>
        public static bool EmailExists(string pEmail)
        {
            // A null email becomes "" and is trimmed, so values differing only by surrounding
            // spaces resolve the same.
            return (DalMember.EmailExists(Utils.Nvl(pEmail, "").Trim()));
        }

        /// <summary>
        /// Renvoi l'id interne à partir de l'id exterieur passé en parametre
        /// </summary>
        public static int GetMemberIdFromExtId(string pExtId)
        {
            return (DalMember.GetMemberIdFromExtId(Utils.Nvl(pExtId, "").Trim()));
        }

        /// <summary>
        /// Renvoi l'id interne à partir de l'adresse email passée en parametre
        /// </summary>
        public static int GetMemberIdFromEmail(string pEmail)
        {
            string sEmail = Utils.Nvl(pEmail, "").Trim();
            // The cache key is built from the trimmed email, so spacing variants share one entry.
            // A stale id can be returned until that entry expires.
            return CacheManager<int>.Get(String.Format("CachedGetMemberIdFromEmail_{0}", sEmail), () => DalMember.GetMemberIdFromEmail(sEmail), 5, false);
        }

        //Returns the id of the project corresponding to the given (single usage) inbox email
        public static int GetProjectIdFromIncomingEmail(string pEmail)
        {
            return (DalProject.GetProjectIdFromIncomingEmail(Utils.Nvl(pEmail, "").Trim()));
        }

        //Returns the id of the project corresponding to the given access key
        public static int GetProjectIdFromSyncFeedKey(string pKey)
        {
            return (DalProject.GetProjectIdFromSyncFeedKey(Utils.Nvl(pKey, "").Trim()));
        }

        /// <summary>
        /// Passed through as given, without the null-to-empty and trim applied elsewhere.
        /// </summary>
        public static string GetOAuthKey(string pExtId, int pProjectId)
        {
            return (DalWebApi.GetOAuthKey(pExtId, pProjectId));
        }

        public static DataSet GetAuthInfo(string pAuthKey)
        {
            return (DalWebApi.GetAuthInfo(pAuthKey));
        }

        /// <summary>
        /// pProjectId is -1 when the caller omits it.
        /// </summary>
        public static void WriteLogLine(int pConsumerId, int pMemberId, string pAction, int pProjectId = -1)
        {
            DalWebApi.WriteLogLine(pConsumerId, pMemberId, pAction, pProjectId);
        }

        public static bool ConfirmRegistration(string pEmail, string pCKey)
        {
            // The project comes from configuration, not from the caller.
            int iProjectId = kernel.CfgVar.AUTOJOIN_PRJ;
            string sEmail = Utils.Nvl(pEmail, "").Trim();
            string sCKey = Utils.Nvl(pCKey, "").Trim();
            return (DalMember.ConfirmRegistration(sEmail, sCKey, iProjectId));
        }

		#endregion

        #region Country Methods
        /// <summary>
        /// Renvoi la liste des pays
        /// </summary>
        public static DataSet GetCountryDS()
        {
            // The country, status and digest methods below forward unchanged to the Dal classes.
            return (DalCommon.GetCountryDS());
        }

        /// <summary>
        /// Renvoi le nom du pays a partir de son code
        /// </summary>
        public static string GetLitteralCountry(string pCountryCode)
        {
            return (DalCommon.GetLitteralCountry(pCountryCode));
        }
        #endregion

        #region Status
        /// <summary>
        /// Renvoi tous les status
        /// </summary>
        public static DataSet GetStatusDS()
        {
            return (DalCommon.GetStatusDS());
        }

        public static DataSet GetStatusDS(int pProjectId)
        {
            return (DalCommon.GetStatusDS(pProjectId));
        }

        /// <summary>
        /// Renvoi le label du code status passé en parametre
        /// </summary>
        public static string GetStatusLabel(string pStatus, string pLng)
        {
            return (DalCommon.GetStatusLabel(pStatus, pLng));
        }

        /// <summary>
        /// Renvoi le label du code status passé en parametre (spécifique projet)
        /// </summary>
        public static string GetStatusLabel(int pProjectId, string pStatus, string pLng)
        {
            return (DalCommon.GetStatusLabel(pProjectId, pStatus, pLng));
        }
        #endregion

        #region Newsletter

        //Retourne la liste des périodicité d'envoi de digests
        public static DataSet GetDigestPeriodDS()
        {
            return (DalNewsletter.GetDigestPeriodDS());
        }

		#endregion
    }
}
