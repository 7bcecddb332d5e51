/*
 * Represents one message, article or event in a project and moves it between the database and the
 * properties inherited from EntityMessage. Load fills those properties from the first row returned
 * by Dal.Message.DalMessage.Load. Create inserts a blank row, reloads it, overwrites it with the
 * caller's fields and persists them with Update, so any later property change must also be
 * followed by Update to be stored. The HTML and XML exports walk the documents and comments,
 * building a Document or MComment per row to render them. The remaining methods forward tags,
 * categories, list destinations, extended properties and special-issue links to the DAL, keyed by
 * MessageId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml;
using Entities;
using kernel.Mapping;
using galrovex;

namespace kernel
{
    public class Message : EntityMessage
    {
        /// <summary>
        /// -1 means the count has not been fetched yet. DocumentCount queries once and caches the
        /// result, and nothing in this class resets it, so documents added later are not reflected
        /// in this instance.
        /// </summary>
        private int _nDocumentCount = -1;
        
        #region Properties

        public int DocumentCount
        {
            get
            {
                if ( _nDocumentCount < 0 )
                {
                    _nDocumentCount = GetDocumentCount();
                }
                return _nDocumentCount;
            }
        }

        #endregion

        public Message()
        {
        }

        public Message(int pMessageId)
        {
            Load(pMessageId);
        }

        /// <summary>
        /// Reads only the first row, and when the data set is invalid only MessageId changes. On
        /// DBNull, nullable numeric, boolean and date columns keep their previous value, except
        /// DestinationId, which is reset to 0, and DestinationType, which falls back to "E".
        /// Boolean columns go through bool.Parse on their text, so they must render as true or
        /// false in any case. Returns 1 in every case.
        /// </summary>
        public int Load(int pMessageId)
        {
            MessageId = pMessageId;
            DataSet ds = Dal.Message.DalMessage.Load(pMessageId);

            if (Utils.IsDataSetValid(ds))
            {
                if (ds.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                {
                    ProjectId = int.Parse(ds.Tables["Result"].Rows[0]["project_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
                {
                    AuthorId = int.Parse(ds.Tables["Result"].Rows[0]["author_id"].ToString());
                }
                Title = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["title"], "");
                Content = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["content"], "");
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                {
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["highlighted_from"] != DBNull.Value)
                {
                    HighlightedFrom = DateTime.Parse(ds.Tables["Result"].Rows[0]["highlighted_from"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["highlighted_to"] != DBNull.Value)
                {
                    HighlightedTo = DateTime.Parse(ds.Tables["Result"].Rows[0]["highlighted_to"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["creationage"] != DBNull.Value)
                {
                    CreationAge = int.Parse(ds.Tables["Result"].Rows[0]["creationage"].ToString());
                }
                AuthorFName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["fname"], "");
                AuthorLName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["lname"], "");				
                AuthorEmail = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["email"], "");
                if (ds.Tables["Result"].Rows[0]["allowcomments"] != DBNull.Value)
                {
                    AllowComments = bool.Parse(ds.Tables["Result"].Rows[0]["allowcomments"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["highlighted"] != DBNull.Value)
                {
                    IsHighlighted = bool.Parse(ds.Tables["Result"].Rows[0]["highlighted"].ToString());
                }
                DestinationType = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["destination_type"], "E");
                if (ds.Tables["Result"].Rows[0]["destination_id"] != DBNull.Value)
                {
                    DestinationId = int.Parse(ds.Tables["Result"].Rows[0]["destination_id"].ToString());
                }
                else
                {
                    DestinationId = 0;
                }
                if (ds.Tables["Result"].Rows[0]["isArticle"] != DBNull.Value)
                {
                    IsArticle = bool.Parse(ds.Tables["Result"].Rows[0]["isArticle"].ToString());
                }
                Illustration = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["illustration"], string.Empty);
                if (ds.Tables["Result"].Rows[0]["isEvent"] != DBNull.Value)
                {
                    IsEvent = bool.Parse(ds.Tables["Result"].Rows[0]["isEvent"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["startdate"] != DBNull.Value)
                {
                    StartDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["startdate"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["enddate"] != DBNull.Value)
                {
                    EndDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["enddate"].ToString());
                }
                Location = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["location"], string.Empty);
                if (ds.Tables["Result"].Rows[0]["reminder"] != DBNull.Value)
                {
                    ReminderOn = bool.Parse(ds.Tables["Result"].Rows[0]["reminder"].ToString());
                }
                ReminderUnit = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["reminder_unit"], string.Empty);
                if (ds.Tables["Result"].Rows[0]["reminder_value"] != DBNull.Value)
                {
                    ReminderValue = int.Parse(ds.Tables["Result"].Rows[0]["reminder_value"].ToString());
                }
                EventType = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["event_type"], string.Empty);
                if (ds.Tables["Result"].Rows[0]["event_capacity"] != DBNull.Value)
                {
                    EventCapacity = int.Parse(ds.Tables["Result"].Rows[0]["event_capacity"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["type"] != DBNull.Value)
                {
                    // The stored integer is cast straight to the enum, so a number with no named
                    // member is kept as that raw value.
                    MessageType = (Enums.MessageType)int.Parse(ds.Tables["Result"].Rows[0]["type"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["SpocSessionSectionId"] != DBNull.Value)
                {
                    SpocSessionSectionId = int.Parse(ds.Tables["Result"].Rows[0]["SpocSessionSectionId"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["ParentId"] != DBNull.Value)
                {
                    ParentId = int.Parse(ds.Tables["Result"].Rows[0]["ParentId"].ToString());
                }
                ExtId = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["ext_id"], string.Empty);
            }
            return 1;
        }

        /// <summary>
        /// Returns -1 when the trimmed title is empty, and 1 otherwise rather than the new id. When
        /// the DAL returns a non-positive id nothing else happens and 1 is still returned; after a
        /// successful insert the new id is in MessageId.
        /// </summary>
        public virtual int Create(int pProjectId, int pAuthorId, string pTitle, string pContent, bool pAllowComments, string pDestinationType, int pDestinationId, Enums.MessageType messageType = Enums.MessageType.Default)
        {
            int returnValue = 1;
            string title = pTitle.Trim();
            // A null title or content throws here; each "<br>" in the content becomes "<br />".
            string content = pContent.Trim().Replace("<br>", "<br />");

            if (title == "")
            {
                returnValue = -1;
            }
            if (returnValue > 0)
            {
                int newMessageId = Dal.Message.DalMessage.Create(pProjectId, pAuthorId, 0);
                if (newMessageId > 0)
                {
                    // Load runs before the assignments because it would otherwise overwrite them
                    // with the blank inserted row's values.
                    Load(newMessageId);
                    Content = content;
                    Title = title;
                    AllowComments = pAllowComments;
                    // Only the first character is stored, upper-cased: "list" becomes "L" and "e"
                    // becomes "E", while an empty string throws.
                    DestinationType = pDestinationType.Substring(0, 1).ToUpper();
                    MessageType = messageType;
                    // A non-positive id leaves whatever DestinationId Load read from the new row.
                    if (pDestinationId > 0)
                    {
                        DestinationId = pDestinationId;
                    }
                    Update();
                    // This tests the argument as passed, not the normalized DestinationType, so
                    // only an exact "E" sends the project-wide NMES notification; "e" is stored as
                    // E without one.
                    switch (pDestinationType)
                    {
                        case "E":
                            Project pr = new Project(pProjectId);
                            pr.AllNotification("NMES", newMessageId);
                            break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Overload chain: each shorter form fills one default, ending at destination "E",
        /// destination id 0 and comments disallowed.
        /// </summary>
        public int Create(int pProjectId, int pAuthorId, string pTitle, string pContent, bool pAllowComments, string pDestinationType, Enums.MessageType messageType)
        {
            return Create(pProjectId, pAuthorId, pTitle, pContent, pAllowComments, pDestinationType, 0, messageType);
        }

        public int Create(int pProjectId, int pAuthorId, string pTitle, string pContent, bool pAllowComments, Enums.MessageType messageType)
        {
            return Create(pProjectId, pAuthorId, pTitle, pContent, pAllowComments, "E", messageType);
        }

        public int Create(int pProjectId, int pAuthorId, string pTitle, string pContent, Enums.MessageType messageType = Enums.MessageType.Default)
        {
            return Create(pProjectId, pAuthorId, pTitle, pContent, false, messageType);
        }

        /// <summary>
        /// Writes every mapped property back in one call, so any value held in this instance
        /// overwrites the row. Load first when only some fields are meant to change.
        /// </summary>
        public virtual int Update()
        {
            return Dal.Message.DalMessage.Update(Title, Content, AllowComments, IsHighlighted, DestinationType, DestinationId, 
                IsArticle, Illustration, IsEvent, IsMission, StartDate, EndDate, Location, ReminderOn, ReminderUnit, ReminderValue,
                EventType, EventCapacity, CreationDate, AuthorId, (int)MessageType, SpocSessionSectionId, MessageId, ParentId, ExtId, HighlightedFrom, HighlightedTo);
        }

        /// <summary>
        /// Deletes each attached document first, then the message, and returns the DAL's result for
        /// the message delete.
        /// </summary>
        public virtual bool Delete()
        { 
            DataTable dt = GetDocuments(0).Tables["Result"];
            // i captures the row count once, and j walks the rows.
            for (int i = dt.Rows.Count, j = 0; j < i; ++j)
            {
                Document doc = new Document(int.Parse(dt.Rows[j]["document_id"].ToString()));
                doc.Delete(); 
            }
            return Dal.Message.DalMessage.MessageDelete(MessageId);
        }
        
        public DataSet GetDocuments(int pRowCount = 0)
        {
            return Dal.Message.DalMessage.GetDocuments(pRowCount, MessageId);
        }

        /// <summary>
        /// pSortOrder is passed to the DAL as text and defaults to "ASC"; the exports call this
        /// with a row count of 0.
        /// </summary>
        public DataSet GetComments(string pSortOrder = "ASC", int pRowCount = 0)
        {
            return Dal.Message.DalMessage.GetComments(pSortOrder, pRowCount, MessageId);
        }

        /// <summary>
        /// Title, author names and date are HTML-encoded, but Content and each comment's export are
        /// inserted as they are. The layout is an h3 title, the info line and the body, then an
        /// Attachments h4 with documents joined by ", ", then a Comments h4 with each comment in
        /// its own div. A section is omitted when it has zero rows.
        /// </summary>
        public string GetHtmlExport()
        {
            string returnValue = "<h3>" + HttpUtility.HtmlEncode(Title) + "</h3>\n<div class=\"info\">By " 
                + HttpUtility.HtmlEncode(AuthorFName) + " " + HttpUtility.HtmlEncode(AuthorLName) + " on " + HttpUtility.HtmlEncode(CreationDate.ToString()) + "</div>\n" + Content;

            DataTable dt = GetDocuments(0).Tables["Result"];
            int nDocs = dt.Rows.Count;
            if (nDocs > 0)
            {
                returnValue += "<h4>Attachments</h4>";
                string docList = "";
                for (int i = 0; i < nDocs; ++i)
                {
                    Document doc = new Document(int.Parse(dt.Rows[i]["document_id"].ToString()));
                    docList += ((i > 0) ? ", " : "") + doc.GetHtmlExport();
                }
                returnValue += "<div class=\"doc\">" + docList + "</div>\n";
            }

            DataTable dtc = GetComments("ASC", 0).Tables["Result"];
            int ncomments = dtc.Rows.Count;
            if (ncomments > 0)
            {
                returnValue += "<h4>Comments</h4>";
                string commentsList = "";
                for (int i = 0; i < ncomments; ++i)
                {
                    // Constructing MComment by id runs its Load, so n comments cost n extra
                    // queries, plus one per comment for its attachments.
                    MComment comment = new MComment(int.Parse(dtc.Rows[i]["comment_id"].ToString()));
                    commentsList += "<div class=\"comment\">" + comment.GetHtmlExport() + "</div>";
                }
                returnValue += commentsList + "\n";
            }
            return returnValue;
        }

        /// <summary>
        /// The root element is Article when IsArticle is set, else Event when IsEvent is set, else
        /// Message. An item flagged as both becomes an Article element but still gets the event
        /// attributes, because those checks are separate.
        /// </summary>
        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            XmlElement mess;
            if (IsArticle)
            {
                mess = pDoc.CreateElement("Article");
                mess.SetAttribute("ArticleId", MessageId.ToString());
            }
            else if (IsEvent)
            {
                mess = pDoc.CreateElement("Event");
                mess.SetAttribute("EventId", MessageId.ToString());
            }
            else
            {
                mess = pDoc.CreateElement("Message");
                mess.SetAttribute("MessageId", MessageId.ToString());
            }
            mess.SetAttribute("AuthorName", AuthorFName + " " + AuthorLName);
            mess.SetAttribute("AuthorId", AuthorId.ToString());

            // The three avatar URLs at sizes 24, 50 and 80 come from the author's Member record.
            Member auth = new Member(new PMember(AuthorId).MemberId);
            mess.SetAttribute("AuthorAvatar_24", auth.GetAvatarUrl(24));
            mess.SetAttribute("AuthorAvatar_50", auth.GetAvatarUrl(50));
            mess.SetAttribute("AuthorAvatar_80", auth.GetAvatarUrl(80));

            mess.SetAttribute("CreationDate", CreationDate.ToString());
            mess.SetAttribute("AllowComments", AllowComments.ToString());
            if (IsArticle)
            {
                mess.SetAttribute("Illustration", Illustration);
            }
            if (IsEvent)
            {
                mess.SetAttribute("Location", Location);
                mess.SetAttribute("StartDate", StartDate.ToString());
                mess.SetAttribute("EndDate", EndDate.ToString());
            }
            XmlElement dest = pDoc.CreateElement("Destination");
            dest.SetAttribute("DestinationType", DestinationType);
            dest.SetAttribute("DestinationId", DestinationId.ToString());
            string dname;
            // The destination name is the list title for L, the member's full name for M, and "All
            // members" for any other type, including E.
            switch (DestinationType)
            {
                case "L":
                    dname = new List(DestinationId).Title;
                    break;
                case "M":
                    Member mem = new Member(new PMember(DestinationId).MemberId);
                    dname = mem.FirstName + " " + mem.LastName;
                    break;
                default:
                    dname = "All members";
                    break;
            }
            dest.SetAttribute("DestinationName", dname);
            mess.AppendChild(dest);

            // Title and Content elements are always emitted, and each holds CDATA only when its
            // text is non-empty.
            XmlElement title = pDoc.CreateElement("Title");
            if (Title != null && Title != "")
            {
                XmlCDataSection data = pDoc.CreateCDataSection(Title);
                title.AppendChild(data);
            }
            mess.AppendChild(title);
            XmlElement content = pDoc.CreateElement("Content");
            if (Content != null && Content != "")
            {
                XmlCDataSection data = pDoc.CreateCDataSection(Content);
                content.AppendChild(data);
            }
            mess.AppendChild(content);

            XmlElement docs = pDoc.CreateElement("Attachments");
            DataTable dt = GetDocuments(0).Tables["Result"];
            int count = dt.Rows.Count;
            for (int i = 0; i < count; ++i)
            {
                Document doc = new Document(int.Parse(dt.Rows[i]["document_id"].ToString()));
                docs.AppendChild(doc.GetXmlExport(pDoc));
            }
            mess.AppendChild(docs);

            // Comments are exported in ascending order, each loaded by id and carrying its own
            // Attachments element.
            XmlElement comments = pDoc.CreateElement("Comments");
            DataTable dtc = GetComments("ASC", 0).Tables["Result"];
            int ncomments = dtc.Rows.Count;
            for (int i = 0; i < ncomments; ++i)
            {
                MComment comment = new MComment(int.Parse(dtc.Rows[i]["comment_id"].ToString()));
                comments.AppendChild(comment.GetXmlExport(pDoc));
            }
            mess.AppendChild(comments);

            return mess;
        }

        /// <summary>
        /// Returns the comment even when creation fails, in which case its CommentId is still 0, so
        /// callers can test CommentId &gt; 0. MessageId must already be loaded.
        /// </summary>
        public MComment AddComment(int pAuthorId, string pContent, int parentComID = 0)
        {
            MComment comment = new MComment();
            comment.Create(MessageId, pAuthorId, pContent, parentComID);

            return comment;
        }

        /// <summary>
        /// Extended properties are string key/value pairs read, written and dropped through the DAL
        /// for this MessageId.
        /// </summary>
        public string GetExtProp(string pKey)
        {
            return Dal.Message.DalMessage.GetExtProp(pKey, MessageId);
        }

        public void SetExtProp(string pKey, string pValue)
        {
            Dal.Message.DalMessage.SetExtProp(pKey, pValue, MessageId);
        }

        public void DropExtProp(string pKey)
        {
            Dal.Message.DalMessage.DropExtProp(pKey, MessageId);
        }

        /// <summary>
        /// Both tag queries pass null as the third DAL argument.
        /// </summary>
        public DataSet GetTags(int pRowCount = 0)
        {
            return Dal.Message.DalMessage.GetTags(pRowCount, MessageId, null);
        }

        public DataSet GetSystemTags(int pRowCount = 0)
        {
            return Dal.Message.DalMessage.GetSystemTags(pRowCount, MessageId, null);
        }

        public DataSet GetCategories()
        {
            return Dal.Message.DalMessage.GetCategories(MessageId);
        }

        public int GetDefaultCategory()
        {
            return Dal.Message.DalMessage.GetDefaultCategory(MessageId);
        }

        /// <summary>
        /// Null or empty tags are ignored, and any other tag is trimmed before being stored.
        /// </summary>
        public void AddTag(string pTag)
        {
            if (!string.IsNullOrEmpty(pTag))
            {
                Dal.Message.DalMessage.AddTag(pTag.Trim(), MessageId);
            }
        }

        /// <summary>
        /// Adds an existing tag by id, without the empty check of the string form.
        /// </summary>
        public void AddTag(int pTagId)
        {
            Dal.Message.DalMessage.AddTag(pTagId, MessageId);
        }

        public void RemoveTag(int pTagId)
        {
            Dal.Message.DalMessage.RemoveTag(pTagId, MessageId);
        }

        public void AddCategory(int pCategoryId)
        {
            Dal.Message.DalMessage.AddCategory(pCategoryId, MessageId);
        }

        public void RemoveCategory(int pCategoryId)
        {
            Dal.Message.DalMessage.RemoveCategory(pCategoryId, MessageId);
        }

        /// <summary>
        /// These list destinations are linked through separate DAL calls and are not the
        /// DestinationType and DestinationId properties.
        /// </summary>
        public void AddDestination(int pListId)
        {
            Dal.Message.DalMessage.AddDestination(pListId, MessageId);
        }

        public void RemoveDestination(int pListId)
        {
            Dal.Message.DalMessage.RemoveDestination(pListId, MessageId);
        }

        public DataSet GetDestination()
        {
            return Dal.Message.DalMessage.GetDestination(MessageId);
        }

        /// <summary>
        /// Does nothing unless the target Idea's specialissue extension property is exactly "true",
        /// compared case-sensitively. Articles link as "A" and events as "E", with articles winning
        /// when both flags are set, and a plain message is skipped silently.
        /// </summary>
        public void AddToSpecialIssue(int pSpecialIssueId)
        {
            Idea ii = new Idea(pSpecialIssueId);
            if (ii.GetExtProp("specialissue") != "true")
            {
                return;
            }
            string ctype = "";
            if (IsArticle)
            {
                ctype = "A";
            }
            else if (IsEvent)
            {
                ctype = "E";
            }
            else
            {
                return;
            }
            Dal.Message.DalMessage.AddToSpecialIssue(ctype, pSpecialIssueId, MessageId);
        }

        /// <summary>
        /// Uses the same guard and type code as AddToSpecialIssue, so the item must still carry its
        /// article or event flag to be unlinked.
        /// </summary>
        public void RemoveFromSpecialIssue(int pSpecialIssueId)
        {
            Idea ii = new Idea(pSpecialIssueId);
            if (ii.GetExtProp("specialissue") != "true")
            {
                return;
            }
            string ctype = "";
            if (IsArticle)
            {
                ctype = "A";
            }
            else if (IsEvent)
            {
                ctype = "E";
            }
            else
            {
                return;
            }
            Dal.Message.DalMessage.RemoveFromSpecialIssue(ctype, pSpecialIssueId, MessageId);
        }

        /// <summary>
        /// Uses only its arguments, not this instance's state. Returns an empty list when the DAL
        /// gives null, no tables or no rows; otherwise it returns message_id from each row of the
        /// first table, in row order.
        /// </summary>
        public List<int> GetMessagesBySpocSessionSectionId(int projectId, int spocSessionSectionId, int messageType)
        {
            DataSet dsList = Dal.Message.DalEvent.GetMessagesBySpocSessionSectionId(projectId, spocSessionSectionId, messageType);
            List<int> msgIds = new List<int>();
            if (dsList != null && dsList.Tables.Count > 0 && dsList.Tables[0].Rows.Count > 0)
            {

                foreach (DataRow itm in dsList.Tables[0].Rows)
                {
                    msgIds.Add(Convert.ToInt32(itm["message_id"]));
                }                
            }

            return msgIds;
        }

        public DataSet GetParentComments(string pSortOrder, int pRowCount)
        {
            return Dal.Message.DalMessage.GetParentComments(pSortOrder, pRowCount, MessageId);
        }

        /// <summary>
        /// Maps each row of the linked-message data set to a new EntityMessage through Mapper.
        /// </summary>
        public static List<EntityMessage> GetLinkedMessage(int messageId)
        {
            Mapper<EntityMessage> mapper = new Mapper<EntityMessage>();
            DataSet dataSet = Dal.Message.DalMessage.GetLinkedMessage(messageId);
            return mapper.MapList(dataSet);
        }

        /// <summary>
        /// Backs the cached DocumentCount property.
        /// </summary>
        private int GetDocumentCount()
        {
            return Dal.Message.DalMessage.GetDocumentCount(MessageId);
        }

    }
}
