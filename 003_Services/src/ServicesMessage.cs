/*
 * Service layer for messages: each method forwards to a data-access call (mostly DalMessage, also
 * DalEvent and DalPMember) and turns the returned DataSet into entities with Mapper. Get,
 * GetByParentId, GetMessageByTheme and GetByExtValue also pass their results through MapDelegates.
 * MapDelegates attaches lookup methods from this class and other services to each entity, so
 * related tags, documents, comments and the like are loaded only when the entity calls them.
 * Create inserts a bare row, reloads it, fills it in and writes it back with Save, then sends
 * notifications and sets a default language property. Linked messages and parent chains are walked
 * recursively.
 */
using Dal.Message;
using Entities;
using kernel;
using kernel.Enums;
using log4net;
using galrovex;
using Newtonsoft.Json;
using Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;

namespace Services
{
    /// <summary>
    /// Static and without fields, so no state is kept between calls and the methods can be called
    /// in any order.
    /// </summary>
    public static class ServicesMessage
    {

        #region messages crud

        /*
         * messages actions
         */
        public static EntityMessage Get(int messageId)
        {
            // MapDelegates passes a null entity through unchanged, so the null check is left to
            // the caller.
            DataSet ds = DalMessage.Load(messageId);
            Mapper<EntityMessage> map = new Mapper<EntityMessage>();
            return MapDelegates(map.MapRow(ds));
        }
        /// <summary>
        /// Unlike Get, the mapped entity is returned without MapDelegates, so its lookup delegates
        /// are not wired here.
        /// </summary>
        public static EntityMessage GetByExtId(int projectId, string extId)
        {
            DataSet ds = DalMessage.LoadByExtId(projectId, extId);
            Mapper<EntityMessage> map = new Mapper<EntityMessage>();
            EntityMessage message = map.MapRow(ds);
            return message;
        }

        /// <summary>
        /// The list is returned without MapDelegates, so these entities have no lookup delegates
        /// wired by this class.
        /// </summary>
        public static List<EntityMessage> GetBySession(int sessionId)
        {
            DataSet ds = DalMessage.GetBySession(sessionId);
            Mapper<EntityMessage> map = new Mapper<EntityMessage>();
            return map.MapList(ds);
        }

        public static EntityMessage Create(int projectId, int authorId, string title, string content, bool allowComments, string destinationType, int destinationId, int resourceId, MessageType messageType = MessageType.Normal)
        {
            // Starting at 1 lets the guard below pass; the real id comes from DalMessage.Create.
            int messageId = 1;
            EntityMessage result = null;
            // title must not be null, because Trim is called on it directly. content may be null
            // and is then stored as null.
            title = title.Trim();
            if (content != null)
            {
                // Example: " Hello<br>world " becomes "Hello<br />world".
                content = content.Trim().Replace("<br>", "<br />");
            }

            if (messageId > 0)
            {
                // Inserts a row holding only project, author and resource. A result of zero or
                // less leaves result null and skips every step below.
                messageId = DalMessage.Create(projectId, authorId, resourceId);
                if (messageId > 0)
                {
                    // The new row is reloaded and the remaining fields are set on the entity and
                    // written by Save, so one Create costs an insert, a load and an update.
                    result = Get(messageId);
                    result.Content = content;
                    result.Title = title;
                    result.AllowComments = allowComments;
                    // Only the first character is kept, in upper case: "member" becomes "M". Null
                    // stays null, and an empty string would make Substring throw.
                    result.DestinationType = destinationType?.Substring(0, 1).ToUpper();
                    result.MessageType = messageType;
                    // A destinationId of zero or less keeps whatever value the reloaded row
                    // already had.
                    if (destinationId > 0)
                    {
                        result.DestinationId = destinationId;
                    }
                    Save(result);
                    // The switch reads the raw argument, not the stored upper-case value. Only
                    // exactly "E", "M" or "L" trigger a notification: "m" is stored as "M" but
                    // notifies nobody.
                    switch (destinationType)
                    {
                        case "E":
                            // "E" sends the project-wide notification with code "NMES" for the new
                            // message id.
                            ServicesProject.AllNotification(ServicesProject.Get(projectId), "NMES", messageId);
                            break;
                        case "M":
                        case "L":
                            // Notify reads the in-memory entity, whose DestinationType and
                            // DestinationId were set above.
                            Notify(result);
                            break;
                    }
                    // Every created message gets a "lng" extended property set to the default
                    // culture.
                    SetExtProp("lng", CfgVar.DEFAULT_CULTURE, result.MessageId);

                }
            }

            return result;
        }

