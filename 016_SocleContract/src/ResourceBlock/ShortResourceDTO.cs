/*
 * Summary form of a resource: authorship, dates, counters, publication flags, and links by id to a
 * medium or SCORM course. Every field is nullable, so a sender can fill only some of them.
 * ResourceDTO adds the collections.
 */
using System;
using System.Runtime.Serialization;
using Socle.Contract.TagBlock;
using Socle.Contract.DestinationBlock;

namespace Socle.Contract.ResourceBlock
{
    [DataContract]
    [KnownType(typeof(ResourceDTO))]
    public class ShortResourceDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public int? AuthorId { get; set; }

        [DataMember]
        public DateTime? CreationDate { get; set; }

        [DataMember]
        public DateTime? UpdateDate { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// ViewCount, FavCount, Vote and VoteCount are separate nullable ints. Nothing in this
        /// contract keeps them consistent with each other.
        /// </summary>
        [DataMember]
        public int? ViewCount { get; set; }

        [DataMember]
        public int? FavCount { get; set; }

        [DataMember]
        public int? Vote { get; set; }

        [DataMember]
        public int? VoteCount { get; set; }

        /// <summary>
        /// Status is a free string, so serialization passes any value unchanged.
        /// </summary>
        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public bool? IsHighlighted { get; set; }

        [DataMember]
        public bool? IsPublished { get; set; }

        [DataMember]
        public string Illustration { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExtLink { get; set; }

        /// <summary>
        /// MediaId and ScormId refer to other records by id only. No object for them is embedded.
        /// </summary>
        [DataMember]
        public int? MediaId { get; set; }

        [DataMember]
        public int? ScormId { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public bool? AllowComment { get; set; }

        [DataMember]
        public bool? AllowPersonalNote { get; set; }

        [DataMember]
        public bool? GuessAccess { get; set; }

        [DataMember]
        public bool? DisplayInCarousel { get; set; }
    }
}
