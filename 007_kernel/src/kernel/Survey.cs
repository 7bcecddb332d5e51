/*
 * Holds a survey and builds its XML export from live choice and vote queries. Load fills the
 * inherited fields from the first "Result" row, and Create inserts a survey for a project and
 * loads it by the returned id. The choice, vote and link methods act on SurveyId, so it must be
 * set first. GetXmlExport combines the loaded ResultCount with per-choice counts and, when a
 * member is given, that member's votes.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using galrovex;

namespace kernel
{
    public class Survey : Entities.EntitySurvey
    {
        public Survey()
        {
        }

        public Survey(int pSurveyId)
        {
            // Any exception during loading is swallowed, so a failed load yields an object whose
            // SurveyId may be set while its other fields are only partly filled.
            try
            {
                Load(pSurveyId);
            }
            catch (Exception) { }
        }

        public int Load(int pSurveyId)
        {
            SurveyId = pSurveyId;

            DataSet ds = Dal.Survey.DalSurvey.Load(pSurveyId);
            if (Utils.IsDataSetValid(ds))
            {
                if (ds.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                    ProjectId = int.Parse(ds.Tables["Result"].Rows[0]["project_id"].ToString());

                if (ds.Tables["Result"].Rows[0]["resultcount"] != DBNull.Value)
                    ResultCount = int.Parse(ds.Tables["Result"].Rows[0]["resultcount"].ToString());

                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());

                if (ds.Tables["Result"].Rows[0]["closingdate"] != DBNull.Value)
                    ClosingDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["closingdate"].ToString());

                if (ds.Tables["Result"].Rows[0]["isclosed"] != DBNull.Value)
                    IsClosed = bool.Parse(ds.Tables["Result"].Rows[0]["isclosed"].ToString());
            }
            // Returns 1 whether or not a row was found.
            return 1;
        }

        public int Create(int pProjectId)
        {
            Project project = new Project(pProjectId);

            int returncode = Dal.Survey.DalSurvey.Create(pProjectId);
            // A positive code is the new survey's id and is loaded into this instance; other codes
            // are returned without loading.
            if (returncode > 0)
            {
                Load(returncode);
            }
            return returncode;
        }

        public int Update()
        {
            return Dal.Survey.DalSurvey.Update(IsClosed, SurveyId);
        }

        public void LinkTo(string pObjectType, int pObjectId)
        {
            Dal.Survey.DalSurvey.LinkTo(pObjectType, pObjectId, SurveyId);
        }

        public void Delete()
        {
            Dal.Survey.DalSurvey.Delete(SurveyId);
        }

        public DataSet GetChoices()
        {
            return Dal.Survey.DalSurvey.GetChoices(SurveyId);
        }

        public void AddChoice(string pLabel)
        {
            Dal.Survey.DalSurvey.AddChoice(pLabel, SurveyId);
        }

        public void AddVote(int pProjectMemberId, int pChoiceId)
        {
            // Identifies the vote by member and choice only; SurveyId is not passed.
            Dal.Survey.DalSurvey.AddVote(pProjectMemberId, pChoiceId);
        }

        public void CancelVote(int pProjectMemberId)
        {
            Dal.Survey.DalSurvey.CancelVote(pProjectMemberId, SurveyId);
        }

        public DataSet GetVote(int pProjectMemberId)
        {
            return Dal.Survey.DalSurvey.GetVote(pProjectMemberId, SurveyId);
        }

        public XmlElement GetXmlExport(XmlDocument pDoc, int pProjectMemberId = 0)
        {
            XmlElement xSurvey = pDoc.CreateElement("Survey");
            xSurvey.SetAttribute("SurveyId", SurveyId.ToString());
            xSurvey.SetAttribute("ResultCount", ResultCount.ToString());
            xSurvey.SetAttribute("CreationDate", CreationDate.ToString());

            List<int> checkedChoices = new List<int>();
            // Member votes are queried only for a positive member id; the default 0 skips them and
            // also leaves out every Checked attribute.
            if (pProjectMemberId > 0)
            {
                foreach (DataRow dr in GetVote(pProjectMemberId).Tables["result"].Rows)
                {
                    checkedChoices.Add(int.Parse(dr["choice_id"].ToString()));
                }
            }

            DataTable dt = GetChoices().Tables["result"];

            XmlElement xChoices = pDoc.CreateElement("Choices");
            foreach (DataRow dr in dt.Rows)
            {
                string label = dr["label"].ToString();
                int resultCount = int.Parse(dr["resultcount"].ToString());
                // Divides the choice's count by the survey's loaded ResultCount and formats the
                // result to one decimal, so 3 of 8 gives 0.375, shown as 37.5%. A ResultCount of 0
                // gives 0.0% instead of dividing by zero.
                string percent = string.Format("{0:0.0%}",
                    ResultCount > 0 ? (double)resultCount / ResultCount : 0);

                XmlElement xChoice = pDoc.CreateElement("Choice");
                xChoice.SetAttribute("ChoiceId", dr["choice_id"].ToString());
                xChoice.SetAttribute("ResultCount", resultCount.ToString());
                xChoice.SetAttribute("Percent", percent);
                // bool.ToString writes "True" or "False".
                if (pProjectMemberId > 0)
                    xChoice.SetAttribute("Checked",
                        checkedChoices.Contains(int.Parse(dr["choice_id"].ToString())).ToString());

                // The label goes into a CDATA child rather than an attribute.
                XmlCDataSection cds = pDoc.CreateCDataSection(dr["label"].ToString());
                xChoice.AppendChild(cds);

                xChoices.AppendChild(xChoice);
            }
            xSurvey.AppendChild(xChoices);

            return xSurvey;
        }
    }
}
