using Dal.Templates;
using Entities;
using System.Collections.Generic;
using System.Data;

namespace Services
{
    /// <summary>
    /// Session's template service
    /// </summary>
    public static class ServicesTemplate
    {
        /// <summary>
        /// Get a template by id
        /// </summary>
        /// <param name="enabled">Is this enabled</param>
        /// <param name="templateId">Template id</param>
        /// <returns>Template</returns>
        public static EntityTemplate TemplateGet(bool? enabled = false, int? templateId = null)
        {
            var ds = DalTemplate.TemplateGet(enabled, templateId);
            Mapper<EntityTemplate> m = new Mapper<EntityTemplate>();
            return m.MapRow(ds);
        }

        /// <summary>
        /// Gets all templates
        /// </summary>
        /// <param name="enabled">Is this enabled</param>
        /// <param name="templateId">Template id</param>
        /// <returns>List templates</returns>
        public static List<EntityTemplate> TemplateGetAll(bool? enabled = false, int? templateId = null)
        {
            DataSet ds = null;
            // Null for enabled always gives the same query as (false, null), and the templateId is
            // then ignored.
            if (enabled.HasValue)
            {
                ds = DalTemplate.TemplateGet(enabled.Value, templateId);
            }
            else
            {
                ds = DalTemplate.TemplateGet(false, null);
            }
            
            Mapper<EntityTemplate> m = new Mapper<EntityTemplate>();
            return m.MapList(ds);
        }

        /// <summary>
        /// Gets all enabled templates
        /// </summary>
        /// <returns></returns>
        public static List<EntityTemplate> TemplateGetAllEnabled()
        {
            var ds = DalTemplate.TemplateGet(true, null);
            Mapper<EntityTemplate> m = new Mapper<EntityTemplate>();
            var result = m.MapList(ds);

            //get translate
            result.ForEach(x => x.Name = ServicesTemplate.GetTranslatedTitle(Common.CurrentCulture, x.Id));

            return result;
        }


        /// <summary>
        /// Gets template by external id
        /// </summary>
        /// <param name="extId"></param>
        /// <returns></returns>
        public static EntityTemplate GetByExtId(string extId)
        {
            DataSet ds = DalTemplate.LoadByExtId(extId);
            Mapper<EntityTemplate> m = new Mapper<EntityTemplate>();
            return m.MapRow(ds);
        }

        /// <summary>
        /// Create a template
        /// </summary>
        /// <param name="name">Template name</param>
        /// <param name="enabled">Template is enabled</param>
        /// <param name="view">Template view</param>
        /// <param name="kind">Template kind</param>
        /// <returns></returns>
        public static EntityTemplate Create(string name, bool enabled, string view, int kind)
        {
            var id = DalTemplate.Create(name, enabled, view, kind);
            // Passing null for enabled reads the new template back whatever its enabled state.
            return ServicesTemplate.TemplateGet(null, id);

        }

        /// <summary>
        /// Update a template
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        public static bool Update(EntityTemplate template)
        {
            bool result = false;
            // True means at least one row was updated.
            if (DalTemplate.Update(template) > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Delete a template 
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static bool Delete(int templateId)
        {
            var result = DalTemplate.Delete(templateId);
            return result;
        }

        /// <summary>
        /// Gets translated title 
        /// </summary>
        /// <param name="pLng"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static string GetTranslatedTitle(string pLng, int templateId)
        {
            var result = DalTemplate.GetTranslatedTitle(templateId, pLng);
            return result;
        }

        /// <summary>
        /// Add title transaltion for a template
        /// </summary>
        /// <param name="pLng"></param>
        /// <param name="pTranslation"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static bool AddTitleTranslation(string pLng, string pTranslation, int templateId)
        {
            bool result = false;
            // True means at least one row was written.
            if (DalTemplate.AddTitleTranslation(templateId,pLng, pTranslation) > 0)
            {
                result = true;
            }
            return result;
        }
    }
}
