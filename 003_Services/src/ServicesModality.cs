/*
 * Maps modality and idea-modality rows from DalModality into entities and passes creates, saves,
 * updates and deletes straight on to DalModality. ModalityGetAll and GetAll both return every
 * modality through different queries, but only ModalityGetAll localizes each Name through
 * Common.GetLocString.
 */
using Dal.Idea;
using Entities;
using System.Collections.Generic;
using System.Data;
using galrovex;

namespace Services
{
    public static class ServicesModality
    {
        /// <summary>Update or insert idea modality.</summary>
        /// <param name="ideaModality">For update or insert</param>
        public static int IdeaModalitySave(EntityIdeaModality ideaModality)
        {
            return DalModality.IdeaModalitySave(ideaModality);
        }

        /// <summary>Get modality profil by Id.</summary>
        /// <param name="modalityId">Id of modality</param>
        public static EntityModality ModalityGet(int modalityId)
        {
            DataSet ds = DalModality.ModalityGet(modalityId);
            Mapper<EntityModality> m = new Mapper<EntityModality>();
            return m.MapRow(ds);
        }

        public static List<EntityModality> ModalityGetAll()
        {
            // Null is passed where ModalityGet otherwise takes a single modality id.
            DataSet ds = DalModality.ModalityGet(null);
            Mapper<EntityModality> m = new Mapper<EntityModality>();
            List<EntityModality> modality = m.MapList(ds);

            // Each Name is replaced in place by its localized string. A null or empty list is
            // returned as is.
            if (modality != null && modality.Count > 0)
            {
                foreach (EntityModality ml in modality)
                {
                    ml.Name = Common.GetLocString(ml.Name, false);
                }
            }
            return modality;
        }

        public static List<EntityIdeaModality> IdeaModalityGetAll(int ideaId, bool higherVersion = false)
        {
            // higherVersion is forwarded to the query. IdeaModalityGetAllHigherVersion makes the
            // same call with true.
            DataSet ds = DalModality.IdeaModalityGetAll(ideaId, higherVersion);
            Mapper<EntityIdeaModality> m = new Mapper<EntityIdeaModality>();
            return m.MapList(ds);
        }

        public static List<EntityIdeaModality> IdeaModalityGetAllHigherVersion(int ideaId)
        {
            // The using block disposes the DataSet after MapList returns. The other getters here
            // do not dispose it.
            using (DataSet ds = DalModality.IdeaModalityGetAll(ideaId, true))
            {
                Mapper<EntityIdeaModality> m = new Mapper<EntityIdeaModality>();
                return m.MapList(ds);
            }
        }

        public static EntityIdeaModality IdeaModalityGet(int id)
        {
            DataSet ds = DalModality.IdeaModalityGet(id);
            Mapper<EntityIdeaModality> m = new Mapper<EntityIdeaModality>();
            return m.MapRow(ds);
        }

        public static EntityModality GetByExtId(string ExtId)
        {
            Mapper<EntityModality> m = new Mapper<EntityModality>();
            DataSet ds = DalModality.LoadByExtId(ExtId);
            return (m.MapRow(ds));
        }

        public static EntityModality Get(int Id)
        {
            Mapper<EntityModality> m = new Mapper<EntityModality>();
            // Loads through DalModality.StudioMediaGetInfo rather than ModalityGet, which is what
            // ModalityGet(int) uses.
            DataSet ds = DalModality.StudioMediaGetInfo(Id);
            return (m.MapRow(ds));
        }

        public static int Create(string name, int kind, string view, bool enabled)
        {
            return DalModality.Create(name, kind, view, enabled);
        }

        public static int Update(EntityModality modality)
        {
            // Writes every editable field, keyed by modality.Id, and returns the int that
            // DalModality.Update reports.
            return DalModality.Update(modality.Id, modality.Name, modality.Kind, modality.View, modality.Url, modality.Position, modality.Enabled, modality.DisplayAsMedia, modality.Thumbnail, modality.ExtId);
        }

        public static List<EntityModality> GetAll()
        {
            Mapper<EntityModality> M = new Mapper<EntityModality>();
            DataSet ds = DalModality.LoadAll();
            // Names come back as stored, without the localization that ModalityGetAll applies.
            return M.MapList(ds);
        }

        public static bool Delete(int Id)
        {
            return DalModality.Delete(Id);
        }


    }
}
