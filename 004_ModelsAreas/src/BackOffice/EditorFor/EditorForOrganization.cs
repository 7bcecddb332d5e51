/*
 * Collects the organization editor's inputs around an EntityOrganization. These are title,
 * content, address, a parent dropdown, illustration, translations, identifiers, a project-member
 * autocomplete, dynamic external properties, an accounts checkbox and two color pickers.
 */
using Entities;
using Models.Areas.Shared;
using System;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForOrganization
    {
        public EditorForOrganization() { }
        
        public VMTitle OrganizationTitle { get; set; }
        public EntityOrganization Organization { get; set; }

        public VMTextBox Title { get; set; }
        public String Description { get; set; }
        public VMTextArea Content { get; set; }
        public VMTextBox Address { get; set; }
        public VMDropDownList Parents { get; set; }

        public VMStudioConnector Illustration { get; set; }
        public VMTranslation Translations { get; set; }
        
        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        public string ParentExternalId { get; set; }
        public VMAutoComplete AutoCompleteProjectMembers { get; set; }

        /// <summary>
        /// A property with no initializer, so it stays null until set, unlike the field-initialized
        /// DynamicalExtProp of the article and session editors.
        /// </summary>
        public VMDynamicalExtProp DynamicalExtProp { get; set; }

        public bool IsExternal { get; set; }

        public VMCheckbox ActiveAccounts { get; set; }

        public VMColorPicker PrimaryColor { get; set; }

        public VMColorPicker SecondaryColor { get; set; }
    }
}
