/*
 * Holds the criteria and paging for a member query by country, culture or email. It has no Match
 * list and no constructor, so every field starts null.
 */
using System.Runtime.Serialization;

namespace Socle.Contract.MemberBlock
{
    [DataContract]
    public class MemberSearchDTO
    {
        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string Culture { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public int? PageIndex { get; set; }

        [DataMember]
        public int? PageSize { get; set; }

        [DataMember]
        public string SortingPropertyName { get; set; }

        [DataMember]
        public bool? Ascending { get; set; }
    }
}
