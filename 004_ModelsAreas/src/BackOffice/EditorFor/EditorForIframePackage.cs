/*
 * Carries an EntityIframePackage with inputs for its label, code and id, plus a media import
 * editor for the package upload.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForIframePackage
    {

        public VMTitle Title { get; set; }

        public EntityIframePackage IframePackage { get; set; }

        public VMTextBox Label { get; set; }

        public VMTextBox Code { get; set; }

        public VMTextBox Id { get; set; }
        
        /// <summary>
        /// A public field rather than a property, created with the object so it is never null.
        /// </summary>
        public EditorForMediaImport Package = new EditorForMediaImport();

    }
}
