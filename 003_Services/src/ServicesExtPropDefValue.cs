using log4net;
using Entities;
using Dal.ExtProp;
using galrovex;

namespace Services
{
    /// <summary>
    /// Gestion des valeurs
    /// </summary>
    public static  class ServicesExtPropDefValue
    {
        /// <summary>
        /// Get Value
        /// </summary>
        /// <param name="extPropDefValueId"></param>
        /// <returns></returns>
        public static EntityExtPropDefValue Get(int extPropDefValueId)
        {
            var mapper = new Mapper<EntityExtPropDefValue>();
            var ds = DalExtPropDefValue.Load(extPropDefValueId);
            return mapper.MapRow(ds);

        }

        /// <summary>
        /// Check if a value exists
        /// </summary>
        /// <param name="extPropDefId"></param>
        /// <param name="extPropDefValue"></param>
        /// <returns></returns>
        public static EntityExtPropDefValue GetByValue(int extPropDefId, string extPropDefValue)
        {
            var mapper = new Mapper<EntityExtPropDefValue>();
            var ds = DalExtPropDefValue.LoadByValue(extPropDefId, extPropDefValue);
            return mapper.MapRow(ds);

        }

        /// <summary>
        /// drop value
        /// </summary>
        /// <param name="extPropDefId"></param>
        /// <returns></returns>
        public static bool Drop(int extPropDefId)
        {
            // The parameter is passed to the value drop as is, so it must be a value id even
            // though it is named after the definition.
            return DalExtPropDefValue.Drop(extPropDefId);
        }

        /// <summary>
        /// update extpropvalue
        /// </summary>
        /// <param name="extPropDefValueId"></param>
        /// <param name="extPropDefValue"></param>
        /// <param name="disabled"></param>
        /// <returns></returns>
        public static int Update(int extPropDefValueId, string extPropDefValue, bool disabled)
        {
            return DalExtPropDefValue.Update(extPropDefValueId, extPropDefValue, disabled);
        }

        /// <summary>
        /// Get the translated label of an extpropvalue
        /// </summary>
        /// <param name="pLng"></param>
        /// <param name="extPropDefValueId"></param>
        /// <returns></returns>
        public static string GetTranslatedLabel(string pLng, int extPropDefValueId)
        {
            // Returns an empty string when no valid translation comes back.
            var ds = DalExtPropDefValue.GetTranslatedLabel(pLng, extPropDefValueId);
            string lResult = "";
            if (Utils.IsDataSetValid(ds))
            {
                lResult = ds.Tables["result"].Rows[0][0].ToString();
            }
            return lResult;
        }

        /// <summary>
        /// translate an extepropdefvalue
        /// </summary>
        /// <param name="pLng"></param>
        /// <param name="pTranslation"></param>
        /// <param name="extPropDefValueId"></param>
        /// <returns></returns>
        public static int AddTranslation(string pLng, string pTranslation, int extPropDefValueId)
        {
            return DalExtPropDefValue.AddTranslation(pLng, pTranslation, extPropDefValueId);
        }

        /// <summary>
        /// return the translated value of the extpropdef value
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="key"></param>
        /// <param name="lng"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetTranslatedValue(int projectId, string key, string lng, string value)
        {
            // The key and value are passed as given, so any lookup rules come from the data layer.
            return DalExtPropDefValue.GetTranslatedValue(projectId, key, lng, value);
        }
    }//end of class
}//end of namespace
