/*
 * Holds the full state of the session editor. It covers the EntityEvent with its resource, control
 * models for description, location, capacity, dates, trainers and attachments, the registrations,
 * and flags that gate editing. The nested Display class switches individual tabs and fields on or
 * off. The CanSave and EditionClosed flags sit beside it as separate gates. Most control
 * properties start null, while the flag defaults, DisplayRules, Attachments and DynamicalExtProp
 * are set at construction.
 */
using Entities;
using kernel.Enums;
using Models.Areas.Shared;
using Socle.Contract.ResourceTrainingBlock;
using System;
using System.Collections.Generic;
using System.Transactions;
using System.Web.Mvc;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForSession
    {
        public EditorForSession()
        {
        }

        /// <summary>
        /// SessionKind comes from kernel.Enums; as a non-nullable enum it reads its zero value when
        /// not set.
        /// </summary>
        public SessionKind SessionKind { get; set; }

        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }

        public VMTextBox Title { get; set; }
        public EntityEvent Session { get; set; }

        /// <summary>
        /// Nullable, so a session can be built with no resource key.
        /// </summary>
        public int? ResourceId { get; set; }
        public EntityIdea Resource { get; set; }

        /// <summary>
        /// AllowHtml lets the rich text content bind although it posts markup; LocationAccuracy and
        /// Precision carry the same attribute.
        /// </summary>
        [AllowHtml]
        public VMCkeditor Content { get; set; }

        public VMTextBox ExternalLink { get; set; }

        public VMDestinations Destinations { get; set; }
        public VMCheckbox EnableMap { get; set; }
        public VMTextBox Location { get; set; }
        public VMTextBox Capacity { get; set; }
        public VMTextBox NumberDays { get; set; }
        public VMTextBox NumberHours { get; set; }
        public VMDropDownList Type { get; set; }
        public VMListBox Former { get; set; }
        public VMDatePickerFromTo DateFromTo { get; set; }

        public VMAutoComplete AutoCompleteProjectMembers { get; set; }

        public VMDropDownList Places { get; set; }

        /// <summary>
        /// Created at construction as a field, so it is never null on a new instance;
        /// DynamicalExtProp below works the same way.
        /// </summary>
        public VMFineUploader Attachments = new VMFineUploader();

        public VMCheckbox FreeAddress { get; set; }

        public VMTextBox PostalCode { get; set; }

        public VMTextBox City { get; set; }

        [AllowHtml]
        public VMCkeditor LocationAccuracy { get; set; }

        public VMCheckbox LimitedCapacity { get; set; }

        public VMCheckboxAndColor ShowInPlanning { get; set; }

        /// <summary>
        /// A sequence of registrations with no initializer, so it is null until assigned.
        /// </summary>
        public IEnumerable<EntityEventRegistration> Registrations { get; set; }

        public bool EditionClosed { get; set; }

        public bool EditionParametersClosed { get; set; }

        /// <summary>
        /// These three save gates start true. A new model therefore allows saving the descriptive,
        /// parameter and extended property parts until a caller clears them.
        /// </summary>
        public bool CanSaveDescriptif { get; set; } = true;
        public bool CanSaveParameters { get; set; } = true;
        public bool CanSaveExtentedProperties { get; set; } = true;

        public VMCheckbox EnableCommunity { get; set; }

        public VMTextBox Speaker { get; set; }

        public Display DisplayRules { get; set; } = new Display();

        public VMRadio Format { get; set; }

        /// <summary>
        /// Like Content and LocationAccuracy, this editor posts HTML, which needs AllowHtml to bind.
        /// </summary>
        [AllowHtml]
        public VMCkeditor Precision { get; set; }

        public VMTextBox ToolUsed { get; set; }

        public VMDynamicalExtProp DynamicalExtProp = new VMDynamicalExtProp();

        /// <summary>
        /// Every switch defaults to true except TabAssignResource, CanDeleteSession and
        /// CanCancelSession. For example, a new Display has every tab flag on except
        /// TabAssignResource, with both delete and cancel off.
        /// </summary>
        public class Display
        {
            public bool TabDescription { get; set; } = true;
            public bool TabParameters { get; set; } = true;
            public bool TabOptions { get; set; } = true;
            public bool TabDynamicalExtProp { get; set; } = true;
            public bool TabAssignResource { get; set; }
            public bool TabCollaborators { get; set; } = true;
            public bool TabAdministrative { get; set; } = true;
            public bool TabBlendIt { get; set; } = true;
            public bool Content { get; set; } = true;
            public bool Illustration { get; set; } = true;
            public bool Destinations { get; set; } = true;
            public bool Comment { get; set; } = true;
            public bool Attachments { get; set; } = true;
            public bool Location { get; set; } = true;
            public bool Capacity { get; set; } = true;
            public bool Type { get; set; } = true;
            public bool Former { get; set; } = true;
            public bool DateFromTo { get; set; } = true;
            public bool EnableMap { get; set; } = true;
            public bool Collaborators { get; set; } = true;
            public bool Address { get; set; } = true;
            public bool PostalCode { get; set; } = true;
            public bool City { get; set; } = true;
            public bool NumberDays { get; set; } = true;
            public bool Community { get; set; } = true;
            public bool ExternalLink { get; set; } = true;
            public bool Speaker { get; set; } = true;
            public bool Format { get; set; } = true;
            public bool Precision { get; set; } = true;

            /// <summary>
            /// These two start false, so deleting or cancelling must be switched on explicitly.
            /// </summary>
            public bool CanDeleteSession { get; set; }
            public bool CanCancelSession { get; set; }

            public bool ShowInPlanning { get; set; } = true;
        }

        public bool CanManageRegistration { get; set; }

        public int AvailableDay { get; set; }

        public bool LinkedSessions { get; set; }

        public VMDropDownList Recipient { get; set; }

        /// <summary>
        /// Plain context flags set by the caller; each defaults to false.
        /// </summary>
        public bool HasParent { get; set; }
        public bool FromFront { get; set; }
        public bool IsSpoc { get; set; }
    }

}
