/*
 * Extends an event to represent a scheduled session of a spoc, with its own linked instructor
 * list, member list, stream theme and community. Create writes the event, builds those linked
 * objects and stores the links in one DAL call. Each Add method returns the existing id when it is
 * already positive, and -1 means none exists yet. Load reads the base event first and then the
 * session row. Instructor checks are cached per pm and event, and AddInstructor and
 * DeleteInstructor clear that cache entry so that later checks see the change.
 */
using System;
using System.Data;
using System.Collections.Generic;
using galrovex;
using kernel;
using kernel.Enums;


namespace spoc
{
    public class SpocSession : kernel.Event
    {

        /// <summary>
        /// Reading returns the event id, but assigning reloads the whole session for that id rather
        /// than just storing the value.
        /// </summary>
        public int SessionId
        {
            get { return this.EventId; }
            set
            {
                Load(value);
            }
        }
       
        public int SpocId { get; set; } = -1;

        public int RegisteredPMCount { get; set; }
        public int RefusedPMCount { get; set; }
        public int PendingPMCount { get; set; }
        public int CommunityId { get; set; } = -1;
        public int InstructorListId { get; set; } = -1;
        public int MemberListId { get; set; } = -1;
        public int StreamThemeId { get; set; } = -1;
        public SpocSession()
        {
        }

        /// <summary>
        /// Exceptions from Load are swallowed, which leaves defaults such as -1 for any id not yet
        /// read.
        /// </summary>
        public SpocSession(int pSessionId)
        {
            try
            {
                Load(pSessionId);
            }
            catch (Exception)
            { }
        }

