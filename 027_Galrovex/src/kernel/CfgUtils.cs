using System;
using System.Xml;

namespace kernel
{
    public static class CfgUtils
    {
        /// <summary>
        /// The languages of the site, declared in the application's config file as
        /// &lt;languages&gt;&lt;language culture="fr-FR" /&gt;...&lt;/languages&gt;.
        /// </summary>
        public static XmlNodeList GetLanguages()
        {
            var config = new XmlDocument();
            config.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            return config.SelectNodes("/configuration/languages/language");
        }

        /// <summary>
        /// Root folder of the projects' documents.
        /// </summary>
        public static string GetMainStorageLocation()
        {
            return CfgVar.DOC_STORAGE_PATH;
        }
    }
}
