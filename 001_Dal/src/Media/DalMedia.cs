/*
 * Stored-procedure access for media records: fetch by id, fetch by relational id and kind, list by
 * kind, save and delete. Each method opens its own SQLConn, runs one command on its Connection,
 * and closes the connection in a finally block, so it is closed even when the command throws.
 * Media kinds come from kernel.Enums.MediaKind. MediaSave takes an EntityMedia and returns the id
 * read from the procedure's scalar result.
 */
using System.Data;
using System.Data.SqlClient;

using Entities;

using kernel.Enums;
using galrovex;

namespace Dal.Media
{
    public static class DalMedia
    {
        /// <summary>
        /// Returns the MediaGet result for one id; tables keep their default names.
        /// </summary>
        public static DataSet MediaGet(int mediaId)
        {
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();
            var cmd = new SqlCommand("MediaGet", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Id", mediaId));

            DataSet result = new DataSet();
            var adapter = new SqlDataAdapter()
            {
                SelectCommand = cmd
            };

            try
            {
                adapter.Fill(result);
            }
            finally
            {
                connWrapper.CloseConnection();
            }

            return result;
        }
        public static System.Data.DataSet MediaGet(int relationalId, int? authorId, kernel.Enums.MediaKind kind)
        {
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();
            var cmd = new SqlCommand("MediaGetByRelationalId", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@RelationalId", relationalId));
            if (authorId.HasValue)
            {
                cmd.Parameters.Add(new SqlParameter("@AuthorId", authorId));
            }
            cmd.Parameters.Add(new SqlParameter("@Kind", (int)kind));


            DataSet result = new DataSet();
            var adapter = new SqlDataAdapter()
            {
                SelectCommand = cmd
            };

            try
            {
                adapter.Fill(result);
            }
            finally
            {
                connWrapper.CloseConnection();
            }

            return result;
        }

        public static System.Data.DataSet MediaGetAll(int? pmId, MediaKind kind)
        {
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();
            var cmd = new SqlCommand("MediaGetAll", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            if (pmId.HasValue)
            {
                cmd.Parameters.Add(new SqlParameter("@AuthorId", pmId));
            }
            // The enum value itself is passed here, not cast to int as in the relational-id
            // overload, so SqlParameter infers the type from the enum's underlying integer type.
            cmd.Parameters.Add(new SqlParameter("@Kind", kind));


            DataSet result = new DataSet();
            var adapter = new SqlDataAdapter()
            {
                SelectCommand = cmd
            };

            try
            {
                adapter.Fill(result);
            }
            finally
            {
                connWrapper.CloseConnection();
            }

            return result;
        }

        public static int MediaSave(EntityMedia media)
        {
            int mediaId = -1;
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();
            var cmd = new SqlCommand("MediaSave", connWrapper.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Id", media.Id));
            cmd.Parameters.Add(new SqlParameter("@Name", media.Name));
            cmd.Parameters.Add(new SqlParameter("@Kind", media.Kind));
            cmd.Parameters.Add(new SqlParameter("@AuthorId", media.AuthorId));
            cmd.Parameters.Add(new SqlParameter("@FileName", media.FileName));
            if (media.RelationalId.HasValue)
            {
                cmd.Parameters.Add(new SqlParameter("@RelationalId", media.RelationalId));
            }

            try
            {
                // ExecuteScalar returns the first column of the first row. If its text is not a
                // number, TryParse sets mediaId to 0, so a completed call never returns the
                // initial -1.
                int.TryParse(cmd.ExecuteScalar().ToString(), out mediaId);
            }
            finally
            {
                connWrapper.CloseConnection();
            }

            return mediaId;
        }

        /// <summary>
        /// Deletes by id. Exceptions propagate to the caller after the finally block closes the
        /// connection.
        /// </summary>
        public static void MediaDelete(int mediaId)
        {
            var connWrapper = new SQLConn();
            connWrapper.OpenConnection();
            var cmd = new SqlCommand("MediaDelete", connWrapper.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters = { new SqlParameter("@Id", mediaId) }
            };

            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                connWrapper.CloseConnection();
            }
        }
    }
}
