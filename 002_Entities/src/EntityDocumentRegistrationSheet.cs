/*
 * Gathers the inputs for one session's registration sheet: trainees, instructors, events, place
 * and promotion, with project and sender ids, an optional section and an optional start date.
 */
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntityDocumentRegistrationSheet
    {
        #region Properties
        public List<EntityPMember> Trainees { get; set; }
        public List<EntityPMember> Instructors { get; set; }
        public List<EntityMessage> Events { get; set; }
        /// <summary>
        /// Both maps link a string key to a sequence of int values. Neither is created here, so
        /// both stay null until assigned.
        /// </summary>
        public Dictionary<string, IEnumerable<int>> MemberByDate { get; set; }
        public Dictionary<string, IEnumerable<int>> InstructorByDate { get; set; }
        public EntityMessage Session { get; set; }
        public int? SectionId { get; set; }
        public DateTime? StartDate { get; set; }
        public int ProjectId { get; set; }
        public int SenderId { get; set; }
        public string Place { get; set; }
        public string Promotion { get; set; }
        #endregion

        #region Constructor
        public EntityDocumentRegistrationSheet()
        {
        }
        #endregion
    }
}
