/*
 * Carries the competency editor's inputs around the EntityCompetency being edited: label,
 * translations, a rich text description, a type dropdown and the internal and external identifier
 * boxes.
 */
using System;
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForCompetency
    {
        public VMTitle CompetencyTitle { get; set; }
        public EntityCompetency Competency { get; set; }
        public VMTextBox Label { get; set; }
        public VMTranslation Translations { get; set; }
        public VMCkeditor Descriptif { get; set; }
        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }

        public VMDropDownList Type { get; set; }
    }
}
