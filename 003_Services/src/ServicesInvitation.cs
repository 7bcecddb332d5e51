/*
 * Invitation entity with two service operations: CheckInvitation trims the email and key, returns
 * -1 without a data-layer call when either is empty, and otherwise returns the data layer's
 * result; Refuse acts only while Status is "P".
 */
using System;
using Entities;
using Dal.Email;
using galrovex;
using System.Web;

namespace Services
{
    [Serializable]
    public class ServicesInvitation:EntityInvitation
	{
		/// <summary>
		/// Constructor
		/// </summary>
				
		public ServicesInvitation() : base() {}
        
        public int CheckInvitation(string pEmail, string pIKey)
        {
            string email = Utils.Nvl(pEmail, "").Trim();
            string iKey = Utils.Nvl(pIKey, "").Trim();
            if ( (email == "") || (iKey == "")) {
                return -1; 
            }
            
            return DalInvitation.CheckInvitation(email, iKey);
        }
        
        public void Refuse()
        {
            if (Status == "P") {
                DalInvitation.Refuse(InvitationId);
            }
        }
    }
}
