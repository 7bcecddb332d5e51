/*
 * Loads templates through DalTemplate.TemplateGet and maps the DataSet into EntityTemplate
 * objects: a single template by id with the first argument null, or a list with the first argument
 * false and no id.
 */
using System.Collections.Generic;
using System.Web;
using Dal.Templates;
using Entities;
using kernel.Mapping;

namespace kernel.Template
{
    public static class TemplateServices {

        public static EntityTemplate TemplateGet(int templateId)
        {
            var oData = DalTemplate.TemplateGet(null, templateId);

            var mapper = new Mapper<EntityTemplate>();

            return mapper.MapRow(oData);
        }

        public static List<EntityTemplate> TemplateGetAll()
        {
            var oData = DalTemplate.TemplateGet(false, null);

            var mapper = new Mapper<EntityTemplate>();

            return mapper.MapList(oData);
        }
    }
}
