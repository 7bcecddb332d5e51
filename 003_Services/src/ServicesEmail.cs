using System;
using System.Collections.Generic;
using log4net;
using Entities;
using Dal;
using System.Data;
using galrovex;
using System.Xml;
using System.Linq;
using System.Text.RegularExpressions;

namespace Services
{
    [Serializable]
    public static class ServicesEmail
    {
        #region log
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServicesEmail));
        #endregion
        /// <summary>
        /// load email from xml
        /// </summary>
        /// <param name="pXmlFile"></param>
        /// <param name="pLng"></param>
        /// <param name="pRelativePath"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static EntityEmail LoadFromXml(string pXmlFile, string pLng, bool pRelativePath, EntityEmail email)
        {
            
            // A null or empty file name returns null before any XML is read, so callers must
            // handle null as well as a partly filled email.
            if (string.IsNullOrEmpty(pXmlFile))
            {
                return null;
            }

            XmlDocument Xml = Utils.GetXml(pXmlFile, pRelativePath);
            try
            {
                // The root element must be "email"; if it is missing the passed email is returned
                // unchanged.
                var mail = Xml.SelectSingleNode("email");

                if (mail != null)
                {
                    var Node = mail.SelectSingleNode("subject");

                    if (Node != null)
                    {
                        try
                        {                         

                            email.Subject = Node.InnerText;
                        }
                        catch (Exception)
                        { 
                        
                        }
                    }


                    // SelectSingleNode returns null when there is no body element, and the
                    // ChildNodes access then throws; the outer catch logs it and the method
                    // returns null.
                    Node = mail.SelectSingleNode("body").ChildNodes[0];

                    if (Node != null)
                    {
                        // The first child of body must be a CDATA section; a text node or comment
                        // makes this cast throw, which the outer catch turns into a null result.
                        XmlCDataSection data = (XmlCDataSection)Node;
                        try
                        {
                            email.Body = data.Data;
                        }
                        catch (Exception)
                        { 
                        
                        }
                        
                    }

                    // Default texts are read first and the trad_<lng> block then overwrites them,
                    // so a language block with only a subject keeps the default body.
                    if (!string.IsNullOrEmpty(pLng))
                    {
                        // The node name is built from the language code as given, so its case must
                        // match the XML element exactly.
                        string node = "trad_" + pLng;

                        var localNode = mail.SelectSingleNode(node);

                        if (localNode != null)
                        {
                            Node = localNode.SelectSingleNode("subject");

                            if (Node!= null)
                            {
                                try
                                {
                                    email.Subject = Node.InnerText;

                                }
                                catch (Exception)
                                { 
                                
                                }
                            }
                            // A trad_ block without a body element leaves the default body in place.
                            Node = localNode.SelectSingleNode("body")?.ChildNodes[0];


                            if (Node != null)
                            {
                                XmlCDataSection data = (XmlCDataSection)Node;
                                try
                                {
                                    email.Body = data.Data;
                                }
                                catch (Exception)
                                { 
                                
                                }
                            }
                        }
                    }

                }

                //lets send the correctly reporteded email
                return email;
            }
            catch (Exception e)
            {
                // Any failure is only logged; the caller gets null and cannot tell it apart from a
                // missing file name.
                _log.Error(e);
            }
            return null;
        }

        /// <summary>
        /// solves parameters in case of smail
        /// </summary>
        /// <param name="pStr"></param>
        /// <param name="email"></param>
        internal static string ReplaceParam(string pStr, EntityEmail email)
        {
            // DefaultSplit is used as a regular expression, so characters such as "|" or "." must
            // be escaped in it.
            Regex regex = new Regex(email.DefaultSplit);
            var lRes = regex.Split(email.Parameters);
            var lResLength = lRes.Length;
            string lSourceStr = pStr;
            // The loop runs from the highest index down so that "%1" does not replace the start of
            // "%12". Example: with twelve parameters, "%12" is replaced first, then "%1".
            for (var i = lResLength - 1; i >= 0; i--)
            {
                // Each parameter is trimmed before it is inserted; the null-conditional leaves a
                // null source string null.
                lSourceStr = lSourceStr?.Replace("%" + (i + 1).ToString(),lRes[i].Trim());
            }

            return lSourceStr;
        }

        /// <summary>
        /// gets all with respect to lng and projectId
        /// </summary>
        /// <param name="lng"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<EntityEmail> GetAll(string lng, int projectId)
        {
            Mapper<EntityEmail> mapper = new Mapper<EntityEmail>();
            DataSet ds = DalEmail.GetAll(lng, projectId);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Get email by Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static EntityEmail Get(int id)
        {
            Mapper<EntityEmail> mapper = new Mapper<EntityEmail>();
            DataSet ds = DalEmail.Get(id);
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// Get email from its ExtId
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="extId"></param>
        /// <returns></returns>
        public static EntityEmail Get(int projectId , string extId, string culture)
        {
            Mapper<EntityEmail> mapper = new Mapper<EntityEmail>();
            DataSet ds = DalEmail.Get(projectId, extId, culture);
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// update intermediate table //email
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static int Update(EntityEmail email)
        {
           return DalEmail.Update(email);
        }

        /// <summary>
        /// delete email
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool Delete(int id)
        {
            // The loaded entity is discarded; this lookup has no effect on the delete.
            Get(id);
            return DalEmail.Delete(id);
        }

        /// <summary>
        /// Add email
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="title"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="extId"></param>
        /// <param name="infos"></param>
        /// <returns></returns>
        public static EntityEmail Create(int projectId, string title, string subject, string body, string extId, string infos)
        {
            int id = DalEmail.Create(projectId, title, subject, body, extId, infos);
            return Get(id);
        }

        /// <summary>
        /// Sends an email (HTML body) from the postmaster address on a pool thread, out of the
        /// request's context, and returns at once; EmailServices fills in the parameters, split by
        /// the entity's own separators, and logs any failure.
        /// </summary>
        /// <param name="emailAsynchrone"></param>
        public static void SendBodyEmailAsyncStateless(EntityEmailAsynchrone emailAsynchrone)
        {
            var email = new EntityEmail
            {
                FromAddress = kernel.CfgVar.POSTMASTER_EMAIL,
                FromName = emailAsynchrone.FromName ?? kernel.CfgVar.POSTMASTER_NAME,
                To = emailAsynchrone.To,
                Subject = emailAsynchrone.Subject,
                Body = emailAsynchrone.Body,
                Parameters = emailAsynchrone.Parameters,
                DefaultSplit = emailAsynchrone.DefaultSplit
            };
            System.Threading.Tasks.Task.Run(() => new EmailServices().SendAsync(email, true));
        }

        #region transaltion of mail
        /// <summary>
        /// get a translated subject
        /// </summary>
        /// <param name="Lng">the 3 char code of the Language ex FRA</param>
        /// <returns>Returns the translation</returns>
        public static string GetTranslatedSubject(string Lng, int id)
        {
            // Throws if the result has no "result" table or no rows, so a translation must exist
            // before this is called.
            return DalEmail.GetTranslatedSubject(Lng, id).Tables["result"].Rows[0][0].ToString();
        }

        public static string GetTranslatedBody(string Lng, int id)
        {
            // Throws if the result has no "result" table or no rows, same as the subject lookup.
            return DalEmail.GetTranslatedBody(Lng, id).Tables["result"].Rows[0][0].ToString();
        }

        /// <summary>
        /// Add a translation for the subject
        /// </summary>
        /// <param name="Lng">the 3 char code of the Language ex FRA</param>
        /// <param name="SubjectTranslation">add the translation of the subject</param>
        /// <returns></returns>
        public static int AddSubjectTranslation(string Lng, string SubjectTranslation, int id)
        {
            return DalEmail.AddSubjectTranslation(Lng, SubjectTranslation, id);
        }

        public static int AddBodyTranslation(string Lng, string BodyTranslation, int id)
        {
            return DalEmail.AddBodyTranslation(Lng, BodyTranslation, id);
        }
        #endregion
    }
}
