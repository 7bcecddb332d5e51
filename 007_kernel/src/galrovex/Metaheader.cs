using System;
using System.Web.UI.HtmlControls;

namespace galrovex
{
    /// <summary>
    /// The control placed in the page head (id "metaheader") that the pages add their stylesheets to.
    /// </summary>
    public class Metaheader : System.Web.UI.UserControl
    {
        public void AddCss(string pHref)
        {
            HtmlLink oLink = new HtmlLink();
            oLink.Href = pHref;
            oLink.Attributes["rel"] = "stylesheet";
            oLink.Attributes["type"] = "text/css";
            Controls.Add(oLink);
        }
    }
}
