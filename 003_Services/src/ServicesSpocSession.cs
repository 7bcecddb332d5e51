using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using Entities;
using Dal.Spoc;
using Dal.Message;

namespace Services
{
    /// <summary>
    /// Service for SPOC sessions
    /// </summary>
    public static class ServicesSpocSession
    {
        /// <summary>
        /// Return an event linked to a session
        /// </summary>
        /// <param name="spocSessionId">Session Id</param>
        /// <returns>Event</returns>
        public static EntityEvent GetHasEvent(int spocSessionId)
        {
            // This loads the session row by its id and maps it as an event, so the session and its
            // event share one id.
            DataSet ds = DalSpocSession.Load(spocSessionId);
            var m = new Mapper<EntityEvent>();
            return m.MapRow(ds);            
        }

        /// <summary>
        /// Gest a spoc session
        /// </summary>
        /// <param name="pSessionId">Session Id</param>
        /// <returns>Spoc session</returns>
        public static EntitySpocSession Get(int pSessionId)
        {
            DataSet ds = DalSpocSession.Load(pSessionId);
            var m = new Mapper<EntitySpocSession>();
            return m.MapRow(ds);
        }

        /// <summary>
        /// Creates a spoc session via an event
        /// </summary>
        /// <param name="spoc">Spoc</param>
        /// <param name="startDate">Session start date</param>
        /// <param name="endDate">Session end date</param>
        /// <param name="type">Session type</param>
        /// <param name="capacity">Session capacity</param>
        /// <param name="freeSession">IS this a free session?</param>
        /// <param name="isEvent">Is this an event?</param>
        /// <returns>The spoc session id</returns>
        public static int Create(EntitySpoc spoc, DateTime startDate, DateTime endDate, string type, int capacity, bool freeSession = false, bool isEvent = false)
        {
            
            // The event title carries the spoc title and both dates in the short date format of
            // the current culture, for example "Intro ( 01/02/2020 - 03/02/2020 )".
            EntityMessage evt = ServicesMessage.Create(spoc.ProjectId, spoc.AuthorId, spoc.Title + " ( " + startDate.ToShortDateString() + " - " + endDate.ToShortDateString() + " )", string.Empty, false, "E", 0, spoc.IdeaId, kernel.Enums.MessageType.EVENT);
            evt.EventType = type;
            evt.EventCapacity = capacity;
            evt.StartDate = startDate;
            evt.EndDate = endDate;
            // The event is saved before anything else is linked, because every later step keys off
            // evt.MessageId.
            ServicesMessage.Save(evt);
            // Free sessions and plain events both get the event flag, so a session is flagged when
            // either parameter is true.
            if (freeSession || isEvent)
            {
                ServicesMessage.SetMessageIsEvent(evt.MessageId);
            }
            ServicesEvent.LinkToIdea(evt.MessageId, spoc.SpocId, null, null);
            // Each list and the theme is named after the event id, so one event gets exactly one
            // set of names, such as "SPOCSESSION-42-INSTRUCTOR".
            int instructorListId = AddInstructorList(evt.MessageId, evt.ProjectId, evt.AuthorId, evt.Title);
            int memberListId = AddMemberList(evt.MessageId, evt.ProjectId, evt.AuthorId, evt.Title);
            int themeId = AddStreamTheme(evt.MessageId, evt.ProjectId);
            // AddCommunity returns -1 when the project has no usable API consumer, and that -1 is
            // stored as the community id.
            int communityId = AddCommunity(evt.ProjectId, spoc.SpocId, evt.MessageId);           
            // This call has to run last, because it needs every id created above.
            DalSpocSession.SpocSessionLinkToEvent(evt.MessageId, instructorListId, memberListId, communityId, themeId);
            return evt.MessageId;
        }

        /// <summary>
        /// Attach a session to a spoc
        /// </summary>
        /// <param name="spocId">Spoc Id</param>
        /// <param name="messageId">Session Id</param>
        /// <returns></returns>
        public static int AttachSession(int spocId, int messageId)
        {            
            EntityMessage evt = ServicesMessage.Get(messageId);
            // Unlike AttachToEvent, this also links the event to the spoc before it builds the
            // lists, theme and community.
            ServicesEvent.LinkToIdea(evt.MessageId, spocId, null, null); 
            int instructorListId = AddInstructorList(evt.MessageId, evt.ProjectId, evt.AuthorId, evt.Title);
            int memberListId = AddMemberList(evt.MessageId, evt.ProjectId, evt.AuthorId, evt.Title);
            int themeId = AddStreamTheme(evt.MessageId, evt.ProjectId);
            int communityId = AddCommunity(evt.ProjectId, spocId, evt.MessageId);
            DalSpocSession.SpocSessionLinkToEvent(evt.MessageId, instructorListId, memberListId, communityId, themeId);
            return evt.MessageId;
        }

