/*
 * Loads events through the data layer and a generic mapper, creates them as flagged messages, and
 * forwards registration, instructor, linked-idea and place calls to the event data classes.
 * MapDelegate attaches lookup delegates so a loaded event can reach its author, instructors,
 * linked idea, address and message-level data through itself; within this class, only the
 * single-argument Get applies it. ExportToCalendar turns one event into iCalendar text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using kernel;
using System.Net.Mail;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Entities;
using Dal.Message;

namespace Services
{
    public static class ServicesEvent
    {
        /// <summary>
        /// Loads through DalEvent with the member id and returns the mapped event without
        /// delegates, unlike Get(eventId).
        /// </summary>
        public static EntityEvent Get(int eventId,int pMemberId)
        {
            var ds = DalEvent.Load(eventId,pMemberId);
            var mapper = new Mapper<EntityEvent>();            
            return mapper.MapRow(ds);
        }

        public static EntityEvent Get(int eventId)
        {
            // Reads the event as a message row through DalMessage; the using block disposes the
            // DataSet once mapping is done.
            using (var ds = DalMessage.Load(eventId))
            {
                var mapper = new Mapper<EntityEvent>();
                return MapDelegate(mapper.MapRow(ds));
            }
        }

        /// <summary>
        /// The message type defaults to Idea. IsEvent is set after ServicesMessage.Create, so the
        /// message is saved again, and only the new id is returned.
        /// </summary>
        public static int Create(int pProjectId, int pAuthorId, string pTitle, string pContent, bool pAllowComments, string pDestinationType, int pDestinationId, int resourceId, kernel.Enums.MessageType messageType = kernel.Enums.MessageType.Idea)
        {
            var newMessage = ServicesMessage.Create(pProjectId, pAuthorId, pTitle, pContent, pAllowComments, pDestinationType, pDestinationId, resourceId, messageType);
            newMessage.IsEvent = true;
            ServicesMessage.Save(newMessage);
            if (pDestinationType != "P") //On ne notifie pas le message de création de promotion
            {
                ServicesMessage.Notify(newMessage);
            }

            return newMessage.MessageId;

        }

        /// <summary>
        /// Runs the same query and mapping as GetLinkedIdea.
        /// </summary>
        public static EventIdea GetLinkedIdeaId(int eventId)
        {
            var ds = new DataSet();
            ds = DalEvent.GetLinkedIdeaId(eventId);
            var mapper = new Mapper<EventIdea>();
            return mapper.MapRow(ds);
        }

        public static int GetLinkedIdeaIdInt(int eventId)
        {
            var ds = new DataSet();
            // Reads IdeaId from the first row of the first table; FirstOrDefault gives 0 when
            // there are no rows, and Field<int> throws on a DBNull value.
            return DalEvent.GetLinkedIdeaId(eventId).Tables[0].AsEnumerable().Select(row => row.Field<int>("IdeaId")).FirstOrDefault();
        }

        /// <summary>
        /// Builds a VCALENDAR holding one VEVENT, with CRLF line ends. Start, end and stamp are
        /// converted to UTC and written as yyyyMMddTHHmmssZ, so a 14:30:00 start in a UTC+2 zone is
        /// written as T123000Z after the date. DTSTAMP is the current time. An ATTENDEE line is
        /// added only when pAttendee is non-empty. UID joins the event and project ids with an
        /// underscore. Location, description and summary pass through txt2js, and the content is
        /// converted from HTML to text first.
        /// </summary>
        public static string ExportToCalendar(EntityEvent @event, string pAttendee="")
        {
            EntityPMember author = ServicesPMember.Get(@event.AuthorId);
            string calendar = "BEGIN:VCALENDAR\r\nPRODID:-//selnoRa//jaltarel 2.0//EN\r\nVERSION:2.0\r\nCALSCALE:GREGORIAN\r\nMETHOD:PUBLISH\r\nBEGIN:VEVENT\r\nDTSTAMP:"
                + DateTime.Now.ToUniversalTime().ToString("yyyyMMdd\\THHmmss\\Z") + "\r\nSEQUENCE:0\r\nORGANIZER;CN=" + author.Member.EmailCalcultated + ":mailto:" + author.Member.EmailCalcultated + "\r\n"
                + (!string.IsNullOrEmpty(pAttendee) ? "ATTENDEE;CN=" + pAttendee + ";RSVP=TRUE:MAILTO:" + pAttendee + "\r\n" : "")
                + "DTSTART:" + @event.StartDate.ToUniversalTime().ToString("yyyyMMdd\\THHmmss\\Z") + "\r\nDTEND:" + @event.EndDate.ToUniversalTime().ToString("yyyyMMdd\\THHmmss\\Z") + "\r\nUID:" + @event.EventId + "_" + @event.ProjectId + "@events.example\r\n"
                + "LOCATION:" + galrovex.Utils.txt2js(@event.Location) + "\r\nDESCRIPTION:" + galrovex.Utils.txt2js(galrovex.Utils.htm2txt(@event.Content)) + "\r\nSUMMARY:" + galrovex.Utils.txt2js(@event.Title)
                + "\r\nCLASS:PUBLIC\r\nSTATUS:CONFIRMED\r\nPARTSTAT:NEEDS-ACTION\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";
            return calendar;
        }


        public static void LinkToIdea(int eventId, int ideaId, int? sessionId = null, int? beanId = null)
        {
            DalEvent.LinkToIdea(eventId, ideaId, sessionId, beanId);
        }

        public static EventIdea GetLinkedIdea(int eventId)
        {
            var ds = DalEvent.GetLinkedIdeaId(eventId);
            var mapper = new Mapper<EventIdea>();
            return mapper.MapRow(ds);
        }


        /// <summary>
        /// Returns the linked idea, or null when no link row maps.
        /// </summary>
        public static EntityIdea GetLinkedResource(int eventId)
        {
            var ds = DalEvent.GetLinkedIdeaId(eventId);
            var mapper = new Mapper<EventIdea>();
            EventIdea ei = mapper.MapRow(ds);
            if (ei != null)
                return ServicesIdea.Get(ei.IdeaId);
            else
                return null;
        }

        /// <summary>
        /// A call passing only eventId binds to the one-parameter overload under C# overload rules,
        /// so this one runs only when IsStateless is given; it passes the negated flag to
        /// ServicesIdea.Get.
        /// </summary>
        public static EntityIdea GetLinkedResource(int eventId, bool IsStateless = false)
        {
            var ds = DalEvent.GetLinkedIdeaId(eventId);
            var mapper = new Mapper<EventIdea>();
            EventIdea ei = mapper.MapRow(ds);
            if (ei != null)
                return ServicesIdea.Get(ei.IdeaId, !IsStateless);
            else
                return null;
        }

        public static bool ManageRegistration(int pmId, string status, int eventId, int projectMemberEditorId)
        {
            // The arguments are reordered for the data layer, which takes the event id first; the
            // result is true when it returns a count above zero.
            return DalEvent.ManageRegistration(eventId, pmId, status, projectMemberEditorId) > 0;
        }

        /// <summary>
        /// An empty status is passed to the data layer unchanged, and the mapped members get their
        /// delegates from ServicesPMember.
        /// </summary>
        public static List<EntityPMember> GetRegistrationList(int eventId, string status = "")
        {
            var ds = DalEvent.GetRegistrationList(eventId, status);
            var mapper = new Mapper<EntityPMember>();
            return ServicesPMember.MapDelegates(mapper.MapList(ds));
        }

        public static List<EntityEventRegistration> GetEventRegistrationList(int eventId, int resourceId, string status = "")
        {
            // The mapped registrations get no delegates.
            var ds = DalEvent.GetEventRegistrationList(eventId, resourceId, status);
            var mapper = new Mapper<EntityEventRegistration>();
            return mapper.MapList(ds);
        }

        public static List<EntityEventRegistration> GetRegistrationsByPromotionType(int eventId, int resourceId, string promotionType, string status = "")
        {
            var ds = DalEvent.GetRegistrationsByPromotionType(eventId, resourceId, promotionType, status);
            var mapper = new Mapper<EntityEventRegistration>();
            return mapper.MapList(ds);
        }

        public static void setType(string eventType, int eventId)
        {
            // The data layer takes the event id first, the reverse of this method's parameters.
            DalEvent.setEventType(eventId, eventType);
        }

        public static int GetRegistrationCount(int eventId)
        {
            return DalEvent.GetRegistrationCount(eventId);
        }

        public static int SaveInstructor(int messageId, int instructorId, int id = 0)
        {
            return DalEventInstructor.SaveInstructor(messageId, instructorId, id);
        }

        public static List<EntityPMember> GetInstructors(int messageId)
        {
            var ds = DalEventInstructor.GetInstructors(messageId);
            var mapper = new Mapper<EntityPMember>();
            return mapper.MapList(ds);
        }

        public static List<EntityPMember> GetAllInstructors()
        {
            var ds = DalEventInstructor.GetAllInstructors();
            var mapper = new Mapper<EntityPMember>();
            return mapper.MapList(ds);
        }

        public static void DeleteInstructor(int messageId, int instructorId = 0)
        {
            DalEventInstructor.DeleteInstructor(messageId, instructorId);
        }

        public static IEnumerable<EntityPlace> GetAllUsedPlaces(int projectId)
        {
            var ds = DalEvent.GetAllUsedPlaces(projectId);
            var mapper = new Mapper<EntityPlace>();
            return mapper.MapList(ds);
        }

        #region private
        /// <summary>
        /// Mapping delegate to recover property instances of the event itself
        /// </summary>
        /// <param name="event">The event</param>
        /// <returns>The event mapped with delegates</returns>
        public static EntityEvent MapDelegate(EntityEvent @event)
        {
            if (@event != null)
            {
                @event.GetIllustration = ServicesMessage.GetIllustration;
                @event.GetInstructors = GetInstructors;
                @event.GetOrganizations = ServicesMessage.GetOrganizations;
                @event.GetDestinations = ServicesMessage.GetDestination;
                @event.GetDocuments = ServicesMessage.GetDocuments;
                @event.GetExtProps = ServicesMessage.GetExtProps;
                @event.GetComments = ServicesMessage.GetComments;
                @event.GetAuthor = ServicesPMember.Get;
                @event.GetResource = GetLinkedResource;
                @event.GetAddress = GetAddress;
                @event.GetOrganizationByListId = ServicesOrganisation.GetByListId;
            }

            return @event;
        }

        public static bool HasUpcomingIdeaEvents(int ideaId)
        {
            return false;
        }

        public static void UpdateRegistration(EntityEventRegistration entityEventRegistration)
        {
            DalEvent.UpdateRegistration(entityEventRegistration);
        }

        public static string GetAddress(int sessionId, string location)
        {
            // Takes the first place of Normal type for the session and returns its trimmed
            // address, which is null when Address is null.
            var address = ServicesMessage.GetPlaces(sessionId).Where(x => x.Type == kernel.Enums.PlaceType.Normal).FirstOrDefault();
            if (address != null)
            {
                return address.Address?.Trim();
            }

            // Otherwise it joins location, SYS_PostalCode and City with spaces, so "Main St",
            // "1000" and "Town" give "Main St 1000 Town". Null parts become empty strings in the
            // concatenation, which leaves extra spaces.
            return location?.Trim() + " " + ServicesMessage.GetExtProp("SYS_PostalCode", sessionId)?.ToString()?.Trim() + " " + ServicesMessage.GetExtProp("City", sessionId)?.ToString()?.Trim();
        }

        public static List<EntityEvent> GetProjectMemberEventsInResource(int resourceId, int projectMemberId, string status)
        {
            var ds = DalEvent.GetProjectMemberEventsInResource(resourceId, projectMemberId, status);
            var mapper = new Mapper<EntityEvent>();
            // The events come back without delegates, unlike Get(eventId).
            return mapper.MapList(ds);
        }

        public static List<EntityEvent> GetProjectMemberAcceptedEventsInResource(int resourceId)
        {
            // The current project member's events; with none, the lookup runs with project member id 0.
            return GetProjectMemberEventsInResource(resourceId, Common.CurrentPMember?.PMemberId ?? 0, "ACCEPTED");
        }

        /// <summary>
        /// Returns null when the data layer returns no DataSet, otherwise the rows of its first
        /// table.
        /// </summary>
        public static EnumerableRowCollection<DataRow> FilterSessionsByProjectMember(int ProjectId, int ProjectMemberId, DateTime startDate, DateTime endDate)
        {
            DataSet ds = DalEvent.FilterSessionsByProjectMember(ProjectId, ProjectMemberId, startDate, endDate);

            if (ds == null)
                return null;

            return ds.Tables[0].AsEnumerable();
        }

        /// <summary>
        /// Same pattern as FilterSessionsByProjectMember, applied to the promotion query.
        /// </summary>
        public static EnumerableRowCollection<DataRow> FilterPromotionsByProjectMember(int ProjectId, int ProjectMemberId, DateTime startDate, DateTime endDate)
        {
            DataSet ds = DalEvent.FilterPromotionsByProjectMember(ProjectId, ProjectMemberId, startDate, endDate);

            if (ds == null)
                return null;

            return ds.Tables[0].AsEnumerable();
        }
        #endregion


    }
}
