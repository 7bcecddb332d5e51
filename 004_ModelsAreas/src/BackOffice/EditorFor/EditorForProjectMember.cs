/*
 * Gathers what the member editor and its account forms need around one EntityPMember. This
 * includes name, email and password controls in entered and confirmation pairs, hashed and token
 * values as plain strings, role checkboxes, display rules, a job dropdown, competencies and two
 * resource training lists. Most members are control models that stay null until the building code
 * sets them. The external property field and both training lists are created at construction.
 */
using Entities;
using Models.Areas.Shared;
using Socle.Contract.ResourceTrainingBlock;
using System.Collections.Generic;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForProjectMember
    {
        public EditorForProjectMember()
        {
        }

        public VMTitle ProjectMemberTitle { get; set; }
        public EntityPMember ProjectMember { get; set; }
        public string PermissionValue { get; set; }

        public int? OrganizationId { get; set; }

        public EntityList Destination { get; set; }

        public VMTextBox FirstName { get; set; }
        public VMTextBox LastName { get; set; }

        public VMTextBox Email { get; set; }
        public VMTextBox ConfirmEmail { get; set; }

        public VMTextBox NewEmail { get; set; }
        public VMTextBox ConfirmNewEmail { get; set; }
        public VMTextBox Linkedin { get; set; }
        public VMTextBox Phone { get; set; }

        public VMStudioConnector Avatar { get; set; }

        public VMPassword Password { get; set; }
        public VMPassword ConfirmPassword { get; set; }

        public VMPassword NewPassword { get; set; }
        public VMPassword ConfirmNewPassword { get; set; }
        /// <summary>
        /// Hashed values travel as plain strings beside the VMPassword controls rather than inside
        /// them.
        /// </summary>
        public string HashedPassword { get; set; }
        public string HashedConfirmPassword { get; set; }
        public string Digit { get; set; }
        public string Token { get; set; }

        public VMDestinations DestinationsProjectMembers { get; set; }

        public VMTextBox ExternalId { get; set; }
        public VMTextBox Id { get; set; }

        public VMTextBox AdditionalEmail { get; set; }

        public VMTitle TitleUpdateEmail { get; set; }

        /// <summary>
        /// A plain string rather than a VMPassword control, so it carries only the raw value.
        /// </summary>
        public string CurrentPasswordForEmail { get; set; }
        public string Culture { get; set; }

        public string OrganizationExternalId { get; set; }
        public bool ProfilUpdated { get; set; }

        public VMAutoComplete ProjectMemberAutoComplete { get; set; }

        public VMCheckbox IsReferent { get; set; }
        public VMCheckbox IsInstructor { get; set; }
        public VMCheckbox IsManager { get; set; }
        public VMCheckbox IsOrganizationInChargeOf { get; set; }

        public VMCheckbox IsSupervisor { get; set; }

        public VMProjectMembersDisplayRules Rules { get; set; }

        public VMDropDownList Jobs { get; set; }

        public bool IsExternal { get; set; }

        public VMDropDownList Gender { get; set; }

        public bool HasHubAccount { get; set; }

        /// <summary>
        /// A field, not a property, created at construction so it is never null on a new instance.
        /// </summary>
        public VMDynamicalExtProp DynamicalExtProp = new VMDynamicalExtProp();

        public VMListBox Competencies { get; set; }

        /// <summary>
        /// Both lists start empty, so a member with no trainings yields empty lists rather than
        /// null.
        /// </summary>
        public List<ShortResourceTrainingDTO> AssignedResourceTrainings { get; set; } = new List<ShortResourceTrainingDTO>();
        public List<ShortResourceTrainingDTO> NotAssignedResourceTrainings { get; set; } = new List<ShortResourceTrainingDTO>();
    }
}
