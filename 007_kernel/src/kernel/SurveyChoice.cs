/*
 * Holds one survey choice loaded by id, with keyed Update and Delete and a small XML export. The
 * constructor swallows any exception from Load. Load copies each non-null column of the first
 * "Result" row and returns 1 whether or not such a row exists.
 */
using System;
using System.Data;
using System.Xml;

namespace kernel
{
    public class SurveyChoice : Entities.EntitySurveyChoice
    {
        public SurveyChoice(int pChoiceId)
        {
            try
            {
                Load(pChoiceId);
            }
            catch (Exception) { }
        }

        public int Load(int pChoiceId)
        {
            ChoiceId = pChoiceId;

            DataSet ds = Dal.Survey.DalSurveyChoice.Load(pChoiceId);
            // Rows.Count is read directly, so a DataSet without a "Result" table throws here, and
            // the constructor then swallows that exception.
            if (ds.Tables["Result"].Rows.Count > 0)
            {
                if (ds.Tables["Result"].Rows[0]["survey_id"] != DBNull.Value)
                    SurveyId = int.Parse(ds.Tables["Result"].Rows[0]["survey_id"].ToString());

                if (ds.Tables["Result"].Rows[0]["resultcount"] != DBNull.Value)
                    ResultCount = int.Parse(ds.Tables["Result"].Rows[0]["resultcount"].ToString());

                if (ds.Tables["Result"].Rows[0]["sortorder"] != DBNull.Value)
                    SortOrder = int.Parse(ds.Tables["Result"].Rows[0]["sortorder"].ToString());

                if (ds.Tables["Result"].Rows[0]["label"] != DBNull.Value)
                    Label = (string)ds.Tables["Result"].Rows[0]["label"];
            }
            return 1;
        }

        public int Update()
        {
            return Dal.Survey.DalSurveyChoice.Update(Label, SortOrder, ChoiceId);
        }

        public void Delete()
        {
            Dal.Survey.DalSurveyChoice.Delete(ChoiceId);
        }

        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            XmlElement xChoice = pDoc.CreateElement("Choice");
            // Exports only Label and ResultCount; ChoiceId, SurveyId and SortOrder are left out.
            xChoice.SetAttribute("Label", Label);
            xChoice.SetAttribute("ResultCount", ResultCount.ToString());
            return xChoice;
        }
    }
}
