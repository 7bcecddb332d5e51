/*
 * Holds the criteria and paging for an article query. Every field is nullable or a reference type,
 * so a caller can leave any criterion unset and it stays distinct from zero or false.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.ArticleBlock
{
    [DataContract]
    public class ArticleSearchDTO
    {
        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public int? NotificationProjectMemberId { get; set; }

        [DataMember]
        public int? NotificationDestinationId { get; set; }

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
        /// Match starts empty only when the constructor runs. Instances read by a
        /// DataContractSerializer skip the constructor, so Match can still be null.
        /// </summary>
        public ArticleSearchDTO() {
            this.Match = new List<int>();
        }
    }
}
