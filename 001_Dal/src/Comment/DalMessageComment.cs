/*
 * Mirrors the idea-comment data access for comments on messages, using the mcomment procedures,
 * messageAddComment and the dbo.MessageComment table. Each method creates a SQLConn, opens it,
 * runs one command and closes it; none of them uses a using block. Like operations pass
 * CommentType A to the like procedures that DalComment calls with I.
 */
using System;
using galrovex;
using System.Data;
using System.Data.SqlClient;

namespace Dal.Comment
{
    public static class DalMessageComment
    {
        public static DataSet Load(int pCommentId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.mcommentGetInfo @CommentId=" + pCommentId;

            DataSet dtb = sconn.FillDataSet(sql);
            sconn.CloseConnection();

            return dtb;
        }


        public static int Create(int pMessageId, int pAuthorId, 
                                    int parentComId = 0, string pContent = "")
        {
            int res = -1;

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            SqlCommand sqlCom = new SqlCommand("messageAddComment", sqlConn.Connection);

            sqlCom.CommandType = CommandType.StoredProcedure;

            sqlCom.Parameters.Add(new SqlParameter("@MessageId", SqlDbType.Int));
            sqlCom.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
            sqlCom.Parameters.Add(new SqlParameter("@ParentCom_Id", SqlDbType.Int));

            sqlCom.Parameters.Add(new SqlParameter("@Content", SqlDbType.NVarChar));
            SqlParameter p_commentId = new SqlParameter("@CommentId", SqlDbType.Int);
            p_commentId.Direction = ParameterDirection.Output;
            sqlCom.Parameters.Add(p_commentId);

            // Fill parameters
            sqlCom.Parameters["@MessageId"].Value = pMessageId;
            sqlCom.Parameters["@AuthorId"].Value = pAuthorId;
            sqlCom.Parameters["@ParentCom_Id"].Value = parentComId;
            sqlCom.Parameters["@Content"].Value = pContent;

            try
            {
                sqlCom.ExecuteNonQuery();
                res = Int32.Parse(sqlCom.Parameters["@CommentId"].Value.ToString());

            }
            catch (Exception)
            {
                // Catching here means the connection is still closed below on the failure path.
                // The exception detail is dropped in favour of the -11 code.
                res = -11;
            }

            sqlConn.CloseConnection();

            return res;
        }

        /// <summary>
        /// Same as DalComment.Update but against dbo.MessageComment, and this one opens and closes
        /// the connection itself. A null content writes NULL, and 1 is returned regardless of how
        /// many rows were updated.
        /// </summary>
        public static int Update(string content, int commentId)
        {
            string sql = "UPDATE dbo.MessageComment SET ";
            sql += " descr = @Content";
            sql += " WHERE comment_id = " + commentId;

            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            SqlCommand sqlCom = new SqlCommand(sql, sconn.Connection);
            sqlCom.Parameters.Add(new SqlParameter("@Content", (object)content ?? DBNull.Value));
            sqlCom.ExecuteNonQuery();
            sconn.CloseConnection();

            return 1;
        }


        public static int DeleteComment(int commentId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            // Deletion goes through mcommentDelete with the id concatenated as an integer; 1 is
            // returned unconditionally.
            string sql = "EXEC dbo.mcommentDelete @CommentId=" + commentId;
            sconn.ExecuteNonQuery(sql);

            sconn.CloseConnection();

            return 1;
        }

        public static DataSet GetDocuments(int pRowCount, int commentId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            // The order in the SQL text differs from the method signature: commentId becomes
            // @CommentId and pRowCount becomes @RowCount.
            string sql = "EXEC dbo.mcommentGetDocuments @CommentId=" + commentId + ", @RowCount=" + pRowCount;

            DataSet res = sconn.FillDataSet(sql);

            sconn.CloseConnection();

            return res;
        }

        public static void AddLike(int pMemberID, int commentId)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.CommentAddLike @CommentId=" + commentId;
            sql += ", @CommentType=A";
            sql += ", @PMemberId=" + pMemberID;

            sconn.ExecuteNonQuery(sql);

            sconn.CloseConnection();
        }

        public static void DeleteLike(int pMemberID, int commentId)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.CommentDeleteLike @CommentId=" + commentId;
            sql += ", @CommentType=A";
            sql += ", @PMemberId=" + pMemberID;

            sconn.ExecuteNonQuery(sql);

            sconn.CloseConnection();
        }

        public static DataSet IsLiked(int pMemberID, int commentId)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.PMemberGetLike @CommentId=" + commentId;
            sql += ", @PMemberId=" + pMemberID;
            sql += ", @CommentType=A";
            DataSet dtb = sconn.FillDataSet(sql);

            sconn.CloseConnection();

            return dtb;
        }

        public static void PinUnpin(bool pin, int commentId)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();
            // pinned is written as 1 or 0, so PinUnpin(false, 7) sets pinned = 0 for comment_id 7.
            string sql = string.Format("UPDATE dbo.MessageComment SET pinned = {0} WHERE comment_id = {1}", pin ? 1 : 0, commentId);
            sconn.ExecuteNonQuery(sql);
            sconn.CloseConnection();
        }
    }
}
