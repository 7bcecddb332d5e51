using Dal.Survey;
using Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace Services
{
    /// <summary>
    /// Service for Surveys 
    /// </summary>
    public class ServicesSurvey : EntitySurvey
    {
        /// <summary>
        /// COnstructor
        /// </summary>
        public ServicesSurvey()
        {
        }

        /// <summary>
        /// Updates a survey
        /// </summary>
        /// <returns></returns>
        public int Update()
        {
            return DalSurvey.Update(IsClosed, SurveyId);
        }

        /// <summary>
        /// Links the survey to an object
        /// </summary>
        /// <param name="pObjectType">Object type, such as APPLICATION, IDEA</param>
        /// <param name="pObjectId">Object Id</param>
        public void LinkTo(string pObjectType, int pObjectId)
        {
            DalSurvey.LinkTo(pObjectType, pObjectId, SurveyId);
        }

        /// <summary>
        /// Deletes a survey
        /// </summary>
        public void Delete()
        {
            DalSurvey.Delete(SurveyId);
        }

        /// <summary>
        /// Gets the choices of a survey
        /// </summary>
        /// <returns>Dataset result</returns>
        public DataSet GetChoices()
        {
            return DalSurvey.GetChoices(SurveyId);
        }

        /// <summary>
        /// Adds a survey choice
        /// </summary>
        /// <param name="pLabel">Choice Label</param>
        public void AddChoice(string pLabel)
        {
            DalSurvey.AddChoice(pLabel, SurveyId);
        }


        /// <summary>
        /// Adds a user vote
        /// </summary>
        /// <param name="pProjectMemberId">Project member Id</param>
        /// <param name="pChoiceId">Choice id</param>
        public void AddVote(int pProjectMemberId, int pChoiceId)
        {
            DalSurvey.AddVote(pProjectMemberId, pChoiceId);
        }

        /// <summary>
        /// Removes a project member vote
        /// </summary>
        /// <param name="pProjectMemberId">Project member Id</param>
        public void CancelVote(int pProjectMemberId)
        {
            DalSurvey.CancelVote(pProjectMemberId, SurveyId);
        }

        /// <summary>
        /// Returns the vote for a project member
        /// </summary>
        /// <param name="pProjectMemberId">Project member id</param>
        /// <returns>Dataset result with project member's vote</returns>
        public DataSet GetVote(int pProjectMemberId)
        {
            return DalSurvey.GetVote(pProjectMemberId, SurveyId);
        }

        /// <summary>
        /// Converts a survey into XML
        /// </summary>
        /// <param name="pDoc">An Xml document</param>
        /// <param name="pProjectMemberId">Project member Id</param>
        /// <returns>Survey xml element</returns>
        public XmlElement GetXmlExport(XmlDocument pDoc, int pProjectMemberId = 0)
        {
            XmlElement elSurvey = pDoc.CreateElement("Survey");
            elSurvey.SetAttribute("SurveyId", SurveyId.ToString());
            elSurvey.SetAttribute("ResultCount", ResultCount.ToString());
            // CreationDate uses the current culture's default date format.
            elSurvey.SetAttribute("CreationDate", CreationDate.ToString());
            List<int> userVotes = new List<int>();
            if (pProjectMemberId > 0)
            {
                // The member's own votes are read only when a member id is given, and they feed
                // the Checked attribute.
                foreach (DataRow drVote in GetVote(pProjectMemberId).Tables["result"].Rows)
                {
                    userVotes.Add(int.Parse(drVote["choice_id"].ToString()));
                }

            }
            DataTable dt = GetChoices().Tables["result"];
            XmlElement elChoices = pDoc.CreateElement("Choices");
            foreach (DataRow dr in dt.Rows)
            {
                int resultCount = int.Parse(dr["resultcount"].ToString());
                // The percentage is the choice count over the survey total, with one decimal; for
                // example 3 of 8 gives "37.5%", and a total of zero gives "0.0%" rather than
                // dividing by zero.
                string percent = string.Format("{0:0.0%}", ResultCount > 0 ? resultCount / (double)ResultCount : 0);
                XmlElement elChoice = pDoc.CreateElement("Choice");
                elChoice.SetAttribute("ChoiceId", dr["choice_id"].ToString());
                elChoice.SetAttribute("ResultCount", resultCount.ToString());
                elChoice.SetAttribute("Percent", percent);
                // Checked is written only for a given member, so anonymous exports have no Checked
                // attribute.
                if (pProjectMemberId > 0)
                {
                    elChoice.SetAttribute("Checked", userVotes.Contains(int.Parse(dr["choice_id"].ToString())).ToString());
                }
                // The label goes in a CDATA section, so markup in it does not break the XML.
                XmlCDataSection cdLabel = pDoc.CreateCDataSection(dr["label"].ToString());
                elChoice.AppendChild(cdLabel);
                elChoices.AppendChild(elChoice);
            }
            elSurvey.AppendChild(elChoices);
            return elSurvey;
        }
    }

    /// <summary>
    /// Service for Surveys choices
    /// </summary>
    public class ServicesSurveyChoice : EntitySurveyChoice
    {
        /// <summary>
        /// Updates a choice
        /// </summary>
        /// <returns></returns>
        public int Update()
        {
            return DalSurveyChoice.Update(Label, SortOrder, ChoiceId);
        }

        /// <summary>
        /// Deletes a choice
        /// </summary>
        public void Delete()
        {
            DalSurveyChoice.Delete(ChoiceId);
        }

        /// <summary>
        /// Converts a survey choice to xml
        /// </summary>
        /// <param name="pDoc">XML Document</param>
        /// <returns>XMLElement of the choice</returns>
        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            XmlElement elSurveyChoice = pDoc.CreateElement("Choice");
            elSurveyChoice.SetAttribute("Label", Label);
            elSurveyChoice.SetAttribute("ResultCount", ResultCount.ToString());
            return elSurveyChoice;
        }
    }
}
