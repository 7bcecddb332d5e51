/*
 * Holds one stream theme. Update, Drop and both translation methods find the stored theme through
 * StreamThemeId, and Update saves only Label.
 */
using log4net;
using System;

namespace Services
{
    public class ServicesStreamtheme
    {
        #region properties
        public int StreamThemeId { get; set; }
        public int ProjectId { get; set; }
        public string Label { get; set; }
        public DateTime CreationDate { get; set; }
        #endregion

        public ServicesStreamtheme()
        {

        }

        public int Update()
        {
            return Dal.Theme.DalStreamTheme.Update(Label, StreamThemeId);
        }

        public bool Drop()
        {
            return Dal.Theme.DalStreamTheme.Drop(StreamThemeId);
        }

        public string GetTranslatedLabel(string pLng)
        {
                System.Data.DataSet ds = Dal.Theme.DalStreamTheme.GetTranslatedLabel(pLng, this.StreamThemeId);

                string result = "";

                // Returns an empty string when no valid data set comes back. Otherwise the
                // translation is the first column of the first row of the result table, turned
                // into text with ToString.
                if (galrovex.Utils.IsDataSetValid(ds))
                {
                    result = ds.Tables["result"].Rows[0][0].ToString();
                }
                return result;
        }

        public int AddTranslation(string pLng, string pTranslation)
        {
            return Dal.Theme.DalStreamTheme.AddTranslation(pLng, pTranslation, this.StreamThemeId);
        }
    }
}
