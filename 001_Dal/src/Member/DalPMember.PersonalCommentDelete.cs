/*
 * Deletes one personal note by id and returns 1 whenever ExecuteNonQuery completes; a failure
 * throws instead of returning another value.
 */
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static int DeletePersonalComment(int pIdeaPersonalComment_id)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.PersonalNoteDelete" +
                                            " @PersonalNoteId=" + pIdeaPersonalComment_id;

            lSQLConn.ExecuteNonQuery(lSQL);

            lSQLConn.CloseConnection();
            return 1;
        }
    }
}
