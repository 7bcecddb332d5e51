#region Using Directives

using System;
using System.Data;
using System.Data.SqlClient;

using galrovex;
using Entities;

#endregion

namespace Dal.Templates
{
    /// <summary>
    /// Static data access for page templates. Each method builds its own SQLConn and closes or
    /// disposes it before returning, so no connection is shared between calls.
    /// </summary>
    public static class DalTemplate
    {
        #region Methods (7) 

        // Public Methods (7) 

        #region Load

        /// <summary>
        /// Load information about a Template (or all templates)
        /// </summary>
        /// <param name="enable">when true, only enabled templates are loaded</param>
        /// <param name="templateId">identifier of the template to load, or null for all</param>
        /// <returns>Template data</returns>
        public static DataSet TemplateGet(bool? enable = false, int? templateId = null)
        {
            // Tracks whether a parameter has been written yet, so that any later parameter gets a
            // leading comma.
            bool first = true;
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // Parameters are appended as literal text. With neither argument set, the procedure
            // runs with its own defaults. For example, enable=true and templateId=5 give "EXEC
            // dbo.TemplateGet @Enable=1, @templateId=5".
            string query = "EXEC dbo.TemplateGet ";
            if (enable != null)
            {
                // Null and false both add nothing, so the default false loads all templates rather
                // than only disabled ones.
                if ((bool)enable)
                {
                    query += "@Enable=1";
                    first = false;
                }
            }
            if (templateId != null)
            {
                // When @Enable was not written, first is still true and no comma comes before this
                // parameter.
                query += (first ? "" : ", ") + "@templateId=" + templateId;
            }
            DataSet ds = tp.FillDataSet(query);
            tp.CloseConnection();
            
            return ds;
        }

        #endregion Load

        /// <summary>
        /// Load information about a template from its external id
        /// </summary>
        /// <param name="extId">external identifier</param>
        /// <returns>Template data</returns>
        public static DataSet LoadByExtId(string extId)
        {
            // The using block disposes the connection even when FillDataSet throws.
            using (SQLConn tp = new SQLConn())
            {
                // extId is passed through Utils.txt2sql before being placed in the statement text.
                string query = "EXEC dbo.TemplateGetByExtId @ExtId=" + Utils.txt2sql(extId);
                return tp.FillDataSet(query);
            }
        }

        #region Create

        /// <summary>
        /// Create a template and fill it with default datas
        /// </summary>
        /// <param name="name">template name</param>
        /// <returns>the identifier of the new template if success, otherwise -1</returns>
        public static int Create(string name, bool enabled, string view, int kind)
        {
            int enb = enabled ? 1 : 0;

            // A null name becomes an empty string, so @Name is never sent as null.
            if (name == null)
            {
                name = string.Empty;
            }

            // Stays -1 unless the procedure runs and its output parses; callers read -1 as
            // failure.
            int newId = -1;
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            SqlCommand cmd = new SqlCommand("TemplateCreate", tp.Connection)
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.Add(new SqlParameter("@Name", SqlDbType.VarChar, -1));
            cmd.Parameters.Add(new SqlParameter("@Kind", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@Enabled", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@View", SqlDbType.VarChar, -1));
            // The procedure writes the new template identifier into this output parameter.
            SqlParameter myParameter = new SqlParameter("@TemplateId", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(myParameter);

            cmd.Parameters["@Name"].Value = name;
            cmd.Parameters["@Kind"].Value = kind;
            cmd.Parameters["@Enabled"].Value = enb;
            cmd.Parameters["@View"].Value = view;

            // Any exception from the call or from parsing the output leaves newId at -1.
            try
            {
                cmd.ExecuteNonQuery();
                newId = int.Parse(cmd.Parameters["@TemplateId"].Value.ToString());
            }
            catch (Exception)
            {
            }
            // Reached on both the success and the exception path, so the connection is closed
            // either way.
            tp.CloseConnection();
            return newId;
        }

        #endregion Create

        #region Update

        /// <summary>
        /// Update a template
        /// </summary>
        /// <param name="template">template to update</param>
        public static int Update(EntityTemplate template)
        {
            // Numeric fields are concatenated directly. Text fields go through Utils.txt2sql.
            // Every column is overwritten, so unset entity fields replace the stored values.
            string query = "UPDATE dbo.Templates SET " +
                "  Name = " + Utils.txt2sql(template.Name) +
                ", Enabled = " + template.Enabled +
                ", Kind = " + template.Kind +
                ", Position = " + template.Position +
                ", Thumbnail = " + Utils.txt2sql(template.Thumbnail) +
                ", [View] = " + Utils.txt2sql(template.View) +
                ", ext_id = " + Utils.txt2sql(template.ExtId) +
                " WHERE Id = " + template.Id
                ;
            SQLConn tp = new SQLConn();
            tp.OpenConnection();
            tp.ExecuteNonQuery(query);
            tp.CloseConnection();
            // Always returns 1. The affected row count is not read, so an unknown Id still returns
            // 1.
            return 1;
        }

        #endregion Update

        #region Delete

        /// <summary>
        /// Delete a template
        /// </summary>
        /// <param name="templateId">identifier of template to delete</param>
        public static bool Delete(int templateId)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.TemplateDelete @TemplateId=" + templateId;
            // The count returned by the procedure decides the result. Zero affected rows still
            // counts as success.
            int nbRowAffected = tp.ExecuteNonQuery(query);

            tp.CloseConnection();
            return (nbRowAffected >= 0);
        }

        #endregion Delete

        #region Build title

        /// <summary>
        /// Get the translation of title for this template
        /// </summary>
        /// <param name="templateId">template id</param>
        /// <param name="pLng">language</param>
        /// <returns>translated title</returns>
        public static string GetTranslatedTitle(int templateId, string pLng)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // The scalar function is read through SELECT, which yields a single-cell result.
            string query = "SELECT dbo.templateGetTranslation(" + templateId + " , " + Utils.txt2sql(pLng) + ")";
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();
            // Reads the table named "result". An empty result set throws here instead of returning
            // a default.
            return ds.Tables["result"].Rows[0][0].ToString();
        }

        /// <summary>
        /// Add a translation
        /// </summary>
        /// <param name="templateId">identifier of translated page</param>
        /// <param name="pLng">language</param>
        /// <param name="pTranslation">translation</param>
        public static int AddTitleTranslation(int templateId, string pLng, string pTranslation)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // A null or empty translation is sent as SQL NULL. Otherwise the N prefix makes the
            // literal Unicode.
            string query = "EXEC dbo.templateAddTranslation @TemplateId=" + templateId + ", @Lng=" + Utils.txt2sql(pLng) +
                ", @Translation=" + (String.IsNullOrEmpty(pTranslation) ? "NULL" : "N" + Utils.txt2sql(pTranslation));
            tp.ExecuteNonQuery(query);

            tp.CloseConnection();
            return 1;
        }
        #endregion

        #endregion Methods
    }
}