        /// <summary>
        /// Attach a session to an event
        /// </summary>
        /// <param name="sessionId">Session Id</param>
        /// <param name="spocId">Spoc Id</param>
        /// <param name="freeSession">Is this a free session?</param>
        /// <returns>SessionId</returns>
        public static int AttachToEvent(int sessionId, int spocId, bool freeSession)
        {
            // The event is not linked to the spoc here, only to the new lists, theme and
            // community, and the caller's sessionId is returned unchanged.
            EntityMessage evt = ServicesMessage.Get(sessionId);
            int instructorListId = AddInstructorList(evt.MessageId, evt.ProjectId, evt.AuthorId, evt.Title);
            int memberListId = AddMemberList(evt.MessageId, evt.ProjectId, evt.AuthorId, evt.Title);
            int themeId = AddStreamTheme(evt.MessageId, evt.ProjectId);
            int communityId = AddCommunity(evt.ProjectId, spocId, evt.MessageId);
            DalSpocSession.SpocSessionLinkToEvent(evt.MessageId, instructorListId, memberListId, communityId, themeId);
            return sessionId;
        }

        /// <summary>
        /// Add an instructor list
        /// </summary>
        /// <param name="eventId">Event Id</param>
        /// <param name="projectId">Project Id</param>
        /// <param name="authorId">Author Id</param>
        /// <param name="title">List name</param>
        /// <returns>List Id</returns>
        public static int AddInstructorList(int eventId, int projectId, int authorId, string title)
        {
            // The list name is built from the event id and acts as a stable key for the session's
            // instructor list.
            var instructorList = ServicesList.Create(projectId, authorId, "SPOCSESSION-" + eventId + "-INSTRUCTOR", "Instructor list for SPOC " + title, true, null, false);
            return instructorList.ListId;
        }

        /// <summary>
        /// Add a session member list
        /// </summary>
        /// <param name="eventId">Event Id</param>
        /// <param name="projectId">Project Id</param>
        /// <param name="authorId">Author Id</param>
        /// <param name="title">List name</param>
        /// <returns>List Id</returns>
        public static int AddMemberList(int eventId, int projectId, int authorId, string title)
        {
            var memberList = ServicesList.Create(projectId, authorId, "SPOCSESSION-" + eventId + "-MEMBER", "Member list for the session " + title , true, null, false);
            return memberList.ListId;
        }

        /// <summary>
        /// Add a major theme
        /// </summary>
        /// <param name="eventId">Event Id</param>
        /// <param name="projectId">Project Id</param>
        /// <returns>The theme Id</returns>
        public static int AddStreamTheme(int eventId, int projectId)
        {
            return ServicesProject.AddStreamTheme("SPOCSESSION-" + eventId, projectId);
        }

