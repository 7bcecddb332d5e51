using System;
using System.Data;
using System.Xml;
using System.IO;
using galrovex;

namespace kernel
{
    /// <summary>
    /// This class describes a comment applied to an idea.
    /// </summary>
    public class Comment : Entities.EntityComment
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public Comment() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pCommentId">The identifier of the existing comment to load.</param>
        public Comment(int pCommentId)
        {
            // Loading happens in the constructor, so an unknown identifier still yields an object
            // whose CommentId is set but whose other fields stay at their defaults.
            Load(pCommentId);
        }

        /// <summary>
        /// Loads an existing comment.
        /// </summary>
        /// <param name="pCommentId">The identifier of the comment to load.</param>
        /// <returns>An integer set to 1.</returns>
        public int Load(int pCommentId)
        {
            // CommentId is assigned before the query, so it keeps the requested value even when no
            // row comes back.
            CommentId = pCommentId;
            //*************Call Dal******************
            DataSet ds = Dal.Comment.DalComment.Load(pCommentId);

            // Only the first row of the Result table is read; when the set is not valid every
            // field keeps its previous value and the method still returns 1.
            if (ds.IsDataSetValid())
            {
                if (ds.Tables["Result"].Rows[0]["idea_id"] != DBNull.Value)
                    IdeaId = int.Parse(ds.Tables["Result"].Rows[0]["idea_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
                    AuthorId = int.Parse(ds.Tables["Result"].Rows[0]["author_id"].ToString());
                // Nvl turns a database null into an empty string, so Content, and the author names
                // and e-mail below, are never null after a successful load.
                Content = (string)ds.Tables["Result"].Rows[0]["descr"].Nvl("");
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                if (ds.Tables["Result"].Rows[0]["creationage"] != DBNull.Value)
                    CreationAge = int.Parse(ds.Tables["Result"].Rows[0]["creationage"].ToString());
                AuthorFName = (string)ds.Tables["Result"].Rows[0]["fname"].Nvl("");
                AuthorLName = (string)ds.Tables["Result"].Rows[0]["lname"].Nvl("");
                AuthorEmail = (string)ds.Tables["Result"].Rows[0]["email"].Nvl("");
            }
            return 1;
        }
        /// <summary>
        /// Creates a new comment for an existing idea.
        /// </summary>
        /// <param name="pIdeaId">The identifier of the targeted idea.</param>
        /// <param name="pAuthorId">The identifier of the member who made the comment.</param>
        /// <param name="pContent">The comment</param>
        /// <param name="parentComId">Comment parent if a comment is answer</param>
        /// <returns>An integer set to the comment identifier in case of success.</returns>
        public int Create(int pIdeaId, int pAuthorId, string pContent, int parentComId = 0)
        {
            // The trimmed, normalised text is kept aside because the Dal call below receives the
            // raw pContent, and Load then overwrites Content with whatever was stored.
            string tmp = pContent.Trim().Replace("<br>", "<br />");

            // A non-positive result means the insert failed; in that case nothing is loaded,
            // updated or notified, and the value is returned as it is.
            int cID = Dal.Comment.DalComment.Create(pIdeaId, pAuthorId, pContent, parentComId);
            if (cID > 0)
            {
                Load(cID);
                // Load must run before this assignment, otherwise the reload would replace the
                // normalised text with the stored raw content.
                Content = tmp; //Content reload by Dal.
                // Saving the normalised content also refreshes the Lucene index for the idea
                // before notifications are sent.
                Update(); // when we add a comment without reloading the workspace, this comment is not correctly put in the notification stack
                // Notifying the members
                Idea idea = new Idea(IdeaId);
                // The idea is built from IdeaId as set by Load, so the project lookup depends on
                // the reload having succeeded.
                Project project = new Project(idea.ProjectId);
                // Project members are notified with the "NCOM" code and the new comment
                // identifier, then the idea notifies on behalf of the author.
                project.AllNotification("NCOM", cID);
                idea.Notify(pAuthorId, true);
            }
            return cID;
        }

        /// <summary>
        /// Updates the comment context.
        /// </summary>
        /// <returns>An integer set to 1.</returns>
        public int Update()
        {
            // Updating the comment content
            Dal.Comment.DalComment.Update(Content, CommentId);
            // Updating the lucene index
            Idea idea = new Idea(IdeaId);
            // The index is rebuilt at the idea level, so each comment save or delete reindexes the
            // whole idea.
            idea.UpdateLucene();

            return 1;
        }

        /// <summary>
        /// Deletes an existing comment and its attachments.
        /// </summary>
        /// <returns>An integer set to 1.</returns>
        public int Delete()
        {
            // Suppression des documents liés à ce commentaire
            DataTable dt = GetDocuments(0).Tables["Result"];
            // Attachments are deleted before the comment row so that their identifiers can still
            // be found through the comment.
            int cMax = dt.Rows.Count;
            for (int i = 0; i < cMax; i++)
            {
                // The Document constructor swallows load failures, so a missing document row still
                // reaches Delete with whatever fields the load left set.
                Document doc = new Document(int.Parse(dt.Rows[i]["document_id"].ToString()));
                doc.Delete();
            }

            // Deleting the comment
            Dal.Comment.DalComment.DeleteComment(CommentId);
            // Updating the lucene index
            Idea idea = new Idea(IdeaId);
            idea.UpdateLucene();

            return 1;
        }

        /// <summary>
        /// Gets the all the documents of a comment or the n most recent ones.
        /// </summary>
        /// <param name="pRowCount">The number of documents to return. Set to 0 to target all the documents.</param>
        /// <returns>
        /// Returns a dataset whom of the name is <code>Result</code> and whom of the columns are the following ones:<br/>
        /// | COLUMN NAME |  TYPE   |        DESCRIPTION       |<br/>
        /// | document_id |  INT    | Id of the document       |<br/>
        /// | project_id  |  INT    | Id of the project        |<br/>
        /// | sender_id   |  INT    | Id of the member         |<br/>
        /// | filename    | STRING  | Filename of the document |<br/>
        /// | filesize    |  INT    | Size of the document     |<br/>
        /// | token       | STRING  | Token                    |<br/>
        /// | cdate       | SDATE   | Creation date            |<br/>
        /// | isPrivate   | BOOLEAN | Use to get all documents |<br/>
        /// </returns>
        public DataSet GetDocuments(int pRowCount = 0)
        {
            // A row count of 0 returns every document linked to this comment.
            return Dal.Comment.DalComment.GetDocuments(pRowCount, CommentId);
        }
        /// <summary>
        /// Gets a formatted HTML string for the comment, its attachments and its author.
        /// </summary>
        /// <returns>A string containing the comment content, the attachments and the author information</returns>
        /// <remarks>The attachments are listed as "Filename1&nbsp;(size1&nbsp;KBytes), Filename2&nbsp;(size2&nbsp;KBytes), ..., FilenameN&nbsp;(sizeN&nbsp;KBytes)".
        /// If there is no attachment, the attachments section is omitted.</remarks>
        public string GetHtmlExport()
        {
            // Content is inserted as HTML without encoding, while the author names below are
            // encoded.
            string s = Content;

            // Retrieving the list of attachments to insert into the document
            DataTable dt = GetDocuments(0).Tables["Result"];
            int cMax = dt.Rows.Count;
            if (cMax > 0)
            {
                s += "<h5>Attachments</h5>";
                string s0 = "";
                for (int i = 0; i < cMax; i++)
                {
                    Document doc = new Document(int.Parse(dt.Rows[i]["document_id"].ToString()));
                    // Attachments are joined with ", ", with no separator before the first; for
                    // example, two files give "a.pdf (3&nbsp;KBytes), b.png (1&nbsp;KBytes)".
                    s0 += (i > 0 ? ", " : "") + doc.GetHtmlExport();
                }
                s += "<div class=\"doc\">" + s0 + "</div>\n";
            }

            // CreationDate is written with the current culture's default DateTime format.
            s += "<div class=\"info\">By " + System.Net.WebUtility.HtmlEncode(AuthorFName) + " " + System.Net.WebUtility.HtmlEncode(AuthorLName) + " on " + CreationDate + "</div>\n";

            return s;
        }

        /// <summary>
        /// Retrieves the XML information of a comment as an XmlElement
        /// </summary>
        /// <param name="pDoc">The XmlDocument object that will contain the XML information.</param>
        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            XmlElement nodeInfo = pDoc.CreateElement("Comment");
            nodeInfo.SetAttribute("CommentId", CommentId.ToString());
            nodeInfo.SetAttribute("AuthorName", AuthorFName + " " + AuthorLName);
            nodeInfo.SetAttribute("AuthorId", AuthorId.ToString());
            nodeInfo.SetAttribute("CreationDate", CreationDate.ToString());

            XmlElement nodeContent = pDoc.CreateElement("Content");
            // An empty or null Content still produces an empty Content element, so the element is
            // always present.
            if (Content != null && Content != "")
            {
                // A CDATA section keeps any markup in the comment literal inside the XML.
                XmlCDataSection cdataContent = pDoc.CreateCDataSection(Content);
                nodeContent.AppendChild(cdataContent);
            }
            nodeInfo.AppendChild(nodeContent);

            // Attachments is always added, even when it is empty, so readers can rely on the node
            // existing.
            XmlElement nodeAttachments = pDoc.CreateElement("Attachments");
            {
                DataTable dt = GetDocuments(0).Tables["Result"];
                int cMax = dt.Rows.Count;
                for (int i = 0; i < cMax; i++)
                {
                    Document doc = new Document(int.Parse(dt.Rows[i]["document_id"].ToString()));
                    nodeAttachments.AppendChild(doc.GetXmlExport(pDoc));
                }
            }
            nodeInfo.AppendChild(nodeAttachments);

            return nodeInfo;
        }
        /// <summary>
        /// Gets all the children according to a father comment.
        /// </summary>
        /// <param name="commentID">Father comment Id</param>
        /// <returns>The child comments.</returns>
        public static DataSet GetChildren(int commentID)
        {
            DataSet res;
            SQLConn sq = new SQLConn();
            sq.OpenConnection();

            // The identifier is an int, so the concatenation can only produce a numeric literal in
            // the EXEC statement.
            string query = "EXEC dbo.commentGetChildren @CommentId=" + commentID;

            // The connection is closed only when FillDataSet returns normally; an exception leaves
            // it open.
            res = sq.FillDataSet(query);

            sq.CloseConnection();

            return res;
        }

        /// <summary>
        ///  Allow a connected user to add a "like" on a comment.
        /// </summary>
        /// <param name="pMemberID">The identifier of the member.</param>
        public void AddLike(int pMemberID)
        {
            Dal.Comment.DalComment.AddLike(pMemberID, CommentId);
        }

        /// <summary>
        /// Gets if a comment is liked or not by a member.  
        /// </summary>
        /// <param name="pMemberID">The identifier of the member.</param>
        public DataSet IsLiked(int pMemberID)
        {
            // The result comes back as the raw DataSet; callers interpret the rows themselves.
            return Dal.Comment.DalComment.IsLiked(pMemberID, CommentId);
        }

        /// <summary>
        /// delete a "like" on a comment.
        /// </summary>
        /// <param name="pMemberID">The identifier of the member.</param>
        public void DeleteLike(int pMemberID)
        {
            Dal.Comment.DalComment.DeleteLike(pMemberID, CommentId);
        }
    }
}
