using System;
using System.Data;
using System.Data.SqlClient;
using Entities;
using galrovex;

namespace Dal.Newsletter
{
    // ReSharper disable InconsistentNaming

    public static class DalNewsletterCompo
    {
        #region Update

        /// <summary>
        /// Update to the database
        /// </summary>
        /// <param name="newsLetterCompoId">newsletter component identifier</param>
        /// <param name="type">type of object (tag or tool) in string</param>
        /// <param name="quantity">number of element that will be displayed</param>
        /// <param name="tagId">tag identifier</param>
        public static int Update(int newsLetterCompoId, int quantity, string type, int tagId)
        {
            // Builds the SET list piece by piece; each later piece starts with a comma.
            string query =
                @"UPDATE dbo.NewsLetterCompo SET   type = " + Utils.txt2sql(type);

                // An int always yields a non-empty string, so quantity is always written.
                if (!string.IsNullOrEmpty(quantity.ToString()))
                {
                    query = query + @"  , quantity = " + quantity; 
                }
            // tagId is always written, so the stored tag is replaced even when the caller passes
            // 0.
            query=query+@" , tag_Id = "+tagId;
            
            query = query +@" WHERE NewsLetterCompo_Id = " + newsLetterCompoId;


            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            tp.ExecuteNonQuery(query);

            tp.CloseConnection();

            // Always returns 1, whatever the row count.
            return 1;
        }

        #endregion Update

        #region Create

        /// <summary>
        /// Create in database
        /// </summary>
        /// <param name="pNewsLetterId">identifier of content</param>
        /// <param name="pQuantity">number of element that will be displayed</param>
        /// <param name="pType">type of object (tag or tool) in string</param>
        /// <param name="pTagId">tag identifier</param>
        public static int Create(int pNewsLetterId, int pQuantity, string pType, int pTagId)
        {
            // Stays -1 when execution or parsing of the output throws.
            int newId = -1;
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            var cmd = new SqlCommand("NewsLetterCompoCreate", tp.Connection)
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.Add(new SqlParameter("@NewsLetterId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@Quantity", SqlDbType.Int));
            // The type text is limited to 50 characters.
            cmd.Parameters.Add(new SqlParameter("@Type", SqlDbType.NVarChar, 50));
            cmd.Parameters.Add(new SqlParameter("@TagId", SqlDbType.Int));

            var myParameter = new SqlParameter("@NewsLetterCompoId", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(myParameter);

            cmd.Parameters["@NewsLetterId"].Value = pNewsLetterId;
            cmd.Parameters["@Quantity"].Value = pQuantity;
            cmd.Parameters["@Type"].Value = pType;
            cmd.Parameters["@TagId"].Value = pTagId;

            try
            {
                cmd.ExecuteNonQuery();
                newId = int.Parse(cmd.Parameters["@NewsLetterCompoId"].Value.ToString());
            }
            catch (Exception)
            {
            }
            tp.CloseConnection();

            return newId;
        }

        #endregion Create

        #region Load

        /// <summary>
        /// Load the selected content
        /// </summary>
        /// <param name="pNewsLetterCompoId">identifier of content</param>
        public static DataSet Load(int pNewsLetterCompoId)
        {
            // The using block disposes the connection after the fill or on an exception.
            using (SQLConn tp = new SQLConn())
            {
                string query = "EXEC dbo.NewsLetterCompoGetInfo @NewsLetterCompoId=" + pNewsLetterCompoId;
                return tp.FillDataSet(query);
            }
        }

        /// <summary>
        /// Load the selected content
        /// </summary>
        /// <param name="pNewsLetterId">identifier of content</param>
        public static DataSet LoadByNewsLetterId(int pNewsLetterId)
        {
            using (SQLConn tp = new SQLConn())
            {
                string query = "EXEC dbo.NewsLetterCompoGetInfoByNewsLetterId @NewsLetterId=" + pNewsLetterId;
                return tp.FillDataSet(query);
            }
        }

        #endregion Load
        #region Delete

        /// <summary>
        /// Delete the selected content
        /// </summary>
        /// <param name="newsletterCompoId">identifier</param>
        public static int Delete(int newsletterCompoId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.NewsLetterCompoDelete @NewsLetterCompoId=" + newsletterCompoId;
            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
            // Always returns 1; the procedure's row count is not read.
            return 1;
        }

        #endregion Delete
    }
}
