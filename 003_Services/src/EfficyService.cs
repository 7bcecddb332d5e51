using System;
using System.Linq;
using Entities;
using log4net;
using Newtonsoft.Json;
using SeedworkInfrastructure.Efficy;
using SeedworkInfrastructure.Efficy.Objects;
using Services;

namespace BusinessClient.Helpers
{
    /// <summary>
    /// The Efficy CRM side of the account sync (POST api/Efficy): its log, and the account data
    /// copied from the CRM contact to the member and back.
    /// </summary>
    public static class EfficyService
    {
        private static readonly ILog _log = LogManager.GetLogger("EfficyService");

        /// <summary>
        /// Logs one step of the Efficy web hook, after the status it answers when one is given.
        /// </summary>
        public static void WriteAlphaLog(string message, bool error = false, Exception exception = null, string statusCode = null)
        {
            if (statusCode != null)
                message = statusCode + " " + message;

            if (error)
                _log.Error(message, exception);
            else
                _log.Info(message);
        }

        /// <summary>
        /// Copies the contact's names and email onto the member, and its civility and job onto the
        /// project member's Gender and Job ext props, mapped as the account creation maps them.
        /// </summary>
        public static void UpdateAccountInfoFromEfficy(EntityMember member, EntityPMember projectMember, User user)
        {
            member.FirstName = user.FIRSTNAME;
            member.LastName = user.NAME;
            member.Email = user.EMAIL1;
            ServicesMember.Update(member);

            if (!string.IsNullOrEmpty(user.F_CIVILITY))
                ServicesPMember.SetExtProp("Gender", user.F_CIVILITY == "1" ? "Monsieur" : "Madame", projectMember.PMemberId);
            var job = user.R_F_VP_FDP_MISSION != "" ? user.R_F_VP_FDP_MISSION : user.V_F_EP_JOBTITLES;
            if (!string.IsNullOrEmpty(job))
                ServicesPMember.SetExtProp("Job", job, projectMember.PMemberId);
        }

        /// <summary>
        /// Writes the member's names and email back to the CRM contact of that key, with the
        /// platform member id as the contact's account link. A refusal is logged.
        /// </summary>
        public static void UpdateEfficyAccountInfos(EntityPMember projectMember, ApiEfficy apiEfficy, string key)
        {
            var member = projectMember.Member;
            var response = apiEfficy.UpdateAccount(new Request
            {
                userKey = int.Parse(key),
                UserData = new UserData { firstName = member.FirstName, lastName = member.LastName, email = member.Email },
                ExtProps = new ExtProps { accountLink = member.MemberId.ToString() }
            }).Result;

            var refused = response?.FirstOrDefault(r => r.error != null);
            if (refused != null)
                WriteAlphaLog($"Efficy update of key {key} refused: {JsonConvert.SerializeObject(refused.error)}", error: true);
        }
    }
}