        /// <summary>
        /// Writes every editable field of the entity back, keyed by MessageId, and returns the int
        /// that DalMessage.Update reports.
        /// </summary>
        public static int Save(EntityMessage message)
        {
            return DalMessage.Update(message.Title, message.Content, message.AllowComments, message.IsHighlighted, message.DestinationType, message.DestinationId, message.IsArticle, message.Illustration, message.IsEvent, message.IsMission, message.StartDate, message.EndDate, message.Location, message.ReminderOn, message.ReminderUnit, message.ReminderValue, message.EventType, message.EventCapacity, message.CreationDate, message.AuthorId, (int)message.MessageType, message.SpocSessionSectionId, message.MessageId, message.ParentId, message.ExtId, message.HighlightedFrom, message.HighlightedTo);
        }

        public static bool Delete(int messageId)
        {
            return DalMessage.MessageDelete(messageId);
        }

        public static string GetIllustration(string prefix, int projectId, int messageId)
        {
            return ServicesArticle.GetIllustration(prefix, projectId, messageId);
        }

        /*
         * messages documents
         */
        public static List<EntityDocument> GetDocuments(int messageId, int pRowCount = 0)
        {
            // The documents go through ServicesDocument.MapDelegates, the same way messages get
            // their own delegates.
            DataSet ds = DalMessage.GetDocuments(pRowCount, messageId);
            Mapper<EntityDocument> map = new Mapper<EntityDocument>();
            return ServicesDocument.MapDelegates(map.MapList(ds));
        }

        /*
         * messages comments
         */
        public static DataSet GetComments(int messageId, string pSortOrder = "ASC", int pRowCount = 0)
        {
            return DalMessage.GetComments(pSortOrder, pRowCount, messageId);
        }
        /// <summary>
        /// A one-argument GetComments call binds to this overload, because C# prefers the candidate
        /// that needs no default arguments. It uses ascending order and row count 0, which are the
        /// DataSet overload's defaults.
        /// </summary>
        public static List<EntityMComment> GetComments(int messageId)
        {
            DataSet ds = DalMessage.GetComments("ASC", 0, messageId);
            Mapper<EntityMComment> map = new Mapper<EntityMComment>();
            return ServicesMComment.MapDelegates(map.MapList(ds));
        }
        public static int AddComment(int messageId, int authorId, string content, int parentComID = 0)
        {
            return ServicesMComment.Create(messageId, authorId, content, parentComID);
        }

        /// <summary>
        /// Acts only on DestinationType "M" (a project member found by DestinationId) and "L" (a
        /// list found by DestinationId). Any other value does nothing.
        /// </summary>
        public static void Notify(EntityMessage message)
        {
            switch (message.DestinationType)
            {
                case "M":
                    EntityPMember pmember = ServicesPMember.Get(message.DestinationId);
                    if (pmember != null)
                    {
                        EntityMember member = ServicesMember.Get(pmember.MemberId);
                        if (member.EmailNotification)
                        {
                            string _email = member.Email;
                        }
                    }
                    break;
                case "L":
                    EntityList list = ServicesList.Get(message.DestinationId);
                    if (list != null)
                    {
                        // The list members' emails are gathered as one newline-separated string.
                        string emails = ServicesList.GetMemberEmailList("\n", list.ListId);
                    }
                    break;
            }
        }

