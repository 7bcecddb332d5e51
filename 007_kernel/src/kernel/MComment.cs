/*
 * Loads, creates, updates and deletes one comment on a message through
 * Dal.Comment.DalMessageComment, along with its author details, attachments and likes. Create
 * inserts an empty row, reloads it through Load, writes the trimmed content with Update, and then
 * sends notifications based on the parent Message's destination type. Every instance method works
 * on CommentId, so it must be set by the id constructor, Load or Create before Update, Delete,
 * GetDocuments, the exports or the like methods are used. The HTML and XML exports load the
 * attached documents and render each one through Document.
 */
using System;
using System.Data;
using System.Web;
using System.Xml;
using galrovex;

namespace kernel
{
    public class MComment
    {
        public int CommentId
        {
            get;
            set;
        }

        public int MessageId
        {
            get;
            set;
        }

        public int AuthorId
        {
            get;
            set;
        }

        public string AuthorFName
        {
            get;
            set;
        }

        public string AuthorLName
        {
            get;
            set;
        }

        public string Content
        {
            get;
            set;
        }

        public DateTime CreationDate
        {
            get;
            set;
        }

        public int CreationAge
        {
            get;
            set;
        }

        public string AuthorEmail
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves CommentId at 0, so call Load or Create before any method that reads CommentId.
        /// </summary>
        public MComment()
        {
        }

        public MComment(int pCommentId)
        {
            Load(pCommentId);
        }

        /// <summary>
        /// Sets CommentId first, then copies columns from the first row of the "Result" table only.
        /// If the data set is not valid, every other property keeps its previous value. Numeric and
        /// date columns are parsed only when not DBNull, so a null column also leaves the previous
        /// value, while text columns fall back to "". Returns 1 whether or not a row was found.
        /// </summary>
        public int Load(int pCommentId)
        {
            CommentId = pCommentId;
            DataSet ds = Dal.Comment.DalMessageComment.Load(pCommentId);
            
            if (Utils.IsDataSetValid(ds))
            {
                if (ds.Tables["Result"].Rows[0]["message_id"] != DBNull.Value)
                {
                    MessageId = int.Parse(ds.Tables["Result"].Rows[0]["message_id"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
                {
                    AuthorId = int.Parse(ds.Tables["Result"].Rows[0]["author_id"].ToString());
                }
                Content = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["descr"], "");
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                {
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                }
                if (ds.Tables["Result"].Rows[0]["creationage"] != DBNull.Value)
                {
                    CreationAge = int.Parse(ds.Tables["Result"].Rows[0]["creationage"].ToString());
                }
                AuthorFName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["fname"], "");
                AuthorLName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["lname"], "");
                AuthorEmail = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["email"], "");
            }

            return 1;
        }

        /// <summary>
        /// Returns the new comment id, or the DAL's non-positive result when the insert fails; in
        /// that case nothing is loaded, updated or notified.
        /// </summary>
        public int Create(int pMessageId, int pAuthorId, string pContent, int parentComId = 0)
        {
            // A null pContent throws here, before any row is created; each "<br>" becomes "<br
            // />".
            string content = pContent.Trim().Replace("<br>", "<br />");
            int newCommentId = Dal.Comment.DalMessageComment.Create(pMessageId, pAuthorId, parentComId, "");
            if (newCommentId > 0)
            {
                // Load must run before Content is assigned, because it overwrites Content with the
                // empty text the row was inserted with.
                Load(newCommentId);
                Content = content;
                Update();
                //Send notifications
                Message msg = new Message(MessageId);
                // Type E notifies the whole project with code MCOM, M and L go through Notify, and
                // any other type sends nothing from this switch.
                switch (msg.DestinationType)
                {
                    case "E":
                        Project pr = new Project(msg.ProjectId);
                        pr.AllNotification("MCOM", newCommentId);
                        break;
                    case "M":
                    case "L":
                        Notify(msg);
                        break;
                }
                // This check is independent of the switch, so an article addressed with type M
                // triggers both Notify and the article notification.
                if (msg.IsArticle)
                {
                    Article article = new Article(msg.MessageId);
                    article.Notify(pAuthorId, true);
                }
            }

            return newCommentId;
        }

        public int Update()
        {
            return Dal.Comment.DalMessageComment.Update(Content, CommentId);
        }

