/*
 * Summary form of an article as it travels between services. Every field is nullable, so a sender
 * can fill only some of them. ArticleDTO extends it with a map of extra properties.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.ArticleBlock
{
    [DataContract]
    [KnownType(typeof(ArticleDTO))]
    public class ShortArticleDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public int? AuthorId { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public DateTime? CreationDate { get; set; }

        [DataMember]
        public DateTime? UpdateDate { get; set; }

        [DataMember]
        public int? NotificationDestinationId { get; set; }

        [DataMember]
        public int? NotificationProjectMemberId { get; set; }

        [DataMember]
        public string Illustration { get; set; }

        [DataMember]
        public int? MessageType { get; set; }

        [DataMember]
        public bool? IsMission { get; set; }

        [DataMember]
        public int? ParentId { get; set; }

        [DataMember]
        public bool? AllowComments { get; set; }
    }
}
