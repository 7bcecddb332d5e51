/*
 * Reads, saves and deletes thematics through stored procedures on a SQLConn that each method opens
 * and closes itself. Reads return the procedures' result sets as a DataSet, and several of them
 * also pass an extended-property key used on the database side. Save sends every field of an
 * EntityThematic in one call and returns the id the procedure selects. Missing publish dates are
 * replaced by the SQL datetime limits.
 */
using System.Data;
using System.Data.SqlClient;
using Entities;

namespace Dal
{
    public static class DalThematic
    {
        /// <summary>
        /// Returns the details of one thematic, passing the extended-property key along with the
        /// id.
        /// </summary>
        public static DataSet Get(int thematicId, string ideaExtPropKeyThematic)
        {
            //param - thematicID; ideaExtPropKeyThematic
            DataSet ds = new DataSet();
            galrovex.SQLConn conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand myCmd = new SqlCommand("ThematicGetInformation", conn.Connection);
            myCmd.Parameters.Add(new SqlParameter("@ThematicId", thematicId));
            myCmd.Parameters.Add(new SqlParameter("@IdeaExtPropKeyThematic", ideaExtPropKeyThematic));
            myCmd.CommandType = CommandType.StoredProcedure;
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = myCmd;
            da.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Returns the thematics linked to one tag.
        /// </summary>
        public static DataSet GetByTagId(int tagId)
        {
            //param - tagId
            DataSet ds = new DataSet();
            galrovex.SQLConn conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand myCmd = new SqlCommand("ThematicsGetByTagId", conn.Connection);
            myCmd.Parameters.Add(new SqlParameter("@TagId", tagId));
            myCmd.CommandType = CommandType.StoredProcedure;
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = myCmd;
            da.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Deletes a thematic through ThematicDelete with the same key used for reads.
        /// </summary>
        public static bool Delete(int thematicId, string ideaExtPropKeyThematic)
        {
            //params : thematicID; ideaExtPropKeyThematic
            //return - true si delete ok
            galrovex.SQLConn conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand myCmd = new SqlCommand("ThematicDelete", conn.Connection);
            myCmd.Parameters.Add(new SqlParameter("@ThematicId", thematicId));
            myCmd.Parameters.Add(new SqlParameter("@IdeaExtPropKeyThematic", ideaExtPropKeyThematic));
            myCmd.CommandType = CommandType.StoredProcedure;
            int result = myCmd.ExecuteNonQuery();
            conn.CloseConnection();
            // Any non-negative row count from ExecuteNonQuery counts as success, so a count of 0
            // still returns true.
            return (result >= 0);
        }

        /// <summary>
        /// Sends every thematic field to ThematicCreate and returns the id from the first column of
        /// its first row.
        /// </summary>
        public static int Save(EntityThematic entityThematic)
        {
            //return -> id
            galrovex.SQLConn conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand myCmd = new SqlCommand("ThematicCreate", conn.Connection);
            myCmd.CommandType = CommandType.StoredProcedure;
            myCmd.Parameters.Add(new SqlParameter("@ThematicId", System.Data.SqlDbType.Int));
            myCmd.Parameters.Add(new SqlParameter("@TagId", System.Data.SqlDbType.Int));
            myCmd.Parameters.Add(new SqlParameter("@Color", System.Data.SqlDbType.NVarChar));
            myCmd.Parameters.Add(new SqlParameter("@PathVideo", System.Data.SqlDbType.NVarChar));
            myCmd.Parameters.Add(new SqlParameter("@Community", System.Data.SqlDbType.NVarChar));
            myCmd.Parameters.Add(new SqlParameter("@CommunityName", System.Data.SqlDbType.NVarChar));
            myCmd.Parameters.Add(new SqlParameter("@Enable_News", System.Data.SqlDbType.Bit));
            myCmd.Parameters.Add(new SqlParameter("@Publish", System.Data.SqlDbType.Bit));
            myCmd.Parameters.Add(new SqlParameter("@Template", System.Data.SqlDbType.Int));
            myCmd.Parameters.Add(new SqlParameter("@PublishStartDate", System.Data.SqlDbType.DateTime));
            myCmd.Parameters.Add(new SqlParameter("@PublishEndDate", System.Data.SqlDbType.DateTime));
            myCmd.Parameters[0].Value = entityThematic.ThematicId;
            // The entity's ThemeId property is what fills the @TagId parameter.
            myCmd.Parameters[1].Value = entityThematic.ThemeId;
            myCmd.Parameters[2].Value = entityThematic.Color;
            myCmd.Parameters[3].Value = entityThematic.PathVideo;
            myCmd.Parameters[4].Value = entityThematic.Community;
            myCmd.Parameters[5].Value = entityThematic.CommunityName;
            myCmd.Parameters[6].Value = entityThematic.EnableNews;
            myCmd.Parameters[7].Value = entityThematic.Publish;
            myCmd.Parameters[8].Value = entityThematic.Template;
            // A missing start date is sent as SqlDateTime.MinValue (1753-01-01), and a missing end
            // date below as SqlDateTime.MaxValue (9999-12-31). This way both parameters always
            // carry a date, and an open range covers every date SQL Server's datetime can hold.
            if (entityThematic.PublishStartDate.HasValue)
            {
                myCmd.Parameters[9].Value = entityThematic.PublishStartDate.Value;
            }
            else
            {
                myCmd.Parameters[9].Value = System.Data.SqlTypes.SqlDateTime.MinValue;
            }
            if (entityThematic.PublishEndDate.HasValue)
            {
                myCmd.Parameters[10].Value = entityThematic.PublishEndDate;
            }
            else
            {
                myCmd.Parameters[10].Value = System.Data.SqlTypes.SqlDateTime.MaxValue;
            }
            int id = -1;
            // ExecuteScalar gives null when the procedure returns no rows, and then id stays -1.
            object resultSql = myCmd.ExecuteScalar();
            if (resultSql != null)
            {
                // A non-numeric result makes TryParse set id to 0 rather than keep -1.
                int.TryParse(resultSql.ToString(), out id);
            }
            conn.CloseConnection();
            return id;
        }

        /// <summary>
        /// Returns all thematics of a project, with the same extended-property key passed through.
        /// </summary>
        public static DataSet GetAllByProject(int projectId, string ideaExtPropKeyThematic)
        {
            //params : projectId; ideaExtPropKeyThematic
            DataSet ds = new DataSet();
            galrovex.SQLConn conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand myCmd = new SqlCommand("ThematicsGetAllByProject", conn.Connection);
            myCmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            myCmd.Parameters.Add(new SqlParameter("@IdeaExtPropKeyThematic", ideaExtPropKeyThematic));
            myCmd.CommandType = CommandType.StoredProcedure;
            SqlDataAdapter da = new SqlDataAdapter();
            da.SelectCommand = myCmd;
            da.Fill(ds);
            conn.CloseConnection();
            return ds;
        }
    }
}