        /// <summary>
        /// Deletes each attached document before the comment row, and returns 1 whatever the DAL
        /// did.
        /// </summary>
        public int Delete()
        {
            DataSet ds = GetDocuments();
            if (Utils.IsDataSetValid(ds))
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    Document doc = new Document(int.Parse(dr["document_id"].ToString()));
                    doc.Delete();
                }
            }

            Dal.Comment.DalMessageComment.DeleteComment(CommentId);
            return 1;
        }

        /// <summary>
        /// Static, and opens its own SQLConn. It runs the mcommentGetChildren procedure with the id
        /// placed in the command text, then closes the connection before returning the filled set.
        /// </summary>
        public static DataSet GetChildren(int commentID)
        {
            SQLConn cn = new SQLConn();
            cn.OpenConnection();
            string call = "EXEC dbo.mcommentGetChildren @CommentId=" + commentID;
            DataSet data_set = cn.FillDataSet(call);
            cn.CloseConnection();

            return data_set;
        }

        public DataSet GetDocuments(int pRowCount = 0)
        {
            return Dal.Comment.DalMessageComment.GetDocuments(pRowCount, CommentId);
        }

        /// <summary>
        /// Content is appended as stored HTML without encoding, while the author names and date are
        /// HTML-encoded. Attachments are joined with ", ", so three documents render as "A, B, C"
        /// inside one div, and the heading is omitted when there are none.
        /// </summary>
        public string GetHtmlExport()
        {
            string returnValue = Content;

            DataTable dt = GetDocuments(0).Tables["Result"];
            int nDocs = dt.Rows.Count;
            if (nDocs > 0)
            {
                returnValue += "<h5>Attachments</h5>";
                string docList = "";
                for (int i = 0; i < nDocs; ++i)
                {
                    Document doc = new Document(int.Parse(dt.Rows[i]["document_id"].ToString()));
                    docList += ((i > 0) ? ", " : "") + doc.GetHtmlExport();
                }
                returnValue += "<div class=\"doc\">" + docList + "</div>\n";
            }
            returnValue += "<div class=\"info\">By " 
                + HttpUtility.HtmlEncode(AuthorFName) + " " + HttpUtility.HtmlEncode(AuthorLName) + " on " + HttpUtility.HtmlEncode(CreationDate.ToString()) + "</div>\n";
            return returnValue;
        }

        /// <summary>
        /// The Content element is always present but gets a CDATA child only when Content is
        /// non-empty. Attachments is likewise always appended, even with zero documents.
        /// </summary>
        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            XmlElement comment = pDoc.CreateElement("Comment");
            comment.SetAttribute("AuthorName", AuthorFName + " " + AuthorLName);
            comment.SetAttribute("AuthorId", AuthorId.ToString());
            comment.SetAttribute("CreationDate", CreationDate.ToString());

            XmlElement content = pDoc.CreateElement("Content");
            if (Content != null && Content != "")
            {
                XmlCDataSection data = pDoc.CreateCDataSection(Content);
                content.AppendChild(data);
            }
            comment.AppendChild(content);

            XmlElement docs = pDoc.CreateElement("Attachments");
            DataTable dt = GetDocuments(0).Tables["Result"];
            int count = dt.Rows.Count;
            for (int i = 0; i < count; ++i)
            {
                Document doc = new Document(int.Parse(dt.Rows[i]["document_id"].ToString()));
                docs.AppendChild(doc.GetXmlExport(pDoc));
            }
            comment.AppendChild(docs);

            return comment;
        }

        /// <summary>
        /// Works out the page URL and the newline-separated recipient list for a message-level
        /// notification. The URL starts from CfgVar.MESSAGE_URL, and its CfgVar.DOMAIN part is
        /// replaced by the project's default API consumer domain when one is found.
        /// </summary>
        public void Notify(Message pMessage)
        {
            Project p = new Project(pMessage.ProjectId);
            string dname = "";
            // Any failure while reading the domain (no table, no row, missing column) is
            // swallowed, so dname stays "" and the configured URL is kept.
            try
            {
                dname = p.GetDefaultAPIConsumerInfo().Tables["result"].Rows[0]["domainname"].ToString();
            }
            catch (Exception)
            {
                //configured domain name not found
            }

            string pageUrl = CfgVar.MESSAGE_URL;
            if (!string.IsNullOrEmpty(dname))
            {
                pageUrl = pageUrl.Replace(CfgVar.DOMAIN, dname);
            }

            // Author and destination ids go through PMember to get the MemberId that Member is
            // built from.
            Member auth = new Member(new PMember(pMessage.AuthorId).MemberId);
            string dests = "";
            switch (pMessage.DestinationType)
            {
                // For M, the single addressee is included only if they opted in to email
                // notification; for L, every list member email is taken, newline-separated.
                case "M":
                    Member mem = new Member(new PMember(pMessage.DestinationId).MemberId);
                    if (mem.EmailNotification)
                    {
                        dests = mem.Email;
                    }
                    break;
                case "L":
                    List ls = new List(pMessage.DestinationId);
                    dests = ls.GetMemberEmailList("\n");
                    break;
            }
            // The author is added last, with a newline separator only when dests is already
            // non-empty: "A\nB" plus author C gives "A\nB\nC", and an empty list plus C gives "C".
            if (auth.EmailNotification)
            {
                dests += (string.IsNullOrEmpty(dests) ? "" : "\n") + auth.Email;
            }
        }
        #region Collective Awareness

        /// <summary>
        /// Like operations act on the current CommentId for the given member id.
        /// </summary>
        public void AddLike(int pMemberID)
        {
            Dal.Comment.DalMessageComment.AddLike(pMemberID, CommentId);
        }

        public void DeleteLike(int pMemberID)
        {
            Dal.Comment.DalMessageComment.DeleteLike(pMemberID, CommentId);
        }

        public DataSet IsLiked(int pMemberID)
        {
            return Dal.Comment.DalMessageComment.IsLiked(pMemberID, CommentId);
        }
        #endregion

    }
}
