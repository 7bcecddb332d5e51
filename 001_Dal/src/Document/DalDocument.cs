/*
 * Stores and queries document records: loading by id or storage file name, creating a project
 * document from an EntityDocument, updating storage, video and name fields, linking a document to
 * another object, deleting, and managing per-member document assignments keyed by a code. Every
 * method creates a new SQLConn, opens it, runs one statement and closes it, so nothing is shared
 * between calls. The member-assignment methods build stored-procedure commands and fill DataSets
 * with SqlDataAdapter on sconn.Connection, while the id-based reads go through
 * SQLConn.FillDataSet.
 */
using System.Data;
using System.Data.SqlClient;
using Entities;
using galrovex;
using System;

namespace Dal.Document
{
    public static class DalDocument
    {
        #region Public Methods

        public static DataSet Load(int pDocumentId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.documentGetInfo @DocumentId=" + pDocumentId;

            DataSet dataSet = sconn.FillDataSet(sql);
            sconn.CloseConnection();

            return dataSet;
        }


        public static DataSet Load(string storageFileName)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.documentGetInfo @StorageFileName=@StorageFileName";

            SqlCommand cmd = new SqlCommand(sql, sconn.Connection);
            cmd.Parameters.Add(new SqlParameter("@StorageFileName", (object)storageFileName ?? DBNull.Value));

            DataSet dataSet = new DataSet();
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = cmd;
            sda.Fill(dataSet);
            sconn.CloseConnection();

            return dataSet;
        }

        public static DataSet LoadProjectMemberDocument(int documentId)
        {
            SQLConn sconn = new SQLConn();
            sconn.OpenConnection();
            // Reads through pmDocumentGetInfo rather than documentGetInfo.
            string sql = "EXEC dbo.pmDocumentGetInfo @DocumentId=" + documentId;
            DataSet dataSet = sconn.FillDataSet(sql);
            sconn.CloseConnection();
            return dataSet;
        }

