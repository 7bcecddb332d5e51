/*
 * Adds event behaviour to the inherited message type. Type and Capacity map onto base members, and
 * create, update, notification, registration, idea-link and instructor calls go through DalEvent
 * and DalEventInstructor keyed by EventId, which is the inherited MessageId. Create runs the base
 * insert, then a second base update that flags the message as an event, then calls Notify for the
 * author unless the destination type is "P". ExportToCalendar turns the loaded fields into
 * single-event iCalendar text. LinkedIdea and RegistrationCount query the database on every read
 * instead of caching a value.
 */
using System;
using System.Collections.Generic ;
using System.Data ;
using System.IO;
using galrovex ;
using Entities;
using Dal.Message;
using kernel.Mapping;

namespace kernel
{
    public class Event : Message
    {   
        /// <summary>
        /// Read-only alias of the base MessageId; it only has a meaningful value after Load or
        /// Create has set that id.
        /// </summary>
        public int EventId
        { 
            get { return base.MessageId ; } 
        }

        public string Type
        {
            get { return base.EventType; }
            set { base.EventType = value; }
        }

        public int Capacity
        {
            get { return base.EventCapacity; }
            set { base.EventCapacity = value; }
        }

        /// <summary>
        /// Each read queries the link and builds a new Idea. The property gives null when no link
        /// maps or when its IdeaId is 0 or less.
        /// </summary>
        public Idea LinkedIdea
        {
            get
            {
                EventIdea ideaId = GetLinkedIdeaId();
                if(ideaId != null && ideaId.IdeaId > 0)
                {
                    return new Idea(ideaId.IdeaId);
                }
                else
                    return null;
            }
        }

        public int SessionId { set; get; }

        /// <summary>
        /// Counted by the database on each read, not stored on the instance.
        /// </summary>
        public int RegistrationCount
        {
            get{ return GetRegistrationCount(); }
        }
        #region constructor

        public Event() 
        {} 
        public Event( int pEventId )
        {
            this.Load( pEventId ) ;
        }

        #endregion

        #region CRUD methods :  Create - Read - Update - Delete

        /// <summary>
        /// base.Create sets the message id, so it must run before the IsEvent update and before
        /// Notify, since both use that id. nRes is returned as base.Create gave it, and the later
        /// steps run whatever its value.
        /// </summary>
        public override int Create( int pProjectId, int pAuthorId, string pTitle, string pContent, bool pAllowComments, string pDestinationType, int pDestinationId, Enums.MessageType messageType = Enums.MessageType.Message )
        {
            int nRes = base.Create( pProjectId, pAuthorId, pTitle, pContent, pAllowComments, pDestinationType, pDestinationId, messageType ) ;
            this.IsEvent = true;
            base.Update(); /* Mise à jour : isEvent = 1*/
            //Notification automatique de l'auteur, sauf pour le type de destination "P"
            if (pDestinationType != "P") 
            {
                this.Notify(pAuthorId);
            }
            return nRes ;
        }

