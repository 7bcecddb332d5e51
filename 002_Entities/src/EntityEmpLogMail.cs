/*
 * Records one email log entry: plan and action ids, date, subject, body, recipient, project, state
 * and session. Each property carries a DataNames key. SessionId is the only nullable value, so an
 * entry can have no session, while every other int defaults to zero.
 */
using System;

namespace Entities
{
    public class EntityEmpLogMail
    {
        #region Properties
        [DataNames("id")]
        public Int32 id { get; set; }

        [DataNames("plannificationId")]
        public Int32 PlannificationId { get; set; }

        [DataNames("actionId")]
        public Int32 ActionId { get; set; }

        [DataNames("date")]
        public DateTime Date { get; set; }

        [DataNames("subject")]
        public String Subject { get; set; }

        [DataNames("body")]
        public String Body { get; set; }

        [DataNames("usermail")]
        public String Usermail { get; set; }

        [DataNames("projectId")]
        public Int32 ProjectId { get; set; }

        [DataNames("state")]
        public Int32 State { get; set; }

        [DataNames("sessionId")]
        public Int32? SessionId { get; set; }
        #endregion
        #region Constructor
        public EntityEmpLogMail()
        {
        }
        #endregion
    }
}
