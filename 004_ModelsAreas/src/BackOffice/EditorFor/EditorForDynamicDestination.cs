/*
 * Gathers the inputs of an editor for a dynamic destination: the EntityList being edited, its
 * title block, text fields for label, description, query and ids, and a system flag.
 */
using System;
using Entities;
using Models.Areas.BackOffice.EditorFor;
using Models.Areas.Shared;
using Models.Areas.BackOffice;


namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForDynamicDestination
    {
        public VMTitle DestinationTitle { get; set; }
        public EntityList Destination { get; set; }
        public VMTextBox Label { get; set; }
        public VMTextArea Description { get; set; }
        public VMCheckbox System { get; set; }
        public VMTextArea Query { get; set; }
        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        /// <summary>
        /// Nullable, so a destination that has never been regenerated has no date.
        /// </summary>
        public DateTime? LastRegenerationDate { get; set; }
        /// <summary>
        /// Created with the object, so views can read DisplayRules.DisplaySystem without a null
        /// check; a fresh Display leaves DisplaySystem false.
        /// </summary>
        public Display DisplayRules { get; set; } = new Display();

        #region Inner class
        public class Display
        {
            public bool DisplaySystem { get; set; }
        }
        #endregion
    }
}
