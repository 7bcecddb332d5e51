using System;

namespace galrovex
{
    /// <summary>
    /// Base of the dashboard widgets: a user control with a title and the URL its content is
    /// loaded from.
    /// </summary>
    [Serializable]
    public class Widget : System.Web.UI.UserControl
    {
        public string Title { get; set; }

        public string AjaxUrl { get; set; }
    }
}
