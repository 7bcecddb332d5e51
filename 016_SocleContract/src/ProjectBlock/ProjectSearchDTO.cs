/*
 * Holds the criteria and paging for a project query, by domain or owner.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.ProjectBlock
{
    [DataContract]
    public class ProjectSearchDTO
    {
        [DataMember]
        public string Domain { get; set; }

        [DataMember]
        public int? OwnerId { get; set; }

        [DataMember]
        public List<int> Match { get; set; }

        [DataMember]
        public int? PageIndex { get; set; }

        [DataMember]
        public int? PageSize { get; set; }

        [DataMember]
        public string SortingPropertyName { get; set; }

        [DataMember]
        public bool? Ascending { get; set; }


        /// <summary>
        /// Instances read by a DataContractSerializer skip this constructor, so Match can still be
        /// null.
        /// </summary>
        public ProjectSearchDTO() {
            Match = new List<int>();
        }
    }
}
