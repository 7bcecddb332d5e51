/*
 * Persists message templates and their per-language subject and body translations. Each template
 * has a label, description, subject, body, author, project and external id. Each static method
 * opens its own SQLConn for one statement and closes it. Create binds typed parameters to a stored
 * procedure and reads the new id from an output parameter, returning -11 on failure. Update and
 * AddTranslation build SQL text through Utils.txt2sql. The translation getters return the raw
 * DataSet from a scalar SQL function, and the caller reads the single cell.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using galrovex;

namespace Dal.Emp
{
    public static class DalEmpTemplate
    {
        public static DataSet Load( int templateId)
        {

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.EMP_TemplateGetInfo @TemplateId=" + templateId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;

        }

        public static DataSet LoadByExtId( string extId, int projectId)
        {
           SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // The lookup is keyed by both external id and project id.
            string pSql = "EXEC dbo.EMP_TemplateGetByExtId @ExtId="+ Utils.txt2sql(extId) + ", @ProjectId=" + projectId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;        
        }

        public static int Create(string pLabel, string pDescr, string pSubject, string pBody, int pAuthorId, int pProjectId)
        {
            // A null or whitespace-only subject is sent as an empty string. Description and body
            // are passed as given.
            if (string.IsNullOrWhiteSpace(pSubject))
            {
                pSubject = "";
            }


            int oID = -1;

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("EMP_TemplateCreate", sqlConn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;



            // Sizes 120 and 255 match the truncation Update applies to label, description and
            // subject. Body is given no size.
            cmd.Parameters.Add(new SqlParameter("@Label", System.Data.SqlDbType.NVarChar, 120));
            cmd.Parameters.Add(new SqlParameter("@Descr", System.Data.SqlDbType.NVarChar, 255));
            cmd.Parameters.Add(new SqlParameter("@Subject", System.Data.SqlDbType.NVarChar, 255));
            cmd.Parameters.Add(new SqlParameter("@Body", System.Data.SqlDbType.NVarChar));
            cmd.Parameters.Add(new SqlParameter("@AuthorId", System.Data.SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", System.Data.SqlDbType.Int));
            SqlParameter oparameter = new SqlParameter("@TemplateId", System.Data.SqlDbType.Int);
            oparameter.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(oparameter);

            cmd.Parameters["@Label"].Value = pLabel;
            cmd.Parameters["@Descr"].Value = pDescr;
            cmd.Parameters["@Subject"].Value = pSubject;
            cmd.Parameters["@Body"].Value = pBody;
            cmd.Parameters["@AuthorId"].Value = pAuthorId;
            cmd.Parameters["@ProjectId"].Value = pProjectId;

            try
            {
                cmd.ExecuteNonQuery();
                oID = int.Parse(cmd.Parameters["@TemplateId"].Value.ToString());

            }
            catch (Exception)
            {
                // -11 marks any exception during execution or while parsing the output id.
                oID = -11;
            }

            sqlConn.CloseConnection();
            return oID;

        }

        public static int Update( string label , string description , string subject, string body, int templateId , string extId ="" )
        {
            string pSql = string.Empty;
            
            // Blank subjects become empty so the Substring and Length calls below work. Label has
            // no guard, so a null label throws.
            if (string.IsNullOrWhiteSpace(subject))
            {
                subject = "";
            }

            // When description and body are both null or empty, only label, subject, ext_id and
            // uDate are written, so the stored descr and body stay as they are. For example,
            // description null with body "" keeps both columns.
            if (string.IsNullOrEmpty(description) && string.IsNullOrEmpty(body))
            {
                pSql = "UPDATE dbo.EMP_Template SET  label = " + Utils.txt2sql(label.Substring(0 , Math.Min(120 , label.Length)) , true) + ", subject = " + Utils.txt2sql(subject.Substring(0 , Math.Min(255 , subject.Length)) ) + ", ext_id = " + Utils.txt2sql(extId) + ", uDate= GETDATE() WHERE template_id = " + templateId;
            }
            else
            {
                // This branch runs when either field has content. A null description becomes empty
                // and is written, so supplying only a body also overwrites descr with the
                // empty-string value.
                description = description ?? "";
                // Body is neither trimmed nor null-guarded. Because extId defaults to "", a call
                // that omits it overwrites ext_id with the empty-string value in both branches.
                pSql = "UPDATE dbo.EMP_Template SET  label = " + Utils.txt2sql(label.Substring(0 , Math.Min(120 , label.Length)) , true) + ", descr = " + Utils.txt2sql(description.Substring(0, Math.Min(255, description.Length))) + ", subject = " + Utils.txt2sql(subject.Substring(0, Math.Min(255, subject.Length))) + ", body = " + Utils.txt2sql(body) + ", ext_id = " + Utils.txt2sql(extId) + ", uDate= GETDATE() WHERE template_id = " + templateId;
            }

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();

            // Returns 1 whatever ExecuteNonQuery reports.
            return 1;
        }

        public static bool Drop(int templateId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.EMP_TemplateDrop @TemplateId=" + templateId;
            int result = sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();

            // A result of zero or more gives true, as in the planning Drop.
            return result >= 0;

        }

        public static DataSet GetTranslatedSubject( string pLng, int templateId)
        {
           SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // Returns the whole DataSet from a scalar function call; the translated subject is its
            // single cell.
            string pSql = "SELECT dbo.EMP_TemplateGetSubjectTranslation("+templateId+" , "+Utils.txt2sql(pLng)+")";
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;                
        }

        public static DataSet GetTranslatedBody( string pLng, int templateId)
        {

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // Like GetTranslatedSubject, but the single cell holds the translated body.
            string pSql = "SELECT dbo.EMP_TemplateGetBodyTranslation("+templateId+" , " + Utils.txt2sql(pLng) + ")";
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;        
        }

        public static int AddTranslation(string pLng , string pSubjectTranslation, string pBodyTranslation , int templateId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // Subject and body are handled independently: each is sent as NULL when null or empty
            // and as N plus its txt2sql text otherwise. For example, subject "Hi" with body ""
            // sends a subject value and a NULL body.
            string pSql = "EXEC dbo.EMP_TemplateAddTranslation @TemplateId="+ templateId+", @Lng="+Utils.txt2sql(pLng)+", @SubjectTranslation="+ (string.IsNullOrEmpty(pSubjectTranslation) ? "NULL" : "N"+ Utils.txt2sql(pSubjectTranslation) )+", @BodyTranslation="+ ( string.IsNullOrEmpty(pBodyTranslation) ? "NULL" : "N"+Utils.txt2sql(pBodyTranslation));
            sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();

            // Returns 1 regardless of what the procedure did.
            return 1;

        }
    }
}