        /// <summary>
        /// Add a new instructor for spoc session
        /// </summary>
        /// <param name="projectMemberId">Instructor project member Id</param>
        /// <param name="sessionId">Session Id</param>
        /// <returns>True if the instructor is added to the session</returns>
        public static bool AddInstructor(int projectMemberId, int sessionId)
        {

            EntitySpocSession ses = Get(sessionId);
            // Nothing happens for a missing session or a non-positive member id, and the method
            // returns false.
            if (ses != null && projectMemberId > 0)
            {
                // Both list ids are passed, so the data layer can touch the member list as well as
                // the instructor list.
                DalSpocSession.AddInstructor(projectMemberId, ses.InstructorListId, ses.MemberListId);
                // True is returned only when the session has a community, even though the lists
                // were already updated above.
                if (ses.CommunityId > 0)
                {
                    EntityProject project = ServicesProject.Get(ses.CommunityId);
                    // The check is made against the instructor's membership, and only when the
                    // instructor is not in the community is the instructor added.
                    EntityPMember pMember = ServicesPMember.Get(projectMemberId);
                    if (ServicesMember.GetProjectMemberId(project.ProjectId, pMember.MemberId) < 1)
                    {
                        ServicesProject.AddMember(project.ProjectId, pMember.MemberId, "");
                        // The cached project-member lookup for this project and member is cleared,
                        // so the new membership shows up right away.
                        galrovex.CacheManager<int>.Remove(string.Format("CachedProjectMember_{0}_{1}", project.ProjectId, pMember.MemberId));
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Delete an instructor for spoc session
        /// </summary>
        /// <param name="projectMemberId">Instructor project member Id</param>
        /// <param name="sessionId">Session Id</param>
        /// <returns>True if the instructor is deleted from the session</returns>
        public static bool DeleteInstructor(int projectMemberId, int sessionId)
        {
            
            EntitySpocSession ses = Get(sessionId);
            if (ses != null && projectMemberId > 0)
            {
                DalSpocSession.DeleteInstructor(projectMemberId, ses.InstructorListId, ses.MemberListId);
                if (ses.CommunityId > 0)
                {
                    EntityProject project = ServicesProject.Get(ses.CommunityId);
                    // This mirrors AddInstructor: the instructor's community membership is revoked
                    // only when the instructor belongs to the community.
                    EntityPMember pMember = ServicesPMember.Get(projectMemberId);
                    if (ServicesMember.GetProjectMemberId(project.ProjectId, pMember.MemberId) > 0)
                    {
                        ServicesPMember.Revoke(ServicesMember.GetProjectMemberId(project.ProjectId, pMember.MemberId));
                        galrovex.CacheManager<int>.Remove(string.Format("CachedProjectMember_{0}_{1}", project.ProjectId, pMember.MemberId));
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the instructors of a session
        /// </summary>
        /// <param name="instructorListId">list id of instructors</param>
        /// <param name="sessionId">Session Id</param>
        /// <returns>project members</returns>
        public static List<EntityPMember> GetInstructor(int instructorListId, int sessionId)
        {
            var m = new Mapper<EntityPMember>();
            var ds = new DataSet();
            // With a list id of zero or less, the empty DataSet is mapped instead of querying, and
            // the result is an empty list.
            if (instructorListId > 0)
            {
                ds = DalSpocSession.GetInstructor(sessionId, instructorListId);
            }
            return m.MapList(ds);

        }

        /// <summary>
        /// Has a project member instructor access on a session
        /// </summary>
        /// <param name="instructorListId">List id of the instructors</param>
        /// <param name="projectMemberId">Project member Id</param>
        /// <returns>True if the project member is an instructor of the session</returns>
        public static bool IsInstructor(int instructorListId, int projectMemberId)
        {
            return ServicesPMember.IsMemberOfTheList(instructorListId, projectMemberId);
        }

        /// <summary>
        /// Adds a community to a session
        /// </summary>
        /// <param name="projectId">Project Id</param>
        /// <param name="spocId">Spoc Id</param>
        /// <param name="sessionId">Session Id</param>
        /// <returns>CommunityId</returns>
        public static int AddCommunity(int projectId, int spocId, int sessionId)
        {
            EntityConsumer consumer = ServicesProject.GetDefaultAPIConsumerInfo(projectId);
            // Without a default API consumer no community can be created, and -1 is the "no
            // community" value that callers test with "> 0".
            if (consumer == null || consumer.ConsumerId <= 0)
            {
                return -1;
            }
            EntitySpoc spoc = ServicesSpoc.Get(spocId);
            string name = "Community-" + sessionId;
            string title = "Spoc " + spoc.Title;
            // The new community is named "Community-" followed by the session id and is owned by
            // the consumer's member, within the consumer's MaxTipiCount.
            return ServicesConsumer.CreateTipi(name, title, consumer.MemberId, consumer.MaxTipiCount, consumer.ConsumerId);
        }

        /// <summary>
        /// Registers a project member to a session and to a community
        /// </summary>
        /// <param name="pmId">Project member Id</param>
        /// <param name="sessionId">Session Id</param>
        /// <param name="communityId">Community Id</param>
        /// <param name="memberListId">Member list Id</param>
        /// <returns>1 if OK</returns>
        public static int RegisterSession(int pmId, int sessionId, int communityId, int memberListId)
        {
            // Only the community step is skipped when there is no community; the member is still
            // added to the session member list.
            if (communityId > 0)
            {
                EntityPMember pmEntity = ServicesPMember.Get(pmId);
                if (pmEntity != null)
                {
                    ServicesProject.AddMember(communityId, pmEntity.MemberId, "");
                }
            }
            ServicesList.AddPMember(pmId, memberListId);
            // The return value is always 1.
            return 1;
        }

        /// <summary>
        /// Cancels a session registration of a project member
        /// </summary>
        /// <param name="projectMemberId">Project member Id</param>
        /// <param name="sessionId">Session Id</param>
        public static void CancelRegisterSession(int projectMemberId, int sessionId)
        {
            // Every exception is swallowed, so cancelling never throws, and a failure part way
            // through can leave the registration cancelled while the community membership stays.
            try
            {
                if (sessionId > 0)
                {
                    EntitySpocSession session = Get(sessionId);
                    if (session != null && session.SessionId > 0)
                    {
                        ServicesPMember.CancelEventRegistration(sessionId, projectMemberId, Common.CurrentCulture, "CANCELED");
                        if (session.CommunityId > 0)
                        {
                            EntityPMember pm = ServicesPMember.Get(projectMemberId);
                            // This assumes the member has a project member in the community; if
                            // not, the exception is swallowed by the catch below.
                            ServicesPMember.Revoke(ServicesMember.GetProjectMember(session.CommunityId, pm.MemberId).PMemberId);
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets all the spoc session sections
        /// </summary>
        /// <param name="sessionId">Session Id</param>
        /// <returns>List of SpocSessionSections</returns>
        public static List<EntitySpocSessionSection> GetAllSessionSection(int sessionId)
        {
            DataSet ds = DalSpocSession.GetAllSessionSection(sessionId);
            var m = new Mapper<EntitySpocSessionSection>();
            return m.MapList(ds);

        }
    }
}
