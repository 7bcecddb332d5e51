/*
 * Records and lists a member's idea activity. SetDownloadedIdea writes through a SqlCommand with
 * typed parameters and reports the outcome as a bool. The two readers build EXEC text from the
 * member and project ids and return the DataSet as filled.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static bool SetDownloadedIdea(int ideaId, int pMemberId)
        {
            // Any exception, from creating the connection to executing the procedure, becomes a
            // false result, so the caller learns only whether the procedure call completed.
            try
            {
                var lSQLConn = new SQLConn();
                lSQLConn.OpenConnection();

                var lCommand = new SqlCommand("pmemberSetDownloadedIdea", lSQLConn.Connection);
                lCommand.CommandType = CommandType.StoredProcedure;
                lCommand.Parameters.Add(new SqlParameter("@pmId", SqlDbType.Int));
                lCommand.Parameters.Add(new SqlParameter("@ideaId", SqlDbType.Int));

                lCommand.Parameters["@pmId"].Value = pMemberId;
                lCommand.Parameters["@ideaId"].Value = ideaId;
                lCommand.ExecuteNonQuery();

                lSQLConn.CloseConnection();
                return true;

            }
            catch (Exception)
            {
                return false;
            }

        }

        public static DataSet GetDownloadedIdeas(Int32 pMemberId, int projectId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetDownloadedIdeas @pmId=" + pMemberId + ", @projectId=" + projectId;
            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        /// <summary>
        /// Same shape as GetDownloadedIdeas, but calls the procedure for ideas the member published
        /// in the given project.
        /// </summary>
        public static DataSet GetIdeasByAuthor(Int32 pMemberId, int projectId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetIdeasPublished @pmId=" + pMemberId + ", @projectId=" + projectId;
            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
    }
}
