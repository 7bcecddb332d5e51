/*
 * Reads how many times a member viewed an idea in a project from a procedure that writes the count
 * into an output parameter. The inputs use the value constructor, so their parameter types are
 * inferred from the ints.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
using System.Data.Sql;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        //****************************************************************************
        //*
        //****************************************************************************
        public static Int32 GetPersonalViewCount(int pmemberId, int ideaId, int projectId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("PMemberGetPersonalViewCount", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@PMemberId", pmemberId));
            lCommand.Parameters.Add(new SqlParameter("@IdeaID",  ideaId));
            lCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            SqlParameter pViewCount = new SqlParameter("@ViewCount", SqlDbType.Int);
            pViewCount.Direction = ParameterDirection.Output;
            lCommand.Parameters.Add(pViewCount);

            lCommand.ExecuteNonQuery();

            // A NULL count arrives as DBNull, whose ToString is empty, and Int32.Parse then throws
            // FormatException. The procedure must always set @ViewCount, for example to 0 when
            // there are no views.
            Int32 lViewCount = Int32.Parse(lCommand.Parameters["@ViewCount"].Value.ToString());

            lSQLConn.CloseConnection();
            return lViewCount;
        }
    }
}
