using System;
using System.Data;
using galrovex;

namespace kernel
{
    /// <summary>
    /// This class describes an email Template.
    /// </summary>
    public class EmailTemplate : Entities.EntityEmailTemplate
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public EmailTemplate()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pTemplateId"></param>
        public EmailTemplate(int pTemplateId)
        {
            // The template is loaded as soon as it is constructed; an unknown id leaves only
            // TemplateId set.
            Load(pTemplateId);
        }
        /// <summary>
        /// Loads an existing email template.
        /// </summary>
        /// <param name="pTemplateId">The identifier of the template to load.</param>
        /// <returns>An integer set to 1.</returns>
        public int Load(int pTemplateId)
        {
            TemplateId = pTemplateId;
            //*************Call Dal******************
            DataSet ds = Dal.DalEmail.GetEmail(TemplateId);

            if (ds.IsDataSetValid())
            {
                // Text columns default to an empty string when they are null, so Subject, Content
                // and TType are never null after a valid load.
                Subject = (string)ds.Tables["Result"].Rows[0]["subject"].Nvl("");
                Content = (string)ds.Tables["Result"].Rows[0]["content"].Nvl("");
                TType = (string)ds.Tables["Result"].Rows[0]["ttype"].Nvl("");

                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                if (ds.Tables["Result"].Rows[0]["isPublic"] != DBNull.Value)
                    IsPublic = Boolean.Parse(ds.Tables["Result"].Rows[0]["isPublic"].ToString());
            }
            return 1;
        }
    }
}
