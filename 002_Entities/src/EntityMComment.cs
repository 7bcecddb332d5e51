/*
 * Holds one comment on a message and loads its message, author and documents lazily through
 * delegates that the creator assigns. Message, Author and Documents each call their delegate on
 * first read, only when the id is positive and the delegate is set, then keep the result. A null
 * result is tried again on the next read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Entities
{
    public class EntityMComment
    {
        #region Properties
        [DataNames("comment_id")]
        public int CommentId { get; set; }

        [DataNames("message_id")]
        public int MessageId { get; set; }

        [DataNames("author_id")]
        public int AuthorId { get; set; }

        [DataNames("fname")]
        public string AuthorFName { get; set; }

        [DataNames("lname")]
        public string AuthorLName { get; set; }

        public Func<int, EntityMessage> GetMessage;

        private EntityMessage _message;

        public Func<int, EntityPMember> GetProjectMember;

        private EntityPMember _author;

        /// <summary>
        /// First name, a space, then last name, the reverse of EntityComment; null parts become
        /// empty text.
        /// </summary>
        public String AuthorFullName => (AuthorFName + " " + AuthorLName);

        [DataNames("descr")]
        public string Content { get; set; }

        /// <summary>
        /// Uses the same limit as EntityComment. With COMMENT_DESCRIPTION_MAX_LENGTH at 100, a
        /// 150-character text keeps 97 characters plus "...". Null or shorter text comes back
        /// unchanged, and the limit must be at least 3.
        /// </summary>
        public String ContentCalculted
        {
            get
            {
                if (Content == null || Content.Length <= kernel.CfgVar.COMMENT_DESCRIPTION_MAX_LENGTH)
                    return Content;
                else
                    return Content.Substring(0, kernel.CfgVar.COMMENT_DESCRIPTION_MAX_LENGTH - 3) + "...";
            }
        }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("pinned")]
        public Boolean Pinned { get; set; }

        [DataNames("creationage")]
        public int CreationAge { get; set; }

        [DataNames("email")]
        public string AuthorEmail { get; set; }

        [DataNames("parentcom_id")]
        public int ParentComId { get; set; }

        [DataNames("avatarfilename")]
        public string Avatar { get; set; }


        public Func<int, int, List<EntityDocument>> GetDocuments;

        /// <summary>
        /// Only a lazily filled cache; unlike EntityComment there is no settable DocumentsList.
        /// </summary>
        private List<EntityDocument> _documents;
        #endregion

        #region Constructor
        public EntityMComment()
        {
        }
        #endregion

        // Left out of JSON answers: a message's answer holds its comments, and each would hold the
        // message again, without end.
        [JsonIgnore]
        public EntityMessage Message
        {
            get
            {
                if (_message == null && MessageId > 0 && GetMessage != null)
                {
                    _message = GetMessage(MessageId);
                }
                return _message;
            }
        }

        public EntityPMember Author
        {
            get
            {
                if (_author == null && AuthorId > 0 && GetProjectMember != null)
                {
                    _author = GetProjectMember(AuthorId);
                }
                return _author;
            }
        }

        public List<EntityDocument> Documents
        {
            get
            {
                if (_documents == null && CommentId > 0 && GetDocuments != null)
                {
                    // Passes the comment id first and zero second, the opposite order of
                    // EntityComment's call.
                    _documents = GetDocuments(CommentId, 0);
                }
                return _documents;
            }
        }
    }
}
