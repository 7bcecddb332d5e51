/*
 * Gathers a session, its resource, the registrations made to it and an autocomplete for adding
 * project members.
 */
using System.Collections.Generic;
using System.Web;
using Models.Areas.Shared;
using Entities;

namespace Models.Areas.BackOffice
{
    public class VMSessionRegistration
    {
        public EntityEvent Session { get; set; }
        public EntityIdea Resource { get; set; }
        /// <summary>
        /// Held as a string, not a number, so no parsing happens here.
        /// </summary>
        public string NumberDays { get; set; }
        public VMAutoComplete AutoCompleteProjectMembers { get; set; }
        /// <summary>
        /// An enumerable that may be null until assigned.
        /// </summary>
        public IEnumerable<EntityEventRegistration> Registrations { get; set; }
        public bool HasSessionsLinked { get; set; }

    }
}
