using System;
using System.Data;
using galrovex;

using Dal.Emp;
using Entities;
using Newtonsoft.Json;

namespace kernel
{
    /// <summary>
    /// Classe EmpAction
    /// </summary>
    public class EmpAction : EntityEmpAction
    {   

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmpAction"/> class.
        /// </summary>
        public EmpAction() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmpAction"/> class.
        /// </summary>
        /// <param name="actionId">The action id.</param>
        public EmpAction(int actionId)
        {
            // Unlike the derived classes, this constructor does not catch load errors.
            Load(actionId);
        }

        /// <summary>
        /// Loads the specified action id.
        /// </summary>
        /// <param name="actionId">The action id.</param>
        /// <returns></returns>
        public int Load(int actionId)
        {
            // The id is set before the lookup, so it is kept even when no row is found.
            base.ActionId = actionId;

            DataSet oDataSet = DalEmpAction.Load(actionId);

            if (Utils.IsDataSetValid(oDataSet))
            {
                if (oDataSet.Tables["Result"].Rows[0]["plannificationId"] != DBNull.Value)
                {
                    base.PlannificationId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["plannificationId"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["condDelta"] != DBNull.Value)
                {
                    base.CondDelta = (int.Parse(oDataSet.Tables["Result"].Rows[0]["condDelta"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["authorId"] != DBNull.Value)
                {
                    base.AuthorId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["authorId"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["projectId"] != DBNull.Value)
                {
                    base.ProjectId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["projectId"].ToString()));
                }

                base.VarRef = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[0]["varRef"], string.Empty);
                // Label and destinationId are cast without a null check; a DBNull in either column
                // throws InvalidCastException.
                base.Label = (string)oDataSet.Tables["Result"].Rows[0]["label"];
                base.Description = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[0]["descr"], string.Empty);
                base.Subject = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[0]["subject"], string.Empty);
                base.Body = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[0]["body"], string.Empty);
                base.DestinationId = (string)oDataSet.Tables["Result"].Rows[0]["destinationId"];
                if (oDataSet.Tables["Result"].Rows[0]["cDate"] != DBNull.Value)
                {
                    base.CreationDate = (DateTime.Parse(oDataSet.Tables["Result"].Rows[0]["cDate"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["uDate"] != DBNull.Value)
                {
                    base.UpdateDate = (DateTime.Parse(oDataSet.Tables["Result"].Rows[0]["uDate"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["condRef"] != DBNull.Value)
                {
                    base.CondRef = (DateTime.Parse(oDataSet.Tables["Result"].Rows[0]["condRef"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["isActive"] != DBNull.Value)
                {
                    base.IsActive = (bool.Parse(oDataSet.Tables["Result"].Rows[0]["isActive"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["DestinationKind"] != DBNull.Value)
                {
                    // The stored integer is cast straight to the enum, so an unknown value is kept
                    // without being checked.
                    base.DestinationKind = (Enums.AnimationPlanDestinationKind)(int.Parse(oDataSet.Tables["Result"].Rows[0]["DestinationKind"].ToString()));
                }
            }

            return 1;
        }

        #endregion constructors

        #region Methods

        #region CRUD

        /// <summary>
        /// Creates the specified p plannification id.
        /// </summary>
        /// <param name="pPlannificationId">The p plannification id.</param>
        /// <param name="pCondDelta">The p cond delta.</param>
        /// <param name="pDestId">The p dest id.</param>
        /// <param name="pLabel">The p label.</param>
        /// <param name="pDescr">The p descr.</param>
        /// <param name="pSubject">The p subject.</param>
        /// <param name="pBody">The p body.</param>
        /// <param name="pAuthorId">The p author id.</param>
        /// <param name="pProjectId">The p project id.</param>
        /// <returns></returns>
        public int Create(int pPlannificationId, int pCondDelta, string pDestId, string pLabel, string pDescr, string pSubject, string pBody, int pAuthorId, int pProjectId)
        {
            // Returns -1 only when the label is empty after trimming; a failed insert still
            // returns 1.
            int ret = 1;

            // A null label, description, subject or body makes Trim throw before any check runs.
            string sLabel = pLabel.Trim();
            string sDescr = pDescr.Trim();
            string sSubject = pSubject.Trim();
            // "<br>" is rewritten as "<br />" to keep a single form of line break in stored
            // bodies.
            string sBody = pBody.Trim().Replace("<br>", "<br />");

            // Label is cut to 120 characters; description and subject are cut to 255.
            if (sLabel.Length > 120)
            {
                sLabel = sLabel.Substring(0, 120);
            }
            if (sDescr.Length > 255)
            {
                sDescr = sDescr.Substring(0, 255);
            }
            if (sSubject.Length > 255)
            {
                sSubject = sSubject.Substring(0, 255);
            }

			if (sLabel == "")
			{
				ret = -1;
			}
			if (ret > 0)
			{
				int actionId = DalEmpAction.Create(pPlannificationId, pCondDelta, pDestId, sLabel, sDescr, sSubject, sBody, pAuthorId, pProjectId, null);

				if (actionId > 0)
				{
					// Reloading after insert fills ActionId and the other fields from the stored
					// row.
					Load(actionId);
				}
			}

			return ret;
		}

		/// <summary>
		/// Creates for new sletter.
		/// </summary>
		/// <param name="pPlannificationId">The p plannification id.</param>
		/// <param name="pLabel">The p label.</param>
		/// <param name="pDescr">The p descr.</param>
		/// <param name="pAuthorId">The p author id.</param>
		/// <param name="pProjectId">The p project id.</param>
		/// <returns></returns>
		public int CreateForNewsLetter(int pPlannificationId, string pLabel, string pDescr, int pAuthorId, int pProjectId)
		{   
			return DalEmpAction.CreateForNewsLetter(pPlannificationId, pLabel, pDescr, pAuthorId, pProjectId);
		}

		/// <summary>
		/// Updates this instance.
		/// </summary>
		/// <returns></returns>
		public int Update()
        {   
			// IsActive is sent as the string "1" or "0".
			return DalEmpAction.Update(
				active:						base.IsActive == true ? "1" : "0", 
				CondRef:					base.CondRef, 
				condDelta:					base.CondDelta, 
				destinationId:				base.DestinationId, 
				label:						base.Label, 
				description:				base.Description, 
				subject:					base.Subject, 
				body:						base.Body, 
				actionId:					base.ActionId, 
				varRef:						base.VarRef, 
				destinationKind:			base.DestinationKind
				);
		}

		/// <summary>
		/// Drops this instance.
		/// </summary>
		/// <returns></returns>
		public bool Drop()
        {
            return DalEmpAction.Drop(ActionId);
        }
        #endregion


        #region destination

        /// <summary>
        /// Gets the destination.
        /// </summary>
        /// <returns></returns>
        public DataSet GetDestination()
        {
            return DalEmpAction.GetDestination(ActionId);
        }

        /// <summary>
        /// Adds the destination.
        /// </summary>
        /// <param name="pListId">The p list id.</param>
        public void AddDestination(int pListId)
        {
            DalEmpAction.AddDestination(pListId,this.ActionId);
        }

        /// <summary>
        /// Removes the destination.
        /// </summary>
        /// <param name="pListId">The p list id.</param>
        public void RemoveDestination(int pListId)
        {
            DalEmpAction.RemoveDestination(pListId, this.ActionId);
        }


        /// <summary>
        /// Gets the destination extra.
        /// </summary>
        /// <returns></returns>
        public DataSet GetDestinationExtra()
        {
            return DalEmpAction.GetDestinationExtra(ActionId);
        }

        /// <summary>
        /// Adds the destination.
        /// </summary>
        /// <param name="pMemberId">The p member id.</param>
        public void AddDestinationExtra(int pMemberId)
        {
            DalEmpAction.AddDestinationExtra(pMemberId, this.ActionId);
        }

        /// <summary>
        /// Removes the destination.
        /// </summary>
        /// <param name="pMemberId">The p member id.</param>
        public void RemoveDestinationExtra(int pMemberId)
        {
            DalEmpAction.RemoveDestinationExtra(pMemberId, this.ActionId);
        }
        #endregion

        /// <summary>
        /// this method return an dataset that content
        /// the following data : action_id,start_date,each,cycle,date,actorId,projectId,subject,body
        /// only for active plannification
        /// </summary>
        public DataSet GetForEmailSystem()
        {
            return DalEmpAction.GetForEmailSystem();
        }

        /// <summary>
        /// Prepares the email.
        /// </summary>
        /// <param name="pPMId">The p pm id.</param>
        /// <param name="pPrepareLog">if set to <c>true</c> [p prepare log].</param>
        public void PrepareEmail(int pPMId, bool pPrepareLog)
        {
            PMember oPM = new PMember(pPMId);
            // Members from another project are ignored silently.
            if (oPM.ProjectId != base.ProjectId)
            {
                return;
            }
            Member oMember = new Member(oPM.MemberId);
            // Members who opted out are skipped only when sending; log rows are still written for
            // them.
            if (!oMember.EmailNotification && !pPrepareLog)
            {
                return;
            }

            EmpPlannification oPlanification = new EmpPlannification(this.PlannificationId);

            string sSubject = base.Subject;
            string sBody = base.Body;
            string sLng = string.Empty;
            string sCulture = oMember.Culture;
            // Unlike the newsletter version, there is no fallback to a default culture here.
            if (!string.IsNullOrEmpty(sCulture))
            {
                sLng = sCulture;
            }
            if (!string.IsNullOrEmpty(sLng))
            {
                sSubject = Utils.Nvl2(GetTranslatedSubject(sLng), sSubject);
                sBody = Utils.Nvl2(GetTranslatedBody(sLng), sBody);
            }

            // Both strings go through SetVar after translation, so tags in translated texts are
            // also filled in.
            sBody = this.SetVar(sBody, oMember, oPM, oPlanification);
            sSubject = this.SetVar(sSubject, oMember, oPM, oPlanification);
            if (pPrepareLog)
            {
                EmpLogMail oLogEmail = new EmpLogMail();
                oLogEmail.Create(this.ActionId, this.PlannificationId, sSubject, sBody, oMember.Email, this.ProjectId);

                DataTable AdditionalEmails = oMember.GetAdditionalEmails().Tables["result"];
                int nCount = AdditionalEmails.Rows.Count;
                foreach (DataRow AdditionalEmail in AdditionalEmails.Rows)
                {
                    EmpLogMail oLog = new EmpLogMail();

                    oLog.Create(this.ActionId, this.PlannificationId, sSubject, sBody, AdditionalEmail["email"].ToString(), base.ProjectId);
                }
            }
            else
            {
                Email oMail = new Email();
                oMail.FromAddress = CfgVar.POSTMASTER_EMAIL;
                oMail.FromName = CfgVar.POSTMASTER_NAME;
                oMail.To = oMember.Email;
                oMail.Subject = sSubject;
                oMail.Body = sBody;
                oMail.Send();
            }
        }

        /// <summary>
        /// Sends the test email.
        /// </summary>
        /// <param name="pPMId">The p pm id.</param>
        public void SendTestEmail(int pPMId)
        {
            // Passing false builds the message and ignores the log; opted-out members get nothing.
            this.PrepareEmail(pPMId, false);
        }

        /// <summary>
        /// Gets the translated subject.
        /// </summary>
        /// <param name="pLng">The p LNG.</param>
        /// <returns></returns>
        public string GetTranslatedSubject(string pLng)
        {
            string sTranslatedSubject = "";

            DataSet oDataSet = DalEmpAction.GetTranslatedSubject(pLng, this.ActionId);
            if (Utils.IsDataSetValid(oDataSet))
            {
                // Reads the first column of the first row; with no row, an empty string is
                // returned, not the untranslated subject.
                sTranslatedSubject = oDataSet.Tables["result"].Rows[0][0].ToString();
            }

            return sTranslatedSubject;
        }

        /// <summary>
        /// Gets the translated body.
        /// </summary>
        /// <param name="pLng">The p LNG.</param>
        /// <returns></returns>
        public string GetTranslatedBody(string pLng)
        {
            string sTranslatedBody = "";

            DataSet oDataSet = DalEmpAction.GetTranslatedBody(pLng, this.ActionId);
            if (Utils.IsDataSetValid(oDataSet))
            {
                // Same as the subject: returns an empty string when no translation exists.
                sTranslatedBody = oDataSet.Tables["result"].Rows[0][0].ToString();
            }

            return sTranslatedBody;
        }

        /// <summary>
        /// Adds the translation.
        /// </summary>
        /// <param name="pLng">The p LNG.</param>
        /// <param name="pSubjectTranslation">The p subject translation.</param>
        /// <param name="pBodyTranslation">The p body translation.</param>
        /// <returns></returns>

        public int AddTranslation(string pLng, string pSubjectTranslation, string pBodyTranslation)
        {
            return DalEmpAction.AddTranslation(pLng, pSubjectTranslation, pBodyTranslation, this.ActionId);
        }

        /// <summary>
        /// Gets the history.
        /// </summary>
        /// <param name="pRowCount">The p row count.</param>
        /// <returns></returns>
        public DataSet GetHistory(int pRowCount)
        {
            return DalEmpAction.GetHistory(pRowCount, this.ActionId);
        }

        /// <summary>
        /// Substitute Tags
        /// </summary>
        /// <param name="pRawString">String to reformat</param>
        /// <param name="pMember">Member object</param>
        /// <param name="pPM">pPM object</param>
        /// <param name="oPlanification">EmpPlannification object</param>
        /// <returns>Reformatted string</returns>
        private string SetVar(string pRawString, Member pMember, PMember pPM, EmpPlannification oPlanification)
        {
            string sResult = pRawString;
            sResult = sResult.Replace("%email%", pMember.Email);
            sResult = sResult.Replace("%fname%", pMember.FirstName);
            sResult = sResult.Replace("%lname%", pMember.LastName);
            sResult = sResult.Replace("%extid%", pMember.ExternalId);
            sResult = sResult.Replace("%pmid%", pPM.PMemberId.ToString());
            sResult = sResult.Replace("%points%", pPM.Points.ToString());

            // Resource tags are filled in only for non-system plannings whose object type is
            // "idea" or "event"; otherwise they stay in the text.
            if (!oPlanification.IsSystem)
            {
                switch (oPlanification.ObjectType.ToLower())
                {
                    case "idea":
                        Idea oIdea = new Idea(oPlanification.ObjectId);
                        sResult = sResult.Replace("%resourceurl%", CfgVar.DIRECT_URL + "?I" + oIdea.IdeaId.ToString("X"));
                        sResult = sResult.Replace("%resourcetitle%", oIdea.Title);
                        break;
                    case "event":
                        Event oEvent = new Event(oPlanification.ObjectId);
                        EventIdea oIdea2 = oEvent.GetLinkedIdeaId();
                        // An event with a linked idea points to that idea; otherwise it links to
                        // the event itself with "?E" and a hex id.
                        if (oIdea2 != null && oIdea2.IdeaId > 0)
                        {
                            Idea linkedIdea = oEvent.LinkedIdea;
                            sResult = sResult.Replace("%resourceurl%", CfgVar.DIRECT_URL + "?I" + linkedIdea.IdeaId.ToString("X"));
                            sResult = sResult.Replace("%resourcetitle%", linkedIdea.Title);
                        }
                        else
                        {
                            sResult = sResult.Replace("%resourceurl%", CfgVar.DIRECT_URL + "?E" + oEvent.EventId.ToString("X"));
                            sResult = sResult.Replace("%resourcetitle%", oEvent.Title);
                        }
                        break;
                }
            }

            return sResult;
        }
        #endregion
    }
}
