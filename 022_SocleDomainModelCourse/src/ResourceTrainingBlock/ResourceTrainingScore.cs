/*
 * Stores one score entry of a ResourceTraining (the score, when it was made, time spent and
 * training type), numbered within its parent by ResourceTrainingScoreId.
 */
using System;
using Seedwork.DomainModel.Business;
using Socle.CrossCutting.Enums;

namespace Socle.DomainModel.Course.ResourceTrainingBlock
{
    public class ResourceTrainingScore
    {
        public virtual ResourceTraining ResourceTraining { get; set; }
        public virtual int ResourceTrainingId { get; set; }
        public virtual int ResourceTrainingScoreId { get; set; }
        public virtual int? Score { get; set; }
        public virtual DateTime? ScoreDate { get; set; }
        public virtual int? ElapsedTime { get; set; }
        public virtual ResourceTrainingType? TrainingType { get; set; }


        public ResourceTrainingScore()
        {
        }


        /// <summary>
        /// All four measured values are mandatory. ResourceTrainingId and ResourceTrainingScoreId
        /// are not checked, and AddScore assigns the latter once validation has passed.
        /// </summary>
        public ValidationResult Validation()
        {
            var ret = new ValidationResult();
            if (TrainingType == null) ret.AddError("TrainingType is missing");
            if (ElapsedTime == null) ret.AddError("ElapsedTime is missing");
            if (Score == null) ret.AddError("Score is missing");
            if (ScoreDate == null) ret.AddError("ScoreDate is missing");
            return ret;
        }
    }
}
