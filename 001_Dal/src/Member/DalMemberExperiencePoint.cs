/*
 * Stores, reads, changes and deletes per-member experience-point totals held in
 * dbo.MemberExperiencePoint. Each static method opens its own SQLConn, runs one statement and
 * closes the connection before returning, so nothing is shared between calls. Create goes through
 * the MemberExperiencePointCreate procedure with typed parameters and returns the key it outputs,
 * while Load, Update and Delete send SQL text with the integer values concatenated in.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static class DalMemberExperiencePoint
    {
        /// <summary>
        /// The id is inlined into the EXEC text, and the DataSet holds whatever result sets
        /// MemberExperiencePointGetInfo produces.
        /// </summary>
        public static DataSet Load(int pMemberExperiencePointId)
        {
            var Conn = new SQLConn();
            Conn.OpenConnection();
            var sqlSelect = "EXEC dbo.MemberExperiencePointGetInfo "
                            + "@MemberExperiencePointId=" + pMemberExperiencePointId;
            var ds = Conn.FillDataSet(sqlSelect);
            Conn.CloseConnection();
            return ds;
        }

        public static int Create(int pMemberId, int pProjectId, int pConsumerId, int pPointsTotal, DateTime pCDate, DateTime pMDate)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var cmd = new SqlCommand("MemberExperiencePointCreate", conn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
        {
          new SqlParameter("@member_id", SqlDbType.Int),
          new SqlParameter("@project_id", SqlDbType.Int),
          new SqlParameter("@consumer_id", SqlDbType.Int),
          new SqlParameter("@PointsTotal", SqlDbType.Int),
          new SqlParameter("@cdate", SqlDbType.DateTime),
          new SqlParameter("@mdate", SqlDbType.DateTime),
        }
            };
            // The new row's key comes back through this output parameter, which must be added
            // before the command executes.
            var pId = new SqlParameter("@MemberExperiencePoint_Id", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(pId);
            cmd.Parameters["@member_id"].Value = pMemberId;
            cmd.Parameters["@project_id"].Value = pProjectId;
            cmd.Parameters["@consumer_id"].Value = pConsumerId;
            cmd.Parameters["@PointsTotal"].Value = pPointsTotal;
            // Unlike the badge insert, both the creation and modification dates are sent to the
            // procedure as DateTime parameters.
            cmd.Parameters["@cdate"].Value = pCDate;
            cmd.Parameters["@mdate"].Value = pMDate;
            cmd.ExecuteNonQuery();
            // An output left as DBNull turns into text that int.Parse cannot read, so the call
            // throws rather than returning a key.
            var id = int.Parse(cmd.Parameters["@MemberExperiencePoint_Id"].Value.ToString());
            conn.CloseConnection();
            return id;
        }

        public static int Update(int memberId, int projectId, int consumerId, int pointsTotal, DateTime modificationDate, int memberExperiencePointId)
        {
            // Rewrites the member, project, consumer, total and modification date of one row, and
            // the creation date stays as stored. A modificationDate of DateTime.MinValue writes
            // NULL, and any other value is cut to minute precision and passed through
            // Utils.txt2sql.
            var sql = "UPDATE dbo.MemberExperiencePoint SET "
                + " member_id = " + memberId + ", "
                + "project_id = " + projectId + ", "
                + "consumer_id = " + consumerId + ", "
                + "PointsTotal = " + pointsTotal + ", "
                + "mdate = " + (modificationDate != DateTime.MinValue ? Utils.txt2sql(modificationDate.ToString("yyyyMMdd HH:mm")) : "NULL") + " "
                + "WHERE MemberExperiencePoint_id = " + memberExperiencePointId;
            var conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(sql);
            conn.CloseConnection();
            // The constant 1 is returned whatever the database reports, so callers cannot tell a
            // missing row from an update.
            return 1;
        }

        public static int Delete(int memberExperiencePointI)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var sqlDelete = "EXEC dbo.MemberExperiencePointDelete "
                            + "@MemberExperiencePoint_Id=" + memberExperiencePointI;
            conn.ExecuteNonQuery(sqlDelete);
            conn.CloseConnection();
            return 1;
        }
    }
}
