using Models.Areas.Shared;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System;
using kernel.Enums;
using System.Web.Mvc;
using Entities;

namespace Models.Areas.Presentation.EditorFor
{
    /// <summary>
    /// Editeur de formulaire de contact
    /// </summary>
    public class EditorForContactForm
    {
        /// <summary>
        /// Id of the contact request; ProjectId is nullable, so a request can exist without a
        /// project.
        /// </summary>
        public int Id { get; set; }
        public int? ProjectId { get; set; }

        public VMTextBox CreationDate { get; set; }

        public VMDropDownList Gender { get; set; }

        public VMTextBox LastName { get; set; }

        public VMTextBox FirstName { get; set; }

        public VMTextBox Company { get; set; }

        public VMTextBox Function { get; set; }

        public VMTextBox Email { get; set; }

        public VMTextBox Phone { get; set; }

        public VMDropDownList CollaboratorsNumber { get; set; }

        public VMDropDownList Subscruption { get; set; }

        public VMCheckbox CommercialInfos { get; set; }

        public ContactFormType Type { get; set; }

        public VMTextArea Message { get; set; }

        public VMCheckbox UrgentNeed { get; set; }
    }
        /// <summary>
        /// Editeur de localisation et culture
        /// </summary>
        public class EditorForCulture
    {
        public VMRadio InterfaceCulture { get; set; }

        public List<VMCheckbox> ContentCulture { get; set; }
    }

    /// <summary>
    /// Editeur du formulaire d'inscription
    /// </summary>
    public class EditorForRegister
    {
        public int ProjectId { get; set; }

        public VMDropDownList Gender { get; set; }

        public VMTextBox LastName { get; set; }

        public VMTextBox FirstName { get; set; }

        public VMTextBox Email { get; set; }

        public VMCheckbox WorkInLocalAuthority { get; set; }

        public VMCheckbox PrivateOwner { get; set; }

        public VMCheckbox VolunteerOrEmployee { get; set; }

        public VMTextBox Job { get; set; }

        public VMDropDownList Delegation { get; set; }

        public VMTextBox PostalCode { get; set; }

        public VMDropDownList City { get; set; }

        public VMCheckbox AcceptCGU { get; set; }

        /// <summary>
        /// Clear and hashed copies of the password sit side by side; which one is filled depends on
        /// the controller that fills it.
        /// </summary>
        public VMPassword Password { get; set; }
        public VMPassword ConfirmPassword { get; set; }
        public string HashedPassword { get; set; }
        public string HashedConfirmPassword { get; set; }
    }

    /// <summary>
    /// Editor to highlight a resource and send it to a different LWThematic.
    /// </summary>
    public class EditorForSendToThematic
    {
        /// <summary>
        /// The resource to send, the target thematic list and an optional highlight with its date.
        /// </summary>
        public int ResourceId { get; set; }
        public VMDropDownList Thematics { get; set; }
        public VMCheckboxAndDate Highlighted { get; set; }
    }

    /// <summary>
    /// Editor to post a Comment
    /// </summary>
    public class EditorForPostComment
    {
        /// <summary>
        /// Id de l'objet à commenter.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Gets or sets the comment text.
        /// </summary>
        [AllowHtml]
        public string Content { get; set; }
        /// <summary>
        /// View model for uploader
        /// </summary>
        public VMFineUploader Uploader { get; set; }
    }

    /// <summary>
    /// Editeur de profil
    /// </summary>
    public class EditorForProfil
    {
        #region Properties

        /// <summary>
        /// Identity fields; the Can* flags below decide which of them the member may change.
        /// </summary>
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public int ProjectMemberId { get; set; }

        public string CurrentEmail { get; set; }

        public string PhoneNumber { get; set; }

        public string Linkedin { get; set; }

        #endregion Properties

        #region Password

        // Mot de passe

        public string CurrentPassword { get; set; }
        /// <summary>
        /// New password and its confirmation, each with a hashed counterpart.
        /// </summary>
        public string NewPassword { get; set; }
        public string ConfirmNewPassword { get; set; }
        public string HashedCurrentPassword { get; set; }
        public string HashedPassword { get; set; }
        public string HashedConfirmPassword { get; set; }

        #endregion Password

        #region Email

        /// <summary>
        /// The current password, asked again before an email change.
        /// </summary>
        public string HashedCurrentPasswordForEmail { get; set; }

        #endregion Email

        public string AvatarPath { get; set; }
        public bool HasRightForEdit { get; set; }

        #region Extended Properties

        /// <summary>
        /// Initialised per instance so extended properties can be added without a null check.
        /// </summary>
        public VMDynamicalExtProp DynamicalExtProp = new VMDynamicalExtProp();

        #endregion Extended Properties

        /// <summary>
        /// An email change needs the current password plus the new address typed twice;
        /// CanUpdateEmail gates it.
        /// </summary>
        public string CurrentPasswordForEmail { get; set; }
        public string NewEmail { get; set; }
        public string ConfirmNewEmail { get; set; }
        public bool CanUpdateEmail { get; set; }
        public bool CanUpdatePassword { get; set; }
        public bool CanUpdateAvatar { get; set; }
        public bool CanUpdateFirstNameAndLastName { get; set; }
        public bool IsAdmin { get; set; }
        public VMDropDownList Gender { get; set; }
        public string Job { get; set; }
        public string Login { get; set; }
        public VMListBox Competencies { get; set; }

        /// <summary>
        /// Gets or sets the additional email where the member wants get the notifications.
        /// </summary>
        public string AdditionalEmail { get; set; }

        /// <summary>
        /// Gets or sets the back url.
        /// </summary>
        public string BackUrl { get; set; }
    }

    /// <summary>
    /// Editeur de recommandation
    /// </summary>
    public class EditorForRecommendation
    {
        /// <summary>
        /// Gets or sets datas for autocomplete recommendations, where to send it
        /// </summary>
        public VMAutoComplete AutoCompleteProjectMembers { get; set; }
        /// <summary>
        /// Selected members as a single string as sent by the autocomplete control, not as a list.
        /// </summary>
        public string SelectProjectMemberIds { get; set; }

        /// <summary>
        /// Content of recommendation
        /// </summary>
        public VMTextArea Content { get; set; }

        /// <summary>
        /// Recommandation type object, can be resource, organization, community, person
        /// </summary>
        public RecommendationKind Kind { get; set; }

        /// <summary>
        /// Id of the recommended object; what it points to depends on Kind.
        /// </summary>
        public int TargetId { get; set; }

        /// <summary>
        /// Recommendations the current member has already sent.
        /// </summary>
        public List<EntityRecommendation> RecommendationsFromMe { get; set; }
    }
}
