/*
 * Records and maintains log entries of experience points a member earns for an action on an
 * object, keeping the project, consumer, verb, tag and display labels. Each static method opens
 * its own SQLConn, runs one command and closes it, with no state kept between calls. Create calls
 * a stored procedure with typed, sized parameters and returns the generated key, and Load and
 * Delete run EXEC text with the id inlined. Update mixes the two styles, with integers
 * concatenated into the SQL text and the four text fields sent as named parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static class DalMemberExperiencePointLog
    {
        public static DataSet Load(int pMemberExperiencePointLogId)
        {
            var Conn = new SQLConn();
            Conn.OpenConnection();
            var sqlSelect = "EXEC dbo.MemberExperiencePointLogGetInfo "
                            + "@MemberExperiencePointLogId=" + pMemberExperiencePointLogId;
            var ds = Conn.FillDataSet(sqlSelect);
            Conn.CloseConnection();
            return ds;
        }

        public static int Create(int pProjectId, int pMemberId, int pConsumerId, string pObjectType, int pObjectId,
                                 string Verb, int pTagId, int pPoints, string pTagLabel, string pObjectLabel, DateTime pCDate)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // The NVarChar parameters carry explicit sizes of 50 for the object type and verb and
            // 255 for the two labels, and the Size on a variable-length parameter caps how much of
            // the string is sent.
            var cmd = new SqlCommand("MemberExperiencePointLogCreate", conn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
        {
          new SqlParameter("@ProjectId", SqlDbType.Int),
          new SqlParameter("@MemberId", SqlDbType.Int),
          new SqlParameter("@ConsumerId", SqlDbType.Int),
          new SqlParameter("@ObjectType", SqlDbType.NVarChar, 50),
          new SqlParameter("@ObjectId", SqlDbType.Int),
          new SqlParameter("@Verb", SqlDbType.NVarChar, 50),
          new SqlParameter("@TagId", SqlDbType.Int),
          new SqlParameter("@points", SqlDbType.Int),
          new SqlParameter("@TagLabel", SqlDbType.NVarChar,255),
          new SqlParameter("@ObjectLabel", SqlDbType.NVarChar, 255),
          new SqlParameter("@Cdate", SqlDbType.DateTime)
        }
            };
            // The log row's new key is returned through this output parameter, read after
            // ExecuteNonQuery finishes.
            var pId = new SqlParameter("@MemberExperiencePointLogId", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(pId);
            cmd.Parameters["@ProjectId"].Value = pProjectId;
            cmd.Parameters["@MemberId"].Value = pMemberId;
            cmd.Parameters["@ConsumerId"].Value = pConsumerId;
            cmd.Parameters["@ObjectType"].Value = pObjectType;
            cmd.Parameters["@ObjectId"].Value = pObjectId;
            cmd.Parameters["@Verb"].Value = Verb;
            cmd.Parameters["@TagId"].Value = pTagId;
            cmd.Parameters["@points"].Value = pPoints;
            cmd.Parameters["@TagLabel"].Value = pTagLabel;
            cmd.Parameters["@ObjectLabel"].Value = pObjectLabel;
            cmd.Parameters["@cdate"].Value = pCDate;
            cmd.ExecuteNonQuery();
            // If the procedure leaves the output as DBNull, int.Parse of its text throws before
            // the connection is closed.
            var id = int.Parse(cmd.Parameters["@MemberExperiencePointLogId"].Value.ToString());
            conn.CloseConnection();
            return id;
        }

        public static int Update(int projectId, int memberId, int consumerId, string objectType, int objectId,
                                 string verb, int tagId, int points, string tagLabel, string objectLabel, DateTime creationDate, int
                                     memberExperiencePointLogId)
        {
            // Integer columns are written as literal numbers, while the object type, verb and two
            // labels use named placeholders filled in further down, so their text never becomes
            // part of the SQL string. creationDate is not among the columns set.
            var sql = "UPDATE dbo.MemberExperiencePointLog SET "
                + " project_id = " + projectId + ", "
                + "member_id = " + memberId + ", "
                + "consumer_id = " + consumerId + ", "
                + "object_type = @ObjectType, "
                + "object_id = " + objectId + ", "
                + "Verb = @Verb, "
                + "tag_id = " + tagId + ", "
                + "points = " + points + ", "
                + "tag_label = @TagLabel, "
                + "object_label = @ObjectLabel "
                + "WHERE MemberExperiencePointLog_id = " + memberExperiencePointLogId;
            var conn = new SQLConn();
            conn.OpenConnection();
            var cmd = new SqlCommand(sql, conn.Connection);
            // A null string becomes DBNull.Value, so the column is set to SQL NULL. The NVarChar
            // parameters here have no Size, so the length is taken from each value rather than the
            // 50 and 255 caps used by Create.
            cmd.Parameters.Add(new SqlParameter("@ObjectType", SqlDbType.NVarChar) { Value = (object)objectType ?? DBNull.Value });
            cmd.Parameters.Add(new SqlParameter("@Verb", SqlDbType.NVarChar) { Value = (object)verb ?? DBNull.Value });
            cmd.Parameters.Add(new SqlParameter("@TagLabel", SqlDbType.NVarChar) { Value = (object)tagLabel ?? DBNull.Value });
            cmd.Parameters.Add(new SqlParameter("@ObjectLabel", SqlDbType.NVarChar) { Value = (object)objectLabel ?? DBNull.Value });
            // The command runs on the connection opened just above, so the placeholders and the
            // inlined integers are sent together as one batch.
            cmd.ExecuteNonQuery();
            conn.CloseConnection();
            // As with the other Update methods, 1 is returned without checking how many rows
            // changed.
            return 1;
        }

        public static int Delete(int memberExperiencePointLogId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // The id is concatenated into the EXEC text, so for an id of 7 the statement is "EXEC
            // dbo.MemberExperiencePointLogDelete @MemberExperiencePointLog_Id=7".
            var sqlDelete = "EXEC dbo.MemberExperiencePointLogDelete "
                            + "@MemberExperiencePointLog_Id=" + memberExperiencePointLogId;
            conn.ExecuteNonQuery(sqlDelete);
            conn.CloseConnection();
            return 1;
        }
    }
}
