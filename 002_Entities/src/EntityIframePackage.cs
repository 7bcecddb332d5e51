/*
 * Iframe package record with an id, name, directory path, upload counter, code, dates, author and
 * deleted flag, each tagged with a DataNames string equal to its name. The parameterless
 * constructor leaves everything unset. The three-argument constructor prepares a new package: it
 * derives Code from the name and marks it not deleted.
 */
using System;
using galrovex;

namespace Entities
{
    public class EntityIframePackage
    {
        [DataNames(new string[] { "Id" })]
        public int? Id { get; set; }
        [DataNames(new string[] { "Name" })]
        public string Name { get; set; }
        [DataNames(new string[] { "PathDirectory" })]
        public string PathDirectory { get; set; }
        [DataNames(new string[] { "NumberUpload" })]
        public int NumberUpload { get; set; }
        [DataNames(new string[] { "Code" })]
        public string Code { get; set; }
        [DataNames(new string[] { "CreationDate" })]
        public DateTime? CreationDate { get; set; }
        [DataNames(new string[] { "UpdateDate" })]
        public DateTime? UpdateDate { get; set; }
        [DataNames(new string[] { "AuthorId" })]
        public int? AuthorId { get; set; }
        [DataNames(new string[] { "Deleted" })]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Leaves every property at its default: nullable ones null, NumberUpload 0, strings null.
        /// </summary>
        public EntityIframePackage() { }

        // constructor for creation of an IframePackage
        public EntityIframePackage(string pathDirectory, string name, int authorId)
        {
            Name = name;
            PathDirectory = pathDirectory;
            // Code is computed once from the name via Utils.Slugify; assigning Name later does not
            // update it.
            Code = Utils.Slugify(name);
            AuthorId = authorId;
            // Set to false explicitly rather than left null. Id, CreationDate, UpdateDate and
            // NumberUpload stay unset.
            Deleted = false;
        }
    }
}