        /*
         * messages event
         */

        /// <summary>Get participants of given event message. Participant are : all members and animators linked to message.</summary>
        /// <param name="messageId">Message id.</param>
        /// <returns>Participant are : all members and animators linked to message.</returns>
        public static IEnumerable<EntityEventRegistration> GetEventRegistration(int messageId)
        {
            DataSet pDs = DalEvent.GetEventRegistration(messageId);
            Mapper<EntityEventRegistration> map = new Mapper<EntityEventRegistration>();
            return map.MapList(pDs);
        }
        /// <summary>Get participants of given event message. Participant are : all members and animators linked to message.</summary>
        /// <param name="messageId">Message id.</param>
        /// <returns>Participant are : all members and animators linked to message.</returns>
        public static IEnumerable<EntityEventRegistration> GetEventRegistrationWithMemberDetails(int messageId)
        {
            // Same mapping as GetEventRegistration, but read through the query that also returns
            // member details.
            DataSet pDs = DalEvent.GetEventRegistrationWithMemberDetails(messageId);
            Mapper<EntityEventRegistration> map = new Mapper<EntityEventRegistration>();
            return map.MapList(pDs);
        }

        /// <summary>
        /// This overload returns messages, not registrations: the rows
        /// DalPMember.GetEventRegistration gives for this project member and idea.
        /// </summary>
        public static List<EntityMessage> GetEventRegistration(int projectMemberId, int ideaId)
        {
            DataSet pDs = Dal.Member.DalPMember.GetEventRegistration(projectMemberId, ideaId);
            Mapper<EntityMessage> map = new Mapper<EntityMessage>();
            return map.MapList(pDs);
        }

        /*
         * messages properties
         */

        public static string GetExtProp(string pKey, int messageId)
        {
            return DalMessage.GetExtProp(pKey, messageId);
        }

        /// <summary>
        /// pValue must not be null, since it is trimmed. The result is always true, so a failure
        /// can only show up as an exception.
        /// </summary>
        public static bool SetExtProp(string pKey, string pValue, int messageId)
        {
            DalMessage.SetExtProp(pKey, pValue.Trim(), messageId);
            return true;
        }

        /// <summary>
        /// Null, empty or whitespace-only values remove the key instead: "  " drops it, while " fr
        /// " stores "fr".
        /// </summary>
        public static bool SetOrDropExtProp(string pKey, string pValue, int messageId)
        {
            if(!string.IsNullOrWhiteSpace(pValue))
            {
                SetExtProp(pKey, pValue.Trim(), messageId);
            }
            else
            {
                DropExtProp(pKey, messageId);
            }
            return true;
        }

        public static bool DropExtProp(string pKey, int messageId)
        {
            DalMessage.DropExtProp(pKey, messageId);
            return true;
        }

        public static List<EntityMessageExtProp> GetExtProps(int messageId)
        {
            DataSet ds = DalMessage.GetExtProps(messageId);
            Mapper<EntityMessageExtProp> map = new Mapper<EntityMessageExtProp>();
            return map.MapList(ds);
        }

        /*
         * messages tags
         */
        public static List<EntityTag> GetTags(int messageId, int pRowCount = 0)
        {
            DataSet ds = DalMessage.GetTags(pRowCount, messageId);
            Mapper<EntityTag> map = new Mapper<EntityTag>();
            return map.MapList(ds);
        }

        /// <summary>
        /// A one-argument GetTags call binds here instead of to the optional-parameter overload,
        /// because C# prefers the candidate with no default arguments. Both send row count 0.
        /// </summary>
        public static List<EntityTag> GetTags(int messageId)
        {
            DataSet ds = DalMessage.GetTags(0, messageId);
            Mapper<EntityTag> map = new Mapper<EntityTag>();
            return map.MapList(ds);
        }

