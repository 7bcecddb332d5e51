/*
 * Gathers what one attendance certificate needs: the trainee, the session and its linked sessions,
 * an hours count, title, HTML and file name. It also holds the project, the sender and an optional
 * section. All values are plain settable properties, with no defaults and no checks.
 */
using System.Collections.Generic;
using Entities;

namespace Entities
{
    public class EntityDocumentAttendanceCertificate
    {
        #region Properties
        public List<EntityMessage> LinkedSessions { get; set; }

        public EntityPMember Trainee { get; set; }
        public EntityMessage Session { get; set; }

        public string SessionLink { get; set; }
        public string FileName { get; set; }
        public string Prequis { get; set; }
        public int ProjectId { get; set; }
        public int ProjectMemberSenderId { get; set; }
        public int HoursCount { get; set; }
        public string Title { get; set; }
        public string Html { get; set; }
        public int? SectionId { get; set; }
        public int ResourceId { get; set; }
        public bool SetAvailable { get; set; }
        #endregion

        #region Constructor
        public EntityDocumentAttendanceCertificate()
        {
        }
        #endregion
    }
}
