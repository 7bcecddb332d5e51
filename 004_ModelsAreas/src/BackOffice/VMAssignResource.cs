/*
 * Holds the data for assigning a resource: the target ids, which tabs to show and the rows of
 * members already assigned. Also defines an equality comparer that treats two short resource
 * training records as the same when they share a project member id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Socle.Contract;
using Socle.Contract.ProjectBlock;
using Socle.Contract.ResourceTrainingBlock;

namespace Models.Areas.BackOffice
{
    public class VMAssignResource
    {
        public int ResourceId { get; set; }
        /// <summary>
        /// Nullable, so the assignment can be made with no session.
        /// </summary>
        public int? SessionId { get; set; }
        public string Title { get; set; }
        public VMAssignList VMList { get; set; }
        public bool FromList { get; set; }

        /// <summary>
        /// Decides which tabs and actions the assignment page shows.
        /// </summary>
        public VMAssignResourceDisplayRules DisplayRules { get; set; }
        public string DefaultTab { get; set; }
    }

    public class VMAssignResourceDisplayRules
    {
        /// <summary>
        /// CanAssign starts true while every other flag starts false, so assigning is allowed
        /// unless turned off.
        /// </summary>
        public VMAssignResourceDisplayRules()
        {
            CanAssign = true;
        }

        public bool Historical { get; set; }
        public bool Collaborators { get; set; }
        public bool Destinations { get; set; }
        public bool Organizations { get; set; }
        public bool CanAssign { get; set; }
        public bool CanAssignToMyTeam { get; set; }
        public bool DisableAssignToMyTeam { get; set; }
    }

    public class VMAssignedResourceTrainingProjectMember
    {
        public int ProjectMemberId { get; set; }
        public int ResourceId { get; set; }
        public string FullName { get; set; }
        public string AssignDate { get; set; }
        public DateTime? CreationDate { get; set; }
        public string Status { get; set; }
        public string Assigner { get; set; }
        public string Modality { get; set; }
        public string ResourceTitle { get; set; }
        /// <summary>
        /// ElapsedTime and Score are nullable, so a member who has not started or finished has no
        /// value.
        /// </summary>
        public int? ElapsedTime { get; set; }
        public int? Score { get; set; }
        public DateTime? StatusDate { get; set; }
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// AutoRegistration is an int, while AutoAssigned is a bool.
        /// </summary>
        public int AutoRegistration { get; set; }
        public bool AutoAssigned { get; set; }
        public int AssignerId { get; set; }
        public bool IsUnlimitedSession { get; set; }
        public int? AssignerKind { get; set;}
        public string Entity { get; set; }
    }

    /// <summary>
    /// Lets Distinct or a HashSet keep one record per project member id, whatever the other fields
    /// hold.
    /// </summary>
    public class ShortResourceTrainingForProjectMemberDTOComparer : IEqualityComparer<ShortResourceTrainingForProjectMemberDTO>
    {
        public bool Equals(ShortResourceTrainingForProjectMemberDTO x, ShortResourceTrainingForProjectMemberDTO y)
        {
            // Both sides are cast to ShortProjectMemberDTO to read ProjectMemberId; since it is
            // nullable, two null ids compare equal.
            return ((ShortProjectMemberDTO)x).ProjectMemberId == ((ShortProjectMemberDTO)y).ProjectMemberId;
        }

        public int GetHashCode(ShortResourceTrainingForProjectMemberDTO obj)
        {
            // A null id hashes to 0, so records with null ids land in the same bucket, in line
            // with Equals; for example, ids 5 and 5 both hash to 5 and match.
            return ((ShortProjectMemberDTO)obj).ProjectMemberId.GetValueOrDefault();
        }
    }
}
