using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Web;
using kernel;

namespace galrovex
{
    /// <summary>
    /// Base of the application's pages: localized texts from the "strings" resources, in the
    /// culture kept in the session under the key Services.Common reads too.
    /// </summary>
    [Serializable]
    public class SPage : System.Web.UI.Page
    {
        private static ResourceManager _oStrings;

        /// <summary>
        /// The session's culture, else the thread's; setting a known culture applies it to the
        /// thread as well.
        /// </summary>
        public string CultureName
        {
            get
            {
                string sCulture = Session["Session_Culture"] as string;
                return string.IsNullOrWhiteSpace(sCulture) ? CultureInfo.CurrentUICulture.Name : sCulture;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    return;
                CultureInfo oCulture;
                try { oCulture = new CultureInfo(value); }
                catch (CultureNotFoundException) { return; }
                Session["Session_Culture"] = value;
                System.Threading.Thread.CurrentThread.CurrentCulture = oCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = oCulture;
            }
        }

        /// <summary>
        /// The text of pKey (its "_THOU" form first when TEXT_TUTOIEMENT is on); a missing text
        /// comes back as "[: key :]".
        /// </summary>
        public string GetLocString(string pKey, bool pJavascriptEncode = false)
        {
            string sText = null;
            try
            {
                if (_oStrings == null)
                    _oStrings = new ResourceManager("strings", Assembly.Load("strings"));
                CultureInfo oCulture = new CultureInfo(CultureName);
                if (CfgVar.TEXT_TUTOIEMENT)
                    sText = _oStrings.GetString(pKey + "_THOU", oCulture);
                if (string.IsNullOrWhiteSpace(sText))
                    sText = _oStrings.GetString(pKey, oCulture);
            }
            catch (Exception) { }

            if (string.IsNullOrWhiteSpace(sText))
                return "[: " + pKey + " :]";
            return pJavascriptEncode ? HttpUtility.JavaScriptStringEncode(sText) : sText;
        }
    }
}
