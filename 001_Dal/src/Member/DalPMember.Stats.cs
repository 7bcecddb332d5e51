/*
 * Reads one named statistic for a member from a procedure that writes an integer into an output
 * parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        //****************************************************************************
        //*
        //****************************************************************************
        public static Int32 GetStats(String pStat, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberGetStats", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@Stat", SqlDbType.VarChar, 120));
            SqlParameter pStatValue = new SqlParameter("@StatValue", SqlDbType.Int);
            pStatValue.Direction = ParameterDirection.Output;
            lCommand.Parameters.Add(pStatValue);

            lCommand.Parameters["@PMemberId"].Value = pMemberId;
            // The statistic name is lowercased, so callers may pass any case but not null; it is
            // typed varchar with size 120.
            lCommand.Parameters["@Stat"].Value = pStat.ToLower();

            lCommand.ExecuteNonQuery();

            // A NULL output becomes an empty string through DBNull.ToString, and Int32.Parse then
            // throws. The procedure must set @StatValue for every name it accepts.
            Int32 lStatValue = Int32.Parse(lCommand.Parameters["@StatValue"].Value.ToString());

            lSQLConn.CloseConnection();
            return lStatValue;
        }
    }
}