        public static int Create(EntityDocument entityDocument)
        {
            int res = -1;

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("projectCreateDocument", sqlConn.Connection);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@SenderId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@OriginalFileName", SqlDbType.NVarChar, 255));
            cmd.Parameters.Add(new SqlParameter("@FileSize", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@StorageLocation", SqlDbType.NVarChar, 1000));
            cmd.Parameters.Add(new SqlParameter("@IsPrivate", SqlDbType.Bit));
            // @ObjectId is added only for a positive ObjectId, so 0 or a negative value leaves the
            // parameter out of the call entirely. The same test guards the value assignment below,
            // so the two stay in step.
            if (entityDocument.ObjectId > 0)
            {
                cmd.Parameters.Add(new SqlParameter("@ObjectId", SqlDbType.Int));
            }
            cmd.Parameters.Add(new SqlParameter("@Kind", SqlDbType.Int));

            SqlParameter p_documentId = new SqlParameter("@DocumentId", SqlDbType.Int);
            p_documentId.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(p_documentId);

            // Fill parameters
            cmd.Parameters["@ProjectId"].Value = entityDocument.ProjectId;
            cmd.Parameters["@SenderId"].Value = entityDocument.SenderId;
            cmd.Parameters["@OriginalFileName"].Value = entityDocument.OriginalFileName;
            cmd.Parameters["@FileSize"].Value = entityDocument.FileSize;
            cmd.Parameters["@StorageLocation"].Value = entityDocument.StorageLocation;
            // IsPrivate is sent as the integer 1 or 0 for the Bit parameter.
            cmd.Parameters["@IsPrivate"].Value = (entityDocument.IsPrivate) ? 1 : 0;
            if (entityDocument.ObjectId > 0)
            {
                cmd.Parameters["@ObjectId"].Value = entityDocument.ObjectId;
            }
            cmd.Parameters["@Kind"].Value = entityDocument.Kind;

            try
            {
                cmd.ExecuteNonQuery();
                res = int.Parse(cmd.Parameters["@DocumentId"].Value.ToString());

            }
            catch (Exception)
            {
                res = -11;
            }

            sqlConn.CloseConnection();

            return res;
        }



        /// <summary>
        /// Builds an UPDATE in which the storage file name is a parameter, the video flag is a
        /// literal 1 or 0, and the video fields pass through Utils.txt2sql. A null isPrivate leaves
        /// the isprivate column unchanged. For example, Update("a.mp4", true, s, v, 7) sets four
        /// columns on document_id 7, and passing isPrivate: false also appends ", isprivate = 0".
        /// The method returns 1 whatever the affected count.
        /// </summary>
        public static int Update(string storageFileName, bool isVideo, string videoService, string videoId, int documentId, bool? isPrivate = null)
        {
            string sql = "UPDATE dbo.Document SET ";
            sql += " storagefilename = @StorageFileName";
            sql += ", isvideo = " + (isVideo ? "1" : "0");
            sql += ", videoservice = " + Utils.txt2sql(videoService, true);
            sql += ", video_id = " + Utils.txt2sql(videoId, true);

            if (isPrivate != null)
            {
                sql+=", isprivate = " + ((bool)isPrivate ? "1" : "0");
            }

            sql += " WHERE document_id = " + documentId;

            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            SqlCommand cmd = new SqlCommand(sql, sconn.Connection);
            cmd.Parameters.Add(new SqlParameter("@StorageFileName", (object)storageFileName ?? DBNull.Value));
            cmd.ExecuteNonQuery();
            sconn.CloseConnection();

            return 1;
        }


        /// <summary>
        /// Both values are sent as parameters, so a null for either one sets that column to NULL;
        /// the return value is always 1.
        /// </summary>
        public static int UpdateOriginalFileName(string originalFileName, string storageLocation, int documentId)
        {
            string sql = "UPDATE dbo.Document SET ";
            sql += " originalfilename = @OriginalFileName";
            sql += " ,storagelocation = @StorageLocation";
            sql += " WHERE document_id = " + documentId;

            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            SqlCommand cmd = new SqlCommand(sql, sconn.Connection);
            cmd.Parameters.Add(new SqlParameter("@OriginalFileName", (object)originalFileName ?? DBNull.Value));
            cmd.Parameters.Add(new SqlParameter("@StorageLocation", (object)storageLocation ?? DBNull.Value));
            cmd.ExecuteNonQuery();
            sconn.CloseConnection();

            return 1;
        }

        public static void LinkTo(string pObjectType, int pObjectId, int documentId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            // Only the exact value "article" is rewritten to "message". The type is then
            // lower-cased and sent as @ObjectType, while the document and object ids are
            // concatenated as integers.
            if (pObjectType == "article")
            {
                pObjectType = "message";
            }

            string sql = "";
            sql += "EXEC dbo.documentLinkTo @DocumentId=" + documentId;
            sql += ", @ObjectType=@ObjectType";
            sql += ", @ObjectId=" + pObjectId;

            SqlCommand cmd = new SqlCommand(sql, sconn.Connection);
            // A null pObjectType passes the "article" comparison but throws a
            // NullReferenceException at ToLower.
            cmd.Parameters.Add(new SqlParameter("@ObjectType", pObjectType.ToLower()));
            cmd.ExecuteNonQuery();
            sconn.CloseConnection();
        }

        public static bool DeleteDocument(int documentId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();

            string sql = "";
            sql += "EXEC dbo.documentDelete @DocumentId=" + documentId;

            int res = sconn.ExecuteNonQuery(sql);
            sconn.CloseConnection();

            // Returns true when SQLConn.ExecuteNonQuery reports zero or more rows, and false for a
            // negative result.
            return res >= 0;
        }

        public static int AssignToUser(int? pmId, int documentId, string code)
        {
            int res = -1;

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("PMDocumentSave", sqlConn.Connection);

            cmd.CommandType = CommandType.StoredProcedure;

            if (pmId != null)
            {
                cmd.Parameters.Add(new SqlParameter("@PmemberId", pmId.Value));
            }
            cmd.Parameters.Add(new SqlParameter("@DocumentId", documentId));
            cmd.Parameters.Add(new SqlParameter("@Code", code));

            // ExecuteScalar returns the first column of the first row, and its text is parsed as
            // the result. TryParse overwrites res, so a non-integer value yields 0, and a null
            // scalar (no rows) throws at ToString.
            int.TryParse(cmd.ExecuteScalar().ToString(), out res);

            sqlConn.CloseConnection();

            return res;
        }

        /// <summary>
        /// Removes one member's assignment of one document through PMDocumentDelete; both ids are
        /// always sent.
        /// </summary>
        public static void RemoveAssignToUser(int pmId, int documentId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("PMDocumentDelete", sqlConn.Connection);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@PmemberId", pmId));
            cmd.Parameters.Add(new SqlParameter("@DocumentId", documentId));

            cmd.ExecuteNonQuery();

            sqlConn.CloseConnection();
        }

        public static DataSet GetByUserCode(string code, bool? isPrivate = null)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("PMDocumentGet", sqlConn.Connection);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@Code", code));
            // @IsPrivate is sent only when isPrivate has a value, so a null leaves the parameter
            // out of the call.
            if (isPrivate != null)
            {
                cmd.Parameters.Add(new SqlParameter("@IsPrivate", isPrivate));
            }

            DataSet dataSet = new DataSet();
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = cmd;
            sda.Fill(dataSet);

            sqlConn.CloseConnection();

            return dataSet;
        }

        public static DataSet GetByUserAndCode(int pMId, string code)
        {
            SQLConn sqlConn = new SQLConn();

            sqlConn.OpenConnection();
            SqlCommand cmd = new SqlCommand("PMDocumentGetByType", sqlConn.Connection);

            cmd.CommandType = CommandType.StoredProcedure;

            // The member id goes in as @PMId here, not as @PmemberId like the other member
            // procedures.
            cmd.Parameters.Add(new SqlParameter("@PMId", pMId));
            cmd.Parameters.Add(new SqlParameter("@Code", code));

            DataSet dataSet = new DataSet();
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = cmd;
            sda.Fill(dataSet);

            sqlConn.CloseConnection();

            return dataSet;
        }

        public static DataSet GetByUser(int? pmId = null, bool canGetPrivateDocuments = true)
        {
            SQLConn sqlConn = new SQLConn();

            sqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("PMDocumentGetByPmemberId", sqlConn.Connection);

            cmd.CommandType = CommandType.StoredProcedure;

            // @PmemberId is always added, even when pmId is null. canGetPrivateDocuments is passed
            // as a bool, whereas GetByManager converts its flag to 1 or 0.
            cmd.Parameters.Add(new SqlParameter("@PmemberId", pmId));
            cmd.Parameters.Add(new SqlParameter("@CanGetPrivateDocuments", canGetPrivateDocuments));

            DataSet dataSet = new DataSet();
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = cmd;
            sda.Fill(dataSet);

            sqlConn.CloseConnection();

            return dataSet;
        }

        public static DataSet GetBySender(int pmId)
        {
            SQLConn sqlConn = new SQLConn();

            sqlConn.OpenConnection();

            // Lists the documents this member sent, through PMDocumentGetBySenderId.
            SqlCommand cmd = new SqlCommand("PMDocumentGetBySenderId", sqlConn.Connection);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@PmemberId", pmId));

            DataSet dataSet = new DataSet();
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = cmd;
            sda.Fill(dataSet);

            sqlConn.CloseConnection();

            return dataSet;
        }


        public static DataSet GetByManager(int pmId, bool canGetPrivate)
        {
            SQLConn sqlConn = new SQLConn();

            sqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("PMDocumentGetByManagerId", sqlConn.Connection);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@PmemberId", pmId));
            // The flag is sent as the integer 1 or 0.
            cmd.Parameters.Add(new SqlParameter("@CanGetPrivate", canGetPrivate ? 1 : 0));

            DataSet dataSet = new DataSet();
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = cmd;
            sda.Fill(dataSet);

            sqlConn.CloseConnection();

            return dataSet;
        }

        public static DataSet GetProjectMemberDocumentByDocumentId(int doucmentId)
        {
            SQLConn sqlConn = new SQLConn();

            sqlConn.OpenConnection();

            // Looks up the member assignments of a single document through
            // PMDocumentGetByDocumentId.
            SqlCommand cmd = new SqlCommand("PMDocumentGetByDocumentId", sqlConn.Connection);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@DocumentId", doucmentId));

            DataSet dataSet = new DataSet();
            SqlDataAdapter sda = new SqlDataAdapter();
            sda.SelectCommand = cmd;
            sda.Fill(dataSet);

            sqlConn.CloseConnection();

            return dataSet;
        }


        #endregion Public Methods

    }
}
