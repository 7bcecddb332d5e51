using System;
using System.Linq;
using Dal.Spoc;
using kernel;
using Entities;
using galrovex;
using System.Data;
using System.Web;
using System.IO;

namespace spoc {
    /// <summary>
    /// A course stored as an Idea plus its own row; SpocId is the IdeaId.
    /// </summary>
    public class Spoc : Idea {

        #region Properties

        public int SpocId { get { return IdeaId; } }
        public string InfoGoal { get; set; } = string.Empty;
        public string InfoStudent { get; set; } = string.Empty;
        public string Description { get { return Content; } }
        public int StreamThemeId { get; set; }
        public int DesignerListId { get; set; }
        #endregion

        #region Functionnal methods

        // Constructor
        public Spoc() { }

        /// <summary>
        /// Load errors are swallowed, leaving defaults in the Spoc-specific properties.
        /// </summary>
        public Spoc(int pSpocId) {
            try {
                Load(pSpocId, bBaseLoad: true);
            }
            catch (Exception) {

            }
        }

        /// <summary>
        /// Load the Spoc Information
        /// </summary>
        /// <param name="pSpocId"></param>
        /// <returns></returns>
        public int Load(int pSpocId, bool bBaseLoad = true) {
            // Load the Idea
            if (bBaseLoad) base.Load(pSpocId);
            // The Spoc row is cached for 5 under a per-id key; every write path removes this key
            // first so readers do not see stale values.
            DataSet ds = CacheManager<DataSet>.Get(
                string.Format("CachedSpocGetInfo_{0}", pSpocId),
                () => Dal.Spoc.DalSpoc.Load(pSpocId),
                5);
            if (Utils.IsDataSetValid(ds)) {

                if (ds.Tables["Result"].Rows[0]["streamtheme_id"] != DBNull.Value)
                    StreamThemeId = int.Parse(ds.Tables["Result"].Rows[0]["streamtheme_id"].ToString());

                if (ds.Tables["Result"].Rows[0]["designerList_id"] != DBNull.Value)
                    DesignerListId = int.Parse(ds.Tables["Result"].Rows[0]["designerList_id"].ToString());

                InfoGoal = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["infoGoal"], "");
                InfoStudent = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["infoStudent"], "");

