/*
 * Search criteria for project members: input text, project and consumer, flags for disabled
 * members and email search, extended property filters and organization ids. None of the properties
 * carry DataNames tags.
 */
using kernel;
using kernel.Enums;
using System.Collections.Generic;

namespace Entities
{
    public class EntitySearchMember
    {
        #region "propreties"

        public string Input { get; set; }
        public int ProjectId { get; set; }
        public bool IncludeDisabled { get; set; }
        /// <summary>
        /// The initializer sets this to true, so a new search object searches by email unless a
        /// caller clears it.
        /// </summary>
        public bool SearchByEmail { get; set; } = true;
        public int ConsumerId { get; set; }
        public string ExtentedPropertiesList { get; set; }
        public string ExtendedPropertyValue { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public List<int> OrganizationsIds { get; set; }

        #endregion
    }
}
