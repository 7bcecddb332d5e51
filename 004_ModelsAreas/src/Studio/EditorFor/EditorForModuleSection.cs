/*
 * Holds the editing state of one module section. It combines its resource, title and content
 * editors, illustration, colors and a mandatory flag with its resource picker. It also keeps
 * linked resources as ids, as entities and as a joined string. Editors start as new, empty
 * instances; Position gives the section's place.
 */
using System.Collections.Generic;
using Entities;
using Models.Areas.Shared;
namespace Models.Areas.Studio.EditorFor
{
    public class EditorForModuleSection
    {
        public EntityIdea Section { get; set; } = new EntityIdea();

        public string LinkedResourcesJoin { get; set; }

        public VMTextBox Title { get; set; } = new VMTextBox();
        public VMTextArea Content { get; set; } = new VMTextArea();
        public VMStudioConnectorGeneric Illustration { get; set; } = new VMStudioConnectorGeneric();
        public VMColorPicker Color { get; set; } = new VMColorPicker();
        public VMDropDownList TextColor { get; set; } = new VMDropDownList();
        public VMCheckbox Madantory { get; set; } = new VMCheckbox();
        public VMListBox MadantoryResources { get; set; } = new VMListBox();
        public List<int> LinkedResources { get; set; } = new List<int>();
        public List<EntityIdea> LinkedResourcesObject { get; set; } = new List<EntityIdea>();
        
        public int Position { get; set; }
    }
}
