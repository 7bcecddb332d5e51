using System;
using System.Net;
using System.Net.Mail;
using System.Xml;
using galrovex;

namespace kernel
{
    /// <summary>
    /// Email template for the notification system.
    /// </summary>
    [Serializable]
    public class Email : Entities.EntityEmail
    {
        #region Constructor

        /// <summary>
        /// The default constructor
        /// </summary>
        public Email()
        {
            // Initializing inner variables
            Report = "";
            // A missing SmtpHost setting leaves the host null.
            SmtpHost = System.Configuration.ConfigurationManager.AppSettings["SmtpHost"];
            try
            {
                // A missing or non-numeric SmtpPort falls back to 25, the standard SMTP port.
                SmtpPort = int.Parse(System.Configuration.ConfigurationManager.AppSettings["SmtpPort"]);
            }
            catch (Exception)
            {
                SmtpPort = 25;
            }
            try
            {
                UserName = System.Configuration.ConfigurationManager.AppSettings["SmtpUserName"];
            }
            catch (Exception)
            {
                UserName = null;
            }
            try
            {
                Password = System.Configuration.ConfigurationManager.AppSettings["SmtpPassword"];
            }
            catch (Exception)
            {
                Password = null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Replace variables by values
        /// </summary>
        /// <param name="pStr"></param>
        /// <returns></returns>
        private string ReplaceParam(string pStr)
        {
            // Parameters are split on form feed, newline, carriage return or ';', so the value
            // "a;b" maps to %1=a and %2=b.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[\\f\\n\\r;]");
            string[] values = regex.Split(Parameters);
            int cMax = values.Length;

            string ret = pStr;
            for (int i = 0; i < cMax; i++)
            {
                // Placeholders are replaced in increasing order, so with ten or more values "%10"
                // has already been changed by the "%1" replacement.
                ret = ret.Replace("%" + (i + 1), values[i].Trim());
            }

            return ret;
        }

        #endregion

        #region Public Methodes

        /// <summary> Charge les composantes d'un email à partir d'un fichier de template spécifique au support de conception 3D</summary>
        /// <param name="pXmlFile">Chemin d'accès au fichier spécifique de template à charger.</param>
        /// <param name="pLng">Code de la langue pour laquelle charger les traductions dans les champs sujet et corps de l'email.</param>
        public bool LoadFromXml(string pXmlFile, string pLng, bool pRelativePath)
        {
            if (string.IsNullOrEmpty(pXmlFile))
                return false;

            XmlDocument xmlDoc = Utils.GetXml(pXmlFile, pRelativePath);
            try
            {
                // Any exception on the way, including a missing body node or a child that is not
                // CDATA, makes the method return false.
                XmlNode nodeEmail = xmlDoc.SelectSingleNode("email");

                // Récupération sujet
                XmlNode nodeSubject = nodeEmail?.SelectSingleNode("subject");
                if (nodeSubject != null)
                {
                    try
                    {
                        Subject = nodeSubject.InnerText;
                    }
                    catch (Exception) { }
                }

                // Récupération corps mail
                nodeSubject = nodeEmail?.SelectSingleNode("body").ChildNodes[0];
                if (nodeSubject != null)
                {
                    XmlCDataSection cdTag = (XmlCDataSection)nodeSubject;
                    try
                    {
                        Body = cdTag.Data;
                    }
                    catch (Exception) { }
                }
                // on récupère la traduction
                if (!string.IsNullOrEmpty(pLng))
                {
                    // A language section named "trad_" plus the language code overrides the
                    // default subject and body when it is present.
                    string nodeLang = "trad_" + pLng;
                    XmlNode nodeTrad = nodeEmail?.SelectSingleNode(nodeLang);

                    if (nodeTrad != null)
                    {
                        // Récupération sujet (traduction)
                        nodeSubject = nodeTrad.SelectSingleNode("subject");
                        if (nodeSubject != null)
                        {
                            try
                            {
                                Subject = nodeSubject.InnerText;
                            }
                            catch (Exception) { }
                        }

                        // Récupération corps mail (traduction)
                        nodeSubject = nodeTrad.SelectSingleNode("body").ChildNodes[0];
                        if (nodeSubject != null)
                        {
                            XmlCDataSection cdTag = (XmlCDataSection)nodeSubject;
                            try
                            {
                                Body = cdTag.Data;
                            }
                            catch (Exception) { }
                        }

                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        public bool LoadFromXml(string pXmlFile, string pLng)
        {
            // Paths passed to this overload are treated as relative.
            return LoadFromXml(pXmlFile, pLng, true);
        }

        /// <summary>
        /// Sends the email through the SMTP server of the settings read by the constructor, once the
        /// Parameters, if any, fill %1, %2... in the subject and the body. A failure is thrown.
        /// </summary>
        public void Send()
        {
            using (var smtp = new SmtpClient(SmtpHost, SmtpPort))
            using (var message = new MailMessage(new MailAddress(FromAddress, FromName), new MailAddress(To)))
            {
                if (!string.IsNullOrEmpty(UserName))
                {
                    smtp.Credentials = new NetworkCredential(UserName, Password);
                    smtp.EnableSsl = CfgVar.EMAIL_SSL_ENABLED;
                }
                message.Subject = string.IsNullOrEmpty(Parameters) ? Subject : ReplaceParam(Subject ?? "");
                message.Body = string.IsNullOrEmpty(Parameters) ? Body : ReplaceParam(Body ?? "");
                message.IsBodyHtml = true;
                smtp.Send(message);
            }
        }

        #endregion
    }
}
