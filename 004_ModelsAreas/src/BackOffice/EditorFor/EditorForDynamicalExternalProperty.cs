/*
 * Models the editor for one dynamic external property definition, the EntityExtPropDef itself. It
 * holds key, title, type, destination and family controls, checkboxes for form, search, edit,
 * learning and report behavior, and translations.
 */
using System;
using System.Collections.Generic;
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForDynamicalExternalProperty
    {
        public EntityExtPropDef ExternalProperty { get; set; }

        public VMTextBox Key { get; set; }
        public VMTextBox Title { get; set; }
        public VMDropDownList Type { get; set; }
        public VMListBox Destination { get; set; }

        public VMCheckbox DisplayOutsideForm { get; set; }
        public VMCheckbox Mandatory { get; set; }
        public VMCheckbox EnableForSearch { get; set; }
        public VMCheckbox EnableForSearchGuest { get; set; }

        public VMCheckbox Editable { get; set; }

        public VMCheckbox ForcedInLearn { get; set; }

        public VMTranslation Translations { get; set; }

        /// <summary>
        /// Plain entity list of the definition's values with no initializer, so it is null until
        /// assigned. DynamicalExternalPropertyValues is the separate control model for the values.
        /// </summary>
        public List<EntityExtPropDefValue> Values { get; set; }

        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        
        public VMEntityList DynamicalExternalPropertyValues { get; set; }

        public VMDropDownList Family { get; set; }
        public VMTextBox SortOrder { get; set; }

        public VMCheckbox DisplayInReport { get; set; }
    }
}
