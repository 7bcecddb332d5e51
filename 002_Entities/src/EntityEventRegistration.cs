/*
 * Registration of a project member to an event, followed by an import shape, a comparer and a flat
 * export row. The registration keeps ids, status text, dates as strings, several nullable sent
 * flags and cancellation fields, each tagged with a DataNames string. FullName and
 * RevertedFullName are built from the name fields when read. ProjectMember is a plain reference
 * that stays null until assigned. EntityEventRegistrationDistinctMember removes repeated
 * registrations of the same project member, and EntityParticipantsExport is an untagged row of
 * mostly strings.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Entities
{
    public class EntityEventRegistration
    {
        [DataNames(new string[] { "registration_id" })]
        public int RegistrationId { get; set; }

        [DataNames(new string[] { "message_id" })]
        public int MessageId { get; set; }

        [DataNames(new string[] { "pm_id" })]
        public int ProjectMemberId { get; set; }

        [DataNames(new string[] { "fname" })]
        public string FirstName { get; set; }
        [DataNames(new string[] { "lname" })]
        public string LastName { get; set; }
        [DataNames(new string[] { "status" })]
        public string Status { get; set; }
        /// <summary>
        /// Kept as a string, so no date parsing or validation happens here; DateSentConvocation,
        /// DateSentConvention and DateSentAttendance work the same way.
        /// </summary>
        [DataNames(new string[] { "status_date" })]
        public string StatusDate { get; set; }
        /// <summary>
        /// Tagged "cdate" like _CreationDate below, so one tag is exposed both as text here and as
        /// a nullable DateTime there.
        /// </summary>
        [DataNames(new string[] { "cdate" })]
        public string CreationDate { get; set; }
        /// <summary>
        /// Shares the "cdate" tag with CreationDate; this is the nullable DateTime side of that
        /// pair.
        /// </summary>
        [DataNames(new string[] { "cdate" })]
        public DateTime? _CreationDate { get; set; }
        [DataNames(new string[] { "Attendance" })]
        public int Attendance { get; set; }

        [DataNames(new string[] { "EditorId" })]
        public int EditorId { get; set; }

        [DataNames(new string[] { "Editor" })]
        public string Editor { get; set; }

        [DataNames(new string[] { "CountOrganizations" })]
        public int CountOrganizations { get; set; }

        [DataNames(new string[] { "Organization" })]
        public string Organization { get; set; }

        [DataNames(new string[] { "Assigner" })]
        public string Assigner { get; set; }

        /// <summary>
        /// Nullable bool with three states: true, false and unset. ConventionSent, AttendanceSent,
        /// IsAbsent and Disabled work the same way, but ConventionSigned is a plain bool that reads
        /// false when unset.
        /// </summary>
        [DataNames(new string[] { "ConvocationSent" })]
        public bool? ConvocationSent { get; set; }

        [DataNames(new string[] { "ConventionSent" })]
        public bool? ConventionSent { get; set; }

        [DataNames(new string[] { "ConventionSigned" })]
        public bool ConventionSigned { get; set; }

        [DataNames(new string[] { "AttendanceSent" })]
        public bool? AttendanceSent { get; set; }

        [DataNames(new string[] { "AttendanceComment" })]
        public string AttendanceComment { get; set; }

        [DataNames(new string[] { "IsAbsent" })]
        public bool? IsAbsent { get; set; }
        

        [DataNames(new string[] { "RequestCancellationStatus" })]
        public string RequestCancellationStatus { get; set; }
        [DataNames(new string[] { "RequestCancellationComment" })]
        public string RequestCancellationComment { get; set; }

        [DataNames(new string[] { "ValidateCancellationComment" })]
        public string ValidateCancellationComment { get; set; }
        [DataNames(new string[] { "RequestCancellationCaller_Id" })]
        public int? RequestCancellationCallerId { get; set; }

        [DataNames(new string[] { "SectionId" })]
        public int? SectionId { get; set; }

        /// <summary>
        /// The property name and its tag differ: ResourceId is tagged "idea_id", so searching by
        /// property name will not find the tag.
        /// </summary>
        [DataNames(new string[] { "idea_id" })]
        public int ResourceId { get; set; }

        [DataNames(new string[] { "DateSentConvocation" })]
        public string DateSentConvocation { get; set; }

        [DataNames(new string[] { "DateSentConvention" })]
        public string DateSentConvention { get; set; }

        [DataNames(new string[] { "DateSentAttendance" })]
        public string DateSentAttendance { get; set; }

        [DataNames(new string[] { "RequestAssignerId" })]
        public int? RequestAssignerId { get; set; }

        [DataNames(new string[] { "disabled" })]
        public bool? Disabled { get; set; }

        #region Computed properties
        /// <summary>
        /// Last name, one space, then first name; string concatenation turns null into empty text,
        /// so LastName "B" with FirstName null gives "B ".
        /// </summary>
        public string FullName
        {
            get
            {
                return this.LastName + " " + this.FirstName;
            }
        }
        /// <summary>
        /// Same parts in the opposite order: FirstName "A", LastName "B" gives "A B".
        /// </summary>
        public string RevertedFullName
        {
            get
            {
                return this.FirstName + " " + this.LastName;
            }
        }

        /// <summary>
        /// A plain settable reference with no lazy loading, unlike the delegate-backed properties
        /// of EntityPMember; it stays null until some code assigns it.
        /// </summary>
        public EntityPMember ProjectMember { get; set; }

        #endregion
    }

    /// <summary>
    /// Untagged import row pairing a member's external id with a status string.
    /// </summary>
    public class EntityEventRegistrationImportMember
    {
        public string MemberExternalId { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Registrations are equal when ProjectMemberId matches, so two registrations of one member to
    /// different events collapse into one under Distinct. An int's GetHashCode is the int value
    /// itself.
    /// </summary>
    public class EntityEventRegistrationDistinctMember : IEqualityComparer<EntityEventRegistration>
    {
        public bool Equals(EntityEventRegistration x, EntityEventRegistration y)
        {
            return x.ProjectMemberId == y.ProjectMemberId;
        }

        public int GetHashCode(EntityEventRegistration obj)
        {
            return obj.ProjectMemberId.GetHashCode();
        }
    }
    /// <summary>
    /// Untagged export row. Every field is a string except TraineeCount, so any date or number
    /// formatting is done by whoever fills it.
    /// </summary>
    public class EntityParticipantsExport
    {
        #region Dateset Calendar
        public string PromotionId { get; set; }
        public string Section { get; set; }
        public string Session { get; set; }
        public string SessionId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public int TraineeCount { get; set; }
        #endregion

        #region Reference
        public string Gender { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Job { get; set; }
        public string Email { get; set; }
        #endregion
    }
}
