/*
 * Holds one project's stream theme label, with keyed Update and Drop and per-language
 * translations. Load fills the properties from the first "Result" row. GetTranslatedLabel and
 * AddTranslation read and write a translation by language code for this StreamThemeId, so the id
 * must be set first.
 */
using System;
using System.Data;
using galrovex;

namespace kernel
{
    public class StreamTheme
    {
        public int StreamThemeId { get; set; }
        public int ProjectId { get; set; }
        public string Label { get; set; }
        public DateTime CreationDate { get; set; }


        public StreamTheme()
        {
        }

        public StreamTheme(int pStreamThemeId)
        {
            Load(pStreamThemeId);
        }

        public int Load(int pStreamThemeId)
        {
            StreamThemeId = pStreamThemeId;

            DataSet ds = Dal.Theme.DalStreamTheme.Load(pStreamThemeId);
            if (Utils.IsDataSetValid(ds))
            {
                if (ds.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                    ProjectId = int.Parse(ds.Tables["Result"].Rows[0]["project_id"].ToString());

                Label = (string)ds.Tables["Result"].Rows[0]["label"];

                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
            }
            // Returns 1 whether or not a row was found.
            return 1;
        }

        public int Update()
        {
            // Writes only Label, keyed by StreamThemeId.
            return Dal.Theme.DalStreamTheme.Update(Label, StreamThemeId);
        }

        public bool Drop()
        {
            return Dal.Theme.DalStreamTheme.Drop(StreamThemeId);
        }

        public string GetTranslatedLabel(string pLng)
        {
            DataSet ds = Dal.Theme.DalStreamTheme.GetTranslatedLabel(pLng, StreamThemeId);

            // Returns an empty string when the query gives no valid data; otherwise it returns the
            // first column of the first row, as text.
            string translation = "";

            if (Utils.IsDataSetValid(ds))
            {
                translation = ds.Tables["result"].Rows[0][0].ToString();
            }

            return translation;
        }

        public int AddTranslation(string pLng, string pTranslation)
        {
            return Dal.Theme.DalStreamTheme.AddTranslation(pLng, pTranslation, StreamThemeId);
        }
    }
}
