/*
 * Holds one comment on an idea and loads its idea, author and documents lazily through delegates
 * that the creator assigns. Idea, Author and Documents each call their delegate on first read,
 * only when the matching id is positive and the delegate is set. The result is then kept in a
 * private field. A null result is not kept, so the next read calls the delegate again.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Entities
{
    public class EntityComment
    {

        #region Properties
        [DataNames("comment_id")]
        public int CommentId { get; set; }

        [DataNames("idea_id")]
        public int IdeaId { get; set; }

        [DataNames("author_id")]
        public int AuthorId { get; set; }

        [DataNames("fname")]
        public string AuthorFName { get; set; }

        [DataNames("lname")]
        public string AuthorLName { get; set; }



        public Func<int, EntityIdea> GetIdea;

        private EntityIdea _idea;

        public Func<int, EntityPMember> GetProjectMember;

        private EntityPMember _author;

        /// <summary>
        /// Joins last name, a space, then first name. C# concatenation turns a null part into empty
        /// text, so with no names the result is a single space.
        /// </summary>
        public String AuthorFullName => (AuthorLName + " " + AuthorFName);

        [DataNames("descr")]
        public string Content { get; set; }

        /// <summary>
        /// Caps the text at COMMENT_DESCRIPTION_MAX_LENGTH characters. With a limit of 100, a
        /// 150-character comment keeps its first 97 characters plus "...", 100 in all. Null or
        /// shorter text is returned unchanged. The limit must be at least 3, or Substring gets a
        /// negative length.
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

        private List<EntityDocument> _documents;

        /// <summary>
        /// A plain settable list, separate from the lazily loaded Documents below; setting one does
        /// not fill the other.
        /// </summary>
        public List<EntityDocument> DocumentsList { get; set; }
        #endregion

        #region Constructor
        public EntityComment()
        {
            
        }
        #endregion

        // Left out of JSON answers: an idea's answer holds its comments, and each would hold the
        // idea again, without end.
        [JsonIgnore]
        public EntityIdea Idea
        {
            get
            {
                if (_idea == null && IdeaId > 0 && GetIdea != null)
                {
                    _idea = GetIdea(IdeaId);
                }
                return _idea;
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
                    // Passes zero first and the comment id second; EntityMComment passes them in
                    // the opposite order.
                    _documents = GetDocuments(0, CommentId);
                }
                return _documents;
            }
        }
    }
}
