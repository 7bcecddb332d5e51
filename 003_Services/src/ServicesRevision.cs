using System;
using System.Xml;

using Entities;
using kernel;
namespace Services
{
    ///<summary>
    /// ServicesRevision est la classe representant les services de la table qui sert au versionnement des idées
    /// <para>Elle contient plusieurs informations : RevisionId, IdeaId, AuthorId, AuthorFName, AuthorLName, Title, Content, CreationDate, CreationAge</para>
    ///</summary>
    public class ServicesRevision
    {
        public int RevisionId
        {
            get;
            set;
        }
        public int IdeaId
        {
            get;
            set;
        }
        public int AuthorId
        {
            get;
            set;
        }
        public string AuthorFName
        {
            get;
            set;
        }
        public string AuthorLName
        {
            get;
            set;
        }
        public string Title
        {
            get;
            set;
        }
        public string Content
        {
            get;
            set;
        }
        public DateTime CreationDate
        {
            get;
            set;
        }
        public int CreationAge
        {
            get;
            set;
        }

        public ServicesRevision()
        {
            
        }

        ///<summary>
        /// Export l'objet ESrevision en XML pour l'export de révisions
        ///</summary>
        ///<returns>un élément XML contenant un objet serviceRevision</returns>
        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            XmlElement xRevision = pDoc.CreateElement("Revision");
            xRevision.SetAttribute("AuthorName", AuthorFName + " " + AuthorLName);
            xRevision.SetAttribute("AuthorId", AuthorId.ToString());
            xRevision.SetAttribute("CreationDate", CreationDate.ToString());
            XmlElement xTitle = pDoc.CreateElement("Title");
            XmlCDataSection xcTitle = pDoc.CreateCDataSection(this.Title);
            xTitle.AppendChild(xcTitle);
            xRevision.AppendChild(xTitle);

            XmlElement xContent = pDoc.CreateElement("Content");
            if (Content != null && Content != "")
            {
                XmlCDataSection xcContent = pDoc.CreateCDataSection(this.Content);
                xContent.AppendChild(xcContent);
            }

            xRevision.AppendChild(xContent);

            return xRevision;
        }
    }
}
