/*
 * Carries the EntitySimplePage being edited with inputs for its title, rich-text description, id,
 * code, layout drop-down and guest and connected mode flags.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForSimplePage
    {
        public VMTitle SimplePageTitle { get; set; }

        public EntitySimplePage SimplePage { get; set; }

        public VMTextBox Title { get; set; }

        public VMCkeditor Description { get; set; }

        public VMTextBox Id { get; set; }
        
        public VMTextBox Code { get; set; }

        public VMCheckbox GuestMode { get; set; }

        public VMDropDownList Layout { get; set; }

        public VMCheckbox ConnectedMode { get; set; }

        /// <summary>
        /// A public field created with the object, so the dynamic external properties block is
        /// never null.
        /// </summary>
        public VMDynamicalExtProp DynamicalExtProp = new VMDynamicalExtProp();

    }
}
