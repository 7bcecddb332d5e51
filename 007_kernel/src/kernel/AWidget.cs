/*
 * Loads a widget's AJAX URL and title from the data layer and puts off localizing the title until
 * the control has a page. Setting WidgetId, or using the id constructor, runs LoadInfo. If a
 * translation code comes back while Page is still null, the raw title is shown and the code is
 * kept in _sPendingTcode for OnInit to resolve.
 */
using System;
using System.Data;
using galrovex;

namespace kernel
{
    [Serializable()]
    public class AWidget : galrovex.Widget, System.Web.UI.INamingContainer
    {
        private string _sWidgetId;
        public string WidgetId
        {
            get { return _sWidgetId; }
            // The setter reloads everything from the data layer, and the getter returns the id
            // that LoadInfo stored.
            set { LoadInfo(value); }
        }

        protected APage oPage;

        // Localization code kept until the page is available.
        private string _sPendingTcode;

        public AWidget()
        {
            oPage = (APage) this.Page;
        }

        public AWidget(string pWidgetId)
        {
            oPage = (APage)this.Page;
            LoadInfo(pWidgetId);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Resolves a code that LoadInfo put off once Page exists, then clears it so a later
            // init does not translate it again.
            if (!string.IsNullOrEmpty(_sPendingTcode) && this.Page != null)
            {
                Title = ((galrovex.SPage)this.Page).GetLocString(_sPendingTcode, false);
                _sPendingTcode = null;
            }
        }

        private void LoadInfo(string pWidgetId)
        {
            _sWidgetId = pWidgetId;
            // Cleared first, so a reload whose row has no code, or that returns no row, keeps no
            // stale code from an earlier id.
            _sPendingTcode = null;

            DataSet ds = Dal.DalCommon.widgetGetInfo(pWidgetId);
            if (ds.Tables["Result"].Rows.Count>0)
            {
                AjaxUrl = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["ajaxurl"],"");
                string title = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["title"],"");
                string tcode = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["tcode"],"");
                if (tcode == "")
                    Title = title;
                else if (this.Page == null)
                {
                    Title = title;
                    _sPendingTcode = tcode;
                }
                else
                    Title = ((galrovex.SPage)this.Page).GetLocString(tcode, false);
            }
        }
    }
}
