using System.Collections.Generic;
using System.Linq;
using Dal;
using Entities;

namespace Services
{
    /// <summary>
    /// Service  For Thematic Resource
    /// </summary>
    public static class ServiceThematicResource
    {

        /// <summary>
        /// Save the Thematic Resource 
        /// </summary>
        /// <param name="entityThematicResource">Thematic Resource</param>
        /// <returns></returns>
        public static int Save(EntityThematicResource entityThematicResource)
        {
            return DalThematicResource.Save(entityThematicResource);
        }

        /// <summary>
        /// Get  All Resource By Thematic_sub Thematic
        /// </summary>
        /// <param name="thematicId"></param>
        /// <returns></returns>
        public static IEnumerable<EntityIdea> GetAllResourceByThematicSubThematic(int thematicId)
        {
            // A data call is made for each resource when the sequence is enumerated; the lookup is
            // deferred, not done at once.
            return GetAllByThematicSubThematic(thematicId).Select(item => ServicesIdea.Get(item.ResourceId));
        }

        /// <summary>
        /// Gets Highliglted Resources
        /// </summary>
        /// <param name="thematicId"></param>
        /// <returns></returns>
        public static IEnumerable<EntityIdea> GetAllResourceByThematicHighlighted(int thematicId)
        {
            // A resource counts as highlighted only when it is flagged and the current local time
            // lies within From and To, both ends included; a missing bound excludes it.
            return GetAllByThematicSubThematic(thematicId).Where(
                entityThematic =>
                    entityThematic.Highlighted
                    && entityThematic.HighlightedFrom.HasValue && entityThematic.HighlightedTo.HasValue && 
                        System.DateTime.Compare(System.DateTime.Now, entityThematic.HighlightedFrom.Value) >= 0 && System.DateTime.Compare(System.DateTime.Now, entityThematic.HighlightedTo.Value) <= 0
                    ).Select(item => ServicesIdea.Get(item.ResourceId));
        }

        /// <summary>
        /// Get Thematic Resource By Thematic (Sub-Thematic & Thamatic)
        /// </summary>
        /// <param name="thematicId">Thematic</param>
        /// <returns>Resource For Thematic</returns>
        private static IEnumerable<EntityThematicResource> GetAllByThematicSubThematic(int thematicId)
        {
            var ds = DalThematicResource.GetAllByThematicSubThematic(thematicId);
            var m = new Mapper<EntityThematicResource>();
            return m.MapList(ds);
        }

        /// <summary>
        /// Get Thematic Resource By Resource
        /// </summary>
        /// <param name="resourceId">resource</param>
        /// <returns>Thematic For Resource</returns>
        public static IEnumerable<EntityThematicResource> GetAllByResourceId(int resourceId)
        {
            var ds = DalThematicResource.GetAllByResourceId(resourceId);
            var m = new Mapper<EntityThematicResource>();
            return m.MapList(ds);
        }

        /// <summary>
        /// Delete Resource From Thematic 
        /// </summary>
        /// <param name="ideaId">Resource Id</param>
        /// <param name="thematicId">Thematic Id</param>
        /// <param name="themeId">Theme Id</param>
        /// <returns></returns>
        public static bool DeleteResourceFromThematic(int ideaId, int thematicId,int themeId)
        {
            return DalThematicResource.DeleteResourceFromThematic(ideaId, thematicId, themeId);
        }
    }
}
