/*
 * Service layer for modalities and idea modalities. Each read calls a DalModality method and maps
 * the resulting DataSet with a Mapper of the matching entity type, using MapList for collections
 * and MapRow for single items. Save is forwarded to the DAL.
 */
using System.Collections.Generic;
using Dal.Idea;
using Entities;
using kernel.Mapping;
using galrovex;

namespace kernel.Modality
{
    public static class ModalityServices
    {
        public static int IdeaModalitySave(EntityIdeaModality ideaModality)
        {
            return DalModality.IdeaModalitySave(ideaModality);
        }

        public static EntityModality ModalityGet(int modalityId)
        {
            var ds = DalModality.ModalityGet(modalityId);
            var mapper = new Mapper<EntityModality>();
            return mapper.MapRow(ds);
        }

        public static List<EntityModality> ModalityGetAll()
        {
            // Reuses the single-item DAL call with a null id and maps every returned row, not just
            // the first.
            var ds = DalModality.ModalityGet(null);            
            var mapper = new Mapper<EntityModality>();
            return mapper.MapList(ds);
        }

        public static List<EntityIdeaModality> IdeaModalityGetAll(int ideaId, bool higherVersion = false)
        {
            // higherVersion defaults to false and is forwarded unchanged.
            var ds = DalModality.IdeaModalityGetAll(ideaId, higherVersion);
            var mapper = new Mapper<EntityIdeaModality>();
            return mapper.MapList(ds);
        }

        public static EntityIdeaModality IdeaModalityGet(int id)
        {
            var ds = DalModality.IdeaModalityGet(id);
            var mapper = new Mapper<EntityIdeaModality>();
            return mapper.MapRow(ds);
        }
    }
}
