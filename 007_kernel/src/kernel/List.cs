/*
 * Loads, saves and deletes a list of project members, and exports it as XML. Each method hands its
 * work to DalList, keyed by the ListId held on the instance. Load is the one that fills the entity
 * from the "Result" table, and Create and LoadByExtId both end by calling it. GetMemberEmailList
 * and GetXmlExport walk the rows of GetMembers and build a Member or PMember object for each row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Caching;
using System.Xml;
using Dal.List;
using Entities;
using galrovex;

namespace kernel
{
    public class List: EntityList
    {
        #region Constructors

        public List()
        {
        }

        public List(int pListId)
        {
            // Load returns 1 whether or not a row exists, so this constructor gives no sign that
            // the id was missing.
            Load(pListId);
        }

        #endregion

        public int Load(int pListId)
        {
            // ListId is set before the query runs, so when no row comes back the instance keeps
            // the requested id while every other field keeps its earlier value.
            ListId = pListId;

            //Busqueda en la DB
            DataSet dsList = DalList.Load(pListId);

            //seteo de la entidad con los datos de la DB
            if (dsList.Tables["Result"].Rows.Count > 0)
            {
                // Only the first row is read, and each nullable numeric or date column is parsed
                // only when it is not DBNull, so a null column leaves the property unchanged
                // rather than throwing.
                if (dsList.Tables["Result"].Rows[0]["list_id"] != DBNull.Value)
                    ListId = int.Parse(dsList.Tables["Result"].Rows[0]["list_id"].ToString());
                if (dsList.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                    ProjectId = int.Parse(dsList.Tables["Result"].Rows[0]["project_id"].ToString());
                if (dsList.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
                    AuthorId = int.Parse(dsList.Tables["Result"].Rows[0]["author_id"].ToString());
                // Text columns pass through Utils.Nvl with "" as the fallback before the cast to
                // string, so null titles and names become empty strings.
                Title = (string) Utils.Nvl(dsList.Tables["Result"].Rows[0]["title"], "");
                Description = (string) Utils.Nvl(dsList.Tables["Result"].Rows[0]["descr"], "");
                if (dsList.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(dsList.Tables["Result"].Rows[0]["cdate"].ToString());
                AuthorFName = (string) Utils.Nvl(dsList.Tables["Result"].Rows[0]["fname"], "");
                AuthorLName = (string) Utils.Nvl(dsList.Tables["Result"].Rows[0]["lname"], "");
                if (dsList.Tables["Result"].Rows[0]["creationage"] != DBNull.Value)
                    CreationAge = int.Parse(dsList.Tables["Result"].Rows[0]["creationage"].ToString());
                ExtId = (string) Utils.Nvl(dsList.Tables["Result"].Rows[0]["ext_id"], "");
            }
            return 1;
        }

        /// <summary>
        /// Returns -1 when no list has this external id in the project, and otherwise returns
        /// Load's result of 1, not the list id; read ListId afterwards to get the id.
        /// </summary>
        public int LoadByExtId(int pProjectId, string pExtId)
        {
            //Busqueda en la DB
            DataSet dsList = DalList.LoadByExtId(pProjectId, pExtId);
            if (Utils.IsDataSetValid(dsList))
            {
                // The lookup only resolves the id, and the full entity is then loaded by id, which
                // costs a second query.
                var sId = int.Parse(dsList.Tables["Result"].Rows[0]["list_id"].ToString());
                return Load(sId);
            }
            return -1;
        }

        /// <summary>
        /// Graba una entidad en la DB, cargándole su list_id.
        /// </summary>
        /// <returns>list_id</returns>
        public int Create(int pProjectId, int pAuthorId, string pTitle, string pDescr, bool pIsSystem = false)
        {
            // ExtId is read from the instance and not from a parameter, so it must be set before
            // calling Create.
            var iListId = DalList.Create(pProjectId, pAuthorId, pTitle, pDescr, pIsSystem, ExtId);
            // The instance is reloaded only for a positive new id, so on failure its fields stay
            // as they were and the non-positive value is returned unchanged.
            if (iListId > 0)
                Load(iListId);
            return iListId;
        }

        /// <summary>
        /// Actualiza los datos de la Entidad en la DB
        /// </summary>
        public int Update()
        {
            // IsSystem, IsDynamic and SqlRequest are not filled by Load, so the values sent here
            // are whatever the instance currently holds.
            return DalList.Update(Title, Description, ExtId, IsSystem, ListId, IsDynamic, SqlRequest);
        }

        /// <summary>
        /// Borra una entidad de la DB.
        /// </summary>
        public bool Delete()
        {
            return DalList.Delete(ListId);
        }

        public DataSet GetMembers()
        {
            return DalList.GetMembers(ListId);
        }

        public int AddPMember(int pMemberId)
        {
            return DalList.AddPMember(pMemberId, ListId);
        }

        public int RemovePMember(int pMemberId)
        {
            return DalList.RemovePMember(pMemberId, ListId);
        }

        /// <summary>
        /// Builds a separator-joined string of the emails of members who have EmailNotification
        /// set. For example, with members a@x (notified), b@y (not) and c@z (notified) and the
        /// separator ";", the result is "a@x;c@z". The separator is added only once the string is
        /// non-empty, so there is no leading or trailing separator, and an empty list gives "".
        /// </summary>
        public string GetMemberEmailList(string pSeparator)
        {
            var sMemberList = "";
            var dt = GetMembers().Tables["Result"];
            var rLength = dt.Rows.Count;
            for (var i = 0; i < rLength; i++)
            {
                // A full Member is loaded for every row, so the cost of the call grows with the
                // list size.
                var oPMember = new Member(int.Parse(dt.Rows[i]["member_id"].ToString()));
                if (oPMember.EmailNotification)
                    sMemberList += (string.IsNullOrEmpty(sMemberList) ? "" : pSeparator) + oPMember.Email;
            }
            return sMemberList;
        }

		/// <summary>
		/// Returns a List element holding id, author and date attributes, Title and Description
		/// children and a Members child. The element is created through pDoc but not attached to
		/// it, so the caller must append it.
		/// </summary>
		public XmlElement GetXmlExport(XmlDocument pDoc)
		{
			//creo el nodo principal y le agrego los datos de los atributos...
			var elemList = pDoc.CreateElement("List");
			elemList.SetAttribute("ListId", ListId.ToString());
            elemList.SetAttribute("AuthorName", AuthorFName + " " + AuthorLName);
            elemList.SetAttribute("AuthorId", AuthorId.ToString());
            // CreationDate is written with the current culture's default format, so the text
            // depends on the thread culture.
            elemList.SetAttribute("CreationDate", CreationDate.ToString());

			var elemTitle = pDoc.CreateElement("Title");
			// The Title element is always added. It gets a CDATA child only when the text is
			// non-empty, so markup characters in the title need no escaping.
			if (!string.IsNullOrEmpty(Title))
			{
				var sectionTitle = pDoc.CreateCDataSection(Title);
				elemTitle.AppendChild(sectionTitle);
			}
			elemList.AppendChild(elemTitle);

			var elemDescription = pDoc.CreateElement("Description");
			if (!string.IsNullOrEmpty(Description))
			{
				var sectionDescr = pDoc.CreateCDataSection(Description);
				elemDescription.AppendChild(sectionDescr);
			}
			elemList.AppendChild(elemDescription);

			//agrego un nodo hijo que representa la lista de miembros, cada uno de los cuales es un nodo...
			var elemMembers = pDoc.CreateElement("Members");
			var dt = GetMembers().Tables["Result"];
			var rLength = dt.Rows.Count;
            for (var i = 0; i < rLength; i++)
            {
                // Members are exported as PMember objects built from the pm_id column, unlike
                // GetMemberEmailList, which builds Member objects from member_id.
                var oPMember = new PMember(int.Parse(dt.Rows[i]["pm_id"].ToString()));
                elemMembers.AppendChild(oPMember.GetXmlExport(pDoc));
            }
			elemList.AppendChild(elemMembers);
			return elemList;
		}

		public int GetMemberCount()
		{
			return DalList.GetMemberCount(ListId);
		}
    }
}
