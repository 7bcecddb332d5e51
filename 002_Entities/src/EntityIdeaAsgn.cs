/*
 * Holds one assignment of an idea to a member, the type that the ResourceTraining and
 * ActiveSessionResourceTraining loaders of EntityIdea return. It records who assigned it, the
 * score and elapsed time, the status with its dates, an optional event, and display fields for the
 * member's name, organisation label and title.
 */
using System;
using kernel.Enums;

namespace Entities
{
    public class EntityIdeaAsgn
    {
        [DataNames("ideaAsgn_id")]
        public int IdeaAsgnId { get; set; }

        [DataNames("idea_id")]
        public int IdeaId { get; set; }

        [DataNames("pm_id")]
        public int PmId { get; set; }

        [DataNames("assigner_id")]
        public int AssignerId { get; set; }

        [DataNames("score")]
        public int Score { get; set; }

        [DataNames("elapsedtime")]
        public int Elapsedtime { get; set; }


        [DataNames("status")]
        public string Status { get; set; }
        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("status_date")]
        public DateTime StatusDate { get; set; }


        [DataNames("score_date")]
        public DateTime ScoreDate { get; set; }

        [DataNames("target_date")]
        public DateTime TargetDate { get; set; }

        /// <summary>
        /// EventId, Mandatory and AssignerKind are nullable, so they can be left unset, while the
        /// DateTime fields cannot.
        /// </summary>
        [DataNames("event_id")]
        public int? EventId { get; set; }

        [DataNames("externalId")]
        public string ExternalId { get; set; }

        [DataNames("fname")]
        public string FirstName { get; set; }

        [DataNames("lname")]
        public string LastName { get; set; }

        [DataNames("org_label")]
        public string OrganisationLabel { get; set; }

        [DataNames("title")]
        public string Title { get; set; }
        [DataNames("Mandatory")]
        public bool? Mandatory { get; set; }
        [DataNames("AssignerKind")]
        public int? AssignerKind { get; set; }
    }
}
