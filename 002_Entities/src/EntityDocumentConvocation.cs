/*
 * Gathers the inputs for one trainee's convocation: sessions, title, dates, HTML and file name,
 * with project, member and session ids. StartDate and EndDate are strings formatted by whoever
 * fills them.
 */
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntityDocumentConvocation
    {
        #region Properties
        public List<EntityMessage> Sessions { get; set; }
        public EntityPMember Trainee { get; set; }
        public String Title { get; set; }
        public String StartDate { get; set; }
        public String EndDate { get; set; }
        public int ProjectId { get; set; }
        public int ProjectMemberId { get; set; }
        public int SessionId { get; set; }
        /// <summary>
        /// Defaults to CfgVar.DOMAIN followed by the planning page, so DOMAIN must end with a
        /// slash. Prerequis below defaults to empty text rather than null.
        /// </summary>
        public string SessionLink { get; set; } = kernel.CfgVar.DOMAIN + "planning/UserPlanning.aspx";
        public string FileName { get; set; }
        public string Prerequis { get; set; } = "";
        public string Html { get; set; }
        public int? SectionId { get; set; }
        public bool SetAvailable { get; set; }
        #endregion

        #region Constructor
        public EntityDocumentConvocation()
        {
        }
        #endregion
    }
}
