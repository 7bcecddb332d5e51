using System;
using log4net;
using Entities;
using Dal.Emp;

namespace Services
{
    /// <summary>
    /// Descripción breve de ServicesEmpTemplate
    /// </summary>
    public static class ServicesEmpTemplate
    {
        /// <summary>
        /// returns a templates by its Id
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static EntityEmpTemplate Load(int templateId)
        {
            var mapper = new Mapper< EntityEmpTemplate>();
            var ds = DalEmpTemplate.Load(templateId);
            return mapper.MapRow(ds);

        }

        /// <summary>
        /// returns a templates by its extId
        /// </summary>
        /// <param name="extId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static EntityEmpTemplate LoadByExtId(string extId, int projectId)
        {
            var mapper = new Mapper<EntityEmpTemplate>();
            var ds = DalEmpTemplate.LoadByExtId(extId, projectId);
            return mapper.MapRow(ds);

        }

        /// <summary>
        /// Creates a new template
        /// </summary>
        /// <param name="Label"></param>
        /// <param name="Descr"></param>
        /// <param name="Body"></param>
        /// <param name="AuthorId"></param>
        /// <param name="ProjectId"></param>
        /// <returns></returns>
        public static EntityEmpTemplate Create(
            string Label,
            string Descr,
            string Subject,
            string Body,
            int AuthorId,
            int ProjectId
           )
        {
            int ret = 1;
            // Label, Descr and Body must not be null because Trim throws on null; only Subject may
            // be null.
            var label = Label.Trim();
            // The label is cut to 120 characters, and the description and subject to 255.
            if (label.Length > 120)
            {
                label = label.Substring(0, 120);
            }
            var description = Descr.Trim();
            if (description.Length > 255)
            {
                description = description.Substring(0, 255);
            }
            var subject = Subject?.Trim();
            if (subject?.Length > 255)
            {
                subject = subject.Substring(0, 255);
            }
           
            // "<br>" is rewritten as "<br />" only at creation time; Update stores the body
            // exactly as given.
            var body = Body.Trim().Replace("<br>", "<br />");


            // An empty label after trimming skips the insert and returns null.
            if (label == "")
            {
                ret = -1;
            }
            if (ret > 0)
            {
                int templateId = DalEmpTemplate.Create(label, description, subject,body, AuthorId, ProjectId);
                if (templateId > 0)
                {
                    return Load(templateId);
                }
            }
            return null;

        }

        /// <summary>
        /// Update an existing action
        /// </summary>
        /// <param name="Label"></param>
        /// <param name="Descr"></param>
        /// <param name="Body"></param>
        /// <param name="templateId"></param>
        /// <param name="extId"></param>
        /// <returns></returns>
        public static int Update(string Label, string Descr, string Subject, string Body, int templateId, string extId = "")
        {
            // Unlike Create, this path neither trims nor truncates, so the data layer receives the
            // values exactly as passed.
            return DalEmpTemplate.Update(Label, Descr, Subject,Body, templateId, extId);
        }

        /// <summary>
        /// Delete a template and all his translations
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static bool Drop(int templateId)
        {
            return DalEmpTemplate.Drop(templateId);
        }


        #region translation
        /// <summary>
        /// Returns the translated "Subject" of the email template for a given language
        /// </summary>
        /// <param name="Lng"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static string GetTranslatedSubject(string Lng, int templateId)
        {
            // Throws when no translation row is returned.
            return DalEmpTemplate.GetTranslatedSubject(Lng, templateId).Tables["result"].Rows[0][0].ToString();
        }
        /// <summary>
        /// Returns the translated email template for a given language
        /// </summary>
        /// <param name="Lng"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static string GetTranslatedBody(string Lng, int templateId)
        {
            // Throws when no translation row is returned.
            return DalEmpTemplate.GetTranslatedBody(Lng, templateId).Tables["result"].Rows[0][0].ToString();
        }

        /// <summary>
        /// Adds a translation to an an email of type action
        /// </summary>
        /// <param name="Lng"></param>
        /// <param name="BodyTranslation"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static int AddTranslation(string Lng, string SubjectTranslation, string BodyTranslation, int templateId)
        {
            return DalEmpTemplate.AddTranslation(Lng, SubjectTranslation, BodyTranslation, templateId);
        }
        #endregion
    }
}
