using System;
using System.Data;
using System.IO;
using System.Xml;
using kernel;
using System.Collections.Generic;
using galrovex;
using Dal.Spoc;

namespace spoc
{
	/// <summary>Summary description for Bean</summary>
	public class SpocBean : Entities.EntitySpocBean
	{
		/// <summary>Create a bean</summary>
		public SpocBean()
		{
		}

		/// <summary>Create a bean from its unique ID</summary>
		/// <param name="pBeanId">The unique ID of the bean</param>
		public SpocBean(int pBeanId)
		{
			// Any failure while loading is swallowed, so a bean built from a bad or unknown id
			// keeps its default property values except BeanId, which Load sets first.
			try
			{
				Load(pBeanId);
			}
			catch (Exception ex)
			{
			}
		}
        /// <summary>Load a bean</summary>
		/// <param name="pBeanId">The id of the bean</param>
		public int Load(int pBeanId)
		{
			// BeanId is set before the lookup, so it holds the requested id even when no row comes
			// back.
			BeanId = pBeanId;

			// Results are cached under a key built from the bean id; Update removes the same key,
			// so both places must keep the exact format string.
			var ds = CacheManager<DataSet>.Get(string.Format("CachedSpocBeanGetInfo_{0}", pBeanId), () => DalSpocBean.Load(pBeanId), 5, false);
			// When the data set is not valid, every property other than BeanId keeps its previous
			// value and the method still returns 1.
			if (Utils.IsDataSetValid(ds))
			{
				// Replace null
				if (ds.Tables["Result"].Rows[0]["section_id"] != DBNull.Value)
					SectionId = int.Parse(ds.Tables["Result"].Rows[0]["section_id"].ToString());
				// Nullable columns are only assigned when present, so a null leaves the property
				// at whatever it held before this call.
				if (ds.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
					AuthorId = int.Parse(ds.Tables["Result"].Rows[0]["author_id"].ToString());
				if (ds.Tables["Result"].Rows[0]["idea_id"] != DBNull.Value)
					IdeaId = int.Parse(ds.Tables["Result"].Rows[0]["idea_id"].ToString());
				if (ds.Tables["Result"].Rows[0]["duration"] != DBNull.Value)
					Duration = int.Parse(ds.Tables["Result"].Rows[0]["duration"].ToString());
				if (ds.Tables["Result"].Rows[0]["position"] != DBNull.Value)
					Position = int.Parse(ds.Tables["Result"].Rows[0]["position"].ToString());
				if (ds.Tables["Result"].Rows[0]["quiz_id"] != DBNull.Value)
					QuizId = int.Parse(ds.Tables["Result"].Rows[0]["quiz_id"].ToString());

				// Text columns fall back to an empty string instead of staying null.
				Title = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["title"], "");

				if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
					CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
				if (ds.Tables["Result"].Rows[0]["creationage"] != DBNull.Value)
					CreationAge = int.Parse(ds.Tables["Result"].Rows[0]["creationage"].ToString());
				if (ds.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
					LastModificationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["mdate"].ToString());
				if (ds.Tables["Result"].Rows[0]["lastmodificationage"] != DBNull.Value)
					LastModificationAge = int.Parse(ds.Tables["Result"].Rows[0]["lastmodificationage"].ToString());

				AuthorFName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["fname"], "");
				AuthorLName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["lname"], "");
				AuthorEmail = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["email"], "");
				Introduction = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["introduction"], "");
				Illustration = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["illustration"], string.Empty);

				// Flag columns go through bool.Parse on their text form, so the stored value must
				// render as True or False.
				if (ds.Tables["Result"].Rows[0]["custom_parameter"] != DBNull.Value)
					CustomParameter = bool.Parse(ds.Tables["Result"].Rows[0]["custom_parameter"].ToString());

				if (ds.Tables["Result"].Rows[0]["created_from_idea"] != DBNull.Value)
					CreatedFromIdea = bool.Parse(ds.Tables["Result"].Rows[0]["created_from_idea"].ToString());

				if (ds.Tables["Result"].Rows[0]["is_synchronous"] != DBNull.Value)
					IsSynchronous = bool.Parse(ds.Tables["Result"].Rows[0]["is_synchronous"].ToString());

				if (ds.Tables["Result"].Rows[0]["is_mission"] != DBNull.Value)
					IsMission = bool.Parse(ds.Tables["Result"].Rows[0]["is_mission"].ToString());

				if (ds.Tables["Result"].Rows[0]["display_community_link"] != DBNull.Value)
					DisplayCommunityLink = bool.Parse(ds.Tables["Result"].Rows[0]["display_community_link"].ToString());

				// This repeats the block above and assigns the same value a second time.
				if (ds.Tables["Result"].Rows[0]["display_community_link"] != DBNull.Value)
					DisplayCommunityLink = bool.Parse(ds.Tables["Result"].Rows[0]["display_community_link"].ToString());

				ValidationNext = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["ValidationNext"], "");
			}

			// Always 1, whether or not a row was found.
			return 1;
		} // value

        /// <summary>Create a bean</summary>
		/// <param name="pSectionId">Section container</param>
		/// <param name="pAuthorId">Author</param>
		/// <param name="pTitle">Title</param>
		/// <returns>The id of the bean created; Value &gt; 0, OK ; Value &lt; 0, error</returns>
		public int Create(int pSectionId, int pAuthorId, string pTitle)
		{
			// Starts at 1 so the guard below runs the insert unless the trimmed title is empty.
			int nRecordAffected = 1; // default = no error
			string sTitle = pTitle.Trim();

			// A title made only of whitespace is refused with -1 and nothing is written.
			if (sTitle == "") nRecordAffected = -1; // error

			if (nRecordAffected > 0)
			{
				// The untrimmed title is stored first; the returned value is taken as the new id
				// when positive.
				nRecordAffected = DalSpocBean.Create(pSectionId, pAuthorId, pTitle);
				if (nRecordAffected > 0)
				{
					// Loading the new row and updating it replaces the stored title with the
					// trimmed one.
					Load(nRecordAffected);
					Title = sTitle;
					Update();
				}
			}

			return (nRecordAffected);
		} // value

		/// <summary>Création d'un bean à partir d'une idée</summary>
		/// <param name="pIdeaId">Id de l'idée seminar</param>
		/// <returns>L'Id du bean</returns>
		public int CreateFromIdea(int pIdeaId)
		{
			// Reloads and returns the current BeanId, not an id read back from this call.
			DalSpocBean.CreateFromIdea(pIdeaId);

			Load(BeanId);
			Update();

			return BeanId;
		}// value

		/// <summary>Modifier les informations</summary>
		public int Update()
		{
			string cacheKey = string.Format("CachedSpocBeanGetInfo_{0}", BeanId);
			// The cached row is dropped before the write so the next Load reads fresh data.
			CacheManager<DataSet>.Remove(cacheKey);

			return DalSpocBean.Update(Title, Introduction, Illustration, CreationDate, AuthorId, SectionId, Position, IdeaId, Duration, QuizId, CustomParameter, CreatedFromIdea, IsSynchronous, IsMission,
				DisplayCommunityLink, ValidationNext, BeanId);
		} // value

		/// <summary>Supprimer le bean</summary>
		/// <param name="DPMember_Id">L'instructeur de l'item</param>
		/// <returns></returns>
		public int Delete(int DPMember_Id)
		{
			// Picture files are removed before the row, while Illustration and SectionId are still
			// loaded.
			DeleteIllusFiles();

			return DalSpocBean.Delete(DPMember_Id, BeanId);
		} // value

		public void DeleteIllusFiles()
		{
			// The folder is chosen by the project of the section that holds this bean.
			Spoc spocInstance = new Spoc(this.SectionId);

			int projectId = spocInstance.ProjectId;
			string strPath = kernel.CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";

			// With no illustration name there is nothing to remove; each size is deleted
			// separately so one failure does not stop the others.
			if (!string.IsNullOrEmpty(this.Illustration))
			{
				try
				{
					System.IO.File.Delete(strPath + "T1_" + this.Illustration);
				}
				catch (Exception ex) { }

				try
				{
					System.IO.File.Delete(strPath + "T2_" + this.Illustration);
				}
				catch (Exception ex) { }

				try
				{
					System.IO.File.Delete(strPath + "PR_" + this.Illustration);
				}
				catch (Exception ex) { }
			}
		}

		/// <summary>Sauvegarder l'illustration</summary>
		/// <param name="pSrcImage">Le chemin de l'image source (à copier)</param>
		public void SaveIllustration(string pSrcImage)
		{
			// Files are stored per project, in a folder named after the project of the containing
			// section.
			Spoc spocInstance = new Spoc(this.SectionId);

			int projectId = spocInstance.ProjectId;
			string sPathIn = kernel.CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";

			// Thumbnail folder
			Utils.CreateFolder(sPathIn);

			// The extension is everything after the last dot; a path without a dot yields the
			// whole path as the extension.
			string imgTitleExt = pSrcImage.Substring(pSrcImage.LastIndexOf(".") + 1);
			// The name is the bean id followed by the MD5 of the source path plus an 8-character
			// salt and then the extension, so repeated uploads of the same file get different
			// names.
			string imgTitle = this.BeanId.ToString()
				// Add MD5 to be sure to have unique illustration name
				+ Utils.GetMD5(pSrcImage + Utils.GetSalt(8))
				// Add extention
				+ "." + imgTitleExt;

			// T1
			string imgT1All = sPathIn + "T1_" + imgTitle;
			// T2
			string imgT2All = sPathIn + "T2_" + imgTitle;
			// Preview
			string imgPreviewAll = sPathIn + "PR_" + imgTitle;

			// The old files are deleted by the previous Illustration name before the new name is
			// saved below.
			DeleteIllusFiles();

			// Copy to T1
			if (File.Exists(imgT1All))
				File.Delete(imgT1All);
			File.Copy(pSrcImage, imgT1All);
			// A failed T1 resize is ignored, leaving an unresized copy in place.
			try { Utils.PrepareImage(imgT1All, imgT1All, CfgVar.IDEA_ILLUSTRATION_T1_WIDTH, CfgVar.IDEA_ILLUSTRATION_T1_HEIGHT); }
			catch (Exception ex) { }

			// Copy to T2
			if (File.Exists(imgT2All))
				File.Delete(imgT2All);
			File.Copy(pSrcImage, imgT2All);
			try { Utils.PrepareImage(imgT2All, imgT2All, CfgVar.IDEA_ILLUSTRATION_T2_WIDTH, CfgVar.IDEA_ILLUSTRATION_T2_HEIGHT); }
			catch (Exception ex) { }

			// Copy to preview
			if (File.Exists(imgPreviewAll))
				File.Delete(imgPreviewAll);
			File.Copy(pSrcImage, imgPreviewAll);
			// Unlike T1 and T2, a failure while resizing the preview is not caught and stops the
			// save before the new name is stored.
			Utils.ResizeImage(imgPreviewAll, imgPreviewAll, kernel.CfgVar.PREVIEW_MAX_WIDTH, kernel.CfgVar.PREVIEW_MAX_HEIGHT);


			// Save the illustration name
			Illustration = imgTitle;
			// Update
			Update();
		}// sub

		/// <summary>Donner l'adresse de l'illustration associé au bean</summary>
		/// <param name="pPrefix">Préfix de l'illustration</param>
		/// <param name="projectId">ProjectId de l'utilisateur</param>
		/// <returns></returns>
		public string GetIllustration(string pPrefix, int projectId)
		{
			// Returns a path under the share for a Mooc project other than the caller's, a
			// thumbnail path when the file exists, and otherwise the default picture for the
			// prefix.
			Spoc spocInstance = new Spoc(this.SectionId);

			int projectInstanceId = spocInstance.ProjectId;
			string sUrl = "/images/spoc/" + pPrefix + "default.jpg";
			string sPathCheck = kernel.CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectInstanceId + "\\";

			string imgTitle = pPrefix + this.Illustration;

			// **********************************
			// In case of SPOC shared or mooc
			// **********************************
			if (spocInstance.ProjectId != projectId && new Project(spocInstance.ProjectId).Kind == kernel.Enums.ProjectKind.Mooc)
			{
				// This branch skips the file-existence check, so a missing file still gives this
				// path.
				return (CfgVar.SHARE_PATH + "/spoc_media/tipi_" + projectInstanceId + "/" + imgTitle);
			}

			// Check if the illustration exists
			if (File.Exists(sPathCheck + imgTitle))
			{
				return ("/thumbnails/tipi_" + projectInstanceId + "/" + imgTitle);
			}

			// Otherwise default url
			return sUrl;
		}// value

		/// <summary>Mettre à jour les données d'un membre dans la table des progrès</summary>
		/// <param name="pPMId">L'Id du membre</param>
		/// <param name="pSessionId">L'Id de la session</param>
		/// <param name="pStatus">Le statut</param>
		/// <param name="pScore">Le score</param>
		/// <param name="pElapsedTime">Le temps passé</param>
		/// <returns></returns>
		public bool UpdatePMStat(int pPMId, int pSessionId, string pStatus, int pScore = 0, int pElapsedTime = 0, bool pPresent = false, string pComment = "")
		{
			// The member's progress is written first, so this bean's new status counts in the
			// completeness check below.
			DalSpocBean.UpdatePMStat(pPMId, pSessionId, pStatus, pScore, pElapsedTime, pPresent, pComment, this.BeanId);

			// Test si tous les beans d'une section sont terminés.
			/*	Si la section est terminée
			alors on applique le cumul des données à la table des acquis
			*/
			SpocSection GoThrough = new SpocSection(this.SectionId);
			// Every bean of the section is reloaded, one query per bean, on each progress update.
			System.Data.DataTable dtGoThrough = GoThrough.GetBeans().Tables["result"];
			bool bComplete = true;
			// Pour tous les beans de la section
			foreach (DataRow drEnum in dtGoThrough.Rows)
			{
				// on charge le bean
				SpocBean EnumBean = new SpocBean(int.Parse(drEnum["bean_id"].ToString()));
				// The comparison ignores case; a bean without a progress row reads NotStarted and
				// counts as incomplete.
				if (EnumBean.GetPMStatus(pPMId, pSessionId).ToLower() != "completed") // on test son état de complétion
				{
					// si il n'est pas à l'état complétion alors on sort de la boucle en indiquant que la section n'est pas complétée
					bComplete = false;
					// One unfinished bean is enough to skip awarding the skills.
					break;
				}
			}

			// la section est complétée
			if (bComplete)
			{
				// Skills are applied on every call once the section is complete, including
				// repeated calls for the same member and session.
				foreach (DataRow drEnum in GoThrough.GetKnowledges().Tables["result"].Rows) // pour tous les acquis
					// de cette section
				{
					// on charge l'acquis
					SpocKnowledge kw = new SpocKnowledge(int.Parse(drEnum["knowledge_id"].ToString()));
					kw.SetPMKnowledge(pPMId, pSessionId); // on applique le cumul
				} // next
			} // done

			// Always true, whatever the writes above did.
			return true;
		} // value

		/// <summary>Récupérer les données d'un membre dans la table des progrès</summary>
		/// <param name="pPMId">L'Id du membre</param>
		/// <param name="pSessionId">L'Id de la session</param>
		/// <returns></returns>
		public System.Data.DataSet GetPMStat(int pPMId, int pSessionId)
		{
			return DalSpocBean.GetPMStat(pPMId, pSessionId, this.BeanId);
		} // value

		/// <summary>Récupérer le statut d'un membre dans la table des progrès d'une session</summary>
		/// <param name="pPMId">L'Id du membre</param>
		/// <param name="pSessionId">L'Id de la session</param>
		/// <returns>Le statut</returns>
		public String GetPMStatus(int pPMId, int pSessionId)
		{
			// Used when the member has no progress row for this session.
			string sStatus = "NotStarted";
			DataTable dt = GetPMStat(pPMId, pSessionId).Tables["result"];
			if (dt.Rows.Count > 0)
				sStatus = dt.Rows[0]["Status"].ToString();
			return sStatus;
		} // value

		/// <summary>Donner les relations d'un bean</summary>
		/// <returns>Un data set</returns>
		public DataSet GetRelateds()
		{
			return DalSpocBean.GetRelateds(this.BeanId);
		} // value

		/// <summary>Donner les activités complementaires d'un bean</summary>
		/// <returns>Un data set</returns>
		public DataSet GetActivities()
		{
			return DalSpocBean.GetActivities(this.BeanId);
		} // value

		//===========================================================
		/// <summary>Get HTML export</summary>
		//===========================================================
		public string GetHtmlExport()
		{
			// Returns a fixed placeholder text.
			return "A FAIRE";
		}// value


		//===========================================================
		/// <summary>Get XML export</summary>
		/// <param name="pDoc">XmlDocument owner</param>
		/// <returns>XmlElement</returns>
		//===========================================================
		public XmlElement GetXmlExport(XmlDocument pDoc)
		{
			XmlElement xeRoot = pDoc.CreateElement("Bean");
			xeRoot.SetAttribute("BeanId", this.BeanId.ToString());
			xeRoot.SetAttribute("AuthorName", this.AuthorFName + " " + this.AuthorLName);
			xeRoot.SetAttribute("AuthorId", this.AuthorId.ToString());
			// The author id is resolved to a member first, since the avatar URLs come from the
			// member.
			Member notice = new Member(new PMember(this.AuthorId).MemberId);

			xeRoot.SetAttribute("AuthorAvatar_24", notice.GetAvatarUrl(24));
			xeRoot.SetAttribute("AuthorAvatar_50", notice.GetAvatarUrl(50));
			xeRoot.SetAttribute("AuthorAvatar_80", notice.GetAvatarUrl(80));
			xeRoot.SetAttribute("CreationDate", this.CreationDate.ToString());
			XmlElement xeTitle = pDoc.CreateElement("Title");
			// CDATA keeps markup characters in the title from being parsed as XML.
			XmlCDataSection xcTitle = pDoc.CreateCDataSection(this.Title);
			xeTitle.AppendChild(xcTitle);
			xeRoot.AppendChild(xeTitle);

			return xeRoot;
		}// value

		// Quiz custom
		public void SetQuizCustomParam(bool bRandomSortQuestion, bool btRandomSortAnswer, bool bPreventUnanswere, bool bDisableScore, bool bDisableRanking, bool bPerQuestionResponseMessaging, bool bPerQuestionResponseAnswer, bool bCompleteResponseMessaging, bool bDisplayQuestionCount, bool bDisplayQuestionNumber, int nMinScore, string sResults, int NumberOfQuestions)
		{
			DalSpocBean.SetQuizCustomParam(bRandomSortQuestion, btRandomSortAnswer, bPreventUnanswere, bDisableScore, bDisableRanking, bPerQuestionResponseMessaging, bPerQuestionResponseAnswer, bCompleteResponseMessaging, bDisplayQuestionCount, bDisplayQuestionNumber, nMinScore, sResults, NumberOfQuestions, this.BeanId);

		}

		public void UpdateQuizCustomParam(bool bRandomSortQuestion, bool btRandomSortAnswer, bool bPreventUnanswere, bool bDisableScore, bool bDisableRanking, bool bPerQuestionResponseMessaging, bool bPerQuestionResponseAnswer, bool bCompleteResponseMessaging, bool bDisplayQuestionCount, bool bDisplayQuestionNumber, int nMinScore, string sResults, int NumberOfQuestions)
		{
			DalSpocBean.UpdateQuizCustomParam(bRandomSortQuestion, btRandomSortAnswer, bPreventUnanswere, bDisableScore, bDisableRanking, bPerQuestionResponseMessaging, bPerQuestionResponseAnswer, bCompleteResponseMessaging, bDisplayQuestionCount, bDisplayQuestionNumber, nMinScore, sResults, NumberOfQuestions, this.BeanId);

		}

		public DataSet GetCustomParam()
		{
			return DalSpocBean.GetCustomParam(this.BeanId);
		}

		/// <summary>
		/// Obtiens la valeur de l'identifiant de la formation contenant le bean
		/// </summary>
		/// <returns></returns>
		public int GetSpocId()
		{
			return new SpocSection(this.SectionId).SpocId;
		}


		/// <summary>
		/// Retourne les informations du questionnaire en paramétre du bean appelant (permet de recuperer les informations d'un questionnaire lié à partir d'un bean lors de l'import)
		/// </summary>
		/// <param name="pQuizId">Identifiant du questionnaire(tableau spoc_quiz) à associer au bean</param>
		/// <returns>Set les informations de paramétrages du bean lié au questionnaire</returns>
		public int SetDefaultParams(int pQuizId)
		{
			// Settings are copied from the quiz into this bean's parameters.
			SpocQuiz sp = new SpocQuiz(pQuizId);

			return DalSpocBean.SetDefaultParams(pQuizId, this.BeanId, sp.RandomSortAnswers, sp.RandomSortQuestions, sp.CompletionResponseMessaging, sp.DisableRanking, sp.DisableScore,
				sp.DisplayQuestionCount, sp.DisplayQuestionNumber, sp.PerQuestionResponseAnswers, sp.PerQuestionResponseMessaging, sp.PreventUnanswered, sp.MinCompletionScore, sp.Results, sp.NumberOfQuestions);
		}

		public DataSet GetLinkedEvents()
		{
			// Events and missions are looked up through IdeaId, not BeanId.
			return DalSpocBean.GetLinkedEvents(this.IdeaId);
		}

		public DataSet GetLinkedMissions()
		{
			return DalSpocBean.GetLinkedMissions(this.IdeaId);
		}

		public DataSet GetAllMissions()
		{
			return DalSpocBean.GetAllMissions();
		}

	} // class SpocBean
} // namespace spoc
