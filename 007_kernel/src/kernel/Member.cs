/*
 * Member entity that loads member data through a cache and the DalMember data layer, and handles
 * sign-up, sign-in, persistent tokens, project access and profile updates. Load fills the fields
 * from the first "Result" row, and most other methods act on the MemberId it sets. SignUp,
 * AutoRegister and GetByEmail each end by calling Load. Status is reported as integer codes:
 * positive means success and negative values identify the failed check.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dal;
using Entities;
using galrovex;

namespace kernel
{
    [Serializable]
    public class Member: EntityMember
    {
        #region Properties

        public string Language
        {
            get
            {
                string lang = string.Empty;
                try
                {
                    // Utils.Nvl2 chooses between Culture and "en-US". Any exception is swallowed
                    // and leaves an empty string.
                    lang = Utils.Nvl2(Culture, "en-US");
                }
                catch (Exception) { }

                return lang;
            }
        }

        #endregion

        #region Constructors

        public Member()
        {
        }

        public Member(int pMemberId)
        {
            Load(pMemberId);
        }

        #endregion

        public int Load(int memberId)
        {
            MemberId = memberId;

            //Busqueda en la DB
            DataSet dsMember = CacheManager<DataSet>.Get(string.Format("CachedMember_{0}", memberId), () =>
             {
                 return DalMember.Load(memberId);
             }, 5, false);

            //seteo de la entidad con los datos de la DB
            if (Utils.IsDataSetValid(dsMember))
            {
                Email = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["email"], "");
                LastName = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["lname"], "");
                FirstName = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["fname"], "");
                Country = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["country"], "");
                Culture = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["culture"], "");
                ExternalId = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["member_extid"], "");
                CKey = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["ckey"], "");
                Bio = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["bio"], "");
                Twitter = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["twitter"], "");
                Website = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["website"], "");
                if (dsMember.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    RegistrationDate = DateTime.Parse(dsMember.Tables["Result"].Rows[0]["cdate"].ToString());
                if (dsMember.Tables["Result"].Rows[0]["lastconn"] != DBNull.Value)
                    LastConnection = DateTime.Parse(dsMember.Tables["Result"].Rows[0]["lastconn"].ToString());
                if (dsMember.Tables["Result"].Rows[0]["notification"] != DBNull.Value)
                    EmailNotification = bool.Parse(dsMember.Tables["Result"].Rows[0]["notification"].ToString());
                if (dsMember.Tables["Result"].Rows[0]["usecustomavatar"] != DBNull.Value)
                    CustomAvatar = bool.Parse(dsMember.Tables["Result"].Rows[0]["usecustomavatar"].ToString());
                AvatarFileName = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["avatarfilename"], "");
                ApiConsumerExtId = (string) Utils.Nvl(dsMember.Tables["Result"].Rows[0]["ApiConsumerExtId"], "");
            }
            // Returns 1 even when no row is found, in which case only MemberId is set.
            return 1;
        }

        public int Update()
        {
            CacheManager<string>.Remove(string.Format("CachedMember_{0}", MemberId));
            return DalMember.Update(Email, FirstName, LastName, Country, Culture, Bio, Twitter, Website, EmailNotification, CustomAvatar, AvatarFileName, MemberId);
        }

        public int SignUp(string pEmail, string pFirstName, string pLastName, string pCountry, string pPassword,
                          string pConfirmationUrl)
        {
            var result = 1;

            var sEmail = pEmail.Trim();
            var sFirstName = pFirstName.Trim();
            var sLastName = pLastName.Trim();
            var sCountry = pCountry.Trim();
            var sPassword = pPassword.Trim();

            //Checkeo que los datos esten todos ok
            if (RegisterCheckEmail(sEmail) < 0)
                result = -1;

            if (sFirstName == "")
                result = -2;

            if (sLastName == "")
                result = -3;

            if (sCountry == "")
                result = -4;

            if (sPassword == "")
                result = -5;

            if (result > 0)
            {
                // The member is inserted only when every check passed, and the new id is loaded
                // straight away so that Email and CKey are available for the confirmation message.
                var iId = DalMember.MemberSignUp(sEmail, sFirstName, sLastName, sCountry, sPassword);

                //Cargar la entidad
                try
                {
                    Load(iId);

                    //Mando el mail de confirmación
                    try
                    {
                        SendConfirmationEmail(pConfirmationUrl);
                    }
                    catch (Exception)
                    {
                        // A failure while sending gives -12, even though the member row was
                        // already created.
                        result = -12;
                    }
                }
                catch (Exception)
                {
                    // A failure in Load gives -14.
                    result = -14;
                }
            }
            return result;
        }

        public int SignUp(string pEmail, string pFirstName, string pLastName, string pCountry, string pPassword)
        {
            return SignUp(pEmail, pFirstName, pLastName, pCountry, pPassword, CfgVar.CONFIRMATION_URL);
        }

        public int AutoRegister(string pExternalId, string pEmail, string pFirstName, string pLastName)
        {
            var result = 1;

            var sExternalId = pExternalId.Trim();
            var sEmail = pEmail.Trim();
            var sFirstName = pFirstName.Trim();
            var sLastName = pLastName.Trim();

            //Checkeo que los datos esten todos ok
            if (string.IsNullOrEmpty(sExternalId))
                result = -4;

            // The lookup uses the untrimmed external id, even when the trimmed one was empty and
            // set result to -4.
            var memId = SQLUtils.GetMemberIdFromExtId(pExternalId);

            // An existing member found by external id skips all validation and is simply loaded,
            // with result left at 1.
            if (memId <= 0)
            {
                if(RegisterCheckEmail(sEmail) < 0)
                    result = -1;

                if (sFirstName == "")
                    result = -2;

                if (sLastName == "")
                    result = -3;

                if (result > 0)
                {
                    // For a new member, the value from DalMember.AutoRegister becomes both the
                    // return value and the id to load.
                    result = DalMember.AutoRegister(sExternalId, sEmail, sFirstName, sLastName);
                    memId = result;
                }
            }

            //Cargar la entidad
            if (result > 0)
            {
                Load(memId);
            }
            else
            {
                // Every non-positive outcome, including -1 to -4, ends up as -14, so callers
                // cannot tell which check failed.
                result = -14;
            }

            return result;
        }

        /// <summary>
        /// Challenge-response check: pPassword must equal the MD5 of pChallenge followed by the
        /// stored password value. Returns -1 for an unknown email, -2 for an unconfirmed account
        /// (only after the hash matches), -3 for a hash mismatch and 1 on success.
        /// </summary>
        public int SignIn(string pEmail, string pPassword, string pChallenge)
        {
            var cmd = DalMember.MemberSignIn(pEmail);
            var iResult = int.Parse(cmd.Parameters["@Return_Value"].Value.ToString());

            if (iResult == -1) //Email incorrecto
                return -1;
            if (Utils.GetMD5(pChallenge + cmd.Parameters["@Password"].Value.ToString()) == pPassword)
            {
                if (iResult == -2) //Cuenta no confirmada
                    return -2;
                var memberId = int.Parse(cmd.Parameters["@MemberId"].Value.ToString());
                DalMember.MemberUpdateConnInfo(memberId);
                // Only MemberId is set on success, so call Load to fill the other fields.
                MemberId = memberId;
                return 1;
            }
            return -3; //Password Incorrecto
        }

        public string GetPassword(string email)
        {
            var cmd = DalMember.MemberSignIn(email);
            return cmd.Parameters["@Password"].Value.ToString();
        }

        public DataSet GetProjects()
        {
            return DalMember.GetProjects(MemberId);
        }

        public bool HasProjectAccess(int pProjectId)
        {
            var sAccess = false;

            var project = new Project(pProjectId);
            if (project != null && project.ProjectId > 0)
            {
                // Hps and Corporate projects grant access to every member without a membership
                // check.
                if (project.Kind == Enums.ProjectKind.Hps || project.Kind == Enums.ProjectKind.Corporate)
                    return true;

                sAccess = DalMember.HasProjectAccess(pProjectId, MemberId);
            }
            // Access can still be granted when the project allows guests and the client IP lies in
            // the configured guest range. This also applies when the first Project lookup found
            // nothing.
            if (!sAccess && new Project(pProjectId).HasGuestAccess &&
                Utils.IPIsInRange(Utils.GetIPAddress(), CfgVar.GUESTMODE_IPRANGE_FROM, CfgVar.GUESTMODE_IPRANGE_TO))
                sAccess = true;

            return sAccess;
        }

        public int GetProjectMemberId(int pProjectId, bool includeDisabled = false)
        {
            // The cache key includes project, member and includeDisabled, so each combination is
            // cached on its own.
            return CacheManager<int>.Get(string.Format("CacheProjectMemberId_{0}_{1}_{2}", pProjectId, MemberId, includeDisabled), () =>
            {
                return DalMember.GetProjectMemberId(pProjectId, MemberId, includeDisabled);
            }, 5, false);
        }

        public PMember GetProjectMember(int pProjectId)
        {
            return new PMember(GetProjectMemberId(pProjectId));
        }

        public int AcceptInvitation(string pIEmail, string pIKey)
        {
            var response = DalMember.AcceptInvitation(pIEmail, pIKey, MemberId);
            // A positive response is used as the joined project's id, and that project then sends
            // the "NMBR" notification about this member.
            if (response > 0)
            {
                var project = new Project(response);
                project.AllNotification("NMBR", MemberId);
            }
            return response;
        }

        public void UpdateActivity()
        {
            DalMember.UpdateActivity(MemberId);
        }

        public void Logout()
        {
            DalMember.Logout(MemberId);
        }

        public int SendConfirmationEmail(string pConfirmationUrl)
        {
            // The link has the form pConfirmationUrl?e=Email&k=CKey, and after it comes ";" and
            // the Email again.
            string sParameters = pConfirmationUrl + "?e=" + Email + "&k=" + CKey + ";" + Email;
            var eMail = new Email
            {
                FromAddress = CfgVar.POSTMASTER_EMAIL,
                FromName = CfgVar.POSTMASTER_NAME,
                To = Email,
                Parameters = sParameters
            };
            return 1;
        }

        public DataSet GetAdditionalEmails()
        {
            return DalMember.GetAdditionalEmails(MemberId);
        }

        public void AddAdditionalEmail(string email)
        {
            if (!string.IsNullOrEmpty(email))
            {
                //Elimino los espacios en blanco
                DalMember.AddAdditionalEmail(email.Trim(), MemberId);
            }
        }

        public void RemoveAdditionalEmail(string email)
        {
            if (!string.IsNullOrEmpty(email))
            {
                //Elimino los espacios en blanco
                DalMember.RemoveAdditionalEmail(email.Trim(), MemberId);
            }
        }

        public string GetAvatarUrl(int pSize = 24)
        {
            var uri = new Avatar(Email, pSize, "G", (FirstName + " " + LastName), CfgVar.GRAVATE_DEFAULTICON_LIB);
            return uri.GetUrl();
        }

        /// <summary>
        /// Rotates a persistent login token. A new 32-length salt is made with "=", "+" and "/"
        /// removed, and the data layer checks pToken for pMemberId and stores the new token.
        /// Returns the new token and updates connection info on success, or an empty string
        /// otherwise.
        /// </summary>
        public string PersistentAuth(int pMemberId, string pToken)
        {
            //Creo el nuevo token
            string sNewToken = Utils.GetSalt(32).Replace("=", "").Replace("+", "").Replace("/", "");
            var bResult = DalMember.MemberCheckPersistentAuth(pMemberId, pToken, sNewToken);
            if (bResult)
            {
                DalMember.MemberUpdateConnInfo(pMemberId);
                return sNewToken;
            }
            return string.Empty;
        }

        public void DisablePersistentAuth(string pToken)
        {
            DalMember.DisablePersistentAuth(pToken, MemberId);
        }

        public void GetByEmail(string email)
        {
            // The instance is loaded only when a positive id comes back, so an unknown email
            // leaves its fields unchanged.
            var mid = DalMember.GetMemberByEmail(email);

            if (mid > 0)
                Load(mid);
        }

        public static void MemberSaveProjectOrder(int projectId, int sort, int memberId)
        {
           DalMember.MemberSaveProjectOrder(projectId, sort, memberId);
        }

        #region Private Methods

        /// <summary>
        /// Returns 0 for a usable email, -1 for an invalid format and -2 when the address is
        /// already registered.
        /// </summary>
        private int RegisterCheckEmail(string pEmail)
        {
            var result = 0;
            if (!Utils.IsValidEmail(pEmail))
                result = -1;
            else if (SQLUtils.EmailExists(pEmail))
                result = -2;

            return result;
        }

        #endregion        
        
        /// <summary>
        /// Retrieves information for a specific badge.
        /// </summary>
        public DataSet MemberBadgeGetInfoBy(int pBadgeId, int pProjectId, int pMemberId)
        {
            return DalMember.MemberBadgeGetInfoBy(pBadgeId, pProjectId, pMemberId);
        }

        public DataSet MemberGetExperienceInfoBy(int pMemberId, int pProjectId, int pConsumerId)
        {
            return DalMember.MemberGetExperienceInfoBy(pMemberId, pProjectId, pConsumerId);
        }

        public DataSet MemberGetExperiencePointsWin(int pMemberId, int pProjectId, int pConsumerId)
        {
            return DalMember.MemberGetExperiencePointsWin(pMemberId, pProjectId, pConsumerId);
        }

        public Boolean MemberSetExperiencePointsWin(int pMemberId, int pProjectId, int pConsumerId, int NbPoints)
        {
            var oSql = new SQLConn();
            oSql.OpenConnection();

            // The integer arguments are placed into the EXEC text with ToString, and the method
            // returns true whenever ExecuteNonQuery does not throw.
            var sSqlCmd = "EXEC dbo.MemberExperienceSetPointsWin @MemberId=" + pMemberId.ToString() + ", @ProjectId=" + pProjectId.ToString() + ", @ConsumerId=" + pConsumerId.ToString() + ", @NbPoints=" + NbPoints.ToString();
            oSql.ExecuteNonQuery(sSqlCmd);

            oSql.CloseConnection();

            return true;
        }

        public DataSet MemberBadgeScaleByValue(int pBadgeId, int NewValue)
        {
            return DalMember.MemberBadgeScaleByValue(pBadgeId, NewValue);
        }

        public DataSet GetMember(int memberId, string Password)
        {
            return DalMember.GetMember(memberId, Password);
        }

		public DataSet UpdatePasswordAndEmail(string hashedPwd, string newMail, int memberId)
        {
            return DalMember.UpdatePasswordAndEmail(hashedPwd, newMail, memberId);
        }

        public DataSet ErasePassword(string newMail, int memberId)
        {
            return DalMember.ErasePassword(newMail, memberId);
        }

        /// <summary>
        /// Sets the password by member id, and the overload below does the same by email.
        /// </summary>
        public static DataSet UpdatePassword(string hashedPwd, int memberId)
        {
            return DalMember.UpdatePassword(hashedPwd, memberId);
        }

		public static DataSet UpdatePassword(string hashedPwd, string email)
        {
            return DalMember.UpdatePassword(hashedPwd, email);
        }
    }
}
