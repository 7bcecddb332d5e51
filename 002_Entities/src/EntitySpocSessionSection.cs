/*
 * Holds one section's schedule in a session. SectionId and SessionId match
 * EntitySpocSection.SectionId and EntitySpocSession.SessionId, and DateFrom, BeginDate and EndDate
 * come from separate columns.
 */
using System;

namespace Entities
{
    /// <summary>
    /// A section of a SPOC as planned in one session.
    /// </summary>
    public class EntitySpocSessionSection
    {
        /// <summary>
        /// Column names here mix PascalCase and snake_case, and each DataNames value is kept
        /// exactly as written.
        /// </summary>
        [DataNames("Id")]
        public int Id { get; set; }

        [DataNames("SectionId")]
        public int SectionId { get; set; }

        [DataNames("SessionId")]
        public int SessionId { get; set; }

        [DataNames("date_from")]
        public DateTime DateFrom { get; set; }

        [DataNames("BeginDate")]
        public DateTime BeginDate { get; set; }

        [DataNames("EndDate")]
        public DateTime EndDate { get; set; }

        [DataNames("message")]
        public string Message { get; set; }

        [DataNames("title")]
        public string Title { get; set; }

        [DataNames("code")]
        public string Code { get; set; }
    }
}
