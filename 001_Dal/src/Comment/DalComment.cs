using System;
using galrovex;
using System.Data;
using System.Data.SqlClient;

namespace Dal.Comment
{
    public static class DalComment
    {
        public static DataSet Load(int pCommentId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.commentGetInfo @CommentId=" + pCommentId;

            DataSet dtb = sconn.FillDataSet(sql);
            sconn.CloseConnection();

            return dtb;
        }

        public static int Create(int pIdeaId, int pAuthorId, 
                                    string pContent, int parentComId
                                 )
        {
            using (SQLConn sconn = new SQLConn())
            {
                SqlCommand sqlCom = new SqlCommand("ideaAddComment", sconn.Connection);

                sqlCom.CommandType = CommandType.StoredProcedure;

                sqlCom.Parameters.Add(new SqlParameter("@IdeaId", SqlDbType.Int));
                sqlCom.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
                sqlCom.Parameters.Add(new SqlParameter("@ParentCom_Id", SqlDbType.Int));

                // With no size given, the NVarChar parameter takes its length from the string
                // assigned to it below.
                sqlCom.Parameters.Add(new SqlParameter("@Content", SqlDbType.NVarChar));
                SqlParameter p_commentId = new SqlParameter("@CommentId", SqlDbType.Int);
                p_commentId.Direction = ParameterDirection.Output;
                sqlCom.Parameters.Add(p_commentId);

                // Fill parameters
                sqlCom.Parameters["@IdeaId"].Value = pIdeaId;
                sqlCom.Parameters["@AuthorId"].Value = pAuthorId;
                sqlCom.Parameters["@ParentCom_Id"].Value = parentComId;
                sqlCom.Parameters["@Content"].Value = pContent;

                sconn.ExecuteNonQuery(sqlCom);

                // The output value is only filled after execution. A DBNull output turns into an
                // empty string, which makes Int32.Parse throw a FormatException.
                return Int32.Parse(sqlCom.Parameters["@CommentId"].Value.ToString());
            }
        }

        public static int Update(string content, int commentId)
        {
            string sql = "UPDATE dbo.IdeaComment SET ";
            sql += " descr = @Content";
            sql += " WHERE comment_id = " + commentId;
            using (SQLConn sconn= new SQLConn())
            {
                SqlCommand sqlCom = new SqlCommand(sql, sconn.Connection);
                sqlCom.Parameters.Add(new SqlParameter("@Content", (object)content ?? DBNull.Value));
                sconn.ExecuteNonQuery(sqlCom);
                return 1;
            }
        }

        public static int DeleteComment(int commentId)
        {
            using (SQLConn sconn = new SQLConn())
            {
                string sql = "EXEC dbo.commentDelete @CommentId=" + commentId;
                sconn.ExecuteNonQuery(sql);

                return 1;
            }

        }

        public static DataSet GetDocuments(int pRowCount, int commentId)
        {
            using (SQLConn sconn = new SQLConn())
            {
                string sql = "EXEC dbo.commentGetDocuments @CommentId=" + commentId + ", @RowCount=" + pRowCount;
                return sconn.FillDataSet(sql);
            }
            
        }

        /// <summary>
        /// Gets child comments
        /// </summary>
        public static DataSet GetChildren(int commentID)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.commentGetChildren @CommentId=" + commentID;

            DataSet dtb = sconn.FillDataSet(sql);
            sconn.CloseConnection();

            return dtb;
        }

        /// <summary>
        /// This does not check IsLiked first, so a second like by the same member calls
        /// CommentAddLike again, and any duplicate handling is left to that procedure.
        /// </summary>
        public static void AddLike(int pMemberID, int commentID)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.CommentAddLike @CommentId=" + commentID;
            sql += ", @CommentType=I";
            sql += ", @PMemberId=" + pMemberID;

            sconn.ExecuteNonQuery(sql);

            sconn.CloseConnection();
        }

        /// <summary>
        /// Returns the procedure's rows as they are; callers decide from their contents whether the
        /// comment is liked.
        /// </summary>
        public static DataSet IsLiked(int pMemberID, int commentID)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.PMemberGetLike @CommentId=" + commentID;
            sql += ", @PMemberId=" + pMemberID;
            sql += ", @CommentType=I";
            DataSet dtb = sconn.FillDataSet(sql);

            sconn.CloseConnection();

            return dtb;
        }

        public static void DeleteLike(int pMemberID, int commentID)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.CommentDeleteLike @CommentId=" + commentID;
            sql += ", @CommentType=I";
            sql += ", @PMemberId=" + pMemberID;

            sconn.ExecuteNonQuery(sql);

            sconn.CloseConnection();
        }

        public static void PinUnpin(bool pin, int commentId)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();
            // For example, PinUnpin(true, 42) builds "UPDATE dbo.IdeaComment SET pinned = 1 WHERE
            // comment_id = 42", and false writes 0 instead.
            string sql = string.Format("UPDATE dbo.IdeaComment SET pinned = {0} WHERE comment_id = {1}", pin ? 1 :  0, commentId);
            sconn.ExecuteNonQuery(sql);
            sconn.CloseConnection();
        }
    }
}
