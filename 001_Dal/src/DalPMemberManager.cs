/*
 * Maintains and queries the links between project members and their managers, stored as
 * ManagerId–ProjectMemberId pairs. Each method opens its own SQLConn and closes it before
 * returning. Reads and deletes run concatenated EXEC text built from integer ids. Create uses
 * typed SqlCommand parameters, and Update issues one conditional T-SQL batch that either reassigns
 * an existing link or removes it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
namespace Dal
{
	public static class DalPMemberManager
	{
		//Method Load
		public static DataSet Load(int ProjectMemberId)
		{
			SQLConn conn = new SQLConn();
			conn.OpenConnection();
			// Runs pmembermanagersGetInfo for the member id and returns its result sets unchanged.
			string txtReq = "EXEC dbo.pmembermanagersGetInfo @ProjectMemberId=" + ProjectMemberId.ToString();
			DataSet ds = conn.FillDataSet(txtReq);
			conn.CloseConnection();
			return (ds);
		}

        //Method Update
        public static int Update(int CurrentManagerId, int ProjectMemberId, int NewManagerId)
        {
            // If the new manager is not yet linked to the member, the current link is repointed to
            // the new manager. Otherwise the current link is deleted so the pair is not
            // duplicated. For example, if member 7 has managers 3 and 5, Update(3, 7, 5) finds (5,
            // 7) already present and deletes (3, 7), leaving manager 5 only. The method returns 1
            // whatever happened.
            string txtReq = "IF NOT EXISTS(SELECT ProjectMemberId FROM dbo.ProjectMemberManager WHERE  ManagerId = " + NewManagerId.ToString() + " AND ProjectMemberId = " + ProjectMemberId.ToString() + ")" +
                            "UPDATE dbo.ProjectMemberManager SET  ManagerId = " + NewManagerId.ToString() + " WHERE ProjectMemberId = " + ProjectMemberId.ToString() + " AND ManagerId = " + CurrentManagerId.ToString() +
                            " ELSE  DELETE FROM dbo.ProjectMemberManager  WHERE ProjectMemberId = " + ProjectMemberId.ToString() + " AND ManagerId = " + CurrentManagerId.ToString();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(txtReq);
            conn.CloseConnection();
            return (1);
        }

		//Method Create
        public static int Create(int ManagerId, int ProjectMemberId)
        {
            int iRetour = -1;
            SQLConn connF = new SQLConn();
            connF.OpenConnection();
            SqlCommand cmdCreate = new SqlCommand("pmembermanagercreate", connF.Connection);
            cmdCreate.CommandType = CommandType.StoredProcedure;
            cmdCreate.Parameters.Add(new SqlParameter("@ManagerId", SqlDbType.Int));
            cmdCreate.Parameters.Add(new SqlParameter("@ProjectMemberId", SqlDbType.Int));
            // @Source is VarChar(10), and SqlClient cuts longer strings to that size when sending.
            cmdCreate.Parameters.Add(new SqlParameter("@Source", SqlDbType.VarChar, 10));

            cmdCreate.Parameters["@ManagerId"].Value = ManagerId;
            cmdCreate.Parameters["@ProjectMemberId"].Value = ProjectMemberId;
            // Source is built as manager id, underscore, member id, so 12 and 345 give "12_345". A
            // longer pair such as 123456 and 7890 gives eleven characters and is cut to ten.
            cmdCreate.Parameters["@Source"].Value = String.Format("{0}_{1}", ManagerId, ProjectMemberId);
            try
            {
                cmdCreate.ExecuteNonQuery();
                iRetour = 1;
            }
            catch (Exception)
            {
                // Any exception from the procedure gives -1; success gives 1.
                iRetour = -1;
            }
            connF.CloseConnection();
            return (iRetour);
        }

        //Method Create
        public static int Create(int ManagerId, int ProjectMemberId, string Source)
        {
            int iRetour = -1;
            SQLConn connF = new SQLConn();
            connF.OpenConnection();
            SqlCommand cmdCreate = new SqlCommand("pmembermanagercreate", connF.Connection);
            cmdCreate.CommandType = CommandType.StoredProcedure;
            cmdCreate.Parameters.Add(new SqlParameter("@ManagerId", SqlDbType.Int));
            cmdCreate.Parameters.Add(new SqlParameter("@ProjectMemberId", SqlDbType.Int));
            cmdCreate.Parameters.Add(new SqlParameter("@Source", SqlDbType.VarChar, 10));

            cmdCreate.Parameters["@ManagerId"].Value = ManagerId;
            cmdCreate.Parameters["@ProjectMemberId"].Value = ProjectMemberId;
            // Same as the overload above, but the caller chooses Source, which is still limited to
            // ten characters.
            cmdCreate.Parameters["@Source"].Value = Source;
            try
            {
                cmdCreate.ExecuteNonQuery();
                iRetour = 1;
            }
            catch (Exception)
            {
                iRetour = -1;
            }
            connF.CloseConnection();
            return (iRetour);
        }

		//Method Delete
        public static int Delete(int ManagerId, int ProjectMemberId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Removes the single link for this manager and member; the result is 1 regardless of
            // how many rows the procedure affected.
            string txtReq = "EXEC dbo.pmembermanagerDelete @ManagerId=" + ManagerId.ToString() + " , @ProjectMemberId=" + ProjectMemberId.ToString();
            conn.ExecuteNonQuery(txtReq);
            conn.CloseConnection();
            return (1);
        }

        public static bool RemoveManagers(int managedId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Removes every manager link for the member via PMemberRemoveManagers; true when the
            // returned count is zero or more.
            string txtReq = "EXEC dbo.PMemberRemoveManagers @ProjectMemberId=" + managedId.ToString();
            int iRes = conn.ExecuteNonQuery(txtReq);
            conn.CloseConnection();
            return (iRes >= 0);
        }

        /*
         * Returns the managed persons of the given manager
         */
        public static DataSet GetManages(int managerId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string txtReq = "EXEC dbo.managerGetManages @ManagerId=" + managerId.ToString();
            DataSet ds = conn.FillDataSet(txtReq);
            conn.CloseConnection();
            return ds;
        }

        /*
         * Returns whether the given manager manages the given project member (or anyone when pmemberId is 0)
         */
        public static bool IsPMemberManager(int managerId, int pmemberId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string txtReq = "EXEC dbo.pmembermanagerIsManager @ManagerId=" + managerId.ToString();
            // @PMemberId is sent only for a positive id, so zero or a negative value leaves the
            // procedure to use its default.
            if (pmemberId > 0)
            {
                txtReq += ", @PMemberId=" + pmemberId.ToString();
            }

            DataSet ds = conn.FillDataSet(txtReq);
            conn.CloseConnection();

            // The answer depends only on Utils.IsDataSetValid accepting the returned DataSet.
            if (Utils.IsDataSetValid(ds))
                return (true);

            return (false);
        }
	}
}
