/*
 * Builds chart XML for a project's activity over a period. GenerateXml fetches the "Results" table
 * from Project.GetActivityStats and turns each row into one category label plus one value per
 * enabled series. It stores the serialized document in Xml, while GetXml instead returns the raw
 * stats DataSet as XML. Series captions are localized and HTML-encoded through the page when one
 * is given; otherwise fixed English text is used.
 */
using System;
using System.Data;
using System.Xml;
using System.Web;

namespace kernel
{
    public class Report
    {
        public int ProjectId { get; set; }
        public string Xml { get; set; }

        public Report(int pProjectId)
        {
            ProjectId = pProjectId;
        }

        public void GenerateXml(string pDurationUnit, int pDuration,
            string pLines, APage pPage)
        {
            Project project = new Project(ProjectId);
            DataTable dt = project.GetActivityStats(DateTime.Now, pDurationUnit,
                pDuration).Tables["Results"];

            // pLines needs at least five characters, one flag per series in the order ideas,
            // comments, votes, marks, members. Only "1" enables a series, so "10100" yields the
            // ideas and votes lines.
            bool showIdeas = pLines.Substring(0, 1) == "1";
            bool showComments = pLines.Substring(1, 1) == "1";
            bool showVotes = pLines.Substring(2, 1) == "1";
            bool showMarks = pLines.Substring(3, 1) == "1";
            bool showMembers = pLines.Substring(4, 1) == "1";

            string dateFormat;

            // Category labels follow the period unit: "Y" gives a year, "M" gives year/month, and
            // any other unit, including null, gives a full year/month/day label.
            switch (pDurationUnit)
            {
                case "Y":
                    dateFormat = "{0:yyyy}";
                    break;
                case "M":
                    dateFormat = "{0:yyyy/MM}";
                    break;
                default:
                    dateFormat = "{0:yyyy/MM/dd}";
                    break;
            }

            XmlDocument xdoc = new XmlDocument();

            // declaration
            XmlDeclaration xdecl = xdoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xdoc.AppendChild(xdecl);

            // graph element
            XmlElement xgraph = xdoc.CreateElement("graph");
            // Uses fixed English when pPage is null; otherwise the localized text is HTML-encoded,
            // and SetAttribute then escapes it again as XML.
            xgraph.SetAttribute("caption", pPage == null ? "Activity Report"
                 : HttpUtility.HtmlEncode(pPage.GetLocString("tActivityReport", false)));
            xgraph.SetAttribute("lineThickness", "2");
            xgraph.SetAttribute("shadowThickness", "1");
            xgraph.SetAttribute("showValues", "0");
            xgraph.SetAttribute("formatNumberScale", "1");
            xgraph.SetAttribute("decimalPrecision", "0");
            xgraph.SetAttribute("divLineDecimalPrecision", "1");
            xgraph.SetAttribute("numdivlines", "1");
            xgraph.SetAttribute("rotateNames", "1");
            xdoc.AppendChild(xgraph);

            // categories element
            XmlElement xcategories = xdoc.CreateElement("categories");

            // All five datasets are built, but only the enabled ones are attached to the graph at
            // the end.
            XmlElement xdatasetIdeas = xdoc.CreateElement("dataset");
            xdatasetIdeas.SetAttribute("seriesName", pPage == null ? "ideas" :
                HttpUtility.HtmlEncode(pPage.GetLocString("tIdeas", false).ToLower()));
            xdatasetIdeas.SetAttribute("color", "000099");

            XmlElement xdatasetComments = xdoc.CreateElement("dataset");
            xdatasetComments.SetAttribute("seriesName", pPage == null ? "comments" :
                HttpUtility.HtmlEncode(pPage.GetLocString("tComments", false).ToLower()));
            xdatasetComments.SetAttribute("color", "009900");

            XmlElement xdatasetVotes = xdoc.CreateElement("dataset");
            xdatasetVotes.SetAttribute("seriesName", pPage == null ? "votes" :
                HttpUtility.HtmlEncode(pPage.GetLocString("tVotes", false).ToLower()));
            xdatasetVotes.SetAttribute("color", "990000");

            XmlElement xdatasetMarks = xdoc.CreateElement("dataset");
            xdatasetMarks.SetAttribute("seriesName", pPage == null ? "starred" :
                HttpUtility.HtmlEncode(pPage.GetLocString("tMarks", false).ToLower()));
            xdatasetMarks.SetAttribute("color", "009999");

            XmlElement xdatasetMembers = xdoc.CreateElement("dataset");
            xdatasetMembers.SetAttribute("seriesName", pPage == null ? "members" :
                HttpUtility.HtmlEncode(pPage.GetLocString("tMembers", false).ToLower()));
            xdatasetMembers.SetAttribute("color", "990099");

            // Each row appends one category and, for each enabled series, one set, so the nth set
            // of every dataset lines up with the nth category; row order therefore sets the axis
            // order.
            foreach (DataRow dr in dt.Rows)
            {
                XmlElement xcategory = xdoc.CreateElement("category");
                // hdate is parsed from its string form using the current culture's rules.
                DateTime hdate = DateTime.Parse(dr["hdate"].ToString());
                // The "&nbsp;" suffix is stored as literal text, and SetAttribute escapes the
                // ampersand in the output.
                xcategory.SetAttribute("name", string.Format(dateFormat, hdate) + " &nbsp;");
                xcategories.AppendChild(xcategory);

                if (showIdeas)
                {
                    XmlElement xset = xdoc.CreateElement("set");
                    xset.SetAttribute("value", dr["ideaCount"].ToString());
                    xdatasetIdeas.AppendChild(xset);
                }

                if (showComments)
                {
                    XmlElement xset = xdoc.CreateElement("set");
                    xset.SetAttribute("value", dr["commentCount"].ToString());
                    xdatasetComments.AppendChild(xset);
                }

                if (showVotes)
                {
                    XmlElement xset = xdoc.CreateElement("set");
                    xset.SetAttribute("value", dr["voteCount"].ToString());
                    xdatasetVotes.AppendChild(xset);
                }

                if (showMarks)
                {
                    XmlElement xset = xdoc.CreateElement("set");
                    xset.SetAttribute("value", dr["markCount"].ToString());
                    xdatasetMarks.AppendChild(xset);
                }

                if (showMembers)
                {
                    XmlElement xset = xdoc.CreateElement("set");
                    xset.SetAttribute("value", dr["memberCount"].ToString());
                    xdatasetMembers.AppendChild(xset);
                }
            }

            // Categories go before the datasets, and the datasets are attached in a fixed order;
            // disabled ones are never attached, so they do not appear in the output.
            xgraph.AppendChild(xcategories);
            if (showIdeas) xgraph.AppendChild(xdatasetIdeas);
            if (showComments) xgraph.AppendChild(xdatasetComments);
            if (showVotes) xgraph.AppendChild(xdatasetVotes);
            if (showMarks) xgraph.AppendChild(xdatasetMarks);
            if (showMembers) xgraph.AppendChild(xdatasetMembers);

            // Xml is set only at the end, so an exception earlier leaves its previous value.
            Xml = xdoc.OuterXml;
        }

        public void GenerateXml(string pDurationUnit, int pDuration,
            APage pPage)
        {
            // Shorthand that enables all five series.
            GenerateXml(pDurationUnit, pDuration, "11111", pPage);
        }

        /// <summary>
        /// Unlike GenerateXml, returns the whole stats DataSet serialized by DataSet.GetXml, with
        /// no series filtering or localization, and does not set Xml.
        /// </summary>
        public string GetXml(string pDurationUnit, int pDuration)
        {
            Project project = new Project(ProjectId);

            DataSet ds = project.GetActivityStats(DateTime.Now, pDurationUnit,
                pDuration);

            return ds.GetXml();
        }
    }
}
