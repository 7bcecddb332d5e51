/*
 * Holds the keyword editor's inputs around an EntityTag: a title, label, translations and the
 * internal and external identifier boxes.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForKeyword
    {
        public VMTitle KeywordTitle { get; set; }
        public EntityTag Keyword { get; set; }

        public VMTextBox Label { get; set; }

        public VMTranslation Translations { get; set; }

        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
    }
}