        public static DataSet GetSystemTags(int messageId, int pRowCount = 0)
        {
            return DalMessage.GetSystemTags(pRowCount, messageId);
        }
        /// <summary>
        /// A one-argument call binds to this cached overload, not to the DataSet one above, which
        /// is not cached.
        /// </summary>
        public static List<EntitySysTag> GetSystemTags(int messageId)
        {
            // The cache key holds the message and the current culture: message 42 under "en-US"
            // uses "CachedGetSystemTag_0_42_en-US", so a culture switch reads a separate entry.
            DataSet ds = CacheManager<DataSet>.Get(string.Format("CachedGetSystemTag_{0}_{1}_{2}", 0, messageId, Common.CurrentCulture), () => { return DalMessage.GetSystemTags(0, messageId, Common.CurrentCulture); });
            Mapper<EntitySysTag> map = new Mapper<EntitySysTag>();
            return map.MapList(ds);
        }

        /*
         * messages categories
         */
        public static List<EntityTag> GetCategories(int messageId)
        {
            List<EntityTag> results = new List<EntityTag>();
            DataSet ds = DalMessage.GetCategories(messageId);
            Mapper<EntityTag> map = new Mapper<EntityTag>();
            // Each category row is used only for its TagId. The full tag is reloaded with
            // ServicesTag.Get, one call per category, in the query's order.
            ServicesTag.MapDelegates(map.MapList(ds)).ForEach(x =>
            {
                results.Add(ServicesTag.Get(x.TagId));
            });
            return results;
        }

        public static int GetDefaultCategory(int messageId)
        {
            return DalMessage.GetDefaultCategory(messageId);
        }

        /*
         * messages tags
         */


        public static bool AddTag(string pTag, int messageId)
        {
            // Null or empty tags are ignored. A whitespace-only tag passes this check and is sent
            // trimmed to an empty string.
            if (!string.IsNullOrEmpty(pTag))
            {
                DalMessage.AddTag(pTag.Trim(), messageId);
            }
            return true;
        }

        /// <summary>
        /// This wrapper and the add/remove wrappers below always return true, so the result does
        /// not show whether a row changed.
        /// </summary>
        public static bool AddTag(int pTagId, int messageId)
        {
            DalMessage.AddTag(pTagId, messageId);
            return true;
        }

        public static bool RemoveTag(int pTagId, int messageId)
        {
            DalMessage.RemoveTag(pTagId, messageId);
            return true;
        }

        public static bool AddCategory(int pCategoryId, int messageId)
        {
            DalMessage.AddCategory(pCategoryId, messageId);
            return true;
        }

        public static bool RemoveCategory(int pCategoryId, int messageId)
        {
            DalMessage.RemoveCategory(pCategoryId, messageId);
            return true;
        }

        /// <summary>
        /// Destinations are lists, and GetDestination maps them back as EntityList.
        /// </summary>
        public static bool AddDestination(int pListId, int messageId)
        {
            DalMessage.AddDestination(pListId, messageId);
            return true;
        }

        public static bool RemoveDestination(int pListId, int messageId)
        {
            DalMessage.RemoveDestination(pListId, messageId);
            return true;
        }
        public static List<EntityList> GetDestination(int messageId)
        {
            DataSet ds = DalMessage.GetDestination(messageId);
            Mapper<EntityList> map = new Mapper<EntityList>();
            return map.MapList(ds);
        }

