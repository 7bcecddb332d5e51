/*
 * View of a project member as a ShortProjectMemberDTO, extended with the details of one resource
 * training: the training record, assigner, assign and status dates, status, elapsed time, score,
 * assigner kind, entity and target date. None of these added properties has [DataMember], so
 * DataContractSerializer sends only the members declared in the base class.
 */
using Socle.Contract.ProjectBlock;
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.ResourceTrainingBlock
{
    [DataContract]
    [KnownType(typeof(ProjectMemberDTO))]
    public class ShortResourceTrainingForProjectMemberDTO : ShortProjectMemberDTO
    {
        #region public attributes
        public ShortResourceTrainingDTO ResourceTraining { get; set; }
        public string AssignerFullName { get; set; }
        /// <summary>
        /// AssignerId is a plain int, not nullable like the other ids, so an unset assigner reads
        /// as 0.
        /// </summary>
        public int AssignerId { get; set; }
        public Nullable<DateTime> AssignDate { get; set; }
        public Nullable<DateTime> StatusDate { get; set; }
        public string Status { get; set; }
        public Nullable<int> ElapsedTime { get; set; }
        public Nullable<int> Score { get; set; }
        public Nullable<int> AssignerKind { get; set; }

        public string Entity { get; set; }

        public Nullable<DateTime> TargetDate { get; set; }
        #endregion
    }
}
