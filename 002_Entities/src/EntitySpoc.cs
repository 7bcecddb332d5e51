using System;
using System.Collections.Generic;

namespace Entities
{
    /// <summary>
    /// A SPOC (course): a resource with its course columns, from spocGetInfo.
    /// </summary>
    public class EntitySpoc : EntityIdea
    {
        public Func<int, List<EntitySpocSection>> GetSections;

        [DataNames("spoc_id")]
        public int SpocId { get; set; }

        [DataNames("infoGoal")]
        public string InfoGoal { get; set; }

        [DataNames("infoStudent")]
        public string InfoStudent { get; set; }

        [DataNames("streamtheme_id")]
        public int StreamThemeId { get; set; }

        [DataNames("designerList_id")]
        public int DesignerListId { get; set; }
    }
}
