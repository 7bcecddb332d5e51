/*
 * Holds one invitation to a project: sender, target email, message, key, status, duration, send
 * and action dates, and disabled and expired flags. Expired is a stored flag, set apart from
 * Duration and the dates.
 */
using System;

namespace Entities
{
    public class EntityInvitation
    {
        #region Properties
        public Int32 InvitationId { get; set; }

        public Int32 ProjectId { get; set; }

        public Int32 SenderId { get; set; }

        public Int32 Duration { get; set; }

        public String Email { get; set; }

        public String MessageContent { get; set; }

        public String Key { get; set; }

        public String Status { get; set; }

        public DateTime SendDate { get; set; }

        public DateTime ActionDate { get; set; }

        public Boolean Disabled { get; set; }

        public Boolean Expired { get; set; }
        #endregion
        #region Constructor
        public EntityInvitation()
        {
        }
        #endregion
    }
}
