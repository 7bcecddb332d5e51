using System;
using System.Collections.Generic;
using log4net;
using Entities;
using Dal.ExtProp;
using Dal;
using galrovex;
using System.Data;
using System.Linq;

namespace Services
{
    /// <summary>
    /// Descripción breve de ServicesExtPropDef
    /// </summary>
    public static class ServicesExtPropDef
    {
        /// <summary>
        /// get extPropDef by prop Id
        /// </summary>
        /// <param name="extPropDefId"></param>
        /// <returns></returns>
        public static EntityExtPropDef Get(int extPropDefId)
        {
            var mapper = new Mapper<EntityExtPropDef>();
            // The label language follows the current culture, not a parameter.
            var ds = DalExtPropDef.Load(extPropDefId, Common.CurrentCulture);
            return mapper.MapRow(ds);

        }
        /// <summary>
        /// Get extPropDef by prop key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="projectId"></param>
        /// <param name="lng"></param>
        /// <returns></returns>
        public static IEnumerable<EntityExtPropDef> GetByKey(string key, int projectId, string lng = null)
        {
            var mapper = new Mapper<EntityExtPropDef>();
            var ds = DalExtPropDef.LoadByKey(key, projectId, lng);
            return mapper.MapList(ds);

        }
        /// <summary>
        /// load ExtPropDef by ext id
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="extId"></param>
        /// <returns></returns>
        public static EntityExtPropDef GetByExtId(int projectId, string extId)
        {
            var mapper = new Mapper<EntityExtPropDef>();
            var ds = DalExtPropDef.LoadByExtId(extId, projectId);
            return mapper.MapRow(ds);

        }
        /// <summary>
        /// Gets an extpropdef by its label
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="label"></param>
        /// <param name="lng"></param>
        /// <returns></returns>
        public static EntityExtPropDef GetByLabel(int projectId,string label,string lng)
        {
            var mapper = new Mapper<EntityExtPropDef>();
            var ds = DalExtPropDef.LoadByLabel(label,projectId, lng);
            return mapper.MapRow(ds);

        }

        /// <summary>
        /// Delete an ExtPtop
        /// </summary>
        /// <param name="extPropDefId"></param>
        /// <returns></returns>
        public static bool Drop(int extPropDefId)
        {
            return DalExtPropDef.Drop(extPropDefId);
        }

        /// <summary>
        /// Retrives the list of possible values for a given ExtProp
        /// </summary>
        /// <param name="extPropDefId"></param>
        /// <param name="loadTranslatedLabel"></param>
        /// <returns></returns>
        public static List<EntityExtPropDefValue> GetValues(int extPropDefId, bool loadTranslatedLabel = true)
        {
            var mapper = new Mapper<EntityExtPropDefValue>();
            var ds = DalExtPropDef.GetValues(extPropDefId);
            // The same DataSet is mapped twice: the second list is only walked to find ids, and
            // the labels are written onto the first.
            var values = mapper.MapList(ds);

            var lValues = mapper.MapList(ds).ToList();

            if (loadTranslatedLabel)
            {
                foreach (var value in lValues)
                {
                    // Single throws if two values share an id; each value costs one extra
                    // translation query.
                    values.Where(x => x.ExtPropDefValueId == value.ExtPropDefValueId).Single(x => x.ExtPropDefValueId ==
                        value.ExtPropDefValueId).TranslatedLabel = ServicesExtPropDefValue.GetTranslatedLabel(Common.CurrentCulture, value.ExtPropDefValueId);

                }

            }
            return values;
        }

        /// <summary>
        /// update extprop
        /// </summary>
        /// <param name="extPropDef"></param>
        /// <returns></returns>
        public static int Update(EntityExtPropDef extPropDef)
        {
            return DalExtPropDef.Update(extPropDef);
        }

        /// <summary>
        /// Add a value to an extProp
        /// </summary>
        /// <param name="extPropDefId"></param>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public static int AddValue(int extPropDefId, string pValue)
        {
            return DalExtPropDef.AddValue(pValue, extPropDefId);
        }
        /// <summary>
        /// Get the translated label of an extPropDef
        /// </summary>
        /// <param name="lng"></param>
        /// <param name="extPropDefId"></param>
        /// <returns></returns>
        public static string GetTranslatedLabel(string lng, int extPropDefId)
        {
            var result = "";
            // Returns an empty string when the DataSet is not valid according to IsDataSetValid.
            using (var ds = DalExtPropDef.GetTranslatedLabel(lng, extPropDefId))
            {
                if (Utils.IsDataSetValid(ds))
                {
                    result = ds.Tables["result"].Rows[0][0].ToString();
                }
            }
            return result;
        }
        /// <summary>
        /// Add a trasnaltion
        /// </summary>
        /// <param name="lng"></param>
        /// <param name="translation"></param>
        /// <param name="extPropDefId"></param>
        /// <returns></returns>
        public static int AddTranslation(string lng, string translation, int extPropDefId)
        {
            return DalExtPropDef.AddTranslation(lng, translation, extPropDefId);
        }
        /// <summary>
        /// load any project key compatible with the given parentProject
        /// </summary>
        /// <param name="key"></param>
        /// <param name="parentProjectId"></param>
        /// <returns></returns>
        public static List<EntityExtPropDef> GetByKeyLower(string key, int parentProjectId)
        {
            var mapper = new Mapper<EntityExtPropDef>();
            // The key is lower-cased here, so callers may pass any case; a null key throws.
            var ds = DalExtPropDef.LoadByKeyLower(key.ToLower(),parentProjectId);
            return mapper.MapList(ds);
        }
    }
}
