/*
 * Passes thematic reads, saves and deletes straight to DalThematic and maps the rows into
 * EntityThematic. Get, GetAllByProject and Delete also carry an ideaExtPropKeyThematic value that
 * is forwarded unchanged to the DAL; GetByTagId and Save do not.
 */
using System.Collections.Generic;
using Dal;
using Entities;

namespace Services
{
    public static class ServicesThematic
    {
        public static EntityThematic Get(int thematicId, string ideaExtPropKeyThematic)
        {
            var data = DalThematic.Get(thematicId, ideaExtPropKeyThematic);
            var mapper = new Mapper<EntityThematic>();

            var thematic = mapper.MapRow(data);
            return thematic;
        }

        /// <summary>
        /// Looks a thematic up by its tag id instead of its own id.
        /// </summary>
        public static EntityThematic GetByTagId(int tagId)
        {
            var data = DalThematic.GetByTagId(tagId);
            var mapper = new Mapper<EntityThematic>();

            var thematic = mapper.MapRow(data);
            return thematic;
        }

        /// <summary>
        /// Returns the DAL's integer result unchanged.
        /// </summary>
        public static int Save(EntityThematic entityThematic)
        {
            return DalThematic.Save(entityThematic);
        }

        public static IEnumerable<EntityThematic> GetAllByProject(int projectId, string ideaExtPropKeyThematic)
        {
            var data = DalThematic.GetAllByProject(projectId, ideaExtPropKeyThematic);
            var mapper = new Mapper<EntityThematic>();

            var thematics = mapper.MapList(data);
            return thematics;
        }

        public static bool Delete(int thematicId, string ideaExtPropKeyThematic)
        {
            return DalThematic.Delete(thematicId, ideaExtPropKeyThematic);
        }
    }
}
