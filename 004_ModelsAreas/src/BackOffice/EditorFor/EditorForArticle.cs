/*
 * Collects the inputs for the article editor around the EntityArticle being edited, pairing each
 * field with a shared control model. A nested Display class holds a DisplayLanguages switch that
 * starts false.
 */
using Entities;
using Models.Areas.Shared;
using System.Web.Mvc;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForArticle
    {
        public EntityArticle Article { get; set; }
        public VMTextBox Title { get; set; }
        /// <summary>
        /// AllowHtml lets model binding accept markup posted for the rich text content instead of
        /// failing request validation.
        /// </summary>
        [AllowHtml]
        public VMCkeditor Content { get; set; }
        public VMStudioConnector Illustration { get; set; }
        public VMStudioConnectorGeneric Video { get; set; }
        public VMDestinations Destinations { get; set; }
        public VMListBox Themes { get; set; }
        public VMTextBoxKeyword Keywords { get; set; }
        public VMCheckbox Comment { get; set; }
        public VMCheckboxAndDate Highlighted { get; set; }
        /// <summary>
        /// A field created at construction, so it is non-null on every new instance;
        /// DynamicalExtProp below works the same way.
        /// </summary>
        public VMFineUploader Attachments = new VMFineUploader();
        public VMDropDownList Languages { get; set; }
        public Display DisplayRules { get; set; } = new Display();

        public VMCheckboxPopup IsPopup { get; set; }
        public VMListBox AssociateTheme { get; set; }
        
        public class Display {
            public bool DisplayLanguages { get; set; }
        }

        public VMDynamicalExtProp DynamicalExtProp = new VMDynamicalExtProp();

        public VMDropDownList SystemTags { get; set; }

        public VMAutoCompleteTag ResourceAutoComplete { get; set; }
  }
}
