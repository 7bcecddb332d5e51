/*
 * Holds the destination editor's inputs around an EntityList, with a project-member autocomplete
 * and a system checkbox. A plain HasResourceTrainings flag sits beside them, and a nested Display
 * class has a DisplaySystem flag that starts false.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForDestination
    {
        public VMTitle DestinationTitle { get; set; }
        public EntityList Destination { get; set; }

        public VMTextBox Label { get; set; }
        public VMTextArea Description { get; set; }

        public VMAutoComplete AutoCompleteProjectMembers { get; set; }


        public VMCheckbox System { get; set; }
        public bool HasResourceTrainings { get; set; }
        public Display DisplayRules { get; set; } = new Display();

        public VMTextBox Id { get; set; }
        public VMTextBox ExternalId { get; set; }
        public class Display
        {
            public bool DisplaySystem { get; set; }
        }
    }
}
