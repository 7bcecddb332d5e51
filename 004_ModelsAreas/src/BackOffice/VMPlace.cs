/*
 * Bundles a place list, its title and the edit and import forms.
 */
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice
{
    public class VMPlace
    {
        public VMEntityList Places { get; set; }
        public VMTitle Title { get; set; }
        public EditorForPlace PlaceEdit { get; set; }
        /// <summary>
        /// Created eagerly, while the list, title and edit form stay null until assigned.
        /// </summary>
        public EditorForDataImport PlaceImport { get; set; } = new EditorForDataImport();
    }
}
