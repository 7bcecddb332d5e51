/*
 * Service layer over DalMedia. Reads return a DataSet that Mapper<EntityMedia> turns into a list
 * or a single entity, while save and delete are forwarded unchanged.
 */
using System.Collections.Generic;
using Dal.Media;
using Entities;
using kernel.Mapping;

namespace kernel.Media
{
    public static class MediaServices
    {
        public static List<EntityMedia> MediaGetAll(int pmId, Enums.MediaKind kind)
        {
            var ds = DalMedia.MediaGetAll(pmId, kind);

            var mapper=new Mapper<EntityMedia>();
            return mapper.MapList(ds);
        }

        public static EntityMedia MediaGet(int mediaId)
        {
            var ds = DalMedia.MediaGet(mediaId);

            var mapper = new Mapper<EntityMedia>();
            return mapper.MapRow(ds);
        }

        public static int MediaSave(EntityMedia media)
        {
            // Passes back whatever int DalMedia.MediaSave returns.
            return DalMedia.MediaSave(media);
        }

        public static void MediaDelete(int mediaId)
        {
            DalMedia.MediaDelete(mediaId);
        }
    }
}
