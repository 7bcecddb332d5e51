/*
 * Reads and saves blacklisted IP addresses through two stored procedures, and each call uses its
 * own SQLConn, which is disposed when its block ends.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Badge
{
    public static class DalBlackList
    {
        public static DataSet GetBlacklistedIps(DateTime creationDateDate)
        {
            using (SQLConn sqlConn = new SQLConn())
            {
                // The format drops seconds, so the procedure gets the time truncated to the
                // minute.
                string sQuery = "EXEC dbo.BlacklistedIpsGet @CreationDateDelta=" + Utils.txt2sql(creationDateDate.ToString("yyyyMMdd HH:mm"));
                DataSet result = sqlConn.FillDataSet(sQuery);
                return result;
            }
        }

        public static void Insert(string ip)
        {
            using (SQLConn sqlConn = new SQLConn())
            {
                // A null ip becomes an empty string, and single quotes are doubled to stay inside
                // the literal.
                string sQuery = "exec BlacklistedIpsSave @ip = '" + (ip ?? "").Replace("'", "''") + "'";
                sqlConn.ExecuteNonQuery(sQuery);
            }
        }
    }
}
