/*
 * Reads and writes competency records, their per-language label and description translations, and
 * their links to ideas and project members. Each static method opens its own SQLConn, runs one
 * statement and closes it, and no state is kept between calls. Most methods build EXEC or SQL text
 * by concatenation: integers are appended directly and strings are passed through Utils.txt2sql.
 * Each result is then either filled into a DataSet or run as a non-query. Create instead binds
 * typed parameters on a SqlCommand over the SQLConn's Connection and reads the new id back from an
 * output parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
namespace Dal.Competencies
{
    public static class DalCompetencies
    {
        public static DataSet Load(int pCompetenciesId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // The int id is appended as its decimal text with no quoting, and the caller receives
            // the procedure's result as a DataSet.
            string pSql = "EXEC dbo.CompetenciesGetInfo @CompetenciesId=" + pCompetenciesId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;
        }

        public static DataSet LoadByLabel(string label)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.CompetenciesGetInfoByLabel @Label=" + Utils.txt2sql(label);
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;
        }

        public static DataSet LoadByExtId(int projectId, string extId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // The lookup is keyed by both the external id and the project id, so the same external
            // id can be looked up per project.
            string pSql = "EXEC dbo.CompetenciesGetInfoByExtId @ExtId=" + Utils.txt2sql(extId) + " , @ProjectId=" + projectId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;
        }

        public static int Update(string label, string descriptif, int competenciesId, string extId, int? type = null , bool? disabled = null)
        {
            // The optional columns start as empty fragments, so when type or disabled is null the
            // SET clause leaves those columns unchanged.
            string typeSect = String.Empty;
            string disabledSect = String.Empty;
            if (type.HasValue)
            {
                typeSect = ", type = "+type.Value;
            }

            if (disabled.HasValue)
            {
                // Disabled is written as 1 or 0. For example, type 3 and disabled true append ",
                // type = 3, disabled= 1" after ext_id.
                disabledSect = ", disabled= " + (disabled.Value ? "1" : "0");
            }
            // Label, descr and ext_id are always overwritten with whatever txt2sql makes of the
            // input, and only Competencies_id selects the row.
            string pSql = "UPDATE dbo.Competencies SET label = " + Utils.txt2sql(label) + ", descr = " + Utils.txt2sql(descriptif) + ", ext_id = "+Utils.txt2sql(extId)+typeSect+disabledSect+" WHERE Competencies_id = " + competenciesId;
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();

            // Returns 1 whatever ExecuteNonQuery reports.
            return 1;
        }

        public static int Create(int pProjectId, string pLabel, string pDescriptif, int? type = null)
        {
            // The result stays -1 when executing the procedure or parsing its output throws.
            int oID = -1;
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            SqlCommand cmd = new SqlCommand("CompetenciesCreate", sqlConn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            // A size of -1 makes these NVarChar(max) parameters, so label and description are not
            // cut.
            cmd.Parameters.Add(new SqlParameter("@label", System.Data.SqlDbType.NVarChar, -1));
            cmd.Parameters.Add(new SqlParameter("@descr", System.Data.SqlDbType.NVarChar, -1));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", System.Data.SqlDbType.Int));
            // @Type is added only when a value is given, so with null the procedure receives no
            // @Type argument at all.
            if (type.HasValue)
            {
                cmd.Parameters.Add(new SqlParameter("@Type", System.Data.SqlDbType.Int));
            }
            SqlParameter oparameter = new SqlParameter("@CompetenciesId", System.Data.SqlDbType.Int);
            oparameter.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(oparameter);
            cmd.Parameters["@label"].Value = pLabel;
            cmd.Parameters["@descr"].Value = pDescriptif;
            cmd.Parameters["@ProjectId"].Value = pProjectId;
            if (type.HasValue)
            {
                cmd.Parameters["@Type"].Value = type.Value;
            }
            // The catch takes every exception, so callers see only the -1 id and not the error.
            try
            {
                cmd.ExecuteNonQuery();
                // The output is read through ToString and int.Parse. A DBNull output gives an
                // empty string, which fails to parse and leaves -1.
                oID = int.Parse(cmd.Parameters["@CompetenciesId"].Value.ToString());
            }
            catch (Exception)
            {

            }
            sqlConn.CloseConnection();
            return oID;

        }
        public static int Delete(int competenciesId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.CompetenciesDelete @CompetenciesId=" + competenciesId;
            sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();

            // Returns 1 regardless of what the procedure did.
            return 1;
        }

        public static string GetTranslatedLabel(int competenciesId, string pLng)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // Calls a scalar SQL function through SELECT, so the result is a single cell.
            string pSql = "SELECT dbo.CompetenciesGetTranslation(" + competenciesId + " , " + Utils.txt2sql(pLng) + ")";
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            // Relies on FillDataSet naming its table "result". A SQL NULL comes back as DBNull,
            // whose ToString is an empty string, while an empty table throws on Rows[0].
            return ds.Tables["result"].Rows[0][0].ToString();
        }

        public static int AddTranslation(int competenciesId, string pLng, string pTranslation)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // A null or empty translation is sent as SQL NULL. Otherwise the txt2sql text is
            // prefixed with N.
            string pSql = "EXEC dbo.CompetenciesAddTranslation @CompetenciesId=" + competenciesId + ", @Lng=" + Utils.txt2sql(pLng) + ", @Translation=" + (string.IsNullOrEmpty(pTranslation) ? "NULL" : "N" + Utils.txt2sql(pTranslation));
            sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();
            return 1;

        }

        public static string GetTranslatedDescription(int competenciesId, string pLng)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "SELECT dbo.CompetenciesGetDescrTranslation(" + competenciesId + " , " + Utils.txt2sql(pLng) + ")";
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            // Reads the single cell in the same way as GetTranslatedLabel, so a NULL translation
            // yields an empty string.
            return ds.Tables["result"].Rows[0][0].ToString();
        }

        public static int AddDescrTranslation(int competenciesId, string pLng, string pTranslation)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // Follows the same NULL-or-N-prefixed rule as AddTranslation, but for the description.
            string pSql = "EXEC dbo.CompetenciesAddDescrTranslation @CompetenciesId=" + competenciesId + ", @Lng=" + Utils.txt2sql(pLng) + ", @Translation=" + (string.IsNullOrEmpty(pTranslation) ? "NULL" : "N" + Utils.txt2sql(pTranslation));
            sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();
            return 1;

        }

        public static DataSet GetIdeasByCompetencies(int competenciesId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.IdeasGetByCompetencies @CompetencyId=" + competenciesId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;
        }

        public static DataSet GetCompetenciesByIdea(int ideaId, string lng = "")
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.GetIdeaCompetencies @IdeaId=" + ideaId;
            // With the default empty lng, @Lng is left out of the call. For example, ideaId 7 with
            // lng "fr" appends ", @Lng=" plus the txt2sql form of "fr".
            if (!string.IsNullOrEmpty(lng))
            {
                pSql += ", @Lng=" + Utils.txt2sql(lng);
            }
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;
        }
        public static DataSet GetCompetenciesByPMember(int pmId, string lng = "")
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.PMCompetenciesGetByPMmId @PMemberId=" + pmId;
            // The language argument is added only when lng is non-empty, as in
            // GetCompetenciesByIdea.
            if (!string.IsNullOrEmpty(lng))
            {
                pSql += ", @Lng=" + Utils.txt2sql(lng);
            }
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;
        }
    }
}
