/*
 * Returns a member's personal notes on one object. The object type goes through Utils.txt2sql, and
 * the ids and pActif are appended as integers; pActif is sent as given, not converted to 1 or 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
    
        public static DataSet GetPersonalCommentList(string pObject_type, Int32 pObject_Id,Int32 pActif, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetPersonalNoteList" +
                                        " @ObjectType=" + Utils.txt2sql(pObject_type) +
                                        ", @ObjectId=" + pObject_Id +
                                        ", @PMemberId=" + pMemberId +
                                        ", @Actif=" + pActif;
            
            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
    }
}
