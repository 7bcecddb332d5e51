using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForProject
    {
        public EntityProject Project { get; set; }

        public VMTextBox Label { get; set; }

        public VMCheckbox HasAgreement { get; set; }

        public VMCheckbox GuestAccess { get; set; }

        public VMTextBox DefaultKeywords { get; set; }
        public VMTextBox DefaultDescription { get; set; }
        public VMTextBox Copyright { get; set; }
    }
}
