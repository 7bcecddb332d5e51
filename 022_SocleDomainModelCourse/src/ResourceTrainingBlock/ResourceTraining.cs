/*
 * Tracks one resource assigned to a project member by an assigner: its status, score, timing,
 * habilitation and expiry, an optional event, and a history of score entries. Validate checks the
 * required ids and date and, when the assignment is excluded, that no progress data is filled in.
 * A score is added in two steps. ValidationAddScore passes it to the score's own Validation, and
 * AddScore then numbers it and appends it to Scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.CrossCutting.Enums;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Course.EventBlock;

namespace Socle.DomainModel.Course.ResourceTrainingBlock
{
    public class ResourceTraining : Entity<ResourceTraining>
    {
        public virtual int? ResourceId { get; set; }
        public virtual Resource Resource { get; set; }
        public virtual int? ProjectMemberId { get; set; }
        public virtual ProjectMember ProjectMember { get; set; }
        public virtual int? AssignerId { get; set; }
        public virtual ProjectMember Assigner { get; set; }
        public virtual string Status { get; set; }
        public virtual DateTime? StatusDate { get; set; }
        public virtual DateTime? CreationDate { get; set; }
        public virtual int? Score { get; set; }
        public virtual DateTime? ScoreDate { get; set; }
        public virtual int? ElapsedTime { get; set; }
        public virtual DateTime? TargetDate { get; set; }
        public virtual bool? Habilitation { get; set; }
        public virtual int? Periodicity { get; set; }
        public virtual DateTime? ExpirationDate { get; set; }
        public virtual bool? IsExcluded { get; set; }
        public virtual int? EventId { get; set; }
        public virtual Event Event { get; set; }
        public ICollection<ResourceTrainingScore> Scores { get; set; }
        public bool? Mandatory { get; set; }
        public int? AssignerKind { get; set; }
        public string ExternalId { get; set; }


        public ResourceTraining()
        {
        }


        /// <summary>
        /// IsExcluded is tested with == true, so null and false both skip the excluded-state
        /// checks. An excluded assignment with, say, a Score of 80 gets a "Score not null" error.
        /// </summary>
        public ValidationResult Validate()
        {
            var ret = new ValidationResult();
            if (ResourceId == null) ret.AddError("ResourceId missing");
            if (ProjectMemberId == null) ret.AddError("ProjectMemberId missing");
            if (CreationDate == null) ret.AddError("CreationDate missing");
            if (AssignerId == null) ret.AddError("AssignerId missing");
            if (IsExcluded == true)
            {
                if (Status != null) ret.AddError("Status not null");
                if (StatusDate != null) ret.AddError("StatusDate not null");
                if (Score != null) ret.AddError("Score not null");
                if (ScoreDate != null) ret.AddError("ScoreDate not null");
                if (ElapsedTime != null) ret.AddError("ElapsedTime not null");
                if (TargetDate != null) ret.AddError("TargetDate not null");
                if (TargetDate != null) ret.AddError("TargetDate not null");
                if (Habilitation != null) ret.AddError("Habilitation not null");
                if (Periodicity != null) ret.AddError("Periodicity not null");
                if (ExpirationDate != null) ret.AddError("ExpirationDate not null");
            }
            return ret;
        }


        public ValidationResult ValidationAddScore(ResourceTrainingScore resourceTrainingScore)
        {
            return resourceTrainingScore.Validation();
        }


        /// <summary>
        /// Numbers scores per assignment: the new id is one past the highest existing id, or 1 for
        /// the first, so ids 1 and 3 yield 4 and the gap stays. Scores must already be assigned,
        /// since the constructor leaves it null. ResourceTrainingId and the back reference on the
        /// score are not set here.
        /// </summary>
        public void AddScore(ResourceTrainingScore resourceTrainingScore)
        {
            resourceTrainingScore.ResourceTrainingScoreId = (Scores.Any()) ? Scores.Max(s => s.ResourceTrainingScoreId) + 1 : 1;
            Scores.Add(resourceTrainingScore);
        }
    }
}
