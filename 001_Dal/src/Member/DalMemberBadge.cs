/*
 * Reads, inserts, changes and removes single member-badge rows, with one static method per
 * operation. Each method makes its own SQLConn, opens it, runs one command and closes it, so calls
 * share no connection or state. Create uses a stored procedure with typed parameters and reads the
 * new key back, while the other methods run SQL text built with the values inlined.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static class DalMemberBadge
    {
        public static DataSet Load(int pMemberBadgeId)
        {
            var Conn = new SQLConn();
            Conn.OpenConnection();
            var sqlSelect = "EXEC dbo.MemberBadgeGetInfo "
                            + "@MemberBadgeId=" + pMemberBadgeId;
            var ds = Conn.FillDataSet(sqlSelect);
            Conn.CloseConnection();
            return ds;
        }

        public static int Create(int pMemberId, int pProjectId, int pBadgeId, int pValue, int pBadgeScaleId, DateTime pCDate, DateTime pMDate)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var cmd = new SqlCommand("MemberBadgeCreate", conn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
        {
          new SqlParameter("@member_id", SqlDbType.Int),
          new SqlParameter("@project_id", SqlDbType.Int),
          new SqlParameter("@badge_id", SqlDbType.Int),
          new SqlParameter("@Value", SqlDbType.Int),
          new SqlParameter("@BadgeScale_Id", SqlDbType.Int)
        }
            };
            // The procedure writes the new row's key into this output parameter, so it has to be
            // in the collection before ExecuteNonQuery runs.
            var pId = new SqlParameter("@MemberBadge_Id", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(pId);
            cmd.Parameters["@member_id"].Value = pMemberId;
            cmd.Parameters["@project_id"].Value = pProjectId;
            cmd.Parameters["@badge_id"].Value = pBadgeId;
            cmd.Parameters["@Value"].Value = pValue;
            cmd.Parameters["@BadgeScale_Id"].Value = pBadgeScaleId;
            cmd.ExecuteNonQuery();
            // The output comes back as an object and is parsed from its text, so an output left
            // unset (DBNull) makes int.Parse throw instead of returning an id.
            var id = int.Parse(cmd.Parameters["@MemberBadge_Id"].Value.ToString());
            conn.CloseConnection();
            return id;
        }

        public static int Update(int value, int badgeScaleId, DateTime modificationDate, int memberBadgeId)
        {
            // DateTime.MinValue stands for "no date" and writes NULL, and any other date is
            // formatted to minutes, with seconds dropped, and passed through Utils.txt2sql before
            // being inlined.
            var sql = "UPDATE dbo.MemberBadge SET "
                + "[Value] = " + value + ", "
                + "BadgeScale_Id = " + badgeScaleId + ", "
                + "mdate = " + (modificationDate != DateTime.MinValue ? Utils.txt2sql(modificationDate.ToString("yyyyMMdd HH:mm")) : "NULL") + " "
                + "WHERE MemberBadge_id = " + memberBadgeId;
            var conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(sql);
            conn.CloseConnection();
            // Returns 1 whether or not a row matched the id.
            return 1;
        }

        public static int Delete(int memberBadgeId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var sqlDelete = "EXEC dbo.MemberBadgeDelete "
                            + "@MemberBadge_Id=" + memberBadgeId;
            conn.ExecuteNonQuery(sqlDelete);
            conn.CloseConnection();
            return 1;
        }
    }
}
