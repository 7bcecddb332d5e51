/*
 * Defines the records behind modalities, digests and newsletters. EntityModality, EntityNewsLetter
 * and EntityNewsLetterCompo carry DataNames tags for their source fields. The Import classes hold
 * every value as a string, including flags, numbers and positions, so those values arrive as text
 * and must be parsed before they match the typed entities.
 */
using System;

namespace Entities
{
    public class EntityModality
    {
        [DataNames("Id")]
        public int Id { get; set; }

        [DataNames("Name")]
        public string Name { get; set; }

        [DataNames("Kind")]
        public int Kind { get; set; }

        /// <summary>
        /// C'est la représentation physique "FileName" utilisée par Xsl
        /// C'est l'equivalent du "TemplateName" de EntityTemplate
        /// </summary>
        [DataNames("View")]
        public string View { get; set; }

        [DataNames("RawTemplate")]
        public string RawTemplate { get; set; }

        [DataNames("Enabled")]
        public bool Enabled { get; set; }

        [DataNames("DisplayAsMedia")]
        public bool DisplayAsMedia { get; set; }

        [DataNames("Thumbnail")]
        public string Thumbnail { get; set; }

        [DataNames("Url")]
        public string Url { get; set; }

        /// <summary>
        /// Position is an int here but text in EntityStudioMediaImport.
        /// </summary>
        [DataNames("Position")]
        public int Position { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }
    }

    /// <summary>
    /// Every field is text: Kind and Position must parse as int, and Enabled and DisplayAsMedia as
    /// bool, to match EntityModality's types.
    /// </summary>
    public class EntityStudioMediaImport
    {
        public string ExternalId { get; set; }
        public string Label { get; set; }
        public string Kind { get; set; }
        public string View { get; set; }
        public string Enabled { get; set; }
        public string DisplayAsMedia { get; set; }
        public string Thumbnail { get; set; }
        public string Url { get; set; }
        public string Position { get; set; }
    }

    /// <summary>
    /// Has no DataNames tags; Period is free text, and LastSendingDate stays DateTime.MinValue
    /// until set.
    /// </summary>
    public class EntityDigest
    {
        public int DigestId { get; set; }
        public string Period { get; set; }
        public bool AsMessage { get; set; }

        public int ProjectId { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime LastSendingDate { get; set; }
    }

    /// <summary>
    /// Periodicity is text while PeriodValue and PeriodDate are typed; PeriodDate and LastGenerate
    /// start at DateTime.MinValue until assigned.
    /// </summary>
    public class EntityNewsLetter
    {
        [DataNames("NewsLetter_Id")]
        public int NewsLetterId { get; set; }

        [DataNames("IsNewsLetter")]
        public bool IsNewsLetter { get; set; }

        [DataNames("Periodicity")]
        public string Periodicity { get; set; }

        [DataNames("PeriodValue")]
        public int PeriodValue { get; set; }

        [DataNames("PeriodDate")]
        public DateTime PeriodDate { get; set; }

        [DataNames("IsActive")]
        public bool IsActive { get; set; }

        [DataNames("LastGenerate")]
        public DateTime LastGenerate { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }

        [DataNames("action_id")]
        public int ActionId { get; set; }
    }

    /// <summary>
    /// Flat import row with three fixed composition slots, each a quantity, modality and theme
    /// given as text (Qte1, Modality1, Theme1 and so on), plus destination and period fields also
    /// kept as strings.
    /// </summary>
    public class EntityNewsLetterImport
    {
        public string ExternalId { get; set; }
        public string IsActive { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Qte1 { get; set; }
        public string Modality1 { get; set; }
        public string Theme1 { get; set; }
        public string Qte2 { get; set; }
        public string Modality2 { get; set; }
        public string Theme2 { get; set; }
        public string Qte3 { get; set; }
        public string Modality3 { get; set; }
        public string Theme3 { get; set; }
        public string Destination { get; set; }
        public string DestinationExtra { get; set; }
        public string Periodicity { get; set; }
        public string PeriodValue { get; set; }
    }

    /// <summary>
    /// Represente le résultat d'une query SQL develope dans NewsLetterMessageCompo qui récupere le résultat d'une table également nommé NewsLetterCompo
    /// </summary>
    public class EntityNewsLetterCompo
    {
        /// <summary>
        /// Each row gives a Quantity for one Type and TagId within the newsletter identified by
        /// NewsLetterId.
        /// </summary>
        [DataNames("NewsLetterCompo_id")]
        public int NewsLetterCompoId { get; set; }

        [DataNames("NewsLetter_id")]
        public int NewsLetterId { get; set; }

        [DataNames("Quantity")]
        public int Quantity { get; set; }

        [DataNames("Type")]
        public string Type { get; set; }

        [DataNames("tag_id")]
        public int TagId { get; set; }
    }
}
