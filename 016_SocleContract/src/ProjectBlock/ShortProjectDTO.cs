/*
 * Summary of a project's settings: descriptions, storage and index paths, Twitter and email
 * options, feed settings and access flags. Every field is nullable, so a sender can fill only some
 * of them. ProjectDTO adds the project's features on top.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.ProjectBlock
{
    [DataContract]
    [KnownType(typeof(ProjectDTO))]
    public class ShortProjectDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public int? OwnerId { get; set; }

        [DataMember]
        public int? OwnerPMId { get; set; }

        [DataMember]
        public int? DigestId { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string ShortDescription { get; set; }

        [DataMember]
        public string LongDescription { get; set; }

        [DataMember]
        public string StorageLocation { get; set; }

        [DataMember]
        public string LuceneIndexPath { get; set; }

        [DataMember]
        public DateTime? CreationDate { get; set; }

        /// <summary>
        /// Twitter account settings, each an independent nullable string with no checks in this
        /// contract.
        /// </summary>
        [DataMember]
        public string TwitterAccount { get; set; }

        [DataMember]
        public string TwitterOAuthToken { get; set; }

        [DataMember]
        public string TwitterOAuthTokenSecret { get; set; }

        [DataMember]
        public string TwitterOAuthVerifier { get; set; }

        [DataMember]
        public string TwitterPassword { get; set; }

        /// <summary>
        /// These flags are nullable, so null stays distinct from false and a receiver can tell an
        /// unset option from a disabled one.
        /// </summary>
        [DataMember]
        public bool? NotifyByEmail { get; set; }

        [DataMember]
        public string IncomingEmail { get; set; }

        [DataMember]
        public bool? EnableRssFeed { get; set; }

        [DataMember]
        public string SyndFeedKey { get; set; }

        /// <summary>
        /// Ids of the email templates for invitations and digests. They are held only as ints, with
        /// no template object embedded.
        /// </summary>
        [DataMember]
        public int? InvitationEmailTemplateId { get; set; }

        [DataMember]
        public int? DigestEmailTemplateId { get; set; }

        [DataMember]
        public bool? AllowAttachmentPreview { get; set; }

        [DataMember]
        public bool? HasGuestAccess { get; set; }

        [DataMember]
        public bool? HasAgreement { get; set; }

        [DataMember]
        public string Domain { get; set; }
    }
}