                // ParentIdeaId from the Spoc row overrides the one set by the base load.
                if (ds.Tables["Result"].Rows[0]["Parent_IdeaId"] != DBNull.Value)
                    ParentIdeaId = int.Parse(ds.Tables["Result"].Rows[0]["Parent_IdeaId"].ToString());

            }
            return 1;
        }


        public new int LoadByExtId(int pProjectId, string pExtId) {
            int res = base.LoadByExtId(pProjectId, pExtId);
            // The base load already ran, so only the Spoc row is read here.
            Load(SpocId, false);
            return res;
        }


        /// <summary>
        /// Update the Spoc Information
        /// </summary>
        /// <returns></returns>
        public new int Update() {
            // The cache is cleared before both writes, so a concurrent read can still refill it
            // with pre-update data.
            CacheManager<DataSet>.Remove(string.Format("CachedSpocGetInfo_{0}", SpocId));
            base.Update();
            return DalSpoc.Update(InfoGoal, InfoStudent, StreamThemeId,DesignerListId, SpocId);
        }


        /// <summary>
        /// Create a new Spoc based on its parent idea
        /// </summary>
        /// <param name="pProjectId"></param>
        /// <param name="pAuthorId"></param>
        /// <param name="pTitle"></param>
        /// <returns></returns>

        public new int Create(int pProjectId, int pAuthorId, string pTitle) {
            // SpocId is still the old IdeaId here, so this clears the entry of whatever was loaded
            // before, not the new course.
            CacheManager<DataSet>.Remove(string.Format("CachedSpocGetInfo_{0}", SpocId));
            base.Create(pProjectId, pAuthorId, pTitle, string.Empty);
            int res = IdeaId;
            CreateFromIdea(res);
            return res;
        }

        /// <summary>
        /// The Spoc row is created for an existing idea, then the designer list and an optional
        /// first section are added, and Update persists DesignerListId.
        /// </summary>
        public int CreateFromIdea(int pIdeaId, bool createFirstSection = true) {
            CacheManager<DataSet>.Remove(string.Format("CachedSpocGetInfo_{0}", SpocId));
            int res = pIdeaId;
            DalSpoc.CreateFromIdea(res);
            Load(res);

            // Must follow Load so ProjectId, AuthorId, Title and any existing DesignerListId are
            // known; an existing list is reused.
            AddDesignerList();

            if (createFirstSection) AddSection("First section");
            Update();
            return res;
        }

        /// <summary>
        /// Add a session to the Spoc
        /// </summary>
        /// <param name="pStartDate"></param>
        /// <param name="pEndDate"></param>
        /// <param name="pType"></param>
        /// <param name="pCapacity"></param>
        /// <returns></returns>
        public int AddSession(DateTime pStartDate, DateTime pEndDate, string pType, int pCapacity) {
            SpocSession session = new SpocSession();
            return session.Create(this, pStartDate, pEndDate, pType, pCapacity);
        }
        /// <summary>
        /// Add a section to the Spoc
        /// </summary>
        /// <param name="pTitle"></param>
        /// <returns></returns>
        public int AddSection(string pTitle) {
            SpocSection section = new SpocSection();
            return section.Create(this, pTitle);
        }
        #region Designer methods
        public int AddDesignerList() {
            if (DesignerListId > 0) {
                return DesignerListId;
            }
            List designerList = new List();
            // The list name is built from the id, e.g. id 42 gives "SPOC-42-DESIGNER"; the author
            // becomes the first designer.
            designerList.Create(ProjectId, AuthorId, "SPOC-" + SpocId.ToString() + "-DESIGNER", "Designer list for SPOC " + Title, true);
            DesignerListId = designerList.ListId;
            designerList.AddPMember(AuthorId);
            return DesignerListId;
        }
        public DataSet AddDesigner(int nPmId) {
            DataSet dtstResult = new DataSet();
            // Nothing is added without a designer list or when the member is already a designer;
            // an empty DataSet is returned then.
            if (DesignerListId > 0 && !isPMDesigner(nPmId))
                dtstResult = DalSpoc.AddDesigner(nPmId, DesignerListId);
            return dtstResult;
        }
        public DataSet DeleteDesigner(int nPmId) {
            DataSet dtstResult = new DataSet();
            if (DesignerListId > 0)
                dtstResult = DalSpoc.DeleteDesigner(nPmId, DesignerListId);
            return dtstResult;
        }
        public DataSet GetDesigner() {
            DataSet dtstResult = new DataSet();
            if (DesignerListId > 0)
                dtstResult = DalSpoc.GetDesigner(SpocId, DesignerListId);
            return dtstResult;
        }
        #endregion

        /// <summary>
        /// Delete the Spoc
        /// </summary>
        /// <returns></returns>
        public new int Delete()
        {
            // The Spoc row is removed before the base idea.
            DalSpoc.Delete(SpocId);
            base.Delete();
            return 1;
        }
        /// <summary>
        /// Return the list of sections of the Spoc
        /// </summary>
        /// <returns></returns>
        public DataSet GetSections() {
            return DalSpoc.GetSections(SpocId);
        }
        /// <summary>
        /// Return the list of knowledges of the Spoc
        /// </summary>
        /// <returns></returns>
        public DataSet GetKnowledges() {
            return DalSpoc.GetKnowledges(SpocId);
        }
        /// <summary>
        /// Return the list of sessions of the Spoc
        /// </summary>
        /// <returns></returns>
        public DataSet GetSessions(int pPMId) {
            return GetLinkedEvents(pPMId);
        }
        /// <summary>
        /// Return the list of sessions of the Spoc
        /// </summary>
        /// <returns></returns>
        public DataSet GetAllSession() {
            return DalSpoc.GetAllSession(SpocId);
        }

        /// <summary>
        /// Return the enrollment information for a given member of the Spoc
        /// </summary>
        /// <param name="pPMId"></param>
        /// <returns></returns>
        public DataSet GetEnrollmentInfo(int pPMId) {
            return DalSpoc.GetEnrollmentInfo(pPMId, SpocId);
        }

        public int isPMEnrolled(int pPMId) {
            DataTable dtEnrollmentInfo = GetEnrollmentInfo(pPMId).Tables["result"];
            int sessionId = 0;
            int vres;

            // A numeric "session_id" in the web session is preferred when the member is accepted
            // in that session.
            if (HttpContext.Current != null
                && HttpContext.Current.Session["session_id"] != null &&
                int.TryParse(HttpContext.Current.Session["session_id"]?.ToString(), out sessionId)) {

                foreach (DataRow idrow in dtEnrollmentInfo.Rows) {
                    if (idrow["status"].ToString().ToUpper() == "ACCEPTED") {
                        // A session id of zero or less never matches here.
                        if (sessionId == int.Parse(idrow["session_id"].ToString()) && int.Parse(idrow["session_id"].ToString()) > 0) {
                            return sessionId;
                        }
                    }
                }
            }
            vres = -1;

            // Otherwise the first accepted row in the query's order wins; -1 means no accepted
            // enrollment.
            foreach (DataRow idrow in dtEnrollmentInfo.Rows) {
                if (idrow["status"].ToString().ToUpper() == "ACCEPTED") {
                    vres = int.Parse(idrow["session_id"].ToString());
                    break;
                }
            }
            return vres;
        }

        /// <summary>
        /// Return if the given Member is instructor of the Spoc
        /// </summary>
        /// <param name="pPMId"></param>
        /// <returns></returns>
        public int isPMInstructor(int pPMId) {
            if (!DalSpoc.IsInstructor(SpocId, pPMId))
                return -1;
            else
                return 1;
        }
        /// <summary>
        /// Return if the given PM is designer of the Spoc
        /// </summary>
        /// <param name="pPMId"></param>
        /// <returns></returns>
        public bool isPMDesigner(int pPMId) {
            
            // Cached for 1 per member and list, so adding or deleting a designer can take that
            // long to show here.
            DataSet ds = CacheManager<DataSet>.Get(
                string.Format("CachedisPMDesigner_{0}_{1}", pPMId, DesignerListId),
                () => DalSpoc.isPMDesigner(pPMId, DesignerListId),
                1);
            bool designer = false;
            // Reads the first row without checking it exists; a zero count means not a designer.
            if (ds.Tables["Result"].Rows[0]["count"] != DBNull.Value)
                designer = int.Parse(ds.Tables["Result"].Rows[0]["count"].ToString())>0;

            return designer;
        }
        /// <summary>
        /// Get the statistics of a given member
        /// </summary>
        /// <param name="pPMId"></param>
        /// <param name="pSessionId"></param>
        /// <param name="pSectionId"></param>
        /// <param name="pBeanId"></param>
        /// <returns></returns>
        public DataSet GetPMStats(int pPMId, int pSessionId, int pSectionId = -1, int pBeanId = -1) {
            return DalSpoc.GetPMStats(pPMId, pSessionId, pSectionId, pBeanId, SpocId);
        }

        /// <summary>
        /// Gets the knowledges of a given member for a given spoc optionnaly for a specific section
        /// </summary>
        /// <param name="pPMId"></param>
        /// <param name="pSessionId"></param>
        /// <param name="pSectionId"></param>
        /// <returns></returns>
        public DataSet GetPMKnowledges(int pPMId, int pSessionId, int pSectionId = -1) {
            return DalSpoc.GetPMKnowledges(pPMId, pSessionId, pSectionId, SpocId);
        }

        /// <summary>
        /// Gets the spoc illustration path
        /// </summary>
        /// <param name="pPrefix"></param>        
        /// <returns></returns>
        public string GetIllustration(string pPrefix) {
            // A path containing "/media/" or an absolute http(s) URL is returned as is, trimmed.
            if (!string.IsNullOrEmpty(Illustration) && Illustration.ToLower().Contains("/media/"))
                return Illustration.Trim();

            // An empty Illustration skips this check and falls through to the default path.
            if (!string.IsNullOrEmpty(Illustration) && (Illustration.Contains("http://") || Illustration.Contains("https://"))) {
                return Illustration.Trim();
            }

            // Fallback when no file exists, e.g. prefix "T1_" gives "/images/spoc/T1_default.jpg".
            string url = "/images/spoc/" + pPrefix + "default.jpg";

            string destFolder = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + ProjectId + "\\";
            string destinationFile = pPrefix + Illustration;

            // The thumbnail store is checked before the Spoc media store; the first existing file
            // wins.
            if (File.Exists(destFolder + destinationFile)) {
                return "/thumbnails/tipi_" + ProjectId + "/" + destinationFile;
            }
            else if (File.Exists(CfgVar.SPOCMEDIA_STORAGE_PATH + "tipi_" + ProjectId + "\\" + destinationFile)) {
                return "/spoc_media/tipi_" + ProjectId + "/" + destinationFile;
            }

            return url;
        }

        public void DeleteIllusFiles() {
            int project_id = ProjectId;

            string destFolder = CfgVar.SPOCMEDIA_STORAGE_PATH + "tipi_" + project_id + "\\";

            if (!string.IsNullOrEmpty(Illustration)) {
                // Each prefixed variant is deleted on its own so a failure on one does not stop
                // the others.
                try { System.IO.File.Delete(destFolder + "T1_" + Illustration); } catch { }
                try { System.IO.File.Delete(destFolder + "T2_" + Illustration); } catch (Exception) { }
                try { System.IO.File.Delete(destFolder + "PR_" + Illustration); } catch (Exception) { }

            }
        }

        public DataSet GetSyncAndCollabEvents() {
            return DalSpoc.GetSyncAndCollabEvents(SpocId);
        }

        public DataSet GetMissions() {
            return DalSpoc.GetMissions(SpocId);
        }

        public static int PMGetSpocElapsedTime(int pPMId, int pSpocId, int pSessionId) {
            return DalSpoc.PMGetSpocElapsedTime(pPMId, pSpocId, pSessionId);
        }
        public static DataSet GetSpocStat(int beanId, int pmId, int sessionId) {
            return DalSpoc.GetSpocStat(beanId, pmId, sessionId);
        }

        public static int PMGetSpocProgression(int pPMId, int pSpocId, int pSessionId) {
            return DalSpoc.PMGetSpocProgression(pPMId, pSpocId, pSessionId);
        }

        /// <summary>
        /// Generic version of GetPMKnowledges
        /// Gets the knowledges of a given member for a given spoc optionnaly for a specific section
        /// </summary>
        /// <param name="pSessionId"></param>
        /// <param name="pSectionId"></param>
        /// <returns></returns>
        public DataSet GetPMKnowledgesGeneric(int pSessionId, int pSectionId = -1) {
            return DalSpoc.GetPMKnowledgesGeneric(pSessionId, pSectionId, SpocId);
        }

        /// <summary>
        /// Gets the statistics of a spoc's section
        /// </summary>
        /// <param name="pSessionId"></param>
        /// <param name="pSectionId"></param>
        /// <returns></returns>
        public DataSet GetPMStatsGeneric(int pSessionId, int pSectionId = -1) {
            return DalSpoc.GetPMStatsGeneric(pSessionId, pSectionId, SpocId);
        }
        #endregion
    }
}