        public int Load(int pSessionId)
        {
            // The base event is loaded first. The session row then fills the session fields, and
            // any column holding DBNull keeps the current value.
            base.Load(pSessionId);
            DataSet ds = Dal.Spoc.DalSpocSession.Load(pSessionId);
            if (Utils.IsDataSetValid(ds))
            {
                if (ds.Tables["Result"].Rows[0]["spoc_id"] != DBNull.Value)
                    SpocId = int.Parse(ds.Tables["Result"].Rows[0]["spoc_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["instructorList_id"] != DBNull.Value)
                    InstructorListId = int.Parse(ds.Tables["Result"].Rows[0]["instructorList_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["memberList_id"] != DBNull.Value)
                    MemberListId = int.Parse(ds.Tables["Result"].Rows[0]["memberList_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["streamtheme_id"] != DBNull.Value)
                    StreamThemeId = int.Parse(ds.Tables["Result"].Rows[0]["streamtheme_id"].ToString());

                if (ds.Tables["Result"].Rows[0]["RegisteredPMCount"] != DBNull.Value)
                    RegisteredPMCount = int.Parse(ds.Tables["Result"].Rows[0]["RegisteredPMCount"].ToString());
                if (ds.Tables["Result"].Rows[0]["RefusedPMCount"] != DBNull.Value)
                    RefusedPMCount = int.Parse(ds.Tables["Result"].Rows[0]["RefusedPMCount"].ToString());
                if (ds.Tables["Result"].Rows[0]["PendingPMCount"] != DBNull.Value)
                    PendingPMCount = int.Parse(ds.Tables["Result"].Rows[0]["PendingPMCount"].ToString());
                if (ds.Tables["Result"].Rows[0]["community_id"] != DBNull.Value)
                    CommunityId = int.Parse(ds.Tables["Result"].Rows[0]["community_id"].ToString());
            }

            return 1;
        }

        public int Create(Spoc pSpoc, DateTime pStartDate, DateTime pEndDate, string pType, int pCapacity)
        {
            // The event title is the spoc title followed by both dates in the current culture's
            // short date format, in the form "Title ( start - end )".
            base.Create(pSpoc.ProjectId, pSpoc.AuthorId, pSpoc.Title + " ( " + pStartDate.ToShortDateString() + " - " + pEndDate.ToShortDateString() + " )", String.Empty, MessageType.COURSE);
            this.Type = pType;
            this.Capacity = pCapacity;
            this.LinkToIdea(pSpoc.SpocId);
            // SpocId is set before AddCommunity runs, because that method loads the spoc by SpocId
            // to build the community name.
            this.SpocId = pSpoc.SpocId;
            this.StartDate = pStartDate;
            this.EndDate = pEndDate;
            // This Update must come before the Add calls, which name their objects from EventId.
            base.Update();
            int iSessionId = EventId;

            AddInstructorList();
            AddMemberList();
            AddStreamTheme();
            // AddCommunity returns -1 when the project has no API consumer, and that -1 is stored
            // in the link as is. CommunityId takes the same value.
            int community_id = AddCommunity();
            CommunityId = community_id;

            // All four ids are persisted together, so if any Add step throws, nothing is linked.
            Dal.Spoc.DalSpocSession.SpocSessionLinkToEvent(iSessionId, InstructorListId, MemberListId, community_id, StreamThemeId);

            return (iSessionId);
        }

        public int AddInstructorList()
        {
            // Returns the existing list instead of creating a second one.
            if (InstructorListId > 0)
                return InstructorListId;
            List objInstructorists = new List();
            // The list is named "SPOCSESSION-" plus EventId plus "-INSTRUCTOR", so it needs
            // EventId from a created or loaded event.
            objInstructorists.Create(base.ProjectId, base.AuthorId, "SPOCSESSION-" + EventId.ToString() + "-INSTRUCTOR", "Instructor list for SPOC " + base.Title, true);
            InstructorListId = objInstructorists.ListId;
            return InstructorListId;
        }

        public int AddMemberList()
        {
            if (MemberListId > 0)
                return MemberListId;
            List objMemberList = new List();
            objMemberList.Create(base.ProjectId, base.AuthorId, "SPOCSESSION-" + EventId.ToString() + "-MEMBER", "Member list for the session " + base.Title, true);
            MemberListId = objMemberList.ListId;
            return MemberListId;
        }

        public int AddStreamTheme()
        {
            if (StreamThemeId > 0)
                return StreamThemeId;
            // The theme is added to the session's own project and is named from EventId.
            kernel.Project objProject = new Project(ProjectId);
            StreamThemeId = objProject.AddStreamTheme("SPOCSESSION-" + EventId.ToString());
            return StreamThemeId;
        }

        public int AddInstructor(int nPmId)
        {
            // Clearing the cache first makes the isPMInstructor check below read fresh data.
            // Clearing it again after the add makes later checks see the new membership.
            CacheManager<bool>.Remove(string.Format("CachedISPmInstructor_{0}_{1}", nPmId, EventId));

            // The pm is added to the lists only when both lists exist and the pm is not already
            // counted as an instructor. Super admins count as instructors, so they are not added.
            if (InstructorListId > 0 && MemberListId > 0 && !isPMInstructor(nPmId))
            {
                Dal.Spoc.DalSpocSession.AddInstructor(nPmId, InstructorListId, MemberListId);
                CacheManager<bool>.Remove(string.Format("CachedISPmInstructor_{0}_{1}", nPmId, EventId));
            }

            // The community grant with role "ADM" runs whether or not the list step added
            // anything. The method returns InstructorListId, which is -1 when no list exists.
            if (this.CommunityId > 0)
            {
                kernel.Project objCommunity = new Project(this.CommunityId);
                int member_id = new PMember(nPmId).MemberId;
                objCommunity.AddMember(member_id, "ADM");
            }

            return InstructorListId;
        }

        public DataSet DeleteInstructor(int nPmId)
        {
            CacheManager<bool>.Remove(string.Format("CachedISPmInstructor_{0}_{1}", nPmId, EventId));
            DataSet ds = new DataSet();
            // With no instructor list, an empty DataSet is returned.
            if (InstructorListId > 0)
            {
                ds = Dal.Spoc.DalSpocSession.DeleteInstructor(nPmId, InstructorListId, MemberListId);
            }

            if (this.CommunityId > 0)
            {
                kernel.PMember objPM = new kernel.PMember(nPmId);
                int member_id = objPM.MemberId;
                kernel.Project objCommunity = new Project(this.CommunityId);
                kernel.Member ObjMember = new kernel.Member(objPM.MemberId);
                // Looks up the person's membership in the session community so that it can be
                // revoked.
                kernel.ProjectMember objProjectMember = ObjMember.GetProjectMember(objCommunity.ProjectId);
                objProjectMember.Revoke();
            }

            return ds;
        }

        public DataSet GetInstructor()
        {
            DataSet ds = new DataSet();
            if (InstructorListId > 0)
            {
                ds = Dal.Spoc.DalSpocSession.GetInstructor(SessionId, InstructorListId);
            }
            return ds;
        }

        public List<PMember> GetInstructorToList()
        {
            DataSet ds = new DataSet();
            List<PMember> instructors = new List<PMember>();
            if (InstructorListId > 0)
            {
                ds = Dal.Spoc.DalSpocSession.SpocGetInstructor(SessionId, InstructorListId);
                if (Utils.IsDataSetValid(ds))
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        PMember UserInstructor = new PMember(Convert.ToInt32(row["pm_id"]));
                        instructors.Add(UserInstructor);
                    }
                }
            }
            return instructors;
        }

        public bool isPMInstructor(int pPMId)
        {
            // Cached under the same key that AddInstructor and DeleteInstructor clear. On a cache
            // miss, the value comes from CachedIsPMInstructor.
            return CacheManager<bool>.Get(string.Format("CachedISPmInstructor_{0}_{1}", pPMId, EventId),
            () => CachedIsPMInstructor(pPMId),
            1,
            false);
        }

        public bool CachedIsPMInstructor(int pPMId)
        {
            bool ret = false;
            PMember pm = new PMember(pPMId);
            // The result is true when the pm is on the instructor list, or when its "SuperAdmin"
            // extended property parses as true. A missing or unparsable value counts as false.
            ret = pm.IsMemberOfTheList(InstructorListId);

            bool isSuperAdmin = false;
            if (bool.TryParse(pm.GetExtProp("SuperAdmin"), out isSuperAdmin) && isSuperAdmin == true)
                ret = true;

            return ret;
        }

        public int AddCommunity()
        {
            if (CommunityId > 0)
                return CommunityId;
            kernel.Project objProject = new Project(ProjectId);
            int consumerId = -1;
            try
            {
                // Any failure while reading the project's default API consumer, such as a missing
                // table or row, leaves consumerId at -1.
                consumerId = int.Parse(objProject.GetDefaultAPIConsumerInfo().Tables["result"].Rows[0]["consumer_id"].ToString());
            }
            catch { }
            if (consumerId <= 0)
                return -1;
            kernel.Consumer objConsumer = new Consumer(consumerId);

            Spoc objSpoc = new Spoc(SpocId);

            // The community code is "Community-" plus the session id, and its name is "Spoc " plus
            // the spoc title.
            string communityCode = "Community-" + SessionId.ToString();
            string communityName = "Spoc " + objSpoc.Title;

            return objConsumer.CreateTipi(communityCode, communityName);
        }

        public int RegisterSession(int pPmId, bool sendMail = true, int assignerId = 0, bool? mandatory = default(bool?))
        {
            // Community membership takes the member id, while the session list takes the pm id.
            int MemberPmId = new PMember(pPmId).MemberId;
            if (this.CommunityId > 0)
            {
                kernel.Project objCommunity = new Project(this.CommunityId);
                // The member is added with an empty role, unlike instructors, who get "ADM". The
                // method returns 1 in every case that does not throw.
                objCommunity.AddMember(MemberPmId, "");
            }
            //Ajouter l'utilisateur dans la liste des participants de la session.
            kernel.List listMember = new List(MemberListId);
            listMember.AddPMember(pPmId);

            return 1;

        }

        public DataSet GetMissions()
        {
            return Dal.Spoc.DalSpocSession.GetMissions(SpocId, SessionId);
        }
    }
}
