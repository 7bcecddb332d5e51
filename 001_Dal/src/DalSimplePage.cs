/*
 * Reads and writes simple pages and their extended key/value properties through stored procedures.
 * Every method wraps its own SQLConn in a using block, so the connection is disposed even when a
 * call throws. Pages are fetched by id, by code within a project, or as a whole project. Save both
 * inserts and updates, depending on whether the entity carries an id. The extended-property
 * methods get, set or drop one value per key for a given page id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Entities;
using galrovex;

namespace Dal
{
    public static class DalSimplePage
    {
        /// <summary>
        /// Looks a page up by its resource id through GetSimplePage and returns the procedure's
        /// result sets as they come.
        /// </summary>
        public static DataSet Get(int resourceId)
        {
            DataSet ds = new DataSet();
            // The using block disposes the connection on both normal exit and exceptions, in
            // addition to the explicit CloseConnection.
            using (var con = new SQLConn())
            {
                con.OpenConnection();

                SqlCommand cmd = new SqlCommand("GetSimplePage", con.Connection);
                cmd.Parameters.Add(new SqlParameter("@Id", resourceId));
                cmd.CommandType = CommandType.StoredProcedure;

                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(ds);

                con.CloseConnection();
            }
            return ds;
        }

        /// <summary>
        /// Same shape as the id lookup, but it matches on the page code, scoped to one project.
        /// </summary>
        public static DataSet Get(string externalId, int projectId)
        {
            DataSet ds = new DataSet();
            using (var con = new SQLConn())
            {
                con.OpenConnection();

                SqlCommand cmd = new SqlCommand("GetSimplePageByCode", con.Connection);
                cmd.Parameters.Add(new SqlParameter("@Code", externalId));
                cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                cmd.CommandType = CommandType.StoredProcedure;

                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(ds);

                con.CloseConnection();
            }
            return ds;
        }

        /// <summary>
        /// Returns every page of a project from GetSimplePages.
        /// </summary>
        public static DataSet GetAll(int projectId)
        {
            DataSet ds = new DataSet();
            using (var con = new SQLConn())
            {
                con.OpenConnection();

                SqlCommand cmd = new SqlCommand("GetSimplePages", con.Connection);
                cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                cmd.CommandType = CommandType.StoredProcedure;

                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(ds);

                con.CloseConnection();
            }
            return ds;
        }

        /// <summary>
        /// Saves a page and returns the id reported by SaveSimplePage.
        /// </summary>
        public static int Save(EntitySimplePage simplePage)
        {
            int simplePageId = -1;
            using (var con = new SQLConn())
            {
                con.OpenConnection();

                SqlCommand cmd = new SqlCommand("SaveSimplePage", con.Connection);
                cmd.CommandType = CommandType.StoredProcedure;

                // @Id is sent only when the entity already has an id; for a page without one, the
                // parameter is left out of the call entirely.
                if (simplePage.Id.HasValue)
                {
                    cmd.Parameters.Add(new SqlParameter("@Id", simplePage.Id));
                }
                cmd.Parameters.Add(new SqlParameter("@Code", simplePage.Code));
                cmd.Parameters.Add(new SqlParameter("@Title", simplePage.Title));
                cmd.Parameters.Add(new SqlParameter("@Description", simplePage.Description));
                cmd.Parameters.Add(new SqlParameter("@ProjectId", simplePage.ProjectId));
                cmd.Parameters.Add(new SqlParameter("@GuestMode", simplePage.GuestMode));
                cmd.Parameters.Add(new SqlParameter("@Layout", simplePage.Layout));
                cmd.Parameters.Add(new SqlParameter("@ConnectedMode", simplePage.ConnectedMode));
                // The id is read from the first column of the first row. TryParse sets
                // simplePageId to 0 on a non-numeric value, so the -1 start value does not survive
                // a parse failure.
                int.TryParse(cmd.ExecuteScalar().ToString(), out simplePageId);
                con.CloseConnection();
                // Returning inside the using block still disposes the connection on the way out.
                return simplePageId;
            }
        }

        public static bool Delete(int id)
        {
            using (var sqlConn = new SQLConn())
            {
                sqlConn.OpenConnection();
                string sql = "EXEC dbo.SimplePageDelete @Id=" + id;
                int result = sqlConn.ExecuteNonQuery(sql);
                sqlConn.CloseConnection();
                // The result is true when the wrapper reports a count of zero or more, and false
                // for a negative count.
                return result >= 0;
            }
        }

        /// <summary>
        /// Returns the extended properties of all pages in a project as one DataSet.
        /// </summary>
        public static DataSet GetAllExtendedProperties(int projectId)
        {
            DataSet ds = new DataSet();
            using (var con = new SQLConn())
            {
                con.OpenConnection();

                SqlCommand cmd = new SqlCommand("SimplePageGetAllExtProp", con.Connection);
                cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
                cmd.CommandType = CommandType.StoredProcedure;

                SqlDataAdapter da = new SqlDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(ds);

                con.CloseConnection();
            }
            return ds;
        }

        public static string GetExtProp(int id, string key)
        {
            string value = string.Empty;

            using (var con = new SQLConn())
            {
                con.OpenConnection();

                SqlCommand cmd = new SqlCommand("SimplePageGetExtProp", con.Connection)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters =
                        {
                            new SqlParameter("@SimplePageId", SqlDbType.Int),
                            new SqlParameter("@EPKey", SqlDbType.VarChar, 50)
                        }
                };

                // A size of -1 declares the output as nvarchar(max), so long values come back
                // untruncated.
                SqlParameter o = new SqlParameter("@EPValue", SqlDbType.NVarChar, -1);
                o.Direction = ParameterDirection.Output;
                cmd.Parameters.Add(o);

                cmd.Parameters["@SimplePageId"].Value = id;
                cmd.Parameters["@EPKey"].Value = key;

                cmd.ExecuteNonQuery();

                // When the procedure leaves the output as DBNull, ToString yields an empty string,
                // the same as the starting value.
                value = cmd.Parameters["@EPValue"].Value.ToString();
                con.CloseConnection();
            }
            return value;
        }

        /// <summary>
        /// Writes one extended property. The length of the value decides which of two procedure
        /// parameters carries it.
        /// </summary>
        public static void SetExtProp(string key, string value, int id)
        {
            using (var con = new SQLConn())
            {
                con.OpenConnection();

                SqlCommand cmd = new SqlCommand("SimplePageSetExtProp", con.Connection)
                    {
                        CommandType = CommandType.StoredProcedure,
                    };

                cmd.Parameters.Add(new SqlParameter("@SimplePageId", SqlDbType.Int));
                cmd.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));

                // Values of up to 255 characters go to @EPValue (nvarchar 255). Longer ones go to
                // @EP_LongValue (nvarchar(max)). A null value makes value?.Length null, the
                // comparison false, and so also takes the long branch. For example, 255 characters
                // use @EPValue and 256 use @EP_LongValue.
                if (value?.Length < 256)
                {
                    cmd.Parameters.Add(new SqlParameter("@EPValue", SqlDbType.NVarChar, 255));
                }
                else
                {
                    cmd.Parameters.Add(new SqlParameter("@EP_LongValue", SqlDbType.NVarChar, -1));
                }

                cmd.Parameters["@SimplePageId"].Value = id;
                cmd.Parameters["@EPKey"].Value = key;

                // The same test as above is repeated so that the value is assigned to whichever
                // parameter was actually added.
                if (value?.Length < 256)
                {
                    cmd.Parameters["@EPValue"].Value = value;
                }
                else
                {
                    cmd.Parameters["@EP_LongValue"].Value = value;
                }

                cmd.ExecuteNonQuery();
                con.CloseConnection();
            }
        }

        /// <summary>
        /// Removes one extended property of a page through SimplePageDropExtProp.
        /// </summary>
        public static void DropExtProp(string key, int id)
        {
            using (var con = new SQLConn())
            {
                con.OpenConnection();

                SqlCommand cmd = new SqlCommand("SimplePageDropExtProp", con.Connection)
                    {
                        CommandType = CommandType.StoredProcedure,
                    };
                cmd.Parameters.Add(new SqlParameter("@SimplePageId", id));
                // A null key is sent as SQL NULL through DBNull.Value rather than as a C# null.
                cmd.Parameters.Add(new SqlParameter("@EPKey", (object)key ?? DBNull.Value));
                cmd.ExecuteNonQuery();

                con.CloseConnection();
            }
        }
    }
}
