/*
 * Reads media records by kind, for a member or for a related object, through DalMedia and maps
 * them to EntityMedia with Mapper.
 */
using System.Collections.Generic;
using System.Data;
using Dal.Media;
using Entities;
using catalog = kernel.Enums;

namespace Services
{
    public static class ServicesMedia
    {
        public static List<EntityMedia> MediaGetAll(int? pmId, catalog.MediaKind kind)
        {
            DataSet ds = DalMedia.MediaGetAll(pmId, kind);
            var mapper = new Mapper<EntityMedia>();
            // An invalid DataSet yields an empty list.
            return mapper.MapList(ds);
        }

        public static EntityMedia MediaGet(int mediaId)
        {
            DataSet ds = DalMedia.MediaGet(mediaId);
            var mapper = new Mapper<EntityMedia>();
            return mapper.MapRow(ds);
        }

        public static EntityMedia MediaGet(int relationalId, int? authorId, catalog.MediaKind kind)
        {
            DataSet ds = DalMedia.MediaGet(relationalId, authorId, kind);
            var mapper = new Mapper<EntityMedia>();
            // Returns only the first matching row, or null; authorId may be null.
            return mapper.MapRow(ds);
        }
    }
}
