/*
 * Carries the EntityCustomReports being edited with inputs for its title, description,
 * translations and ids.
 */
using System.ComponentModel.DataAnnotations;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForReport
    {
        public VMTitle ReportTitle { get; set; }
        public EntityCustomReports Report { get; set; }
        public VMTextBox Title { get; set; }
        public VMTextArea Description { get; set; }
        public VMTranslation Translations { get; set; }
        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        /// <summary>
        /// A plain string rather than an input, holding the report's file name.
        /// </summary>
        public string FileName { get; set; }
    }
}