        /// <summary>
        /// Writes the event type through its own DalEvent call before the base update, then returns
        /// 1 whatever the outcome of either call.
        /// </summary>
        public override int Update()
        {
            this.setType(base.EventType);
            base.Update();
            return 1;
        }
        #endregion
        #region Notofication
        /// <summary>
        /// Checks the same EventId, member and "e" arguments that Notify writes.
        /// </summary>
        public bool IsNotificationOn(int pMemberId)
        {
            return Dal.Message.DalEvent.IsNotificationOn( this.EventId, pMemberId, "e" );
        }
        /// <summary>
        /// Notification par défaut
        /// </summary>
        /// <param name="pMemberId"></param>
        /// <returns></returns>
        public bool Notify( int pMemberId )
        {
            return Dal.Message.DalEvent.Notify( this.EventId, pMemberId, "e" );
        }
        /// <summary>
        /// Notification si elle n'est pas déjà active
        /// </summary>
        /// <param name="pMemberId"></param>
        /// <param name="bForced"></param>
        /// <returns></returns>
        public bool Notify(int pMemberId, bool bForced)
        {
            // When the member is already notified, this returns true without writing anything;
            // otherwise it falls through to the default Notify.
            if(this.IsNotificationOn(pMemberId))
            {
                return true;
            }
            else
            {
                return this.Notify(pMemberId);
            }
        }
        #endregion
        /// <summary>
        /// Builds CRLF-terminated lines. DTSTAMP, DTSTART and DTEND are converted to UTC and
        /// formatted as yyyyMMdd'T'HHmmss'Z', so 14:05:09 UTC prints as the date followed by
        /// T140509Z. The ATTENDEE line appears only when pAttendee is non-empty. UID joins EventId
        /// and ProjectId with an underscore, so 42 and 7 give 42_7 before the at sign. Location,
        /// content and title pass through txt2js, and content is first converted from HTML to text.
        /// </summary>
        public string ExportToCalendar( string pAttendee = "" )
        {            
            string sTrame = ""
                + "BEGIN:VCALENDAR\r\n"
                + "PRODID:-//selnoRa//jaltarel 2.0//EN\r\n"
                + "VERSION:2.0\r\n"
                + "CALSCALE:GREGORIAN\r\n"
                + "METHOD:PUBLISH\r\n"

                + "BEGIN:VEVENT\r\n"
                + "DTSTAMP:" + DateTime.Now.ToUniversalTime().ToString( "yyyyMMdd\\THHmmss\\Z" ) + "\r\n"
                + "SEQUENCE:0\r\n"

                + "ORGANIZER;CN=" + this.AuthorEmail + ":mailto:" + this.AuthorEmail + "\r\n"

                + ( !string.IsNullOrEmpty( pAttendee ) ? "ATTENDEE;CN=" + pAttendee + ";RSVP=TRUE:MAILTO:" + pAttendee + "\r\n" : "" )

                + "DTSTART:" + this.StartDate.ToUniversalTime().ToString( "yyyyMMdd\\THHmmss\\Z" ) + "\r\n"
                + "DTEND:" + this.EndDate.ToUniversalTime().ToString( "yyyyMMdd\\THHmmss\\Z" ) + "\r\n"

                + "UID:" + this.EventId.ToString() + "_" + this.ProjectId.ToString() + "@events.example\r\n"

                + "LOCATION:" + Utils.txt2js( this.Location, false, false, false ) + "\r\n"
                + "DESCRIPTION:" + Utils.txt2js( Utils.htm2txt( this.Content ), false, false, false )  + "\r\n"
                + "SUMMARY:" + Utils.txt2js( this.Title, false, false, false ) + "\r\n"

                + "CLASS:PUBLIC\r\n"
                + "STATUS:CONFIRMED\r\n"
                + "PARTSTAT:NEEDS-ACTION\r\n"

                + "END:VEVENT\r\n"

                + "END:VCALENDAR\r\n"                
                ;

            return sTrame ;
        }

        public void LinkToIdea( int ideaId, int? sessionId = null, int? beanId = null )
        {            
            DalEvent.LinkToIdea( EventId, ideaId, sessionId, beanId );
        }

        public void UnlinkFromIdea( int ideaId )
        {
            DalEvent.UnlinkFromIdea( EventId, ideaId );
        }

        /// <summary>
        /// The generic Mapper turns the DalEvent result into one EventIdea; LinkedIdea checks that
        /// value for null and for a positive IdeaId.
        /// </summary>
        public EventIdea GetLinkedIdeaId()
        {
            DataSet result = new DataSet();
            result = Dal.Message.DalEvent.GetLinkedIdeaId( this.EventId);
            Mapper<EventIdea> mapper = new Mapper<EventIdea>();
            EventIdea eventIdea = mapper.MapRow( result );
            return eventIdea;
        }

