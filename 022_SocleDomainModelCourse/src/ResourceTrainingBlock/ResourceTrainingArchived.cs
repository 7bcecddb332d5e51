/*
 * Mirrors ResourceTraining field for field as an archived record, with the same validation and
 * score numbering. A Convert method rebuilds a live ResourceTraining from an archived one. Because
 * the checks are written out again here, an archived record passes Validate exactly when the
 * ResourceTraining built from it by Convert does, as long as both Validate methods stay alike.
 * Mandatory, AssignerKind and ExternalId are carried over by Convert but checked by neither.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Course.EventBlock;

namespace Socle.DomainModel.Course.ResourceTrainingBlock
{
    public class ResourceTrainingArchived : Entity<ResourceTrainingArchived>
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


        public ResourceTrainingArchived()
        {
            
        }


        /// <summary>
        /// Reads every value from the argument, not from the instance it is called on. The result
        /// keeps the archived Id, so it has the same identity. It takes the Scores collection by
        /// reference, so both objects share one collection instance. EventId is copied but the
        /// Event reference is not, so Event on the result stays null until it is loaded or set.
        /// </summary>
        public ResourceTraining Convert(ResourceTrainingArchived archived)
        {
            return new ResourceTraining
            {
                Assigner = archived.Assigner,
                AssignerId = archived.AssignerId,
                AssignerKind = archived.AssignerKind,
                CreationDate = archived.CreationDate,
                ElapsedTime = archived.ElapsedTime,
                TargetDate = archived.TargetDate,
                EventId = archived.EventId,
                ExpirationDate = archived.ExpirationDate,
                ExternalId = archived.ExternalId,
                Habilitation = archived.Habilitation,
                Id = archived.Id,
                IsExcluded = archived.IsExcluded,
                Mandatory = archived.Mandatory,
                Periodicity = archived.Periodicity,
                ProjectMember = archived.ProjectMember,
                ProjectMemberId = archived.ProjectMemberId,
                Resource = archived.Resource,
                ResourceId = archived.ResourceId,
                Score = archived.Score,
                ScoreDate = archived.ScoreDate,
                Scores = archived.Scores,
                Status = archived.Status,
                StatusDate = archived.StatusDate
            };
        }
         

        /// <summary>
        /// Same checks as ResourceTraining.Validate: the required ids and creation date, plus, when
        /// IsExcluded is true, one error for each progress field that is not null.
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


        /// <summary>
        /// Delegates to the score; nothing about this archived record itself is checked.
        /// </summary>
        public ValidationResult ValidationAddScore(ResourceTrainingScore resourceTrainingScore)
        {
            return resourceTrainingScore.Validation();
        }


        /// <summary>
        /// Same numbering as ResourceTraining.AddScore: an empty Scores gives id 1, otherwise the
        /// highest id plus one, so ids 2 and 5 give 6. Scores must not be null, since the
        /// constructor does not create it.
        /// </summary>
        public void AddScore(ResourceTrainingScore resourceTrainingScore)
        {
            resourceTrainingScore.ResourceTrainingScoreId = (Scores.Any()) ? Scores.Max(s => s.ResourceTrainingScoreId) + 1 : 1;
            Scores.Add(resourceTrainingScore);
        }
    }
}
