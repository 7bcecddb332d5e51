/*
 * Holds one revision of an idea, with its author's names, and exports it as XML. Load copies the
 * first row of the data layer's "Result" table into the properties. GetXmlExport turns those
 * properties into a Revision element created in the caller's document, which the caller must then
 * attach.
 */
using System;
using System.Data;
using System.Xml;
using galrovex;

namespace kernel
{
    public class Revision
    {
        public int RevisionId { get; set; }
        public int IdeaId { get; set; }
        public int AuthorId { get; set; }
        public string AuthorFName { get; set; }
        public string AuthorLName { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime CreationDate { get; set; }
        public int CreationAge { get; set; }

        public Revision()
        {
        }

        public Revision(int pRevisionId)
        {
            Load(pRevisionId);
        }

        public int Load(int pRevisionId)
        {
            // Kept even when no valid row comes back; the row never overwrites it.
            RevisionId = pRevisionId;

            DataSet ds = Dal.DalCommon.LoadRevision(pRevisionId);
            if (Utils.IsDataSetValid(ds))
            {
                // Non-null numeric and date columns are parsed from their string form, and a null
                // leaves the previous or default value; text columns go through Utils.Nvl with ""
                // passed as the second argument.
                if (ds.Tables["Result"].Rows[0]["idea_id"]!=System.DBNull.Value)
                    IdeaId = int.Parse(ds.Tables["Result"].Rows[0]["idea_id"].ToString());

                if (ds.Tables["Result"].Rows[0]["author_id"]!=System.DBNull.Value)
                    AuthorId = int.Parse(ds.Tables["Result"].Rows[0]["author_id"].ToString());

                Title = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["title"],"");
                Content = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["descr"],"");

                if (ds.Tables["Result"].Rows[0]["cdate"]!=System.DBNull.Value)
                    CreationDate = System.DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());

                if (ds.Tables["Result"].Rows[0]["creationage"]!=System.DBNull.Value)
                    CreationAge = int.Parse(ds.Tables["Result"].Rows[0]["creationage"].ToString());

                AuthorFName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["fname"],"");
                AuthorLName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["lname"],"");
            }
            // Returns 1 whether or not a row was found.
            return 1;
        }

        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            XmlElement xRevision = pDoc.CreateElement("Revision");
            // First and last names are joined by a space, so two empty names give a single space.
            xRevision.SetAttribute("AuthorName", AuthorFName + " " + AuthorLName);
            xRevision.SetAttribute("AuthorId", AuthorId.ToString());
            // CreationDate is written in the current culture's default format.
            xRevision.SetAttribute("CreationDate", CreationDate.ToString());

            XmlElement xTitle = pDoc.CreateElement("Title");
            // Title always gets a CDATA section, even when empty, while Content below gets one
            // only when non-empty and is otherwise left as an empty element.
            XmlCDataSection cdsTitle = pDoc.CreateCDataSection(Title);
            xTitle.AppendChild(cdsTitle);
            xRevision.AppendChild(xTitle);

            XmlElement xContent = pDoc.CreateElement("Content");
            if (Content!=null && Content!="")
            {
                XmlCDataSection cdsContent = pDoc.CreateCDataSection(Content);
                xContent.AppendChild(cdsContent);
            }
            xRevision.AppendChild(xContent);

            return xRevision;
        }
    }
}
