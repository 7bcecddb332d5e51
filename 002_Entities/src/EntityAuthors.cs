/*
 * An author row whose stored fields carry DataNames names, plus two read-only values computed from
 * them.
 */
using System.Collections.Generic;

namespace Entities
{
    public class EntityAuthors
    {
        [DataNames("author_id")]
        public int AuthorId { get; set; }

        [DataNames("fname")]
        public string FirstName { get; set; }

        [DataNames("lname")]
        public string LastName { get; set; }

        [DataNames("disabled")]
        public bool? Disabled { get; set; }

        public bool IsDisabled
        {
            get
            {
                // A null Disabled counts as not disabled, so IsDisabled is false.
                return Disabled.GetValueOrDefault();
            }
        }

        public string FullName
        {
            get
            {
                // A null name adds nothing: FirstName "A" with LastName null gives "A ".
                return FirstName + " " + LastName;
            }
        }
    }
}
