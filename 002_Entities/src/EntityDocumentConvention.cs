/*
 * Gathers the inputs for one training convention document: sessions, the resource idea, trainee,
 * location, day count and titles, with project, sender and session ids. SectionId is nullable;
 * every other value defaults to zero, false or null.
 */
using System.Collections.Generic;

namespace Entities
{
    public class EntityDocumentConvention
    {
        #region Properties
        public List<EntityMessage> Sessions { get; set; }
        public EntityIdea Resource { get; set; }
        public EntityPMember Trainee { get; set; }
        public int ProjectId { get; set; }
        public int ProjectMemberSenderId { get; set; }
        public int SessionId { get; set; }
        public string DocumentTitle { get; set; }
        public string Title { get; set; }
        public string Location { get; set; }
        public int NumberDays { get; set; }
        public int? SectionId { get; set; }
        public bool SetAvailable { get; set; }
        #endregion

        #region Constructor
        public EntityDocumentConvention()
        {
        }
        #endregion
    }
}
