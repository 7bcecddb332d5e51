/*
 * Data access for trace-log entries and related lookups: tag links, badges and experience by verb
 * and object type, purchases and member history. Each method opens its own SQLConn, builds either
 * a command on SQLConn.Connection or SQL text for SQLConn.FillDataSet, and closes the connection
 * before returning. Calls share nothing. SendLogDb writes one log entry and discards any
 * exception. The Tracelog query methods differ mainly in which procedure they call and which
 * filters they send; optional verb lists are attached only when non-empty. Reads return DataSets,
 * and GetCountByVerbsAndObject returns a single int.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using log4net;

using galrovex;

namespace Dal.Log
{
    public static class DalTraceLog
    {
        public static void SendLogDb(int pConsumerId, int pMemberId, int pProjectId, string pVerb, string pActivityType, int pActivityId, string pAdditionalInfo, string xApiLRStatementGuid)
        {
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();
            
            var cmd = new SqlCommand("APISendLog", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            
            cmd.Parameters.Add(new SqlParameter("@ConsumerId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@MemberId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));

            // String parameters are declared with fixed sizes (120, 50, 255, 255) here, unlike the
            // additional-info value, which is also cut by hand below.
            cmd.Parameters.Add(new SqlParameter("@Verb", SqlDbType.VarChar, 120));
            cmd.Parameters.Add(new SqlParameter("@ObjectType", SqlDbType.VarChar, 50));
            cmd.Parameters.Add(new SqlParameter("@ObjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@AdditionalInfo", SqlDbType.NVarChar, 255));

            cmd.Parameters.Add(new SqlParameter("@XApiStatementGuid", SqlDbType.VarChar, 255));

            cmd.Parameters["@ConsumerId"].Value = pConsumerId;
            cmd.Parameters["@ProjectId"].Value = pProjectId;
            cmd.Parameters["@MemberId"].Value = pMemberId;

            cmd.Parameters["@Verb"].Value = pVerb;
            cmd.Parameters["@ObjectType"].Value = pActivityType;
            cmd.Parameters["@ObjectId"].Value = pActivityId;
            // @AdditionalInfo gets a value only when non-empty, cut to its first 255 characters. A
            // 300-character text sends characters 0 to 254. When empty or null, its Value stays
            // unset.
            if (!String.IsNullOrEmpty(pAdditionalInfo))
            {
                cmd.Parameters["@AdditionalInfo"].Value = pAdditionalInfo.Substring(0, Math.Min(255, pAdditionalInfo.Length));
            }

            cmd.Parameters["@XApiStatementGuid"].Value = xApiLRStatementGuid;

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }

            connWrapper.CloseConnection();
        }

        /// <summary>
        /// Chooses the link table from objecttype, ignoring case: idea and resource query IdeaTag,
        /// while event and article query MessageTag. Any other type leaves sql empty, so no query
        /// runs and the empty DataSet created first is returned. objecttype must be non-null
        /// because ToLower is called on it.
        /// </summary>
        public static System.Data.DataSet GetTagId(string objecttype, int pObject_Id, int tagId)
        {
            var connWrapper = new SQLConn();
            DataSet result = new DataSet();

            connWrapper.OpenConnection();

            string sql = string.Empty;
            // For example, "Article" lowers to "article" and selects the MessageTag rows where
            // message_id equals pObject_Id and tag_id equals tagId. An empty result means the tag
            // is not linked.
            switch (objecttype.ToLower())
            {
                case "idea":
                case "resource":
                    sql = "SELECT tag_id FROM IdeaTag WHERE idea_id = " + pObject_Id + " AND tag_id = " + tagId;
                    break;
                case "event":
                case "article":
                    sql = "SELECT tag_id FROM MessageTag WHERE message_id = " + pObject_Id + " AND tag_id = " + tagId;
                    break;
            }
            if (!String.IsNullOrEmpty(sql))
            {
                result = connWrapper.FillDataSet(sql);
            }

            connWrapper.CloseConnection();

            return result;
        }

        /// <summary>
        /// Runs TraceLogGetById with the id written into the EXEC text. The DataSet created above
        /// is replaced by the one FillDataSet returns.
        /// </summary>
        public static System.Data.DataSet Get(int id)
        {
            SQLConn cls = new SQLConn();
            DataSet ds = new DataSet();

            cls.OpenConnection();

            string sql = "exec [TraceLogGetById] @Id = " + id.ToString();
                ds = cls.FillDataSet(sql);

            cls.CloseConnection();

            return ds;

        }

        /// <summary>
        /// A null verb or object type is sent as DBNull. The first result table is named "Result".
        /// </summary>
        public static System.Data.DataSet LoadBadgeByVerbObject(string Verb, string Object_type)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            var cmd = new SqlCommand("dbo.BadgeByVerbObject", cls.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Verb", SqlDbType.VarChar) { Value = (object)Verb ?? DBNull.Value });
            cmd.Parameters.Add(new SqlParameter("@ObjectType", SqlDbType.VarChar) { Value = (object)Object_type ?? DBNull.Value });
            DataSet ds = new DataSet();
            var adapter = new SqlDataAdapter { SelectCommand = cmd };
            adapter.Fill(ds, "Result");
            cls.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Same as LoadBadgeByVerbObject against ExperienceByVerbObject, with the consumer id added
        /// as an int parameter.
        /// </summary>
        public static System.Data.DataSet LoadExperienceByVerbObject(string Verb, string Object_type, int pConsumerId)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            var cmd = new SqlCommand("dbo.ExperienceByVerbObject", cls.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Verb", SqlDbType.VarChar) { Value = (object)Verb ?? DBNull.Value });
            cmd.Parameters.Add(new SqlParameter("@ObjectType", SqlDbType.VarChar) { Value = (object)Object_type ?? DBNull.Value });
            cmd.Parameters.Add(new SqlParameter("@ConsumerId", SqlDbType.Int) { Value = pConsumerId });
            DataSet ds = new DataSet();
            var adapter = new SqlDataAdapter { SelectCommand = cmd };
            adapter.Fill(ds, "Result");
            cls.CloseConnection();
            return ds;
        }

        public static System.Data.DataSet GetPurchases(int projectId, int pMemberId)
        {
            SQLConn cls = new SQLConn();
            cls.OpenConnection();
            string sql = "EXEC dbo.projectGetPurchases @ProjectId=" + projectId + ", @PMemberAdminId=" + pMemberId;
            DataSet ds = cls.FillDataSet(sql);
            cls.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Uses the SqlParameter(name, value) constructor, so the parameter type is inferred from
        /// the int. Result tables keep their default names.
        /// </summary>
        public static System.Data.DataSet GetProjectMemberHistorical(int projectMemberId)
        {
            var connWrapper = new SQLConn();

            connWrapper.OpenConnection();
            var cmd = new SqlCommand("projectMemberHistorical", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProjectMemberId", projectMemberId));

            DataSet result = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = cmd;
            adapter.Fill(result);

            connWrapper.CloseConnection();
            return result;
        }

        public static System.Data.DataSet Get(int projectId, string objectType, int count)
        {
            var connWrapper = new SQLConn();

            connWrapper.OpenConnection();
            var cmd = new SqlCommand("TracelogGet", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            cmd.Parameters.Add(new SqlParameter("@Object_type", objectType));
            cmd.Parameters.Add(new SqlParameter("@TopCount", count));

            DataSet result = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = cmd;
            adapter.Fill(result);

            connWrapper.CloseConnection();
            return result;
        }

        public static System.Data.DataSet GetByVerbs(int projectId, string objectType, int count, string verbList)
        {
            var connWrapper = new SQLConn();

            connWrapper.OpenConnection();
            var cmd = new SqlCommand("TracelogGetByVerbs", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            cmd.Parameters.Add(new SqlParameter("@Object_type", objectType));
            cmd.Parameters.Add(new SqlParameter("@TopCount", count));
            if (!String.IsNullOrEmpty(verbList))
            {
                cmd.Parameters.Add(new SqlParameter("@verbList", verbList));
            }

            DataSet result = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = cmd;
            adapter.Fill(result);

            connWrapper.CloseConnection();
            return result;
        }

        public static System.Data.DataSet GetIdeasByVerbs(int projectId, string verbList, bool published, int count)
        {
            var connWrapper = new SQLConn();

            connWrapper.OpenConnection();
            var cmd = new SqlCommand("TracelogGetIdeasByVerbs", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            cmd.Parameters.Add(new SqlParameter("@verbList", verbList));
            cmd.Parameters.Add(new SqlParameter("@TopCount", count));
            cmd.Parameters.Add(new SqlParameter("@Published", published));

            DataSet result = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = cmd;
            adapter.Fill(result);

            connWrapper.CloseConnection();
            return result;
        }

        public static System.Data.DataSet GetByVerbsAndObject(int projectId, int objectId, string _object, string verb, int count)
        {
            var connWrapper = new SQLConn();

            connWrapper.OpenConnection();
            var cmd = new SqlCommand("TracelogGetByVerbsAndObject", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            cmd.Parameters.Add(new SqlParameter("@verb", verb));
            cmd.Parameters.Add(new SqlParameter("@Object", _object));
            cmd.Parameters.Add(new SqlParameter("@ObjectId", objectId));
            cmd.Parameters.Add(new SqlParameter("@TopCount", count));

            DataSet result = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = cmd;
            adapter.Fill(result);

            connWrapper.CloseConnection();
            return result;
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, and the direct (int) cast
        /// requires that value to be a non-null int. A missing row or a NULL cell makes the cast
        /// throw before CloseConnection runs.
        /// </summary>
        public static int GetCountByVerbsAndObject(int projectId, int objectId, string verb, string objectType)
        {
            var connWrapper = new SQLConn();

            connWrapper.OpenConnection();
            var cmd = new SqlCommand("TracelogGetCountByVerbsAndObject", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            cmd.Parameters.Add(new SqlParameter("@verb", verb));
            cmd.Parameters.Add(new SqlParameter("@ObjectId", objectId));
            cmd.Parameters.Add(new SqlParameter("@ObjectType", objectType));

            int result = (int)cmd.ExecuteScalar();

            connWrapper.CloseConnection();
            return result;
        }

        public static System.Data.DataSet GetByTag(int projectId, string objectType, int count, int tagId)
        {
            var connWrapper = new SQLConn();

            connWrapper.OpenConnection();
            var cmd = new SqlCommand("TracelogGetByTag", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            cmd.Parameters.Add(new SqlParameter("@Object_type", objectType));
            cmd.Parameters.Add(new SqlParameter("@TopCount", count));
            cmd.Parameters.Add(new SqlParameter("@TagId", tagId));

            DataSet result = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = cmd;
            adapter.Fill(result);

            connWrapper.CloseConnection();
            return result;
        }

        public static System.Data.DataSet GetByTagAndVerbs(int projectId, string objectType, int count, int tagId, string verbList)
        {
            var connWrapper = new SQLConn();

            connWrapper.OpenConnection();
            var cmd = new SqlCommand("TracelogGetByTagAndVerbs", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            cmd.Parameters.Add(new SqlParameter("@Object_type", objectType));
            cmd.Parameters.Add(new SqlParameter("@TopCount", count));
            cmd.Parameters.Add(new SqlParameter("@TagId", tagId));
            if (!String.IsNullOrEmpty(verbList))
            {
                cmd.Parameters.Add(new SqlParameter("@verbList", verbList));
            }

            DataSet result = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();
            adapter.SelectCommand = cmd;
            adapter.Fill(result);

            connWrapper.CloseConnection();
            return result;
        }
    }
}