        public int ManageRegistration(int pmId, string status)
        {
            return Dal.Message.DalEvent.ManageRegistration( this.EventId, pmId, status, 0 );
        }

        public DataSet GetRegistrationList( string status = "" )
        {
            return Dal.Message.DalEvent.GetRegistrationList(this.EventId, status);
        }

        /// <summary>
        /// Unlike the other registration calls, this one does not use EventId; it filters only by
        /// the given spoc, session, organisation and status.
        /// </summary>
        public DataSet GetRegistrationFilterList(int SpocId,int SessionId, string organisationId, string status)
        {
            return Dal.Message.DalEvent.GetRegistrationFilterList(SpocId,SessionId,organisationId,status);
        }

        public void setType( string eventType)
        {
            Dal.Message.DalEvent.setEventType(this.EventId, eventType);
        }

        public int GetRegistrationCount()
        {
            return Dal.Message.DalEvent.GetRegistrationCount( this.EventId);
        }

        #region Instructors methods
        // EventInstructors
        public int SaveInstructor( int messageId, int instructorId, int id= 0)
        {
            return DalEventInstructor.SaveInstructor( messageId, instructorId, id);
        }

        /// <summary>
        /// Builds one PMember per row from the InstructorId column, using the messageId argument
        /// rather than this instance's EventId. A null dataset, a missing table or no rows give an
        /// empty list.
        /// </summary>
        public List<PMember> GetInstructors( int messageId )
        {
            DataSet ds = DalEventInstructor.GetInstructors( messageId);
            List<PMember> pMbrList = new List<PMember>();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    PMember pMbr = new PMember( Convert.ToInt32( dr["InstructorId"] ));
                    pMbrList.Add( pMbr );
                }
            }
            return pMbrList;
        }

        /// <summary>
        /// Same row-to-PMember mapping as GetInstructors, but over every instructor returned, with
        /// no message filter.
        /// </summary>
        public List<PMember> GetAllInstructors()
        {
            DataSet ds = DalEventInstructor.GetAllInstructors();
            List<PMember> pMbrList = new List<PMember>();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    PMember pMbr = new PMember( Convert.ToInt32( dr["InstructorId"] ));
                    pMbrList.Add( pMbr );
                }
            }
            return pMbrList;
        }

        public void DeleteInstructor( int messageId, int instructorId= 0)
        {
            DalEventInstructor.DeleteInstructor( messageId,  instructorId);
        }
        #endregion
        #region SpocSessions events
        /// <summary>
        /// The instance is loaded only when the data layer returns a positive id; otherwise it
        /// keeps whatever it held before.
        /// </summary>
        public void GetPrivateMessage( int userId, int missionId)
        {
            int res = Dal.Message.DalEvent.GetPrivateMessage( userId,  missionId);
            if(res > 0)
                this.Load(res);
        }

        /// <summary>
        /// Gets the ids from the overload, then constructs an Event per id. Each constructor runs
        /// its own Load, so N ids mean N separate database loads.
        /// </summary>
        public List<Event> GetMessagesBySpocSessionSectionId (int projectId, int spocSessionSectionId)
        {
            List<int> listMessagesId = new List<int>();
            listMessagesId = GetMessagesBySpocSessionSectionId(projectId, spocSessionSectionId, 3);
            List<Event> listMessages = new List<Event>();
            foreach (int messageId in listMessagesId)
            {
                Event aMessage = new Event(messageId);
                listMessages.Add(aMessage);
            }
            return listMessages;
        }
        #endregion
        #region statistiques

        public System.Data.DataSet GetPMStatsPercentBeanCompleted(int pSpocId)
        {
            return Dal.Message.DalEvent.GetPMStatsPercentBeanCompleted(this.EventId, pSpocId);
        }

        #endregion
        public DataSet GetSpocRegisteredMembers(string input_texte, string status="")
        {
            return Dal.Message.DalEvent.GetSpocRegisteredMembers(this.EventId, input_texte, status);
        }
    }
}
