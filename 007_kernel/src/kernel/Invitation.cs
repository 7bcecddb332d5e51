using System;
using Dal.Email;
using Entities;
using galrovex;

namespace kernel
{
    [Serializable]
    public class Invitation: EntityInvitation
    {
        #region Constructors

        public Invitation()
        {
        }

        /// <summary>
        /// Fills the properties straight from storage through Load, so a missing record leaves a
        /// mostly empty object that still carries the requested id.
        /// </summary>
        public Invitation(int pInvitationId)
        {
            Load(pInvitationId);
        }

        #endregion

        public int Load(int pInvitationId)
        {
            // The id is set before the lookup, so it stays set even when no row comes back; Load
            // then returns 1 anyway and every other property keeps its prior value.
            InvitationId = pInvitationId;

            //Busqueda en la DB------------------------------------------------------------------------------
            System.Data.DataSet dsEx = DalInvitation.Load(pInvitationId);
            if (Utils.IsDataSetValid(dsEx))
            {
                // Only the first row of the "Result" table is read, and a DBNull column leaves its
                // property untouched rather than resetting it.
                if (dsEx.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                    ProjectId = int.Parse(dsEx.Tables["Result"].Rows[0]["project_id"].ToString());
                if (dsEx.Tables["Result"].Rows[0]["sender_id"] != DBNull.Value)
                    SenderId = int.Parse(dsEx.Tables["Result"].Rows[0]["sender_id"].ToString());
                if (dsEx.Tables["Result"].Rows[0]["duration"] != DBNull.Value)
                    Duration = int.Parse(dsEx.Tables["Result"].Rows[0]["duration"].ToString());
                Email = (string) Utils.Nvl(dsEx.Tables["Result"].Rows[0]["email"], "");
                MessageContent = (string) Utils.Nvl(dsEx.Tables["Result"].Rows[0]["content"], "");
                Key = Utils.Nvl(dsEx.Tables["Result"].Rows[0]["ikey"].ToString(),"");
                Status = (string) Utils.Nvl(dsEx.Tables["Result"].Rows[0]["status"], "");
                if (dsEx.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    SendDate = DateTime.Parse(dsEx.Tables["Result"].Rows[0]["cdate"].ToString());
                if (dsEx.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
                    ActionDate = DateTime.Parse(dsEx.Tables["Result"].Rows[0]["mdate"].ToString());
                if (dsEx.Tables["Result"].Rows[0]["disabled"] != DBNull.Value)
                    Disabled = bool.Parse(dsEx.Tables["Result"].Rows[0]["disabled"].ToString());
                if (dsEx.Tables["Result"].Rows[0]["isExpired"] != DBNull.Value)
                    Expired = bool.Parse(dsEx.Tables["Result"].Rows[0]["isExpired"].ToString());
            }
            return 1;
        }

        /// <summary>
        /// Both inputs are trimmed, and a null, empty or whitespace-only value returns -1 without
        /// calling the data layer; otherwise the data layer's result is passed through unchanged.
        /// </summary>
        public int CheckInvitation(string pEmail, string pIKey)
		{
			string sEmail = Utils.Nvl(pEmail, "").Trim();
			string sIKey = Utils.Nvl(pIKey, "").Trim();

			if (sEmail == "" || sIKey == "")
				return -1;

			return DalInvitation.CheckInvitation(sEmail, sIKey);
		}

		public void Resend()
		{
			// Statuses "A" and "R" are skipped, so resending does nothing for them.
			if (Status != "A" && Status != "R")
			{
                // The invitation date is updated before the mail is built, so it changes even if
                // sending later fails.
                DalInvitation.UpdateInvitationDate(InvitationId);

                var senderMember = new Member(SenderId);
                var aProject = new Project(ProjectId);

				string aConsumerDomain = "";
				string aInvitationURL = CfgVar.INVITATION_URL;

				// Any failure reading the consumer's domain is swallowed, and the default
				// invitation URL is kept.
				try { 
					aConsumerDomain = aProject.GetDefaultAPIConsumerInfo().Tables["result"].Rows[0]["domainname"].ToString(); 
				} catch (Exception) { 
				}

				if (!string.IsNullOrEmpty(aConsumerDomain))
				{
					aInvitationURL = aInvitationURL.Replace(CfgVar.DOMAIN, aConsumerDomain);
				}

				// The fields are sender name, link, recipient and title, joined by semicolons;
				// semicolons in the title become spaces so it stays one field, for example a title
				// of "A;B" yields "A B".
				string sParameters = senderMember.FirstName + " " + senderMember.LastName + ";" + aInvitationURL + "?e=" + Email + "&k=" + Key + ";" + Email + ";" + aProject.Title.Replace(";", " ");

                var eMail = new Email() {
                    FromAddress = CfgVar.POSTMASTER_EMAIL,
                    FromName = CfgVar.POSTMASTER_NAME,
                    To = Email,
                    Parameters = sParameters
                };
				// The project's template supplies the subject and body only when its id is
				// positive.
				if (aProject.InvitationEmailTemplateId > 0)
				{
					eMail.Subject = aProject.InvitationEmailTemplate.Subject;
					eMail.Body = aProject.InvitationEmailTemplate.Content;
				}
				eMail.Send();
            }
		}

		public void Refuse()
		{
			// Only a "P" invitation is refused; any other status is left unchanged.
			if (Status == "P")
			{
				DalInvitation.Refuse(InvitationId);
			}
		}
    }
}
