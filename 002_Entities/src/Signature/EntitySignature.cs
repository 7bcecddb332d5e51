/*
 * Holds one signature record as plain settable properties with no logic of its own: who created it
 * and how, what it is attached to, its token and validity, and the signing result. Every property
 * except DocumentType carries a DataNames attribute with its own name.
 */
using System;
using kernel.Enums;

namespace Entities.Signature
{
    public class EntitySignature
    {
        [DataNames("Id")] public int Id { get; set; }
        /// <summary>
        /// Nullable, unlike CreatorId, so a signature can exist without a project member.
        /// </summary>
        [DataNames("ProjectMemberId")] public int? ProjectMemberId { get; set; }

        [DataNames("CreationDateTime")] public DateTime CreationDateTime { get; set; }
        [DataNames("Token")] public string Token { get; set; }

        [DataNames("CreatorType")] public SignatureCreatorType CreatorType { get; set; }
        [DataNames("CreatorId")] public int CreatorId { get; set; }
        [DataNames("SignatureType")] public SignatureType SignatureType { get; set; }

        /// <summary>
        /// All four targets are optional: the ints are nullable and DayPart is a string, so any of
        /// them can be left empty.
        /// </summary>
        [DataNames("SessionId")] public int? SessionId { get; set; }
        [DataNames("SectionId")] public int? SectionId { get; set; }
        [DataNames("DayPart")] public string DayPart { get; set; }
        [DataNames("DocumentId")] public int? DocumentId { get; set; }
        /// <summary>
        /// This is the only property here without a DataNames attribute.
        /// </summary>
        public int? DocumentType { get; set; }

        [DataNames("ValidFrom")] public DateTime ValidFrom { get; set; }
        [DataNames("IsSigned")] public bool IsSigned { get; set; }
        /// <summary>
        /// Not nullable, so an unsigned record still holds a date here, default(DateTime) unless
        /// set; read it together with IsSigned.
        /// </summary>
        [DataNames("SignatureDate")] public DateTime SignatureDate { get; set; }
        [DataNames("SignatureTimeStamp")] public string SignatureTimeStamp { get; set; }
        [DataNames("UserIpAddress")] public string UserIpAddress { get; set; }
        [DataNames("Signature")] public string Signature { get; set; }
        [DataNames("IsDisabled")] public bool IsDisabled { get; set; }
        /// <summary>
        /// Nullable, unlike ValidFrom, so a token that was never deactivated can have no date.
        /// </summary>
        [DataNames("TokenDisactivationDateTime")] public DateTime? TokenDisactivationDateTime { get; set; }
        [DataNames("Comment")] public string Comment { get; set; }
        [DataNames("SignatoryFName")] public string SignatoryFName { get; set; }
        [DataNames("SignatoryLName")] public string SignatoryLName { get; set; }
        [DataNames("Callback")] public string Callback { get; set; }
    }
}
