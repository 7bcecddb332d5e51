/*
 * Summary record of a resource assigned to a project member. It holds status and date, creation
 * date, score and score date, elapsed time, target date, habilitation with periodicity and
 * expiration date, assignment and exclusion flags, event, assigner kind, mandatory flag and
 * external id. The KnownType entry lets a member typed ShortResourceTrainingDTO carry a
 * ResourceTrainingDTO.
 */
using Socle.Contract.ProjectBlock;
using Socle.Contract.ResourceBlock;
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.ResourceTrainingBlock
{
    [DataContract]
    [KnownType(typeof(ResourceTrainingDTO))]
    public class ShortResourceTrainingDTO
    {
        #region public attributes
        [DataMember]
        public Nullable<int> Id { get; set; }
        [DataMember]
        public Nullable<int> ResourceId { get; set; }
        [DataMember]
        public Nullable<int> ProjectMemberId { get; set; }
        [DataMember]
        public Nullable<int> AssignerId { get; set; }
        [DataMember]
        public string Status { get; set; }
        [DataMember]
        public Nullable<DateTime> StatusDate { get; set; }
        [DataMember]
        public Nullable<DateTime> CreationDate { get; set; }
        [DataMember]
        public Nullable<int> Score { get; set; }
        [DataMember]
        public Nullable<DateTime> ScoreDate { get; set; }
        [DataMember]
        public Nullable<int> ElapsedTime { get; set; }
        [DataMember]
        public Nullable<DateTime> TargetDate { get; set; }
        /// <summary>
        /// Habilitation, Periodicity and ExpirationDate are stored independently; this class does
        /// not derive the expiration date from the other two.
        /// </summary>
        [DataMember]
        public Nullable<bool> Habilitation { get; set; }
        [DataMember]
        public Nullable<int> Periodicity { get; set; }
        [DataMember]
        public Nullable<DateTime> ExpirationDate { get; set; }
        [DataMember]
        public Nullable<bool> Assigned { get; set; }
        [DataMember]
        public Nullable<bool> IsExcluded { get; set; }
        [DataMember]
        public Nullable<int> EventId { get; set; }
        [DataMember]
        public Nullable<int> AssignerKind { get; set; }
        [DataMember]
        public Nullable<bool> Mandatory { get; set; }

        /// <summary>
        /// SourceAssignId has no [DataMember], so DataContractSerializer does not send it.
        /// </summary>
        public Nullable<int> SourceAssignId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }
        #endregion
    }
}
