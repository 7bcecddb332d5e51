/*
 * Holds the editor for one value of an external property definition, tied to its definition by
 * ExtPropDefId, with key, value and translation controls.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice.EditorFor
{
    public class EditorForDynamicalExternalPropertyValue
    {
        public EntityExtPropDefValue ExternalPropertyValue { get; set; }
        public int ExtPropDefId { get; set; }

        public VMTextBox Key { get; set; }
        public VMTextBox Value { get; set; }
        public VMTranslation Translation { get; set; }
    }
}
