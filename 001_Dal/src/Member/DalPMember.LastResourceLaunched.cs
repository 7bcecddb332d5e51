/*
 * Looks up when a member last launched a resource. It calls a procedure that writes the time into
 * a DateTime output parameter, and returns null when no time comes back.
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
        //*     return th date when the use acceded to the resource
        //****************************************************************************
        public static DateTime? GetLastResourceLaunched(int memberId, int resourceId)
        {
            var lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            var lCommand = new SqlCommand("pmemberGetLastResourceLaunched", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;


            lCommand.Parameters.Add(new SqlParameter("@MemberId", memberId));
            lCommand.Parameters.Add(new SqlParameter("@ResourceId", resourceId));
            var pDateValue = new SqlParameter("@Date", SqlDbType.DateTime);
            pDateValue.Direction = ParameterDirection.Output;
            lCommand.Parameters.Add(pDateValue);

            DateTime? lDate = null;

            lCommand.ExecuteNonQuery();
            try
            {
                // When the procedure leaves @Date NULL, the parameter holds DBNull and the cast to
                // DateTime? throws InvalidCastException; the catch keeps lDate null. Exceptions
                // from ExecuteNonQuery are thrown before this try and reach the caller.
                lDate = (DateTime?)lCommand.Parameters["@Date"].Value;
            }
            catch (Exception)
            {
                // ignored
            }

            lSQLConn.CloseConnection();
            return lDate;
        }
    }
}
