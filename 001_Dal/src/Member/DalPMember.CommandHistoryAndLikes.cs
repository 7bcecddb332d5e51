/*
 * Two member lookups. Each opens its own SQLConn, runs one stored procedure as EXEC text and
 * closes the connection, then either returns the DataSet or counts its rows.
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
        //*     return the Command History
        //****************************************************************************
        public static DataSet GetCommandHistory(Int32 memberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetCommandHistory @MemberId=" + memberId;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        public static int GetNbLikesOnCommentFromPosts(int pmemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.PMemberGetLikes @PMemberId=" + pmemberId + ", @CommentType='I'";

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            // The like count is the number of rows in the table named Result, not a value read
            // from a row. If no table has that name, the indexer returns null and this line
            // throws.
            return lDS.Tables["Result"].Rows.Count;
        }

    }
}
