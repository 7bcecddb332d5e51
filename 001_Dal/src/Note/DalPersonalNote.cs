/*
 * Reads, creates, rewrites and deletes personal-note rows, each tied to an object by a type string
 * and id plus a pm id. Every method opens its own SQLConn and closes it before returning. Load and
 * Delete run EXEC text built around the note id. Create calls PersonalNoteCreate and reads the new
 * id from an output parameter, and Update rewrites every column of dbo.PersonalNote directly.
 */
using System;
using galrovex;
using System.Data.SqlClient;
using System.Data;

namespace Dal.Note
{
    public static class DalPersonalNote
    {
        public static System.Data.DataSet Load(int pIdeaPersonalCommentId)
        {
            SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            // The pIdeaPersonalCommentId argument is bound to the procedure's @PersonalNoteId;
            // SQLConn.FillDataSet runs the text and returns the filled DataSet.
            string sql = "EXEC dbo.PersonalNoteGetInfo @PersonalNoteId=" + pIdeaPersonalCommentId.ToString();

            DataSet ds = fSQL_Connection.FillDataSet(sql);

            fSQL_Connection.CloseConnection();

            return ds;
        }

        public static int Create(string pObject_Type, int pObject_Id, int pPmId)
        {
            int result = -1;
            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            SqlCommand fSQLCmd = new SqlCommand("PersonalNoteCreate", fSQL_Connection.Connection);
            fSQLCmd.CommandType = CommandType.StoredProcedure;

            SqlParameter pForumObjectType = new SqlParameter("@ObjectType", SqlDbType.VarChar, 50);
            SqlParameter pForumId = new SqlParameter("@ObjectId", SqlDbType.Int);
            SqlParameter pCreatorId = new SqlParameter("@PmId", SqlDbType.Int);
            SqlParameter pId = new SqlParameter("@PersonalNoteId", SqlDbType.Int); pId.Direction = ParameterDirection.Output;

            fSQLCmd.Parameters.Add(pForumObjectType);
            fSQLCmd.Parameters.Add(pForumId);
            fSQLCmd.Parameters.Add(pCreatorId);
            fSQLCmd.Parameters.Add(pId);

            fSQLCmd.Parameters["@ObjectType"].Value = pObject_Type;
            fSQLCmd.Parameters["@ObjectId"].Value = pObject_Id;
            fSQLCmd.Parameters["@PmId"].Value = pPmId;

            try
            {
                fSQLCmd.ExecuteNonQuery();
                // A DBNull output stringifies to an empty string, so int.Parse throws and the
                // method reports failure.
                result = int.Parse(fSQLCmd.Parameters["@PersonalNoteId"].Value.ToString());
            }
            catch (System.Exception)
            {
                // Failure here yields -1, the same as the initial value, whereas the message and
                // place Create methods use -11.
                result = -1;
            }
            fSQL_Connection.CloseConnection();
            return result;
        }

        public static int Update(string objectType, int objectId, int pmId, string comment, DateTime creationDate, DateTime modificationDate, bool actif, int ideaPersonalCommentId)
        {
            string sql = string.Empty;
            // Every column is overwritten, so callers must pass the current values of fields they
            // do not mean to change. DateTime.MinValue means no date given: for example
            // creationDate = MinValue with a real modificationDate produces cdate = GETDATE(),
            // mdate = @MDate, stamping cdate with the server time.
            sql = "UPDATE dbo.PersonalNote SET " +
                  " object_type = @ObjectType" +
                  ", object_id = " + objectId.ToString() +
                  ", pm_id = " + pmId.ToString() +
                  ", comment = @Comment" +
                  ", cdate = " + (creationDate != DateTime.MinValue ? "@CDate" : "GETDATE()") +
                  ", mdate = " + (modificationDate != DateTime.MinValue ? "@MDate" : "GETDATE()") +
                  ", Actif = " + (actif ? "1" : "0") +
                  " WHERE PersonalNote_Id = " + ideaPersonalCommentId.ToString();

            galrovex.SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();
            SqlCommand fSQLCmd = new SqlCommand(sql, fSQL_Connection.Connection);
            // ToString on these strings throws NullReferenceException for a null objectType or
            // comment before the command runs.
            fSQLCmd.Parameters.Add(new SqlParameter("@ObjectType", objectType.ToString()));
            fSQLCmd.Parameters.Add(new SqlParameter("@Comment", comment.ToString()));
            // These checks must mirror the MinValue tests used when building sql, so the text
            // names @CDate or @MDate exactly when the matching parameter is added.
            if (creationDate != DateTime.MinValue)
            {
                // The date is sent as text in yyyyMMdd HH:mm form, so seconds and smaller parts
                // are dropped before SQL Server converts it.
                fSQLCmd.Parameters.Add(new SqlParameter("@CDate", creationDate.ToString("yyyyMMdd HH:mm")));
            }
            if (modificationDate != DateTime.MinValue)
            {
                fSQLCmd.Parameters.Add(new SqlParameter("@MDate", modificationDate.ToString("yyyyMMdd HH:mm")));
            }
            fSQLCmd.ExecuteNonQuery();
            fSQL_Connection.CloseConnection();
            return 1;
        }

        public static int Delete(int ideaPersonalCommentId)
        {
            SQLConn fSQL_Connection = new SQLConn();
            fSQL_Connection.OpenConnection();

            string sql = "EXEC dbo.PersonalNoteDelete @PersonalNoteId=" + ideaPersonalCommentId.ToString();

            // The count SQLConn.ExecuteNonQuery returns is ignored, so Delete returns 1 regardless
            // of what the procedure did.
            fSQL_Connection.ExecuteNonQuery(sql);

            fSQL_Connection.CloseConnection();
            return 1;
        }
    }
}