        public static List<int> GetMessagesBySpocSessionSectionId(int projectId, int spocSessionSectionId, int messageType)
        {
            DataSet ds = DalEvent.GetMessagesBySpocSessionSectionId(projectId, spocSessionSectionId, messageType);
            List<int> results = new List<int>();
            // Returns an empty list when the data set is null or has no table or no rows.
            // Otherwise it reads message_id from every row of the first table.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    results.Add(Convert.ToInt32(dr["message_id"]));
                }
            }
            return results;
        }

        public static DataSet GetParentComments(string pSortOrder, int pRowCount, int messageId)
        {
            return DalMessage.GetParentComments(pSortOrder, pRowCount, messageId);
        }

        public static int GetDocumentCount(int messageId)
        {
            return DalMessage.GetDocumentCount(messageId);
        }

        /// <summary>Get all Messages linked to this current message.</summary>
        /// <param name="messageId">Message id.</param>
        /// <returns>All message linked to this message given in argument.</returns>
        public static List<EntityMessage> GetLinkedMessage(int messageId)
        {
            // Returns only direct links, without MapDelegates. GetLinkedMessages builds the
            // transitive result from repeated calls to this method.
            Mapper<EntityMessage> _Mapper = new Mapper<EntityMessage>();
            DataSet ds = DalMessage.GetLinkedMessage(messageId);
            return _Mapper.MapList(ds);
        }

        /// <summary>Get all places linked to this current message.</summary>
        /// <param name="messageId">Message id.</param>
        /// <returns>All places linked to this message given in argument.</returns>
        public static List<EntityPlace> GetPlaces(int messageId)
        {
            DataSet ds = DalMessage.GetPlaces(messageId);
            Mapper<EntityPlace> _Mapper = new Mapper<EntityPlace>();
            return _Mapper.MapList(ds);
        }

        /// <summary>Get all message linked to the message given in argument.</summary>
        /// <param name="messageId">Message id.</param>
        /// <returns>All message linked to the message given in argument.</returns>
        public static List<EntityMessage> GetLinkedMessages(int messageId)
        {
            // Flattens the link graph depth first. For example, if A links to B and B links to C,
            // the result is [B, C]. Direct self-links and links back to a message already on the
            // current path are skipped. A message reached through two paths appears twice.
            return CollectLinkedMessages(messageId, new HashSet<int>());
        }

        /// <summary>
        /// path holds the messages on the current recursion branch. Each call adds its id on entry
        /// and removes it on exit, so path only ever holds the ancestors of the running call.
        /// </summary>
        private static List<EntityMessage> CollectLinkedMessages(int messageId, HashSet<int> path)
        {
            List<EntityMessage> links = new List<EntityMessage>();
            path.Add(messageId);
            List<EntityMessage> linkedmessages = GetLinkedMessage(messageId);
            List<EntityMessage> linkedmessages2 = new List<EntityMessage>();
            // Skipping the message itself and every ancestor on path is what stops cycles such as
            // A→B→A.
            foreach (var linkedmessage in linkedmessages.Where(x => x.MessageId != messageId && !path.Contains(x.MessageId)).ToList())
            {
                links.Add(linkedmessage);
                linkedmessages2 = CollectLinkedMessages(linkedmessage.MessageId, path);
                links.AddRange(linkedmessages2);
            }
            // Removing on exit lets another branch reach the same message again: with A→B, A→C,
            // B→D and C→D, D is collected under both B and C.
            path.Remove(messageId);

            return links;
        }

        /// <summary>
        /// Return recursively all the parent's message from a message.
        /// </summary>
        /// <param name="parents">List of parents which must be returned</param>
        /// <param name="message">Message destination</param>
        public static void GetParents(ref List<EntityMessage> parents, EntityMessage message)
        {
            // Walks upward through ParentId and appends the nearest parent first: for C under B
            // under A, starting at C gives [B, A]. Recursion stops only at a message whose
            // ParentId is null.
            if (message.ParentId != null)
            {
                EntityMessage parent = Get((int)message.ParentId);
                parents.Add(parent);
                GetParents(ref parents, parent);
            }
        }

        public static List<EntityMessage> GetByParentId(int parentId, int? resourceId = null)
        {
            // A null resourceId is forwarded to the query as is. The results are passed through
            // MapDelegates.
            DataSet ds = DalMessage.GetByParentId(parentId, resourceId);
            Mapper<EntityMessage> map = new Mapper<EntityMessage>();
            return MapDelegates(map.MapList(ds));
        }

        /// <summary>
        /// Get all organization linked to the message given in argument.
        /// </summary>
        /// <param name="messageId">The message id.</param>
        /// <param name="lng">The language.</param>
        /// <returns>All organizations linked to message.</returns>
        public static List<EntityOrganization> GetOrganizations(int messageId, string lng)
        {
            Mapper<EntityOrganization> _Mapper = new Mapper<EntityOrganization>();
            DataSet ds = DalMessage.GetOrganizations(messageId, lng);
            return _Mapper.MapList(ds);
        }

        /// <summary>
        /// Get all organization linked to the message given.
        /// </summary>
        /// <param name="messageId">The id of the message .</param>
        /// <returns>All organization linked to message.</returns>
        public static List<EntityOrganization> GetOrganizations(int messageId)
        {
            Mapper<EntityOrganization> _Mapper = new Mapper<EntityOrganization>();
            // Same as the two-argument overload, with the language taken from
            // Common.CurrentCulture.
            DataSet ds = DalMessage.GetOrganizations(messageId, Common.CurrentCulture);
            return _Mapper.MapList(ds);
        }

        /// <summary>
        /// Add  organizations linked to the message given.
        /// </summary>
        /// <param name="organizationsId">List of organizations Id.</param>
        /// <param name="messageId">The id of the message .</param>
        public static void AddOrganizations(List<int> organizationsId, int messageId)
        {
            DalMessage.AddOrganizations(organizationsId, messageId);
        }

        public static bool DeleteOrganizations(int messageId)
        {
            return DalMessage.DeleteOrganizations(messageId);
        }

        #endregion

        /// <summary>
        /// Load delegate.
        /// </summary>
        public static EntityMessage MapDelegates(EntityMessage message)
        {
            // Wires the entity's lookups to this class and to other services. GetThemes maps to
            // the categories and GetKeywords to the tags. A null message is returned unchanged.
            if (message != null)
            {
                message.GetIllustration = GetIllustration;
                message.GetOrganizations = GetOrganizations;
                message.GetThemes = GetCategories;
                message.GetKeywords = GetTags;
                message.GetDestinations = GetDestination;
                message.GetDocuments = GetDocuments;
                message.GetExtProps = GetExtProps;
                message.GetComments = GetComments;
                message.GetAuthor = ServicesPMember.Get;
                message.GetResource = ServicesEvent.GetLinkedResource;
                message.GetOrganizationByListId = ServicesOrganisation.GetByListId;
                message.GetSystemTags = GetSystemTags;
                message.GetAddress = ServicesEvent.GetAddress;
            }
            return message;
        }

        public static List<EntityMessage> MapDelegates(List<EntityMessage> messages)
        {
            // Changes the entities in place and returns the same list. A null list would make the
            // foreach throw.
            foreach (EntityMessage msg in messages)
            {
                MapDelegates(msg);
            }
            return messages;
        }

        public static void SetMessageIsEvent(int messageId)
        {
            DalMessage.SetIsEvent(messageId);
        }


        public static IEnumerable<EntityMessage> GetMessageByTheme(int themeId)
        {
            DataSet ds = DalMessage.GetMessageByTheme(themeId);
            Mapper<EntityMessage> mapper = new Mapper<EntityMessage>();
            // Unlike GetBySession, these entities get their delegates wired.
            return MapDelegates(mapper.MapList(ds));
        }

        public static EntityMessage GetByExtValue(string key, string value, int projectId)
        {
            var ds = DalMessage.LoadByExtValue(key, value, projectId);
            // Only the first row's message_id is used. If it is missing or not an integer, the
            // method returns null.
            if (ds.IsDataSetValid())
            {
                int mId;
                if (int.TryParse(ds.Tables[0].Rows[0]["message_id"]?.ToString(), out mId))
                {
                    // The message is reloaded through Get, so its delegates are wired.
                    return (Get(mId));
                }
            }
            return null;
        }
    }
}
