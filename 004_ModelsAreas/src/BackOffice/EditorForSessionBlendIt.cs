/*
 * Holds the state of a back-office session editor: a session and its id, an optional learning path
 * chosen from a drop-down, presential resources, a date range and two flags.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice
{
    public class EditorForSessionBlendIt
    {
        public EntityEvent Session { get; set; }
        public int SessionId { get; set; }
        /// <summary>
        /// Nullable, so it stays null when no learning path is chosen.
        /// </summary>
        public int? LearningPathId { get; set; }
        /// <summary>
        /// These members start as empty instances, so a new model never returns null for them
        /// unless a caller assigns null.
        /// </summary>
        public VMDropDownList LearningPaths { get; set; } = new VMDropDownList();

        public List<EntityIdea> PresentialResources { get; set; } = new List<EntityIdea>();
        /// <summary>
        /// Maps each int key to its own drop-down list.
        /// </summary>
        public Dictionary<int, VMDropDownList> SessionsResource { get;set;} = new Dictionary<int, VMDropDownList>();
        public VMDatePickerFromTo Date { get; set; } = new VMDatePickerFromTo();
        
        public bool MultiSessions { get; set; }
        public bool IsPromotion { get; set; }
        
    }
}
