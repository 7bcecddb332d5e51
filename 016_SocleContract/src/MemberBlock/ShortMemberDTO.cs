/*
 * Summary of a member account: identity, contact, profile and notification settings. Every field
 * is nullable, so a sender can fill only some of them. MemberDTO derives from it without adding
 * fields.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.MemberBlock
{
    [DataContract]
    [KnownType(typeof(MemberDTO))]
    public class ShortMemberDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string Culture { get; set; }

        [DataMember]
        public string Bio { get; set; }

        [DataMember]
        public string Twitter { get; set; }

        [DataMember]
        public string Website { get; set; }

        [DataMember]
        public DateTime? CreationDate { get; set; }

        [DataMember]
        public DateTime? LastConnection { get; set; }

        [DataMember]
        public Guid? CKey { get; set; }

        [DataMember]
        public bool? EmailNotification { get; set; }

        [DataMember]
        public bool? UseCustomAvatar { get; set; }

        [DataMember]
        public string AvatarFileName { get; set; }

        /// <summary>
        /// FullName is its own data member. Nothing here builds it from FirstName and LastName, so
        /// it can differ from them.
        /// </summary>
        [DataMember]
        public string FullName { get; set; }
    }
}
