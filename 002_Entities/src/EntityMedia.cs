/*
 * Media record for an uploaded file, tagged with DataNames strings. Its URL is built from the
 * kind's integer value and the file name. Two constructors fill the core fields, one with an id
 * and one without; neither sets CreationDate or IdeaId.
 */
using System;
using kernel.Enums;
using System.Web;

namespace Entities
{
    public class EntityMedia
    {
        #region Properties
        [DataNames(new string[] { "Id" })]
        public int? Id { get; set; }
        /// <summary>
        /// The name of the media
        /// </summary>
        [DataNames(new string[] { "Name" })]
        public string Name { get; set; }
        /// <summary>
        /// video ; photo...
        /// </summary>
        [DataNames(new string[] { "Kind" })]
        public MediaKind Kind { get; set; }
        [DataNames(new string[] { "AuthorId" })]
        public int AuthorId { get; set; }
        [DataNames(new string[] { "FileName" })]
        public string FileName { get; set; }
        [DataNames(new string[] { "cdate" })]
        public DateTime CreationDate { get; set; }
        [DataNames(new string[] { "idea_id" })]
        public int? IdeaId { get; set; }
        [DataNames(new string[] { "RelationalId" })]
        public int? RelationalId { get; set; }
        #endregion

        #region Dependant Properties
        /// <summary>
        /// Uses the enum's integer value, not its name: a Kind whose value is 2 with FileName
        /// "a.jpg" gives "/media/2/a.jpg". string.Format writes a null FileName as empty text,
        /// giving "/media/2/".
        /// </summary>
        public string HttpFile
        {
            get
            {
                return string.Format("/media/{0}/{1}", ((int)this.Kind), this.FileName);
            }
        }
        /// <summary>
        /// Returns the same string as HttpFile.
        /// </summary>
        public string Url
        {
            get
            {
                return this.HttpFile;
            }
        }
        #endregion

        #region Constructors
        public EntityMedia()
        { }
        /// <summary>
        /// Fills id, name, kind, author, file name and the optional relational id. IdeaId and
        /// CreationDate keep their defaults.
        /// </summary>
        public EntityMedia(int? _id, string _name, MediaKind _kind, int _authorId, string _fileName, int? _relationalId = null)
        {
            this.Id = _id;
            this.Name = _name;
            this.Kind = _kind;
            this.AuthorId = _authorId;
            this.FileName = _fileName;
            this.RelationalId = _relationalId;
        }
        /// <summary>
        /// Same as the constructor above but without an id, so Id stays null.
        /// </summary>
        public EntityMedia(string _name, MediaKind _kind, int _authorId, string _fileName, int? _relationalId = null)
        {
            this.Name = _name;
            this.Kind = _kind;
            this.AuthorId = _authorId;
            this.FileName = _fileName;
            this.RelationalId = _relationalId;
        }
        #endregion
    }
}
