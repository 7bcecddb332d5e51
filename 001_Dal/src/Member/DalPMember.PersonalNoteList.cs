/*
 * Calls the procedure that updates a member's personal notes on one object, identified by object
 * type and id. It returns 1 whenever the call completes, since any failure throws before the
 * return.
 */
using System;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static Int32 SetPersonalNoteListInactif(string pObject_type, Int32 pObject_Id, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberSetPersonalNoteList" +
                                        " @ObjectType=" + Utils.txt2sql(pObject_type) +
                                        ", @ObjectId=" + pObject_Id  +
                                        ", @PMemberId=" + pMemberId ;
            lSQLConn.ExecuteNonQuery(lSQL);

            lSQLConn.CloseConnection();
            return 1;
        }
    }
}
