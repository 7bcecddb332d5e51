/*
 * Holds search filters: languages, categories, system tags and authors with their selections, plus
 * free-text tags and keywords. Selections and text start empty. Languages, SystemTags and Authors
 * stay null until set.
 */
using System.Collections.Generic;
using Entities;
using System.Linq;
namespace Models.Areas.Studio
{
    public class VMSearch
    {
        public Dictionary<string, string> Languages { get; set; }
        public IEnumerable<EntityTag> Categories { get; set; } = Enumerable.Empty<EntityTag>();
        public List<string> SelectedCategory { get; set; } = new List<string>();
        public string SelectedLanguage { get; set; } = string.Empty;
        public List<EntityTag> SystemTags { get; set; }
        public List<string> SelectedSystemTag { get; set; } = new List<string> { };
        public List<EntityPMember> Authors { get; set; }
        public List<int> SelectedAuthors { get; set; } = new List<int> { };
        public string Tags { get; set; } = "";
        public string Keywords { get; set; } = "";
        public bool DisplayLanguages { get; set; }
    }
}
