/*
 * Static data-access helpers for lists. Each method opens its own SQLConn, runs one stored
 * procedure or SQL statement on it, and closes it before returning, so calls share no connection
 * or state. Reads return a DataSet, either from SQLConn.FillDataSet with built command text or
 * from a SqlDataAdapter over a stored-procedure command on SQLConn.Connection. Create, AddPMember,
 * RemovePMember and GetMemberCount catch exceptions and report failure through a returned number.
 * Update, BulkListForProjectMember and the reads have no try block. The set operations pass their
 * list ids to table-valued functions as comma-joined strings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using galrovex;
using log4net;

namespace Dal.List
{
    public static class DalList
    {
        /// <summary>
        /// Runs listGetInfo with the id written into the command text. The DataSet holds whatever
        /// tables that procedure returns.
        /// </summary>
        public static DataSet Load(int pListId)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            string sql = "EXEC dbo.listGetInfo @ListId=" + pListId;
            DataSet ds = cls.FillDataSet(sql);
            cls.CloseConnection();
            return ds;
        }

        /// <summary>
        /// A null external id is sent as DBNull, so the procedure gets SQL NULL rather than a
        /// missing argument. The first result table is named "Result" in the returned DataSet.
        /// </summary>
        public static DataSet LoadByExtId(int pProjectId, string pExtId)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            var cmd = new SqlCommand("dbo.listGetByExtId", cls.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int) { Value = pProjectId });
            cmd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.VarChar) { Value = (object)pExtId ?? DBNull.Value });
            DataSet ds = new DataSet();
            var adapter = new SqlDataAdapter { SelectCommand = cmd };
            adapter.Fill(ds, "Result");
            cls.CloseConnection();
            return ds;
        }

        public static int Create(int pProjectId, int pAuthorId, string pTitle, string pDescr, bool pIsSystem, string extId, bool? isDynamic = false)
        {
            int listId = -1;
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();

            var cmd = new SqlCommand("projectAddList", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.NVarChar, 50));
            cmd.Parameters.Add(new SqlParameter("@Description", SqlDbType.NVarChar, 255));
            cmd.Parameters.Add(new SqlParameter("@IsSystem", SqlDbType.Bit));
            cmd.Parameters.Add(new SqlParameter("@IsDynamic", SqlDbType.Bit));
            // @ExtId is added only for a non-empty extId; otherwise the procedure is called
            // without it. The value assignment below repeats the same test, and the two must stay
            // matched, because indexing a parameter name that was never added throws.
            if (!String.IsNullOrEmpty(extId))
	            cmd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.NVarChar));

            SqlParameter listIdParam = new SqlParameter("@ListId", SqlDbType.Int);
            listIdParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(listIdParam);

            // Trimming comes before truncation, so the limits 50 and 255 match the declared
            // parameter sizes. For example, a 60-character title keeps its first 50 characters
            // after trimming. pTitle must be non-null because Trim is called on it directly; a
            // null pDescr becomes an empty string.
            string title = pTitle.Trim();
            if (title.Length > 50) title = title.Substring(0, 50);
            string descr = pDescr != null ? pDescr.Trim() : String.Empty;
            if (descr.Length > 255) descr = descr.Substring(0, 255);

            cmd.Parameters["@ProjectId"].Value = pProjectId;
            cmd.Parameters["@AuthorId"].Value = pAuthorId;
            cmd.Parameters["@Title"].Value = title;
            cmd.Parameters["@Description"].Value = descr;
            cmd.Parameters["@IsSystem"].Value = pIsSystem;
            cmd.Parameters["@IsDynamic"].Value = isDynamic;
            if (!String.IsNullOrEmpty(extId))
                cmd.Parameters["@ExtId"].Value = extId;

            try
            {
                cmd.ExecuteNonQuery();
                // The output parameter is read only after ExecuteNonQuery. If the procedure leaves
                // it NULL, DBNull.ToString gives an empty string, Int32.Parse throws, and the
                // catch turns that into -11.
                listId = Int32.Parse(cmd.Parameters["@ListId"].Value.ToString());
            }
            catch (Exception)
            {
                listId = -11;
            }

            connWrapper.CloseConnection();
            return listId;
        }
        
        /// <summary>
        /// Overwrites every editable column of the row whose list_id equals listId in one
        /// parameterized statement and always returns 1. A database failure comes back as an
        /// exception, not a code. Unlike Create, title and description are cut without trimming. An
        /// empty extId or sqlRequest is stored as NULL instead of being left out.
        /// </summary>
        public static int Update(string title, string description, string extId, bool isSystem, int listId, bool isDynamic, string sqlRequest)
        {
            string sql = "UPDATE dbo.List SET " +
                " title = @Title" +
                ", descr = @Descr" +
                ", ext_id = @ExtId" +
                ", is_system = @IsSystem" +
                ", is_dynamic = @IsDynamic" +
                ", sql_request = @SqlRequest" +
                " WHERE list_id = @ListId";
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();
            var cmd = new SqlCommand(sql, connWrapper.Connection);
            cmd.CommandType = CommandType.Text;
            // Math.Min keeps Substring in range for short strings: a 20-character title uses
            // length 20, and a 70-character one is cut to 50. title itself must be non-null.
            cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.NVarChar) { Value = title.Substring(0, Math.Min(50, title.Length)) });
            cmd.Parameters.Add(new SqlParameter("@Descr", SqlDbType.NVarChar) { Value = description != null ? description.Substring(0, Math.Min(255, description.Length)) : "" });
            cmd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.VarChar) { Value = String.IsNullOrEmpty(extId) ? (object)DBNull.Value : extId });
            cmd.Parameters.Add(new SqlParameter("@IsSystem", SqlDbType.Bit) { Value = isSystem });
            cmd.Parameters.Add(new SqlParameter("@IsDynamic", SqlDbType.Bit) { Value = isDynamic });
            cmd.Parameters.Add(new SqlParameter("@SqlRequest", SqlDbType.VarChar) { Value = String.IsNullOrEmpty(sqlRequest) ? (object)DBNull.Value : sqlRequest });
            cmd.Parameters.Add(new SqlParameter("@ListId", SqlDbType.Int) { Value = listId });
            cmd.ExecuteNonQuery();
            connWrapper.CloseConnection();
            return 1;
        }

        /// <summary>
        /// Returns true for any non-negative result from SQLConn.ExecuteNonQuery, including 0. The
        /// id is written into the EXEC text.
        /// </summary>
        public static bool Delete(int listId)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            string sql = "EXEC dbo.listDelete @ListId=" + listId;
            int rc = cls.ExecuteNonQuery(sql);
            cls.CloseConnection();
            return (rc >= 0);
        }

        public static bool Clear(int groupId)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            string sql = "EXEC dbo.listClear @ListId=" + groupId;
            int rc = cls.ExecuteNonQuery(sql);
            cls.CloseConnection();
            return (rc >= 0);
        }

        /// <summary>
        /// Returns the members of a list, optionally filtered by input.
        /// </summary>
        public static DataSet GetMembers(int listId, string input = null)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            var cmd = new SqlCommand("dbo.listGetMembers", cls.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ListId", SqlDbType.Int) { Value = listId });
            // @Input is attached only for a non-empty filter, so a null or empty input calls
            // listGetMembers with just the list id.
            if (!string.IsNullOrEmpty(input))
            {
                cmd.Parameters.Add(new SqlParameter("@Input", SqlDbType.VarChar) { Value = input });
            }
            DataSet ds = new DataSet();
            var adapter = new SqlDataAdapter { SelectCommand = cmd };
            // Fill is called without a table name, so result tables get the default names Table,
            // Table1 and so on.
            adapter.Fill(ds);
            cls.CloseConnection();
            return ds;
        }

        public static int AddPMember(int pMemberId, int listId)
        {
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();

            var cmd = new SqlCommand("listAddPMember", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@ListId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));

            SqlParameter pMListIdParam = new SqlParameter("@PMListId", SqlDbType.Int);
            pMListIdParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(pMListIdParam);

            cmd.Parameters["@ListId"].Value = listId;
            cmd.Parameters["@PMemberId"].Value = pMemberId;

            int pMListId = -1;
            try
            {
                cmd.ExecuteNonQuery();
                string result = cmd.Parameters["@PMListId"].Value.ToString();
                // DBNull.ToString yields an empty string, so this test keeps -1 for a NULL output
                // instead of sending it to Parse.
                if (!String.IsNullOrEmpty(result))
                {
                    pMListId = Int32.Parse(result);
                }
            }
            catch(Exception)
            {
            }

            connWrapper.CloseConnection();
            return pMListId;
        }

        /// <summary>
        /// Returns 1 when listRemovePMember runs and -11 when it throws. pMListId holds only this
        /// status code, never an id.
        /// </summary>
        public static int RemovePMember(int pMemberId, int listId)
        {
            int pMListId = 1;

            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();

            var cmd = new SqlCommand("listRemovePMember", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@ListId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));

            cmd.Parameters["@ListId"].Value = listId;
            cmd.Parameters["@PMemberId"].Value = pMemberId;

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                pMListId = -11;
            }

            connWrapper.CloseConnection();
            return pMListId;
        }

        public static int GetMemberCount(int listId)
        {
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();

            var cmd = new SqlCommand("listGetMemberCount", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@ListId", SqlDbType.Int));
            
            SqlParameter memberCountParam = new SqlParameter("@MemberCount", SqlDbType.Int);
            memberCountParam.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(memberCountParam);

            cmd.Parameters["@ListId"].Value = listId;

            int memberCount = 0;
            try
            {
                cmd.ExecuteNonQuery();
                memberCount = Int32.Parse(cmd.Parameters["@MemberCount"].Value.ToString());
            }
            catch (Exception)
            {
            }

            connWrapper.CloseConnection();
            return memberCount;
        }

        /// <summary>
        /// Runs BulkListForProjectMember for one project member. It returns nothing and has no try
        /// block, so exceptions reach the caller.
        /// </summary>
        public static void BulkListForProjectMember(int projectId, int projectMemberId)
        {
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();

            var cmd = new SqlCommand("BulkListForProjectMember", connWrapper.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters = 
                {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@ProjectMemberId", SqlDbType.Int)
                }
            };

            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@ProjectMemberId"].Value = projectMemberId;

            cmd.ExecuteNonQuery();

            connWrapper.CloseConnection();
        }
        
		/// <summary>
		/// Joins the ids into one quoted string; for example, [3, 7, 9] becomes ListUnion('3,7,9').
		/// An empty list passes '' to the function.
		/// </summary>
		public static DataSet Union(List<int> list)
        {
        	SQLConn cls = new SQLConn();
            cls.OpenConnection();
            string sql = "SELECT *" +
				" FROM dbo.ListUnion('"+String.Join(",", list)+"')";
            DataSet ds = cls.FillDataSet( sql );
            cls.CloseConnection();

        	return ds;
        }

        /// <summary>
        /// Has the same shape as Union but selects from ListIntersection; for example, [4, 5]
        /// becomes ListIntersection('4,5').
        /// </summary>
        public static DataSet Intersection(List<int> list)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            string sql = "SELECT *" +
                " FROM dbo.ListIntersection('" + String.Join(",", list) + "')";
            DataSet ds = cls.FillDataSet(sql);
            cls.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Passes two comma strings in a fixed order, intersection ids first and union ids second;
        /// for example, [1, 2] and [5] give ListUnionAndIntersection('1,2','5'). Swapping the
        /// arguments swaps their roles.
        /// </summary>
        public static DataSet IntersectionAndUnion(List<int> intersection, List<int> union)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            string sql = "SELECT *"
				+ " FROM dbo.ListUnionAndIntersection('" + String.Join(",", intersection) + "','" + String.Join(",", union) + "')";
            DataSet ds = cls.FillDataSet(sql);
            cls.CloseConnection();

            return ds;
        }

        public static DataSet GetDynamicalListLastUpdateDate(int projectId, int listId)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            string sql = "EXEC dbo.GetDynamicalListLastUpdateDate @ProjectId=" + projectId + ", @ObjectId=" + listId;
            DataSet ds = cls.FillDataSet(sql);
            cls.CloseConnection();
            return ds;
        }
    }
}
