/*
 * Manages families of extended-property definitions within a project through DalExtPropDefFamily,
 * together with per-language translations of their title and description. Reads map DataSets
 * through a per-call Mapper, and lookups by external id are scoped by project id. Create writes
 * the fields and reloads the family by the returned id. The translation getters read a single
 * value out of the DataSet, and the translation setters return the DAL's integer.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Entities;
using Dal;

namespace Services
{
    public static class ServicesExtPropDefFamily
    {
        public static List<EntityExtPropDefFamily> GetAll(int projectId)
        {
            Mapper<EntityExtPropDefFamily> mapper = new Mapper<EntityExtPropDefFamily>();
            var dataSet = DalExtPropDefFamily.GetAll(projectId);

            return mapper.MapList(dataSet);
        }

        public static EntityExtPropDefFamily Get(int id)
        {
            Mapper<EntityExtPropDefFamily> mapper = new Mapper<EntityExtPropDefFamily>();
            var dataSet = DalExtPropDefFamily.Get(id);

            return mapper.MapRow(dataSet);
        }

        /// <summary>
        /// Looks the family up by external id within the given project. Note that project id comes
        /// first here.
        /// </summary>
        public static EntityExtPropDefFamily Get(int projectId,string extId)
        {
            Mapper<EntityExtPropDefFamily> mapper = new Mapper<EntityExtPropDefFamily>();
            var dataSet = DalExtPropDefFamily.GetByExtId(projectId, extId);

            return mapper.MapRow(dataSet);
        }

        public static bool Delete(int id)
        {
            return DalExtPropDefFamily.Delete(id);
        }

        public static EntityExtPropDefFamily Create(string extId, string title, string description, int order,int project_id)
        {
            Mapper<EntityExtPropDefFamily> mapper = new Mapper<EntityExtPropDefFamily>();
            // The DAL returns the new id, and Get reloads the family from storage using it.
            return Get(DalExtPropDefFamily.Create(extId, title, description, order,project_id));
        }

        public static int Update(EntityExtPropDefFamily ExtPropDefFamily)
        {
            // Id selects the row. The project id is not among the arguments, so this call does not
            // change it.
            return DalExtPropDefFamily.Update(ExtPropDefFamily.Id, ExtPropDefFamily.ExtId, ExtPropDefFamily.Title, ExtPropDefFamily.Description, ExtPropDefFamily.Order);
        }

        public static string GetTranslatedTitle(string Lng, int Id)
        {
            DataSet ds = DalExtPropDefFamily.GetTranslatedTitle(Lng, Id);
            // Takes the first column of the first row of the table named result. If that table is
            // absent, Tables returns null and the access throws. If the table is empty, Rows[0]
            // throws IndexOutOfRangeException.
            return ds.Tables["result"].Rows[0][0].ToString();
        }

        public static string GetTranslatedDescription(string Lng, int Id)
        {
            // This is the same single-value read as GetTranslatedTitle, but it uses the DAL's
            // description query.
            DataSet ds = DalExtPropDefFamily.GetTranslatedDescr(Lng, Id);
            return ds.Tables["result"].Rows[0][0].ToString();
        }

        public static int AddTitleTranslation(string Lng, string TitleTranslation, int Id)
        {
            // The language code comes first, then the translated text, then the family id.
            return DalExtPropDefFamily.AddTitleTranslation(Lng, TitleTranslation, Id);
        }

        public static int AddDescriptionTranslation(string Lng, string DescrTranslation, int Id)
        {
            return DalExtPropDefFamily.AddDescriptionTranslation(Lng, DescrTranslation, Id);
        }



    }
}
