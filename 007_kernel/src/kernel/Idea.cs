/*
 * Holds one idea record: it loads its row from a cached database query, writes edits back, and
 * builds HTML, XML, export and search-index text from it. Load fills the properties from row 0 of
 * the "Result" table. Create, Update, Revise and Clone read those properties or change them and
 * then call Update. Update clears cache keys, writes every editable field and reindexes the idea
 * in the project's Lucene index. Most other methods pass IdeaId to the data layer and return its
 * DataSet. Tag, category and comment lookups are read again on each call, so a rendering can issue
 * many queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Xml;
using System.IO;
using Entities;
using kernel.Mapping;

using galrovex;

namespace kernel {
	// Class Idea
	public class Idea : EntityIdea {
		/// <summary>
		/// Backing field for DocumentCount; -1 means "not counted yet". It is never reset, so the
		/// count stays fixed for the life of the instance even after documents are linked.
		/// </summary>
		private int _nDocumentCount = -1;

		#region Properties
		public int IdeaId { get; set; }
		public int ProjectId { get; set; }
		public int AuthorId { get; set; }
		public string AuthorFName { get; set; }
		public string AuthorLName { get; set; }
		public string AuthorEmail { get; set; }
		public string Title { get; set; }
		public string Content { get; set; }
		public string Status { get; set; }
		public bool Highlighted { get; set; }
		public int ViewCount { get; set; }
		public int FavCount { get; set; }
		public int Vote { get; set; }
		public int VoteCount { get; set; }
		public int CommentCount { get; set; }

		/// <summary>
		/// Counts documents on first read only. For example, the first read stores 3 from
		/// GetDocumentCount and later reads return 3 without a query.
		/// </summary>
		public int DocumentCount {
			get {
				if (_nDocumentCount < 0) {
					_nDocumentCount = this.GetDocumentCount();
				}

				return _nDocumentCount;
			}
		}
		public DateTime CreationDate { get; set; }
		public int CreationAge { get; set; }
		public DateTime LastModificationDate { get; set; }
		public int LastModificationAge { get; set; }
		/// <summary>
		/// Derived only from MasterId: 0 or a negative value means open, and any positive id marks
		/// the idea as a duplicate of that master.
		/// </summary>
		public bool IsClosedAsDuplicate { get { return MasterId > 0; } }
		public int MasterId { get; set; }
		public int SurveyId { get; set; }
		/// <summary>
		/// Derived from SurveyId. GetXmlExport uses it to decide whether to append the survey's
		/// XML.
		/// </summary>
		public bool IsSurvey { get { return SurveyId > 0; } }
		public int Points { get; set; }
		public string Illustration { get; set; }
		public string ExtId { get; set; }
		public string ExtLink { get; set; }
		#endregion

		#region Constructors
		public Idea() : base() {
			
		}

		/// <summary>
		/// Loads the idea at once. If no row matches, IdeaId is still set and every other property
		/// keeps its default value.
		/// </summary>
		public Idea(int pIdeaId)
		{
			this.Load(pIdeaId);
		}
		#endregion

		#region CRUD methods
		/// <summary>
		/// Sets IdeaId before the lookup so the cache key and the delegate both use the requested
		/// id. It returns pIdeaId whether or not a row was found, so callers can't tell a miss from
		/// the return value.
		/// </summary>
		public int Load(int pIdeaId) {
			this.IdeaId = pIdeaId;

			// The query result is cached under "CachedIdea_<id>" with a lifetime argument of 5.
			// The delegate runs only when the key is absent, so edits made elsewhere show up only
			// after this key is cleared or expires.
			DataSet oDS = CacheManager<DataSet>.Get("CachedIdea_" + this.IdeaId.ToString(),
				delegate(){ return Dal.Idea.DalIdea.Load(this.IdeaId); }, 5);
			// Only row 0 of the "Result" table is read. Each nullable column is assigned only when
			// it isn't DBNull, so a reused instance keeps its earlier value for any column that
			// comes back null.
			if (Utils.IsDataSetValid(oDS)) {
				if (oDS.Tables["Result"].Rows[0]["project_id"] != DBNull.Value) {
					this.ProjectId = int.Parse(oDS.Tables["Result"].Rows[0]["project_id"].ToString());
				}

				if (oDS.Tables["Result"].Rows[0]["author_id"] != DBNull.Value) {
					this.AuthorId = int.Parse(oDS.Tables["Result"].Rows[0]["author_id"].ToString());
				}

				// Text columns go through Utils.Nvl and fall back to "", so Title, Content and
				// Status are never null after a successful load.
				this.Title = (string)Utils.Nvl(oDS.Tables["Result"].Rows[0]["title"], "");
				this.Content = (string)Utils.Nvl(oDS.Tables["Result"].Rows[0]["descr"], "");
				this.Status = (string)Utils.Nvl(oDS.Tables["Result"].Rows[0]["status"], "");

				if (oDS.Tables["Result"].Rows[0]["viewcount"] != DBNull.Value) {
					this.ViewCount = int.Parse(oDS.Tables["Result"].Rows[0]["viewcount"].ToString());
				}

				if (oDS.Tables["Result"].Rows[0]["commentcount"] != DBNull.Value) {
					this.CommentCount = int.Parse(oDS.Tables["Result"].Rows[0]["commentcount"].ToString());
				}

				if (oDS.Tables["Result"].Rows[0]["favcount"] != DBNull.Value) {
					this.FavCount = int.Parse(oDS.Tables["Result"].Rows[0]["favcount"].ToString());
				}

				if (oDS.Tables["Result"].Rows[0]["vote"] != DBNull.Value) {
					this.Vote = int.Parse(oDS.Tables["Result"].Rows[0]["vote"].ToString());
				}

				if (oDS.Tables["Result"].Rows[0]["votecount"] != DBNull.Value) {
					this.VoteCount = int.Parse(oDS.Tables["Result"].Rows[0]["votecount"].ToString());
				}

				if (oDS.Tables["Result"].Rows[0]["cdate"] != DBNull.Value) {
					this.CreationDate = System.DateTime.Parse(oDS.Tables["Result"].Rows[0]["cdate"].ToString());
				}

				if (oDS.Tables["Result"].Rows[0]["creationage"] != DBNull.Value) {
					this.CreationAge = int.Parse(oDS.Tables["Result"].Rows[0]["creationage"].ToString());
				}
				if (oDS.Tables["Result"].Rows[0]["mdate"] != DBNull.Value) {
					this.LastModificationDate = System.DateTime.Parse(oDS.Tables["Result"].Rows[0]["mdate"].ToString());
				}

				if (oDS.Tables["Result"].Rows[0]["lastmodificationage"] != DBNull.Value) {
					this.LastModificationAge = int.Parse(oDS.Tables["Result"].Rows[0]["lastmodificationage"].ToString());
				}

				this.AuthorFName = (string)Utils.Nvl(oDS.Tables["Result"].Rows[0]["fname"], "");
				this.AuthorLName = (string)Utils.Nvl(oDS.Tables["Result"].Rows[0]["lname"], "");
				this.AuthorEmail = (string)Utils.Nvl(oDS.Tables["Result"].Rows[0]["email"], "");

				if (oDS.Tables["Result"].Rows[0]["master_id"] != DBNull.Value) {
					this.MasterId = int.Parse(oDS.Tables["Result"].Rows[0]["master_id"].ToString());
				}

				if (oDS.Tables["Result"].Rows[0]["highlighted"] != DBNull.Value) {
					this.Highlighted = bool.Parse(oDS.Tables["Result"].Rows[0]["highlighted"].ToString());
				}
				if (oDS.Tables["Result"].Rows[0]["survey_id"] != DBNull.Value) {
					this.SurveyId = int.Parse(oDS.Tables["Result"].Rows[0]["survey_id"].ToString());
				}
				if (oDS.Tables["Result"].Rows[0]["points"] != DBNull.Value) {
					this.Points = int.Parse(oDS.Tables["Result"].Rows[0]["points"].ToString());
				}
				this.Illustration = (string)Utils.Nvl(oDS.Tables["Result"].Rows[0]["illustration"], string.Empty);
				this.ExtId = (string)Utils.Nvl(oDS.Tables["Result"].Rows[0]["ext_id"], "");
				this.ExtLink = (string)Utils.Nvl(oDS.Tables["Result"].Rows[0]["ext_link"], "");

				//Retour de base 
				if (oDS.Tables["Result"].Rows[0]["Parent_IdeaId"] != DBNull.Value) {
					// These properties are not declared in this class and come from EntityIdea.
					// Update sends them back to the database, so a load that skips them would make
					// Update write defaults.
					this.ParentIdeaId = new Int32?(int.Parse(oDS.Tables["Result"].Rows[0]["Parent_IdeaId"].ToString()));
				}
				if (oDS.Tables["Result"].Rows[0]["published"] != DBNull.Value) {
					this.Published = bool.Parse(oDS.Tables["Result"].Rows[0]["published"].ToString());
				}
				if (oDS.Tables["Result"].Rows[0]["mediaId"] != DBNull.Value) {
					this.MediaId = new Int32?(int.Parse(oDS.Tables["Result"].Rows[0]["mediaId"].ToString()));
				}
				if (oDS.Tables["Result"].Rows[0]["highlighted_from"] != DBNull.Value) {
					this.HighlightedFrom = new DateTime?(DateTime.Parse(oDS.Tables["Result"].Rows[0]["highlighted_from"].ToString()));
				}
				if (oDS.Tables["Result"].Rows[0]["highlighted_to"] != DBNull.Value) {
					this.HighlightedTo = new DateTime?(DateTime.Parse(oDS.Tables["Result"].Rows[0]["highlighted_to"].ToString()));
				}
				if (oDS.Tables["Result"].Rows[0]["IsSessionLibre"] != DBNull.Value) {
					this.IsSessionLibre = bool.Parse(oDS.Tables["Result"].Rows[0]["IsSessionLibre"].ToString());
				}

			}

			return pIdeaId;
		}
        /// <summary>
        /// Looks up the idea id by project, external id and optional system tag, then loads it.
        /// Returns -1 when nothing matches; otherwise it returns Load's result, which is the found
        /// id.
        /// </summary>
        public int LoadByExtId(int pProjectId, string pExtId, int pSystemTagId = 0)
        {
            int IdIdea = -1;
            DataSet oDS = Dal.Idea.DalIdea.LoadByExtId(pProjectId, pExtId, pSystemTagId);
            if (Utils.IsDataSetValid(oDS))
            {
                IdIdea = int.Parse(oDS.Tables["Result"].Rows[0]["idea_id"].ToString());
                return Load(IdIdea);
            }

            return IdIdea;
        }

        /// <summary>
        /// Unlike LoadByExtId, this method always calls Load. When nothing matches, ideaId stays 0
        /// and the instance is loaded with id 0.
        /// </summary>
        public int LoadByExtValue(string key, string value)
        {
            int ideaId = 0;
            DataSet ds = Dal.Idea.DalIdea.LoadByExtValue(key, value);
            if (Utils.IsDataSetValid(ds))
            {
                ideaId = Convert.ToInt32(ds.Tables[0].Rows[0]["idea_id"]);
            }
            return Load(ideaId);
        }

        /// <summary>
        /// Static: it maps every row of the data-layer result into EntityIdea objects through
        /// Mapper and needs no loaded instance.
        /// </summary>
        public static List<EntityIdea> GetAll(int projectId,int systemTagId)
        {
            DataSet ds = Dal.Idea.DalIdea.GetAll(projectId, systemTagId);

            Mapper<EntityIdea> mp = new Mapper<EntityIdea>();
            return mp.MapList(ds);
        }

		/// <summary>
		/// Matches on external id plus parallel lists of extended-property keys and values. Returns
		/// -1 when no row comes back.
		/// </summary>
		public int LoadByExtId(int pProjectId, string pExtId, List<string> pEPKey, List<string> pEPValue) {
			int IdIdea = -1;

			DataSet oDS =  Dal.Idea.DalIdea.LoadByExtId(pProjectId, pExtId, pEPKey, pEPValue);

			if (Utils.IsDataSetValid(oDS)) {
				IdIdea = int.Parse(oDS.Tables["Result"].Rows[0]["idea_id"].ToString());
				return this.Load(IdIdea);
			}

			return -1;
		}

		/// <summary>
		/// Same as the list overload of LoadByExtId but matches on extended properties alone.
		/// </summary>
		public int LoadByExtProp(int pProjectId, List<string> pEPKey, List<string> pEPValue) {
			DataSet oDS =  Dal.Idea.DalIdea.LoadByExtProps(pProjectId, pEPKey, pEPValue);

			if (Utils.IsDataSetValid(oDS)) {
				int IdIdea = int.Parse(oDS.Tables["Result"].Rows[0]["idea_id"].ToString());
				return this.Load(IdIdea);
			}

			return -1;
		}

		/// <summary>
		/// Returns the new id, or -1 for a blank title. pTitle.Trim() throws on a null title, while
		/// a null or empty pContent is allowed and becomes "".
		/// </summary>
		public int Create(int pProjectId, int pAuthorId, string pTitle, string pContent) {
			int nReturnValue = 1;
			string sTitle = pTitle.Trim();
			string sContent = "";
			// Normalises HTML line breaks, so "a<br>b" becomes "a<br />b".
			if (!string.IsNullOrEmpty(pContent)) sContent = pContent.Trim().Replace("<br>", "<br />");

			if (sTitle == "") nReturnValue = -1;

			if (nReturnValue > 0) {
				// The untrimmed pTitle and pContent are passed here. The trimmed values are
				// written afterwards by Update, so the stored row ends up with the trimmed text.
				nReturnValue = Dal.Idea.DalIdea.Create(pProjectId, pAuthorId, pTitle, pContent);

				if (nReturnValue > 0) {
					// Load must run first so the instance gets the server-set fields (author,
					// dates, project) before Update writes them all back.
					Load(nReturnValue);
					this.Content = sContent;
					this.Title = sTitle;
					Update();

					Project oProject = new Project(pProjectId);
					oProject.AllNotification("NIDE", nReturnValue);
				}

				// Runs whenever the title wasn't blank, even if the data-layer create returned 0
				// or less.
				Notify(pAuthorId);
			}

			return nReturnValue;
		}

		/// <summary>
		/// Clears the idea's cache key and the project's resource cache key, writes all editable
		/// fields including the inherited ones, then reindexes. Any property left unset on the
		/// instance is written as its current value, so load before editing. Always returns 1.
		/// </summary>
		public int Update() {
			CacheManager<string>.Remove("CachedIdea_" + this.IdeaId.ToString());
			CacheManager<string>.Remove("CachedProjectResources_" + this.ProjectId.ToString());
            Dal.Idea.DalIdea.Update(this.Title, this.Content, this.Status, this.Highlighted, this.Illustration, this.ExtId, this.ExtLink, this.CreationDate, this.AuthorId, this.IdeaId, this.Published, this.ParentIdeaId, this.MediaId, this.HighlightedFrom, this.HighlightedTo, this.IsSessionLibre, this.ParentProjectId, this.Code);
            // Reindexing runs after the database write so the index reads the updated row. Index
            // failures are swallowed inside UpdateLucene.
            UpdateLucene();
			return 1;
		}

		/// <summary>
		/// Records a revision by pAuthorId, saves the current property values through Update, then
		/// sends the project-wide "RIDE" notification for this idea. Always returns 1.
		/// </summary>
		public int Revise(int pAuthorId) {
            Dal.Idea.DalIdea.Revise(pAuthorId, this.IdeaId);
            Update();

			Project oProject = new Project(this.ProjectId);
			oProject.AllNotification("RIDE", this.IdeaId);

			return 1;
		}

		/// <summary>
		/// Only the database is changed. MasterId on this instance is not updated, so
		/// IsClosedAsDuplicate stays as loaded and no cache key is cleared.
		/// </summary>
		public int CloseAsDuplicate(int pMasterId, int pCloserId) {
			Dal.Idea.DalIdea.CloseAsDuplicate(pMasterId, pCloserId, this.IdeaId);
			return 1;
		}

		/// <summary>
		/// Removes the illustration files first, then the Lucene entry, then the database row.
		/// DeleteIllusFiles needs Illustration and ProjectId, so the instance must be loaded.
		/// Returns the data layer's result.
		/// </summary>
		public int Delete() {
            this.DeleteIllusFiles();

			LuceneIndexer oIdx = new LuceneIndexer();
			Project oProject = new Project(this.ProjectId);
			oIdx.FilePath = oProject.LuceneIndexPath;
			oIdx.DeleteIdea(this.IdeaId);
			return Dal.Idea.DalIdea.Delete(this.IdeaId);
		}

		// TAGS
		public void AddTag(string pTag, bool pUpdateLucene = true) {
			// Blank or whitespace-only labels are ignored; a null pTag throws on Trim. Pass false
			// for pUpdateLucene when adding many tags and reindex once at the end, as Clone does
			// through its final Update.
			if (pTag.Trim() != "") {
				Dal.Idea.DalIdea.AddTag(pTag, pUpdateLucene, this.IdeaId);
				if (pUpdateLucene) UpdateLucene();
			}
		}

		public void AddTag(int pTagId, bool pUpdateLucene = true) {
			Dal.Idea.DalIdea.AddTag(pTagId, pUpdateLucene, this.IdeaId);
			if (pUpdateLucene) UpdateLucene();
		}

		/// <summary>
		/// Always reindexes, unlike AddTag. pDeleteIfNonUsed goes to the data layer unchanged.
		/// </summary>
		public void RemoveTag(int pTagId, bool pDeleteIfNonUsed = true) {
			Dal.Idea.DalIdea.RemoveTag(pTagId, pDeleteIfNonUsed, this.IdeaId);
			UpdateLucene();
		}

		public DataSet GetTags(int pRowCount = 0, string lng = "") {
			return Dal.Idea.DalIdea.GetTags(pRowCount, this.IdeaId, lng);
		}

		/// <summary>
		/// The cache key combines row count, idea id and language, with a lifetime argument of 1. A
		/// null lng adds nothing to the key, so null and "" share one entry.
		/// </summary>
		public List<SysTag> GetSystemTags(int pRowCount = 0, string lng = null) {
			DataSet ds = CacheManager<DataSet>.Get("CachedGetSystemTag_" + pRowCount.ToString() + "_" + this.IdeaId.ToString() + "_" + lng,
				delegate(){ return Dal.Idea.DalIdea.GetSystemTags(pRowCount, this.IdeaId, lng); }, 1);
            Mapper<SysTag> mp = new Mapper<SysTag>();
            return mp.MapList(ds);
		}

		public DataSet GetDestination() {
			return Dal.Idea.DalIdea.GetDestination(this.IdeaId);
		}

		// CATEGORIES
		public DataSet GetCategories() {
			return Dal.Idea.DalIdea.GetCategories(this.IdeaId, "");
		}

		public int GetDefaultCategory() {
			return Dal.Idea.DalIdea.GetDefaultCategory(this.IdeaId);
		}

		public int GetDefaultCompetencies() {
			return Dal.Idea.DalIdea.GetDefaultCompetencies(this.IdeaId);
		}

		public void AddCompetencies(int pCompetenciesId) {
			Dal.Idea.DalIdea.AddCompetencies(pCompetenciesId, this.IdeaId);
		}

		public void RemoveCompetencies(int pCompetenciesId) {
			Dal.Idea.DalIdea.RemoveCompetencies(pCompetenciesId, this.IdeaId);
		}

		/// <summary>
		/// Scans every category row and compares its tag_id with pCatId. A fresh GetCategories
		/// query runs on each call.
		/// </summary>
		public bool IsInCategory(int pCatId) {
			foreach (DataRow oRow in this.GetCategories().Tables["Result"].Rows) {
				if (int.Parse(oRow["tag_id"].ToString()) == pCatId) return true;
			}

			return false;
		}

		public void AddDestination(int pListId) {
			Dal.Idea.DalIdea.AddDestination(pListId, this.IdeaId);
		}

		public void RemoveDestination(int pListId) {
			Dal.Idea.DalIdea.RemoveDestination(pListId, this.IdeaId);
		}

		/// <summary>
		/// The pUpdateLucene flag goes both to the data layer and to the local reindex decision.
		/// </summary>
		public void AddCategory(int pCategoryId, bool pUpdateLucene) {
			Dal.Idea.DalIdea.AddCategory(pCategoryId, pUpdateLucene, this.IdeaId);
			if (pUpdateLucene) UpdateLucene();
		}

		/// <summary>
		/// Convenience overload that always reindexes.
		/// </summary>
		public void AddCategory(int pCategoryId) {
			this.AddCategory(pCategoryId, true);
		}

		public void RemoveCategory(int pCategoryId) {
			Dal.Idea.DalIdea.RemoveCategory(pCategoryId, this.IdeaId);
			UpdateLucene();
		}

		// PERSON MANAGEMENT
		public DataSet GetRelatedIdeas(int pPMId, string pLng, bool pAllowNullLng, int pSysTagId, int pExcludeSysTagId, int pRowCount) {
			// The most specific overload; the shorter ones below call it with defaults.
			return Dal.Idea.DalIdea.GetRelatedIdeas(pPMId, pLng, pAllowNullLng, pSysTagId, pExcludeSysTagId, pRowCount, this.IdeaId);
		}

		public DataSet GetRelatedIdeas(int pPMId, string pLng, bool pAllowNullLng, int pSysTagId, int pRowCount) {
			return this.GetRelatedIdeas(pPMId, pLng, pAllowNullLng, pSysTagId, -1, pRowCount);
		}

		public DataSet GetRelatedIdeas(int pPMId, string pLng, bool pAllowNullLng, int pRowCount) {
			return this.GetRelatedIdeas(pPMId, pLng, pAllowNullLng, -1, pRowCount);
		}

		public DataSet GetRelatedIdeas(string pLng, bool pAllowNullLng, int pRowCount) {
			return this.GetRelatedIdeas(0, pLng, pAllowNullLng, pRowCount);
		}

		/// <summary>
		/// Chain of defaults: no member (0), language "" with null languages allowed, system tag -1
		/// and excluded system tag -1, and a row count of 0 when none is given.
		/// </summary>
		public DataSet GetRelatedIdeas(int pRowCount) {
			return this.GetRelatedIdeas("", true, pRowCount);
		}

		public DataSet GetRelatedIdeas() {
			return this.GetRelatedIdeas(0);
		}

		public bool IsMarked(int pProjectMemberId) {
			return Dal.Idea.DalIdea.IsMarked(pProjectMemberId, this.IdeaId);
		}

		public bool IsNotificationOn(int pProjectMemberId) {
			return Dal.Idea.DalIdea.IsNotificationOn(pProjectMemberId, this.IdeaId);
		}

		public bool Mark(int pProjectMemberId) {
			return Dal.Idea.DalIdea.Mark(pProjectMemberId, this.IdeaId);
		}

		/// <summary>
		/// Builds a link that calls the client-side IdeaDetails.MarkIdea with this id. The icon and
		/// its localized alt text depend on pIsMarked, and FavCount follows a line break only when
		/// it is above 0, so 0 shows nothing.
		/// </summary>
		public string GetMarkHtml(bool pIsMarked, APage pPage) {
			return "<a href=\"#\" onclick=\"IdeaDetails.MarkIdea(" + this.IdeaId.ToString() + "); return false;\"><img id=\"iIdeaMark\" src=\"" + pPage.ImgFolder + (pIsMarked ? "marked.gif" : "unmarked.gif") + "\" alt=\"" + pPage.GetLocString((pIsMarked ? "tFavIdea" : "tNonFavIdea"), false) + "\" /></a><br />" + (this.FavCount > 0 ? this.FavCount.ToString() : "");
		}

		/// <summary>
		/// Returns a non-breaking space for unmarked ideas so the containing div isn't empty.
		/// Marked ideas get an image whose id carries the idea id.
		/// </summary>
		public string GetSimpleMarkHtml(bool pIsMarked, APage pPage) {
			string sReturnValue = "&nbsp;";

			if (pIsMarked) sReturnValue = "<img id=\"iIdeaMark_" + this.IdeaId.ToString() + "\" src=\"" + pPage.ImgFolder + "marked.gif\" alt=\"" + pPage.GetLocString("tIsFavIdea", false) + "\" />";

			return sReturnValue;
		}

		public bool MemberCanVote(int pProjectMemberId) {
			return Dal.Idea.DalIdea.MemberCanVote(pProjectMemberId, this.IdeaId);
		}

		public int GetMemberVote(int pProjectMemberId) {
			return Dal.Idea.DalIdea.GetMemberVote(pProjectMemberId, this.IdeaId);
		}

		public int AddVote(int pProjectMemberId, int pVote) {
			return Dal.Idea.DalIdea.AddVote(pProjectMemberId, pVote, this.IdeaId);
		}

		/// <summary>
		/// Renders the plus icon, the score, then the minus icon. They are clickable only when the
		/// caller allows it and the page grants the "IDE"/"VOT" permission.
		/// </summary>
		public string GetVoteHtml(bool pCanVote, APage pPage) {
			bool bCanVote = pCanVote;
			// The page permission can only remove the right to vote. A false pCanVote is never
			// turned into true.
			if (!pPage.GetPermission("IDE", "VOT")) bCanVote = false;

			string sVotePlus = "<img src=\"" + pPage.ImgFolder + "icon_vote_plus.gif\" alt=\"\" />";
			string sVoteMinus = "<img src=\"" + pPage.ImgFolder + "icon_vote_minus.gif\" alt=\"\" />";
			string sReturnValue = "";

			// Vote +
			if (bCanVote)
				sReturnValue += "<a href=\"#\" onclick=\"IdeaDetails.AddVote(" + this.IdeaId.ToString() + ", 1); return false;\">" + sVotePlus + "</a>";
			else
				sReturnValue += sVotePlus;

			// Shows the loaded Vote total. It does not change after AddVote until the idea is
			// loaded again.
			sReturnValue += "<div class=\"score\">" + this.Vote.ToString() + "</div>";

			// Vote -
			if (bCanVote)
				sReturnValue += "<a href=\"#\" onclick=\"IdeaDetails.AddVote(" + this.IdeaId.ToString() + ", -1); return false;\">" + sVoteMinus + "</a>";
			else
				sReturnValue += sVoteMinus;

			return sReturnValue;
		}

		public DataSet GetDocuments(int pRowCount) {
			return Dal.Idea.DalIdea.GetDocuments(pRowCount, this.IdeaId);
		}

		public DataSet GetDocuments() {
			return this.GetDocuments(0);
		}

		

		public DataSet GetParticipants() {
			return Dal.Idea.DalIdea.GetParticipants(this.IdeaId);
		}

		// MISC
		public string GetIdeaLIHtml(APage pPage) {
			// Builds the list-item HTML for one idea: counters, title link, status, duplicate
			// marker, author, ages, tags and the current member's favorite mark. The tag count is
			// capped by CfgVar.DASHBOARD_IDEATAGCOUNT.
			DataTable oTags = this.GetTags(CfgVar.DASHBOARD_IDEATAGCOUNT).Tables["result"];
			int nTags = oTags.Rows.Count;
			string sAuthor = "<a href=\"/presentation/profil/index/?m=" + this.AuthorId.ToString() + "\">" + HttpUtility.HtmlEncode(this.AuthorFName) + " " + HttpUtility.HtmlEncode(this.AuthorLName) + "</a>";

			// The link tooltip is the plain-text content, cut to 255 characters. For example, 300
			// characters become the first 255 plus " ...", and 100 characters are kept whole
			// without the suffix.
			string sIdeaTitle = Utils.htm2txt(this.Content);
			int nMaxChars = System.Math.Min(sIdeaTitle.Length, 255);
			// Double quotes become single quotes before attribute encoding, so the tooltip keeps
			// readable quotes.
			sIdeaTitle = sIdeaTitle.Substring(0, nMaxChars).Replace("\"", "'") + (nMaxChars == 255 ? " ..." : "");

			string sIdeaTitleLink = "<a href=\"/idea/details.aspx?i=" + this.IdeaId.ToString() + "\" title=\"" + HttpUtility.HtmlAttributeEncode(sIdeaTitle) + "\">" + HttpUtility.HtmlEncode(this.Title) + "</a>";

			string sReturnValue = "<div class=\"ideaLI\">" +
				"<div class=\"ideaNotes\">" +
				"<div class=\"votes\">" + this.Vote.ToString() + "<span><br />" + pPage.GetLocString("tVotes", false) + "</span></div>" +
				"<div class=\"views\">" + this.ViewCount.ToString() + "<span><br />" + pPage.GetLocString("tViews", false) + "</span></div>" +
				"<div class=\"comms\">" + this.CommentCount.ToString() + "<span><br />" + pPage.GetLocString("tComms", false) + "</span></div>" +
				"</div>" +
				"<div class=\"ideaDescr\">" +
				"<div class=\"title\">" + sIdeaTitleLink + (!string.IsNullOrEmpty(this.Status) ? "<span class=\"ideaStatus\">" + SQLUtils.GetStatusLabel(this.ProjectId, this.Status, pPage.CultureName) + "</span>" : "") + (this.IsClosedAsDuplicate ? "<span class=\"ideaClosedAsDup\">" + pPage.GetLocString("tClosedAsDup", false) + "</span>" : "") + "</div>" +
				"<div class=\"author\">" + pPage.GetLocString("tByAuthor", false).Replace("%1", sAuthor) + " (<span title=\"" + this.CreationDate.ToShortDateString() + " " + this.CreationDate.ToShortTimeString() + "\">" + pPage.GetLocString("tCreatedAgo", false).Replace("%1", Utils.DurationToLitteral(this.CreationAge, pPage.DurationLitteralLoc)) + "</span>) - <span title=\"" + this.LastModificationDate.ToShortDateString() + " " + this.LastModificationDate.ToShortTimeString() + "\">" + pPage.GetLocString("tLastActivity", false).Replace("%1", Utils.DurationToLitteral(this.LastModificationAge, pPage.DurationLitteralLoc)) + "</span></div>";

			if (nTags > 0) {
				sReturnValue += "<div class=\"tags\"><ul>";
				for (int i = 0; i < nTags; i++)
					sReturnValue += "<li><a href=\"/idea/?t=" + HttpUtility.UrlEncode(oTags.Rows[i]["tag_id"]?.ToString()) + "\" title=\"" + HttpUtility.HtmlAttributeEncode(pPage.GetLocString("tShowIdeasTagged", false).Replace("%1", oTags.Rows[i]["label"].ToString().Replace("\"", "'"))) + "\">" + HttpUtility.HtmlEncode(oTags.Rows[i]["label"]?.ToString()) + "</a></li>";

				sReturnValue += "</ul></div>";
			}

			sReturnValue += "</div>" +
				"<div class=\"ideaFav\">" + this.GetSimpleMarkHtml(this.IsMarked(pPage.Member.GetProjectMemberId(pPage.ProjectId, false)), pPage) + "</div>" +
				"<div class=\"reset\">&nbsp;</div>" +
				"<div class=\"ideaSep\">&nbsp;</div>" +
				"</div>";

			return sReturnValue;
		}

		/// <summary>
		/// Produces the single text blob sent to the search index: title, tag, system-tag and
		/// category labels in every configured culture, extended-property values, plain-text
		/// content, the generated modality HTML, and all comment texts.
		/// </summary>
		public string GetLuceneFlatValue() {
			DataTable tags = this.GetTags(0, "").Tables["Result"];
			int nTags = tags.Rows.Count;
			string tagValue = "";
			XmlNodeList langs = CfgUtils.GetLanguages();

			// Traitement des tags
			for (int i = 0; i < nTags; i++) {
				// Each tag is loaded again by id to get its label and translations. For every
				// culture in CfgUtils.GetLanguages, the translation is appended; when it equals
				// the base label, another lookup with the same culture string is appended too.
				Tag oTag = new Tag(int.Parse(tags.Rows[i]["tag_id"].ToString()));
				tagValue += " " + oTag.Label;

				foreach (XmlNode xLang in langs) {
					string scLng = xLang.Attributes["culture"].Value;
					string scDbLanguageType = scLng;
					string st = oTag.GetTranslatedLabel(scDbLanguageType);
					tagValue += " " + st;
					if (st == oTag.Label) tagValue += " " + oTag.GetTranslatedLabel(scLng);
				}
			}

			// Traitement des system tags
			List<SysTag> systemTags = this.GetSystemTags();
			// System tags follow the same label-plus-translations pattern, starting from the
			// cached GetSystemTags list.
			string sttagValue = "";
			foreach (SysTag st in systemTags) {
				SysTag oTag = new SysTag(st.SysTagId);
				sttagValue += " " + oTag.Label;
				foreach (XmlNode xLang in langs) {
					string scLng = xLang.Attributes["culture"].Value;
					string scDbLanguageType = scLng;
					string newst = oTag.GetTranslatedLabel(scDbLanguageType);
					sttagValue += " " + newst;
					if (newst == oTag.Label) sttagValue += " " + oTag.GetTranslatedLabel(scLng);
				}
			}

			// Traitement des catégories
			DataTable categs = this.GetCategories().Tables["Result"];
			// Categories are read from the tag_id column and expanded the same way as tags.
			int nGategs = categs.Rows.Count;
			string categValue = "";
			for (int i = 0; i < nGategs; i++) {
				Category oCateg = new Category(int.Parse(categs.Rows[i]["tag_id"].ToString()));
				categValue += " " + oCateg.Label;
				foreach (XmlNode xLang in langs) {
					string scLng = xLang.Attributes["culture"].Value;
					string scDbLanguageType = scLng;
					string st = oCateg.GetTranslatedLabel(scDbLanguageType);
					categValue += " " + st;
					if (st == oCateg.Label) categValue += " " + oCateg.GetTranslatedLabel(scLng);
				}
			}

			// Traitement des propriétés étendues
			Project oProject = new Project(this.ProjectId);
			// Every extended-property definition of the project adds this idea's value for that
			// key, read through the per-key cache. Empty values still add a space.
			DataTable ds = oProject.GetExtPropDef("").Tables["result"];
			int nExtPropDef = ds.Rows.Count;
			string extPropValue = "";

			for (int i = 0; i < nExtPropDef; i++) {
				ExtPropDef oExtPropDef = new ExtPropDef(int.Parse(ds.Rows[i]["epd_id"].ToString()));
				extPropValue += " " + this.GetExtProp(oExtPropDef.Key);
			}

			string sReturnValue = this.Title + "" + tagValue + "" + sttagValue + "" + categValue + "" + extPropValue + " " + Utils.htm2txt(this.Content);

			// Traitement des modalités
			DataSet ds2 = Dal.Idea.DalModality.IdeaModalityGetAll(this.IdeaId, true);
			// Only row 0 of the first table is used. Its GeneratedHtml is appended after stripping
			// tags, with no separating space.
			if (Utils.IsDataSetValid(ds2)) sReturnValue += Utils.htm2txt(ds2.Tables[0].Rows[0]["GeneratedHtml"].ToString());

			// Traitement des commentaires
			DataTable dc = this.GetComments().Tables["Result"];
			// Comments are read in the default ascending order with no row limit.
			int nComms = dc.Rows.Count;
			for (int i = 0; i < nComms; i++) {
                sReturnValue += " " + Utils.htm2txt(dc.Rows[i]["descr"].ToString());
			}
            //Important
            sReturnValue = HttpUtility.HtmlDecode(sReturnValue);

			// Removing all accent in the string before indexing
			sReturnValue = galrovex.Utils.removeDiacritics(sReturnValue, true);

			// Entity decoding runs on the whole blob before accent removal, so an entity such as
			// &eacute; is first turned into a character that the accent removal can then strip.
			return sReturnValue;
		}

		/// <summary>
		/// pour l'export de la base de connaissance
		/// </summary>
		/// <returns></returns>
		public string GetHtmlExport() {
			// Title, author names, the language and tag labels are HTML-encoded. Content is
			// inserted as stored HTML, and the status label is always resolved in "en".
			string sReturnValue = "<div class=\"idea\">";
			sReturnValue += "<h3 class=\"ideaTitle\">" + HttpUtility.HtmlEncode(this.Title) + (!string.IsNullOrEmpty(this.Status) ? " <span class=\"status\">(" + SQLUtils.GetStatusLabel(this.ProjectId, this.Status, "en") + ")</span>" : "") + "</h3>\n<div class=\"info\">By " + HttpUtility.HtmlEncode(this.AuthorFName) + " " + HttpUtility.HtmlEncode(this.AuthorLName) + " on " + this.CreationDate.ToString() + " - Resource Id.:" + this.IdeaId.ToString() + "</div>\n";

			sReturnValue += "</div>";
			sReturnValue += "<div class=\"ideaContent\">" + this.Content + "</div>";

			// la langue du contenu
			string lng = this.GetExtProp("lng");
			if (!string.IsNullOrEmpty(lng)) {
				sReturnValue += "<h4>Language</h4>";
				sReturnValue += "<div class=\"tag\">" + HttpUtility.HtmlEncode(lng) + "</div>";
			}

			// le type de ressource
			sReturnValue += "<h4>Resource type</h4>";
			// Stays -1 when the idea has no system tag or the lookup throws. A SysTag is still
			// built from -1 below, so the "Resource type" heading is always written.
			int tagId = -1;
			try {
				List<SysTag> oStags = this.GetSystemTags();
				if (oStags.Count > 0) tagId = oStags[0].SysTagId;
			}
			catch (Exception ex) {
			}
			// Labels are translated into the idea's "lng" extended property. That value may be
			// empty, and it is passed as is.
			SysTag oStag = new SysTag(tagId);
			sReturnValue += "<div class=\"tag\">" + oStag.GetTranslatedLabel(lng) + "</div>";

			// thèmes
			DataTable cats = this.GetCategories().Tables["Result"];
			int nCats = cats.Rows.Count;
			if (nCats > 0) {
				sReturnValue += "<h4>Themes</h4>";
				string slabel = "";
				// Rows whose tag_id doesn't parse are skipped. The comma is chosen by row index,
				// so skipping row 0 leaves a leading ", " before the next label.
				for (int i = 0; i < nCats; i++) {
					int categId = -1;
					try {
						categId = int.Parse(cats.Rows[i]["tag_id"].ToString());
					}
					catch (Exception ex) {
					}
					if (categId > 0) {
						Category oCat = new Category(categId);
						slabel += (i > 0 ? ", " : "") + oCat.GetTranslatedLabel(lng);
					}
				}
				sReturnValue += "<div class=\"tag\">" + slabel + "</div>";
			}

			// tags
			DataTable tags = this.GetTags(0, "").Tables["Result"];
			int nTags = tags.Rows.Count;
			if (nTags > 0) {
				sReturnValue += "<h4>Tags</h4>";
				string slabel = "";
				for (int i = 0; i < nTags; i++) {
					int tagid = -1;
					try {
						tagid = int.Parse(tags.Rows[i]["tag_id"].ToString());
					}
					catch (Exception ex) {
					}
					if (tagid > 0) {
						Tag oTag = new Tag(tagid);
						slabel += (i > 0 ? ", " : "") + HttpUtility.HtmlEncode(oTag.GetTranslatedLabel(lng));
					}
				}
				sReturnValue += "<div class=\"tag\">" + slabel + "</div>";
			}

			// propriétés externes
			Project oProject = new Project(this.ProjectId);
			DataTable ds = oProject.GetExtPropDef("").Tables["result"];
			int nExtPropDef = ds.Rows.Count;
			if (nExtPropDef > 0) {
				sReturnValue += "<h4>External Properties</h4>";
				string sText = "";
				for (int i = 0; i < nExtPropDef; i++) {
					ExtPropDef oExtPropDef = new ExtPropDef(int.Parse(ds.Rows[i]["epd_id"].ToString()));
					// Only definitions flagged IsIdeaPublic with a non-empty value become list
					// items. The label falls back to the key through Nvl2.
					if (oExtPropDef.IsIdeaPublic) {
						string extPropValue = this.GetExtProp(oExtPropDef.Key);
						if (!string.IsNullOrEmpty(extPropValue)) sText += "<li><div class=\"info\"><strong>" + Utils.Nvl2(oExtPropDef.Label, oExtPropDef.Key) + "</strong>: " + HttpUtility.HtmlEncode(extPropValue) + "</div></li>";
					}
				}

				sReturnValue += "<ul>" + sText + "</ul>";
			}

			// les attachements
			DataTable docs = this.GetDocuments().Tables["Result"];
			int nDocs = docs.Rows.Count;
			if (nDocs > 0) {
				sReturnValue += "<h4>Attachments</h4>";
				string sText = "";
				for (int i = 0; i < nDocs; i++) {
					// Each attachment and comment is loaded by id and renders its own export HTML.
					Document oDe = new Document(int.Parse(docs.Rows[i]["document_id"].ToString()));
					sText += (i > 0 ? ", " : "") + oDe.GetHtmlExport();
				}
				sReturnValue += "<div class=\"doc\">" + sText + "</div>\n";
			}

			// les commentaires
			DataTable comms = this.GetComments().Tables["Result"];
			int nComms = comms.Rows.Count;
			if (nComms > 0) {
				sReturnValue += "<h4>Comments</h4>";
				string sText = "";
				for (int i = 0; i < nComms; i++) {
					Comment oCom = new Comment(int.Parse(comms.Rows[i]["comment_id"].ToString()));
					sText += "<div class=\"comment\">" + oCom.GetHtmlExport() + "</div>";
				}

				sReturnValue += sText + "\n";
			}

			sReturnValue += "<hr />";

			return sReturnValue;
		}

		/// <summary>
		/// Builds an &lt;Idea&gt; element with attributes, CDATA title and content, and child lists
		/// of tags, attachments, revisions and comments, plus a survey element when IsSurvey is
		/// true. pDoc only creates the nodes; the caller must append the result.
		/// </summary>
		public XmlElement GetXmlExport(XmlDocument pDoc, int pProjectMemberId) {
			XmlElement xIdea = pDoc.CreateElement("Idea");
			xIdea.SetAttribute("IdeaId", this.IdeaId.ToString());
			xIdea.SetAttribute("AuthorName", this.AuthorFName + " " + this.AuthorLName);
			xIdea.SetAttribute("AuthorId", this.AuthorId.ToString());
			// AuthorId is resolved through PMember to a member id before the avatar URLs are
			// fetched at sizes 24, 50 and 80.
			Member m = new Member(new PMember(this.AuthorId).MemberId);
			xIdea.SetAttribute("AuthorAvatar_24", m.GetAvatarUrl(24));
			xIdea.SetAttribute("AuthorAvatar_50", m.GetAvatarUrl(50));
			xIdea.SetAttribute("AuthorAvatar_80", m.GetAvatarUrl(80));
			xIdea.SetAttribute("CreationDate", this.CreationDate.ToString());
			xIdea.SetAttribute("View", this.ViewCount.ToString());
			xIdea.SetAttribute("Vote", this.Vote.ToString());
			xIdea.SetAttribute("Favorite", this.FavCount.ToString());
			xIdea.SetAttribute("StatusId", this.Status);
			xIdea.SetAttribute("Status", SQLUtils.GetStatusLabel(this.ProjectId, this.Status, "en"));
			xIdea.SetAttribute("IsClosedAsDuplicate", this.IsClosedAsDuplicate.ToString());
			xIdea.SetAttribute("MasterIdeaId", this.MasterId.ToString());
			xIdea.SetAttribute("CategoryId", GetDefaultCategory().ToString());

			// Member-specific attributes are added only for a positive project member id. The
			// one-argument overload passes 0 and omits them.
			if (pProjectMemberId > 0) {
				xIdea.SetAttribute("Bookmarked", this.IsMarked(pProjectMemberId).ToString());
				xIdea.SetAttribute("Liked", GetMemberVote(pProjectMemberId).ToString());
			}
			
			XmlElement xTitle = pDoc.CreateElement("Title");
			XmlCDataSection ct = pDoc.CreateCDataSection(this.Title);
			xTitle.AppendChild(ct);
			xIdea.AppendChild(xTitle);

			XmlElement xContent = pDoc.CreateElement("Content");
			// A null or empty Content leaves <Content> as an empty element with no CDATA node.
			if (this.Content != null && this.Content != "") {
				XmlCDataSection cc = pDoc.CreateCDataSection(this.Content);
				xContent.AppendChild(cc);
			}
			xIdea.AppendChild(xContent);

			if (this.IsSurvey) {
				Survey oSur = new Survey(this.SurveyId);
				xIdea.AppendChild(oSur.GetXmlExport(pDoc, pProjectMemberId));
			}

			XmlElement xTags = pDoc.CreateElement("Tags");
			DataTable dt = this.GetTags().Tables["Result"];
			int nt = dt.Rows.Count;
			for (int i = 0; i < nt; i++) {
				XmlElement xTag = pDoc.CreateElement("Tag");
				xTag.SetAttribute("TagId", dt.Rows[i]["tag_id"].ToString());
				XmlCDataSection ctt = pDoc.CreateCDataSection(dt.Rows[i]["label"].ToString());
				xTag.AppendChild(ctt);
				xTags.AppendChild(xTag);
			}
			xIdea.AppendChild(xTags);

			XmlElement xDocs = pDoc.CreateElement("Attachments");
			DataTable de = this.GetDocuments().Tables["Result"];
			int ndoc = de.Rows.Count;
			for (int i = 0; i < ndoc; i++) {
				Document de_ = new Document(int.Parse(de.Rows[i]["document_id"].ToString()));
				xDocs.AppendChild(de_.GetXmlExport(pDoc));
			}
			xIdea.AppendChild(xDocs);

			// Historiques
			XmlElement xRevs = pDoc.CreateElement("Revisions");
			DataTable revs = this.GetHistory().Tables["Result"];
			// Revisions are exported from row 1 to the last row, so row 0 is never exported. With
			// 4 history rows, rows 1, 2 and 3 become elements; with 0 or 1 row, <Revisions> stays
			// empty.
			int nRevs = revs.Rows.Count - 1; // On supprime la dernière révision qui correspond à l'état courant
			if (nRevs > 0) {
				for (int i = 1; i < nRevs + 1; i++) {
					Revision rev_ = new Revision(int.Parse(revs.Rows[i]["revision_id"].ToString()));
					xRevs.AppendChild(rev_.GetXmlExport(pDoc));
				}
			}
			xIdea.AppendChild(xRevs);

			// Commentaires
			XmlElement xComms = pDoc.CreateElement("Comments");
			DataTable dc = this.GetComments().Tables["Result"];
			int nc = dc.Rows.Count;
			for (int i = 0; i < nc; i++) {
				Comment ci = new Comment(int.Parse(dc.Rows[i]["comment_id"].ToString()));
				xComms.AppendChild(ci.GetXmlExport(pDoc));
			}
			xIdea.AppendChild(xComms);
			return xIdea;
		}

		public XmlElement GetXmlExport(XmlDocument pDoc) {
			return this.GetXmlExport(pDoc, 0);
		}

		/// <summary>
		/// Points the indexer at the project's index path and reindexes this idea. Any exception is
		/// swallowed, so database writes that call this still succeed when the index is
		/// unavailable.
		/// </summary>
		public void UpdateLucene() {
			LuceneIndexer oIdx = new LuceneIndexer();
			Project oProject = new Project(this.ProjectId);
			oIdx.FilePath = oProject.LuceneIndexPath;
			try {oIdx.UpdateIdea(this.IdeaId); } catch(Exception ex) {}
			
		}

		// --- Public
		public bool Notify(int pProjectMemberId) {
			// Turns on notifications for the member on this idea through the data layer and
			// returns its result.
			return Dal.Idea.DalIdea.Notify(pProjectMemberId, this.IdeaId);
		}

		/// <summary>
		/// Short-circuits: if notifications are already on it returns true without another write,
		/// otherwise it calls the one-argument Notify.
		/// </summary>
		public bool Notify(int pProjectMemberId, bool bForced) {
			return (IsNotificationOn(pProjectMemberId) || Notify(pProjectMemberId));
		}

		#region Illustration
		/// <summary>
		/// Files live under the thumbnail storage path in a "tipi_&lt;projectId&gt;" folder. The
		/// same name appears with the prefixes T1_, T2_ and PR_.
		/// </summary>
		public void DeleteIllusFiles() {
			string sPath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + this.ProjectId.ToString() + "\\";

			if (!string.IsNullOrEmpty(this.Illustration)) {
				// Each delete has its own try, so a missing or locked file doesn't stop the other
				// two.
				try { File.Delete(sPath + "T1_" + this.Illustration); } catch (Exception ex) {}
				try { File.Delete(sPath + "T2_" + this.Illustration); } catch (Exception ex) {}
				try { File.Delete(sPath + "PR_" + this.Illustration); } catch (Exception ex) {}
			}
		}

		/// <summary>
		/// Copies the source image into three prefixed variants, stores the new file name in
		/// Illustration and saves the idea.
		/// </summary>
		public void SaveIllustration(string pSrcImage) {
			string sPath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + this.ProjectId.ToString() + "\\";
			Utils.CreateFolder(sPath);

			// The extension is everything after the last dot, so "pic.final.png" gives "png".
			string sExtension = pSrcImage.Substring(pSrcImage.LastIndexOf(".") + 1);
			// The name is the idea id followed by an MD5 of the source path plus an 8-character
			// salt, so saving the same source twice gives different names.
			string sFilename = this.IdeaId.ToString() + Utils.GetMD5(pSrcImage + Utils.GetSalt(8)) + "." + sExtension;
			string sDestT1File = sPath + "T1_" + sFilename;
			string sDestT2File = sPath + "T2_" + sFilename;
			string sDestPRFile = sPath + "PR_" + sFilename;

			// This must run while Illustration still holds the old name, so the previous set of
			// files is removed.
			this.DeleteIllusFiles();

			// T1
			if (File.Exists(sDestT1File)) File.Delete(sDestT1File);
			File.Copy(pSrcImage, sDestT1File);
			// A failure while preparing T1 or T2 is swallowed and leaves the plain copy in place.
			try{
				Utils.PrepareImage(sDestT1File, sDestT1File, CfgVar.IDEA_ILLUSTRATION_T1_WIDTH, CfgVar.IDEA_ILLUSTRATION_T1_HEIGHT);
			}catch(Exception ex){}

			// T2
			if (File.Exists(sDestT2File)) File.Delete(sDestT2File);
			File.Copy(pSrcImage, sDestT2File);
			try{
				Utils.PrepareImage(sDestT2File, sDestT2File, CfgVar.IDEA_ILLUSTRATION_T2_WIDTH, CfgVar.IDEA_ILLUSTRATION_T2_HEIGHT);
			}catch(Exception ex){}

			// PR
			if (File.Exists(sDestPRFile)) File.Delete(sDestPRFile);
			File.Copy(pSrcImage, sDestPRFile);
			// The preview resize is not wrapped. If it throws, Illustration is not changed and
			// Update is not called, while the T1 and T2 files stay on disk.
			Utils.ResizeImage(sDestPRFile, sDestPRFile, CfgVar.PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);

			this.Illustration = sFilename;
			this.Update();
		}

		/// <summary>
		/// Resolution order: the idea's own prefixed file, an Illustration path containing
		/// "/media/", an absolute URL, then, when CATEGORY_ILLUSTRATION is 1, the default category,
		/// its parent, and (if IDEA_SYSTAG is 1) the first system tag. Otherwise it returns the
		/// default image for the prefix.
		/// </summary>
		public string GetIllustration(string pPrefix) {
			string sUrl = "/images/thumbnails/" + pPrefix + "default.jpg";
			string sPath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + this.ProjectId.ToString() + "\\";
			string sFilename = pPrefix + this.Illustration;

			// For example, with prefix "T1_", project 7 and Illustration "42ab.jpg", an existing
			// file tipi_7\T1_42ab.jpg yields "/thumbnails/tipi_7/T1_42ab.jpg".
			if (File.Exists(sPath + sFilename)) {
				return "/thumbnails/tipi_" + this.ProjectId.ToString() + "/" + sFilename;
			} else if (!string.IsNullOrEmpty(this.Illustration) && this.Illustration.ToLower().Contains("/media/")) { //l'illustration est déjà une icone WBT
				return this.Illustration.Trim();
			} else if (sFilename.Contains("http://") || sFilename.Contains("https://")) { //on test si l'url de l'illustration est absolute
				return this.Illustration.Trim();
			} else if (CfgVar.CATEGORY_ILLUSTRATION == 1) {
				int nCategId = this.GetDefaultCategory();

				// Only one parent level is tried. A grandparent's illustration is never used.
				if (nCategId > 0) {
					Category IdeaCat = new Category(nCategId);
					sFilename = pPrefix + IdeaCat.Illustration;

					if (File.Exists(sPath + sFilename)) {
						return "/thumbnails/tipi_" + this.ProjectId.ToString() + "/" + sFilename;
					} else if (IdeaCat.ParentCategoryId > 0) {
						// May be the category has no illustration, so we test its parent
						IdeaCat = new Category(IdeaCat.ParentCategoryId);
						sFilename = pPrefix + IdeaCat.Illustration;

						if (File.Exists(sPath + sFilename)) {
							return "/thumbnails/tipi_" + this.ProjectId.ToString() + "/" + sFilename;
						}
					}
				}

				// If CfgVar.IDEA_SYSTAG==1 we search in the system tags
				if (CfgVar.IDEA_SYSTAG == 1) {
					// The system-tag fallback sits inside the category branch, so it runs only
					// when CATEGORY_ILLUSTRATION is 1 and no category file was found.
					List<SysTag> SysTags = this.GetSystemTags();
					int nSysTagNb = SysTags.Count;

					// Normally there is only one system tag for an idea
					if (nSysTagNb > 0) {
						SysTag IdeaSysTag = new SysTag(SysTags[0].SysTagId);
						sFilename = pPrefix + IdeaSysTag.Illustration;

						if (File.Exists(sPath + sFilename)) {
							return "/thumbnails/tipi_" + this.ProjectId.ToString() + "/" + sFilename;
						}
					}
				}
			}

			// Reached when no candidate file exists, including when Illustration is empty.
			return sUrl;
		}
		#endregion

		/// <summary>
		/// Each key is cached per idea under "CachedIdeaExtProp_&lt;id&gt;_&lt;key&gt;" with a
		/// lifetime argument of 5.
		/// </summary>
		public string GetExtProp(string pKey) {
			return CacheManager<string>.Get("CachedIdeaExtProp_" + this.IdeaId.ToString() + "_" + pKey, delegate() { return Dal.Idea.DalIdea.GetExtProp(pKey, this.IdeaId); }, 5);
		}

		/// <summary>
		/// The cache key is removed before the write so the next GetExtProp for this key queries
		/// the data layer.
		/// </summary>
		public void SetExtProp(string pKey, string pValue) {
			CacheManager<string>.Remove("CachedIdeaExtProp_" + this.IdeaId.ToString() + "_" + pKey);
			Dal.Idea.DalIdea.SetExtProp(pKey, pValue, this.IdeaId);
		}

		public void DropExtProp(string pKey) {
			CacheManager<string>.Remove("CachedIdeaExtProp_" + this.IdeaId.ToString() + "_" + pKey);
			Dal.Idea.DalIdea.DropExtProp(pKey, this.IdeaId);
		}

		public DataSet GetSpecialIssueContent(int pPMId) {
			return Dal.Idea.DalIdea.GetSpecialIssueContent(pPMId, this.IdeaId);
		}

		/// <summary>
		/// Loads the target idea and acts only when its "specialissue" property is exactly the
		/// string "true". Any other value, including "True", makes the call do nothing.
		/// </summary>
		public void AddToSpecialIssue(int pSpecialIssueId) {
			Idea oSpecIss = new Idea(pSpecialIssueId);
			if (oSpecIss.GetExtProp("specialissue") != "true") return;
			Dal.Idea.DalIdea.AddToSpecialIssue(pSpecialIssueId, this.IdeaId);
		}

		public void RemoveFromSpecialIssue(int pSpecialIssueId) {
			Idea oSpecIss = new Idea(pSpecialIssueId);
			if (oSpecIss.GetExtProp("specialissue") != "true") return;
			Dal.Idea.DalIdea.RemoveFromSpecialIssue(pSpecialIssueId, this.IdeaId);
		}

        public DataSet GetVotes()
        {
            return Dal.Idea.DalIdea.GetVotes(this.IdeaId);
        }

		public DataSet GetLinkedEvents(int pPMId, bool pUpcomingOnly) {
			return Dal.Idea.DalIdea.GetLinkedEvents(pPMId, pUpcomingOnly, IdeaId);
		}

		public DataSet GetLinkedEvents(int pPMId) {
			return this.GetLinkedEvents(pPMId, false);
		}

		public DataSet GetEvents() {
			return Dal.Idea.DalIdea.GetEvents(this.IdeaId, false);
		}

		/// <summary>
		/// Creates a copy in the same project authored by pMemberID and titled titlePrefix + Title.
		/// Tags, system tags, categories, extended properties, language, destinations, illustration
		/// and attachments are carried over, and the new id is returned, or -1 if Create fails.
		/// </summary>
		public int Clone(int pMemberID, string titlePrefix, bool duplicateIllustration, string lng, bool duplicateAttachment) {
			Idea oNewIdea = new Idea();

			// Create already loads, saves and notifies for the new idea, so the copies below work
			// on a persisted record.
			if (oNewIdea.Create(this.ProjectId, pMemberID, titlePrefix + this.Title, this.Content) > 0) {
				int newId = oNewIdea.IdeaId;

				// transfert des propriétés
				oNewIdea.ExtId = this.ExtId;
				oNewIdea.ExtLink = this.ExtLink;
				oNewIdea.Status = this.Status;
				oNewIdea.Highlighted = this.Highlighted;

				// Transfert des tags
				foreach (DataRow row in this.GetTags(0, "").Tables["result"].Rows) {
					// Reindexing is turned off for each tag and category. The final Update
					// reindexes the new idea once.
					oNewIdea.AddTag(int.Parse(row["tag_id"].ToString()), false);
				}

				// Transfert des systags
				List<SysTag> systags = this.GetSystemTags();
				foreach (SysTag st in systags) {
					oNewIdea.AddTag(st.SysTagId, false);
				}

				// Transfert des catégories
				foreach (DataRow row in this.GetCategories().Tables["result"].Rows) {
					oNewIdea.AddCategory(int.Parse(row["tag_id"].ToString()), false);
				}

				// Transfert des extprops
				Project oProject = new Project(this.ProjectId);
				// The definitions are queried twice, once for the validity check and again for the
				// rows.
				if (Utils.IsDataSetValid(oProject.GetExtPropDef(lng))) {
					DataTable dbEpd = oProject.GetExtPropDef(lng).Tables["result"];
					int nEpd = dbEpd.Rows.Count;
					for (int i = 0; i < nEpd; i++) {
						ExtPropDef oEpd = new ExtPropDef(int.Parse(dbEpd.Rows[i]["epd_id"].ToString()));
						string v = this.GetExtProp(oEpd.Key);
						if (!string.IsNullOrEmpty(v)) oNewIdea.SetExtProp(oEpd.Key, v);
					}
				}

				// A non-empty lng overrides whatever value the loop above copied. Otherwise the
				// source's "lng", if any, is set again.
				if (!string.IsNullOrEmpty(lng)) oNewIdea.SetExtProp("lng", lng);
				else {
					string sLng = this.GetExtProp("lng");
					if (!string.IsNullOrEmpty(sLng)) oNewIdea.SetExtProp("lng", sLng);
				}

				//Sans duplication des documents, juste des liens (avec duplication, les copies sont liées plus bas)
				if (!duplicateAttachment) foreach (DataRow row in this.GetDocuments().Tables["result"].Rows) {
					// Without duplication, the same document records are linked to the new idea,
					// so both ideas share them.
					Document oDoc = new Document(int.Parse(row["document_id"].ToString()));
					oDoc.LinkTo("idea", newId);
				}

				// Transfert des destinations
				foreach (DataRow row in this.GetDestination().Tables["result"].Rows) {
					oNewIdea.AddDestination(int.Parse(row["list_id"].ToString()));
				}

				// Transfert de l'illustration en fonction de l'option de duplication
				if (duplicateIllustration) {
					// When the source has a T1 file, the copy gets a name prefixed with "copy_"
					// until no T1 file of that name exists. For example, "5a.jpg" becomes
					// "copy_5a.jpg", or "copy_copy_5a.jpg" if the first is taken.
					string sPath = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + this.ProjectId.ToString() + "\\";
					string sFilename = this.Illustration;

					string sT1File = sPath + "T1_" + sFilename;
					if (File.Exists(sT1File)) {
						sFilename = "copy_" + sFilename;
						while (File.Exists(sPath + "T1_" + sFilename)) sFilename = "copy_" + sFilename;
						// T2 and PR are copied on the assumption that they exist whenever T1 does.
						// File.Copy throws if either is missing.
						File.Copy(sPath + "T1_" + this.Illustration, sPath + "T1_" + sFilename);
						File.Copy(sPath + "T2_" + this.Illustration, sPath + "T2_" + sFilename);
						File.Copy(sPath + "PR_" + this.Illustration, sPath + "PR_" + sFilename);
					}

					// If no T1 file existed, no files are copied and the original name is kept, so
					// both ideas point at the same files.
					oNewIdea.Illustration = sFilename;
				}
				else oNewIdea.Illustration = this.Illustration;

				// On duplique les pièces attachées si l'option de duplication est venue à 1.
				if ( duplicateAttachment )
				{
					// Reads the first table of the documents result, while the link branch above
					// reads "result". Each copy is a new document row that reuses the source's
					// storage location and file name, so no file bytes are copied.
					DataSet ds = GetDocuments();
					
					if ( Utils.IsDataSetValid( ds ) )
					{
						foreach ( DataRow row in ds.Tables[ 0 ].Rows )
						{
							if ( row[ "document_id" ] != null )
							{
								Document srcDoc = new Document( int.Parse( row[ "document_id" ].ToString() ) );
								Document destDoc = new Document( new Document().Create( srcDoc.ProjectId, srcDoc.SenderId, srcDoc.OriginalFileName, srcDoc.FileSize, srcDoc.IsPrivate ) );
								destDoc.FileSize = srcDoc.FileSize;
								destDoc.StorageLocation = srcDoc.StorageLocation;
								destDoc.StorageFileName = srcDoc.StorageFileName;
								destDoc.CreationDate = DateTime.Now;
								destDoc.IsVideo = srcDoc.IsVideo;
								destDoc.VideoService = srcDoc.VideoService;
								destDoc.VideoId = srcDoc.VideoId;
								
								// The storage fields are set after Create, so Update must run
								// before LinkTo for the copy to point at the source file.
								destDoc.Update();
								destDoc.LinkTo("idea", newId);
							}
						}
					}
				}

				// Les id/status externes seront erasés lors du lll.Update car il ont été passés vers l'objet courant
				oNewIdea.Update();

				// At this point the final Update has written the copied ExtId, ExtLink, Status,
				// Highlighted and Illustration and reindexed the new idea.
				return newId;
			}

			return -1;
		}

		public DataSet GetCompetencies() {
            return Dal.Competencies.DalCompetencies.GetCompetenciesByIdea(this.IdeaId, "");
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Backs the lazy DocumentCount property.
		/// </summary>
		private int GetDocumentCount() {
			return Dal.Idea.DalIdea.GetDocumentCount(this.IdeaId);
		}

		public DataSet GetHistory() {
			return Dal.Idea.DalIdea.GetHistory(this.IdeaId);
		}

		public DataSet GetSlaveDup() {
			return Dal.Idea.DalIdea.GetSlaveDup(this.IdeaId);
		}

		public void IncrementViewCount(int pPmId) {
			Dal.Idea.DalIdea.IncrementViewCount(pPmId, this.IdeaId);
		}

		/// <summary>
		/// A two-argument call resolves to this overload rather than the one with the optional
		/// parameter, and it creates a top-level comment (parent 0). Create's result is not
		/// checked.
		/// </summary>
		public Comment AddComment(int pAuthorId, string pContent) {
			Comment oRetValue = new Comment();
			oRetValue.Create(this.IdeaId, pAuthorId, pContent, 0);

			return oRetValue;
		}

		public DataSet GetComments(string pSortOrder = "ASC", int pRowCount = 0) {
			return Dal.Idea.DalIdea.GetComments(pSortOrder, pRowCount, this.IdeaId);
		}

		/// <summary>
		/// Passing pParentComID makes the comment a reply. With 0 it behaves like the two-argument
		/// overload.
		/// </summary>
		public Comment AddComment(int pAuthorId, string pContent, int pParentComID = 0) {
			Comment oRetValue = new Comment();
			oRetValue.Create(this.IdeaId, pAuthorId, pContent, pParentComID);
			return oRetValue;
		}

		public DataSet GetParentComments(string pSortOrder, int pRowCount) {
			return Dal.Idea.DalIdea.GetParentComments(pSortOrder, pRowCount, this.IdeaId);
		}

        #region Like

		public void AddLike(int pMemberID) {
			Dal.Idea.DalIdea.AddLike(pMemberID, this.IdeaId);
		}

		public void DeleteLike(int pMemberID) {
			Dal.Idea.DalIdea.DeleteLike(pMemberID, this.IdeaId);
		}

		public DataSet IsLiked(int memberID) {
			return Dal.Idea.DalIdea.IsLiked(memberID, this.IdeaId);
		}

		public DataSet GetLikes() {
			return Dal.Idea.DalIdea.GetLikes(this.IdeaId);
		}
        #endregion

		public DataSet GetRelatedIdeasForGift(int pPMId, string pLng, bool pAllowNullLng, int pRowCount) {
			return Dal.Idea.DalIdea.GetRelatedIdeasForGift(pPMId, pLng, pAllowNullLng, pRowCount, this.IdeaId);
		}

		public void AddHighlightSpecialIssue(int ObjID, string ObjType, bool IsHighlighted) {
			// Builds a second instance for this same id to read its "specialissue" flag through
			// the cache, then records the highlight only when the flag is exactly "true".
			Idea oSpecIss = new Idea(IdeaId);
			if (oSpecIss.GetExtProp("specialissue") != "true") return;
			Dal.Idea.DalIdea.AddHighlightSpecialIssue(ObjID, ObjType, IsHighlighted, IdeaId);
		}

		/// <summary>
		/// Returns true only for a non-null idea with a positive id whose "WBT_objectid" and
		/// "WBT_objecttype" properties are both non-empty. Each property read goes through the
		/// per-key cache.
		/// </summary>
		public static bool IsWBTIdea(Idea idea) {
			bool bRetValue = false;
			if (idea != null && idea.IdeaId > 0 && !string.IsNullOrEmpty(idea.GetExtProp("WBT_objectid")) && !string.IsNullOrEmpty(idea.GetExtProp("WBT_objecttype"))) {
				bRetValue = true;
			}

			return bRetValue;
		}
		#endregion
	}
}
