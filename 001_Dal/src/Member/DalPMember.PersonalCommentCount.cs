/*
 * Counts a member's personal notes on one object by running the note-count procedure and counting
 * the rows of the Result table. The count is the number of rows, not a number read from them, so a
 * single row holding a total would count as 1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
    
        public static Int32 GetPersonalCommentCount(string pObject_type, Int32 pObject_Id, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetPersonalNoteCount" +
                                " @ObjectType=" + Utils.txt2sql(pObject_type) +
                                ", @ObjectId=" + pObject_Id +
                                ", @PMemberId=" + pMemberId;
            
            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS.Tables["Result"].Rows.Count;
        }
    }
}
