/*
 * Pairs one event with one project member, together with an email type string, a language and an
 * assigner id.
 */
using System;

namespace Entities
{
    public class EntityEmailEvent
    {
        #region properties
        public EntityEvent Event { get; set; }
        public EntityPMember ProjectMember { get; set; }
        public String EmailEventType { get; set; }
        public string Language { get; set; }
        public int AssignerId { get; set; }
        #endregion
        #region Constructor
        public EntityEmailEvent()
        {
        }
        #endregion
    }
}
