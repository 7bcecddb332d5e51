/*
 * Provides organisation data access as static methods. Each method opens its own SQLConn, runs
 * either a stored procedure or an EXEC or SELECT text on it, and then closes the connection. Reads
 * fill a new DataSet through a SqlDataAdapter and return it. Writes return a status number or bool
 * taken from a returned count, an output parameter or a procedure return value. No state is shared
 * between calls, so they can be made in any order. Integer ids are mostly written straight into
 * the command text. Most string values, such as language codes, are bound as SqlParameters, with
 * null sent as DBNull.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using kernel.Enums;
using galrovex;
using Entities;

namespace Dal
{
	/// <summary>
    /// Summary description for Organisation.
	/// </summary>
	public static class DalOrganisation
	{
		/// <summary>
		/// Get all organisations
		/// </summary>
		/// <param name="isthelowest">Whether the lowest</param>
		/// <param name="returnEmptyOrg">Whether to return the Empty Organization</param>
		/// <returns></returns>
		public static DataSet GetAllOrganisations(bool isthelowest, bool returnEmptyOrg = false)
		{
			SQLConn conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd = new SqlCommand("OrganisationGetAll", conn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;
			// The flag is sent as its text form, "True" or "False", not as a boolean parameter.
			cmd.Parameters.Add(new SqlParameter("@IsLowest", isthelowest.ToString()));
			// @ReturnEmptyOrg is added only when true, so with false the parameter is left out and
			// the procedure's own default, if it has one, applies.
			if(returnEmptyOrg)
                cmd.Parameters.Add(new SqlParameter("@ReturnEmptyOrg", returnEmptyOrg));

			DataSet ds = new DataSet();
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			// The command's connection is already open, so Fill leaves it open and does not close
			// it. Each result set the procedure returns becomes one table in ds.
			da.Fill(ds);

			conn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Get all organizations
		/// </summary>
		/// <param name="pMemberId">Member Id</param>
		/// <param name="isthelowest">Whether the lowest</param>
		/// <param name="role">The role to filter organization for</param>
		/// <param name="lng">The language</param>
		/// <returns>DataSet</returns>
		public static DataSet GetOrganisations(int pMemberId, bool isthelowest, OrganizationMemberRole? role, string lng)
		{
			SQLConn conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd = new SqlCommand("PMemberGetOrganisations", conn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;
			// The member id is passed as text, so 42 is sent as "42".
			cmd.Parameters.Add(new SqlParameter("@PMId", pMemberId.ToString()));
			cmd.Parameters.Add(new SqlParameter("@IsLowest", isthelowest.ToString()));
			// A null role adds no @Role parameter; otherwise the enum's integer value is sent.
			if (role != null)
				cmd.Parameters.Add(new SqlParameter("@Role", (int)role));

			// A null, empty or whitespace-only language code is skipped, so "  " sends no @lng at
			// all.
			if (!string.IsNullOrWhiteSpace(lng)) cmd.Parameters.Add(new SqlParameter("@lng", lng));

			DataSet ds = new DataSet();
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			da.Fill(ds);

			conn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Get all organization properties
		/// </summary>
		/// <param name="organizationId">The organization Id</param>
		/// <param name="culture">The culture</param>
		/// <returns>DataSet</returns>
		public static DataSet GetExtProps(int organizationId, string culture)
		{
			DataSet ds;
			// The using block disposes the connection even if Fill throws; the CloseConnection
			// call inside it runs only on the normal path.
			using (var conn = new SQLConn())
			{
				conn.OpenConnection();

				// The organisation id is written into the EXEC text, while the culture is bound as
				// @lng so that a null culture reaches the procedure as NULL.
				string sql = "EXEC dbo.organisationGetAllExtProp @OrganizationId=" + organizationId + " ,@lng=@lng";

				SqlCommand cmd = new SqlCommand(sql, conn.Connection);
				cmd.Parameters.Add(new SqlParameter("@lng", (object)culture ?? DBNull.Value));

				ds = new DataSet();
				SqlDataAdapter da = new SqlDataAdapter();
				da.SelectCommand = cmd;
				da.Fill(ds);

				conn.CloseConnection();
			}
			return ds;
		}

		/// <summary>
		/// Generate ProjectMembers Destination association
		/// </summary>
		public static bool GenerateProjectMembersDestination(int organizationId, int authorId)
		{
			using (var conn = new SQLConn())
			{
				conn.OpenConnection();

				// Both ids are formatted into the text, so ids 5 and 9 give "...@OrganizationId=5,
				// @AuthorId=9".
				string sql = string.Format(@"EXEC dbo.ProjectMemberDestinationUpdateFromOrganization @OrganizationId={0}, @AuthorId={1}", organizationId, authorId);
        
				int i = conn.ExecuteNonQuery(sql);

				conn.CloseConnection();
				// Any returned count of zero or more counts as success; only a negative value
				// gives false.
				return i >= 0;
			}
		}

		/// <summary>
		/// Generate ProjectMembers Destination association on parent Change
		/// </summary>
		public static bool GenerateProjectMembersDestinationParentChange(int organizationId, int oldOrganizationId, int authorId)
		{
			using (var conn = new SQLConn())
			{
				conn.OpenConnection();

				// The argument order differs from the order of the names in the text: {1} is
				// authorId and {2} is oldOrganizationId, which matches the names they are placed
				// after.
				string sql = string.Format(@"EXEC dbo.ProjectMemberDestinationUpdateFromOrganizationParentChange @OrganizationId={0}, @AuthorId={1}, @OldOrganizationId={2}", organizationId, authorId, oldOrganizationId);

				int i = conn.ExecuteNonQuery(sql);

				conn.CloseConnection();
				return i >= 0;
			}
		}

		/// <summary>
		/// Load an Organisation
		/// </summary>
		/// <param name="pOrgId">The Id of the organization</param>
		/// <param name="lng">The language</param>
		/// <returns>Business Object Filled</returns>
		public static DataSet Load(int pOrgId, string lng)
		{

			SQLConn conn = new SQLConn();
			conn.OpenConnection();
			// The id is part of the EXEC text, while @lng is bound as a parameter, with null sent
			// as DBNull.
			string sql = "EXEC dbo.OrgGetInfo @OrgId=" + pOrgId + " , @lng=@lng";
			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			cmd.Parameters.Add(new SqlParameter("@lng", (object)lng ?? DBNull.Value));
			DataSet ds = new DataSet();
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			da.Fill(ds);
			conn.CloseConnection();

			return ds;
		}

		/// <summary>
		/// Get an organization from the external id.
		/// </summary>
		/// <param name="projectId">The project id</param>
		/// <param name="pExtId">The external id of the organization</param>
		/// <param name="lng">The language</param>
		/// <returns>Business Object Filled</returns>
		public static DataSet LoadByExtId(int projectId, string pExtId, string lng = "fr-FR")
		{

			SQLConn conn = new SQLConn();
			conn.OpenConnection();
			// Only projectId is written into the text. Passing null for the external id or the
			// language sends NULL; the "fr-FR" default applies only when the argument is omitted.
			string sql = "EXEC dbo.orgGetInfoExt @ProjectId=" + projectId + ", @ExtId=@ExtId, @lng=@lng";
			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			cmd.Parameters.Add(new SqlParameter("@ExtId", (object)pExtId ?? DBNull.Value));
			cmd.Parameters.Add(new SqlParameter("@lng", (object)lng ?? DBNull.Value));
			DataSet ds = new DataSet();
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			da.Fill(ds);
			conn.CloseConnection();

			return ds;
		}

		/// <summary>
		/// Load all organizations linked to LearningPath
		/// </summary>
		/// <param name="listId">The Id of LearningPath</param>
		/// <param name="lng">The language</param>
		/// <returns>Business Object Filled</returns>
		public static DataSet LoadByListId(int listId, string lng)
		{
			SQLConn conn = new SQLConn();
			conn.OpenConnection();
			// Uses the same OrgGetInfo procedure as Load but passes @ListId instead of @OrgId, so
			// rows are selected by list rather than by a single organisation.
			string sql = string.Format("EXEC dbo.OrgGetInfo @ListId={0} , @lng=@lng", listId);
			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			cmd.Parameters.Add(new SqlParameter("@lng", (object)lng ?? DBNull.Value));

			DataSet ds = new DataSet();
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			da.Fill(ds);
			conn.CloseConnection();

			return ds;
		}

		/// <summary>
		/// Add a new Organisation
		/// </summary>
		/// <param name="pProjectId">The project identifier</param>
		/// <param name="pLabel">The label</param>
		/// <returns>The new organisation Id, or -11 on failure</returns>
		public static int Create(int pProjectId, string pLabel)
		{
			// Starts at 1. It is overwritten by the output id on success, or by -11 when execution
			// or parsing throws.
			int retval = 1;

			SQLConn conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd = new SqlCommand("projectAddOrganisation", conn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;

			// Parameters are declared with their types here and given values further down. The
			// label size of 120 matches the truncation applied below.
			cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@Label", SqlDbType.NVarChar, 120));

			SqlParameter p = new SqlParameter("@OrgId", SqlDbType.Int);
			p.Direction = ParameterDirection.Output;
			cmd.Parameters.Add(p);

			// Trims before truncating, so leading or trailing spaces never use up the 120
			// characters. For example, 130 characters left after trimming are cut to the first
			// 120. A null label throws here, before the try block.
			string temp = pLabel.Trim();
			if (temp.Length > 120)
			{
				temp = temp.Substring(0, 120);
			}

			cmd.Parameters["@ProjectId"].Value = pProjectId;
			cmd.Parameters["@Label"].Value = temp;

			try
			{
				// If the output parameter comes back as DBNull, ToString gives an empty string,
				// Int32.Parse throws, and the catch sets -11.
				cmd.ExecuteNonQuery();
				//set the result
				retval = Int32.Parse(cmd.Parameters["@OrgId"].Value.ToString());
			}
			catch (Exception)
			{
				retval = -11;
			}

			conn.CloseConnection();

			return retval;
		}

		/// <summary>
		/// Change the parent organization 
		/// </summary>
		/// <param name="pNewParentId">New organization parent Id</param>
		/// <param name="organizationId">Organisation Id</param>
		/// <returns></returns>
		public static int SetParent(int pNewParentId, int organizationId)
		{

			SQLConn conn = new SQLConn();
			conn.OpenConnection();
			SqlCommand cmd = new SqlCommand("organisationSetParent", conn.Connection)
			{
				CommandType = CommandType.StoredProcedure,
				Parameters =
					{
						new SqlParameter("@OrgId", SqlDbType.Int),
						new SqlParameter("@ParentId", SqlDbType.Int)
					}
			};
			// The ReturnValue parameter captures the procedure's RETURN code. It is read after
			// execution and compared with the requested parent.
			SqlParameter ret = new SqlParameter("@Return_Value", DbType.Int32)
			{
				Direction = ParameterDirection.ReturnValue
			};
			cmd.Parameters.Add(ret);

			cmd.Parameters["@OrgId"].Value = organizationId;
			cmd.Parameters["@ParentId"].Value = pNewParentId;

			// There is no try block here, so a failure in the procedure propagates to the caller
			// and the connection is not closed.
			cmd.ExecuteNonQuery();
			int retval = Int32.Parse(cmd.Parameters["@Return_Value"].Value.ToString());

			conn.CloseConnection();

			// Returns 1 only when the procedure returns the requested parent id. For example,
			// asking for parent 7 and getting back 0 yields -1.
			return retval == pNewParentId ? 1 : -1;
		}

		/// <summary>
		/// Update organization the name
		/// </summary>
		/// <param name="organization">Organization</param>
		/// <returns>1</returns>
		public static int Update(EntityOrganization organization)
		{
			// SortOrg, the parent id, ListId and OrganizationId are written into the UPDATE text,
			// while the string fields are bound as parameters. A parent id of 0 or less is stored
			// as NULL, so ParentOrganisationId 0 clears parent_org.
			string sql = "UPDATE dbo.Organisation" +
			" SET " +
			" label = @Label, " +
			" descr = @Descr, " +
			" sortorg = " + organization.SortOrg + ", " +
			" ext_id = @ExtId, " +
			" illustration = @Illustration, " +
			" parent_org = " + ((organization.ParentOrganisationId > 0) ? organization.ParentOrganisationId.ToString() : "NULL") + ", " +
			" address = @Address";

			// listid is set only when ListId has a value, so a null ListId leaves the stored
			// column as it was rather than clearing it.
			if (organization.ListId != null)
				sql += ", listid = " + organization.ListId;

			sql += " WHERE org_id = " + organization.OrganizationId;

			var conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			// Label is cut to 120 characters and Address to 500. Description and Address turn an
			// empty string into NULL, while ExtId and Illustration map only null to NULL and keep
			// an empty string.
			cmd.Parameters.Add(new SqlParameter("@Label", organization.Label.Substring(0, Math.Min(120, organization.Label.Length))));
			cmd.Parameters.Add(new SqlParameter("@Descr", string.IsNullOrEmpty(organization.Description) ? (object)DBNull.Value : organization.Description));
			cmd.Parameters.Add(new SqlParameter("@ExtId", (object)organization.ExtId ?? DBNull.Value));
			cmd.Parameters.Add(new SqlParameter("@Illustration", (object)organization.Illustration ?? DBNull.Value));
			cmd.Parameters.Add(new SqlParameter("@Address", string.IsNullOrEmpty(organization.Address) ? (object)DBNull.Value : organization.Address.Substring(0, Math.Min(500, organization.Address.Length))));

			cmd.ExecuteNonQuery();

			conn.CloseConnection();

			// Returns 1 whenever no exception is thrown, even if the WHERE clause matched no row.
			return 1;
		}

		/// <summary>
		/// drop an organisation
		/// </summary>
		/// <param name="organizationId">organisation Id</param>
		/// <returns>true on success</returns>
		public static bool Drop(int organizationId)
		{

			SQLConn conn = new SQLConn();
			conn.OpenConnection();

			string sql = "EXEC dbo.projectDropOrganisation @OrgId=" + organizationId.ToString();

			int retVal = conn.ExecuteNonQuery(sql);
			conn.CloseConnection();

			// Success is any returned count of zero or more, the same rule the project-member
			// methods use.
			return retVal >= 0;
		}

		/// <summary>
		/// Get the label for a given language
		/// </summary>
		/// <param name="pLng">Language</param>
		/// <param name="organizationId">the organizationId</param>
		/// <returns></returns>
		public static DataSet GetTranslatedLabel(string pLng, int organizationId)
		{
			var conn = new SQLConn();
			conn.OpenConnection();

			// A scalar function is called inside a SELECT with no FROM, so the result is a single
			// row with one column, stored in the table named "Result".
			string sql = "SELECT dbo.OrgGetTranslation(" + organizationId + " , @Lng)";
			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			cmd.Parameters.Add(new SqlParameter("@Lng", (object)pLng ?? DBNull.Value));

			DataSet retval = new DataSet();
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			da.Fill(retval, "Result");
			conn.CloseConnection();

			return retval;
		}

		/// <summary>
		/// Set the translated name 
		/// </summary>
		/// <param name="pLng">Language</param>
		/// <param name="pTranslation">Translation text</param>
		/// <param name="organizationId">the organizationId</param>
		/// <returns></returns>
		public static int AddTranslation(string pLng, string pTranslation, int organizationId)
		{

			var conn = new SQLConn();
			conn.OpenConnection();

			string sql =
				"EXEC dbo.OrgAddTranslation @OrgId=" + organizationId + ", " +
				"@Lng=@Lng, " +
				"@Translation=@Translation";

			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			cmd.Parameters.Add(new SqlParameter("@Lng", (object)pLng ?? DBNull.Value));
			// A null or empty translation is sent as NULL. The language maps only null to NULL, so
			// an empty language code is sent as an empty string.
			cmd.Parameters.Add(new SqlParameter("@Translation", string.IsNullOrEmpty(pTranslation) ? (object)DBNull.Value : pTranslation));

			cmd.ExecuteNonQuery();
			conn.CloseConnection();

			// Returns 1 whatever the row count is; failures show only as exceptions.
			return 1;
		}

		/// <summary>
		/// Get the translated Description
		/// </summary>
		/// <param name="pLng">Language</param>
		/// <param name="organizationId">organizationId</param>
		/// <returns></returns>
		public static DataSet GetTranslatedDescr(string pLng, int organizationId)
		{

			var conn = new SQLConn();
			conn.OpenConnection();

			// Same shape as GetTranslatedLabel, but it reads the description translation into the
			// table named "Result".
			string sql = "SELECT dbo.OrgGetDescrTranslation(" + organizationId + " , @Lng)";
			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			cmd.Parameters.Add(new SqlParameter("@Lng", (object)pLng ?? DBNull.Value));

			DataSet retval = new DataSet();
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			da.Fill(retval, "Result");
			conn.CloseConnection();

			return retval;
		}

		/// <summary>
		/// Set the translated Description 
		/// </summary>
		/// <param name="pLng">Language</param>
		/// <param name="pTranslation">Translation text</param>
		/// <param name="organizationId">organizationId</param>
		/// <returns></returns>
		public static int AddDescrTranslation(string pLng, string pTranslation, int organizationId)
		{

			var conn = new SQLConn();
			conn.OpenConnection();

			string sql =
				"EXEC dbo.OrgAddDescrTranslation @OrgId=" + organizationId + ", " +
				"@Lng=@Lng, " +
				"@Translation=@Translation";

			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			cmd.Parameters.Add(new SqlParameter("@Lng", (object)pLng ?? DBNull.Value));
			// Uses the same null rules as AddTranslation, applied to the description procedure.
			cmd.Parameters.Add(new SqlParameter("@Translation", string.IsNullOrEmpty(pTranslation) ? (object)DBNull.Value : pTranslation));

			cmd.ExecuteNonQuery();
			conn.CloseConnection();

			return 1;
		}

		/// <summary>
		/// Add or Remove a projectMember to an Organization (and all its children) members destionations
		/// </summary>
		/// <param name="projectMemberId">The ProjectMemberId</param>
		/// <param name="organizationId">The OrganizationId</param>
		/// <param name="add">If true, then Add. Else remove</param>
		public static void SaveProjectMemberToChildOrganizationDestination(int projectMemberId, int organizationId, bool add, int authorId)
		{
			using (var conn = new SQLConn())
			{
				conn.OpenConnection();

				// add chooses between two procedures. The save call also passes authorId, while
				// the remove call takes only the member id and the organisation id.
				string sql = add ? 
				   string.Format(@"EXEC dbo.ProjectMemberSaveToChildOrganizationDestination @ProjectMemberId ={0}, @OrganizationId={1}, @AuthorId={2}", projectMemberId, organizationId, authorId) :
				   string.Format(@"EXEC dbo.ProjectMemberRemoveFromOrganizationAndChildrenList @ProjectMemberId ={0}, @OrganizationId={1}", projectMemberId, organizationId);

				conn.ExecuteNonQuery(sql);
				conn.CloseConnection();
			}
		}

		/// <summary>
		/// Get Parents path
		/// </summary>
		/// <param name="pLng">active language</param>
		/// <param name="projectId">the projectId</param>
		/// <param name="organizationId">The organisation to check for parents</param>
		/// <returns>ds</returns>
		public static DataSet GetParentFullPath(string pLng, int projectId, int organizationId)
		{

			var conn = new SQLConn();
			conn.OpenConnection();

			string sql = "EXEC dbo.organisationGetParentFullPath @ProjectId=" + projectId + ", @OrgId=" + organizationId;
			// The @Lng name is added to the text and bound only for a non-empty language. The two
			// checks must stay in step, or the text will name a parameter that was never supplied.
			if (!string.IsNullOrEmpty(pLng)) sql += ", @Lng=@Lng";

			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			if (!string.IsNullOrEmpty(pLng)) cmd.Parameters.Add(new SqlParameter("@Lng", pLng));

			DataSet ds = new DataSet();
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			da.Fill(ds);
			conn.CloseConnection();

			return ds;
		}

		/// <summary>
		/// Get all extended props
		/// </summary>
		/// <param name="pKey">the property to get</param>
		/// <param name="organizationId">the organizationId</param>
		/// <returns></returns>
		public static string GetExtProp(string pKey, int organizationId)
		{

			SQLConn conn;
			conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd = new SqlCommand("organisationGetExtProp", conn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add(new SqlParameter("@OrgId", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));

			// Size -1 declares NVARCHAR(MAX), so the output value is not cut short whatever its
			// length.
			SqlParameter p = new SqlParameter("@EPValue", SqlDbType.NVarChar, -1);
			p.Direction = ParameterDirection.Output;
			cmd.Parameters.Add(p);

			cmd.Parameters["@OrgId"].Value = organizationId;
			cmd.Parameters["@EPKey"].Value = pKey;

			cmd.ExecuteNonQuery();
			// If the procedure leaves the output NULL, DBNull.ToString returns an empty string, so
			// callers get "" rather than null.
			string retval = cmd.Parameters["@EPValue"].Value.ToString();

			conn.CloseConnection();

			return retval;
		}

		/// <summary>
		/// Set an extended prop
		/// </summary>
		/// <param name="pKey">the prop name</param>
		/// <param name="pValue">the value</param>
		/// <param name="organizationId">the organizationId</param>
		/// <returns></returns>
		public static void SetExtProp(string pKey, string pValue, int organizationId)
		{

			SQLConn conn;
			conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd;
			cmd = new SqlCommand("organisationSetExtProp", conn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add(new SqlParameter("@OrgId", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));

			// Values of up to 255 characters go in @EPValue, and values of 256 or more go in
			// @EP_LongValue. For example, a 255-character value uses @EPValue and a 256-character
			// value uses @EP_LongValue. A null pValue throws on Length.
			if (pValue.Length < 256)
			{
				cmd.Parameters.Add(new SqlParameter("@EPValue", SqlDbType.NVarChar, 255));
			}
			else
			{
				cmd.Parameters.Add(new SqlParameter("@EP_LongValue", SqlDbType.NVarChar, -1));
			}

			cmd.Parameters["@OrgId"].Value = organizationId;
			cmd.Parameters["@EPKey"].Value = pKey;

			// Repeats the same length test so the value is assigned to whichever parameter was
			// added above.
			if (pValue.Length < 256)
			{
				cmd.Parameters["@EPValue"].Value = pValue;
			}
			else
			{
				cmd.Parameters["@EP_LongValue"].Value = pValue;
			}

			cmd.ExecuteNonQuery();

			conn.CloseConnection();
		}

		/// <summary>
		/// drop an extened prop
		/// </summary>
		/// <param name="pKey">the prop name</param>
		/// <param name="organizationId">the organizationId</param>
		/// <returns></returns>
		public static void DropExtProp(string pKey, int organizationId)
		{

			SQLConn conn = new SQLConn();
			conn.OpenConnection();

			string sql = "EXEC dbo.organisationDropExtProp @OrgId=" + organizationId + ", @EPKey=@EPKey";

			SqlCommand cmd = new SqlCommand(sql, conn.Connection);
			// The key is bound as a parameter, with null sent as NULL; the organisation id is part
			// of the text.
			cmd.Parameters.Add(new SqlParameter("@EPKey", (object)pKey ?? DBNull.Value));
			cmd.ExecuteNonQuery();

			conn.CloseConnection();
		}

		/// <summary>
		/// Revoke the organization
		/// </summary>
		/// <param name="organizationId">organisation Id</param>
		public static void Revoke(int organizationId)
		{
			SQLConn conn = new SQLConn();
			conn.OpenConnection();
			// Revoke and UnRevoke differ only in the procedure name. Neither returns anything, so
			// a failure shows only as an exception.
			string sql = "EXEC dbo.OrganisationRevoke @OrgId=" + organizationId;
			conn.ExecuteNonQuery(sql);
			conn.CloseConnection();
		}

		/// <summary>
		/// UnRevoke the organization
		/// </summary>
		/// <param name="organizationId">organisation Id</param>
		public static void UnRevoke(int organizationId)
		{
			SQLConn conn = new SQLConn();
			conn.OpenConnection();
			string sql = "EXEC dbo.OrganisationUnRevoke @OrgId=" + organizationId;
			conn.ExecuteNonQuery(sql);
			conn.CloseConnection();
		}

		/// <summary>
		/// Get all children of an organization
		/// </summary>
		/// <param name="orgId"></param>
		/// <param name="lng"></param>
		/// <returns></returns>
		public static DataSet GetChildren(int orgId, string lng ="fr-FR")
		{
			var conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd = new SqlCommand("OrganisationGetChildren", conn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add(new SqlParameter("@OrgId", orgId));
	        // lng falls back to "fr-FR" only when the argument is omitted; an explicit null is
	        // passed as is, with no DBNull mapping.
	        cmd.Parameters.Add(new SqlParameter("@lng", lng));

            DataSet ds = new DataSet();
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
            da.Fill(ds);
			conn.CloseConnection();

			return ds;
		}

        /// <summary>
        /// Finds organisations by an extended property key and value. useLike is passed through as
        /// a boolean so the procedure can choose how value is compared.
        /// </summary>
        public static DataSet GetOrganizationsByExtProp(string key, string value, bool useLike = false)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("GetOrganizationsByExtProp", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Key", key));
            cmd.Parameters.Add(new SqlParameter("@Value", value));
            cmd.Parameters.Add(new SqlParameter("@UseLike", useLike));

            DataSet ds = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = cmd;
            da.Fill(ds);
            conn.CloseConnection();

            return ds;
        }
    }
}
