/*
 * Data access for email templates, project emails and their translations, each method opening its
 * own SQLConn and closing it before returning. Reads run stored procedures or scalar functions as
 * concatenated SQL text, with strings passed through Utils.txt2sql. Update writes the entity's
 * fields with a single UPDATE statement. Create is the one method using typed SqlCommand
 * parameters, and it reads the new id back from an output parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
using Entities;
namespace Dal
{
	public static class DalEmail	    
	{		
		//méthode GetEmail
        public static DataSet GetEmail(int templateId)
        {

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Runs emailtemplateGetInfo for the template id, returning its result sets unchanged.
            string txtReq = "EXEC dbo.emailtemplateGetInfo @TemplateId=" + templateId.ToString();
            DataSet ds = conn.FillDataSet(txtReq);
            
            conn.CloseConnection();
            return ( ds);
        }
		
		//méthode GetAll
		public static DataSet GetAll(string lng, int projectId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string txtReq = "EXEC dbo.projectGetEmailList @ProjectId=" + projectId.ToString();
            // @Culture is appended only for a non-empty language, so without one the procedure
            // runs with its own default for that parameter.
            if (!string.IsNullOrEmpty(lng))
                txtReq += " , @Culture=" + Utils.txt2sql(lng);
            DataSet ds = conn.FillDataSet(txtReq);
            conn.CloseConnection();
            return ds;
        }

		//méthode Get( ID )
		public static DataSet Get( int id)
        {

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string txtReq = "EXEC dbo.EmailGetInfo @EmailId=" + id.ToString();
            DataSet ds = conn.FillDataSet(txtReq);
            conn.CloseConnection();
            return (ds);
        }
		
		//méthode Get( ExtID )
		public static DataSet Get(int projectId, string extId, string culture)
        {

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Unlike GetAll, the culture is always sent, even when null or empty.
            string txtReq = "EXEC dbo.EmailGetByExtId @ExtId=" + Utils.txt2sql(extId) + " , @ProjectId=" + projectId.ToString() + " , @lng=" + Utils.txt2sql(culture);
            DataSet ds = conn.FillDataSet(txtReq);
            conn.CloseConnection();
            return (ds);
        }
		
		//méthode Update
		public static int Update(EntityEmail email)
        {
            string txtReq = "";
            // Overwrites every listed column from the entity, so a field left null or empty on the
            // entity is written as whatever Utils.txt2sql produces for it. Visible is written as 1
            // or 0.
            txtReq = "UPDATE dbo.Email SET " +
                            " title = " + Utils.txt2sql(email.Title) +
                            ", Subject = " + Utils.txt2sql(email.Subject) +
                            ", Content = " + Utils.txt2sql(email.Body) +
                            ", informations = " + Utils.txt2sql(email.Informations) +
                            ", ext_id = " + Utils.txt2sql(email.ExternalId) +
                            ", context = " + Utils.txt2sql(email.Context) +
                            ", visible = " + (email.Visible ? "1" : "0") +
                            " WHERE email_id= " + email.Id.ToString();
            SQLConn connF = new SQLConn();
            connF.OpenConnection();
            int iResult = connF.ExecuteNonQuery(txtReq);
            connF.CloseConnection();

            // The value is whatever SQLConn.ExecuteNonQuery returns for the UPDATE, passed through
            // without checking.
            return (iResult);
        }
						
		//méthode Delete
		public static bool Delete( int id)
        {

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string txtReq = "EXEC dbo.EmailDelete @EmailId=" + id.ToString();
            int res = conn.ExecuteNonQuery(txtReq);
            conn.CloseConnection();
            // Any count of zero or more counts as success; only a negative return gives false.
            return (res >= 0);


        }
				
		//méthode Create
		public static int Create(int projectId, string title, string subject, string body, string extId, string infos)
        {
            int iRetour = -1;
            //Create the Email Id
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmdCreate = new SqlCommand("EmailCreate", conn.Connection);
            cmdCreate.CommandType = CommandType.StoredProcedure;
            // Size -1 declares VarChar(max), so title, subject, body and informations have no
            // length limit here.
            cmdCreate.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1));
            cmdCreate.Parameters.Add(new SqlParameter("@Subject", SqlDbType.VarChar, -1));
            cmdCreate.Parameters.Add(new SqlParameter("@Body", SqlDbType.VarChar, -1));
            cmdCreate.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.VarChar, 50));
            cmdCreate.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmdCreate.Parameters.Add(new SqlParameter("@Informations", SqlDbType.VarChar, -1));
            SqlParameter param = new SqlParameter("@EmailId", SqlDbType.Int);
            param.Direction = ParameterDirection.Output;
            cmdCreate.Parameters.Add(param);


            cmdCreate.Parameters["@Title"].Value = title;
            cmdCreate.Parameters["@Subject"].Value = subject;
            cmdCreate.Parameters["@Body"].Value = body;            
            cmdCreate.Parameters["@ProjectId"].Value = projectId;
            cmdCreate.Parameters["@Informations"].Value = infos;
            // When extId is null or empty, @ExtId keeps a null Value, and SqlClient then sends no
            // value for it so the procedure's default applies.
            if (!string.IsNullOrEmpty(extId))
                cmdCreate.Parameters["@ExtId"].Value = extId;
            try
            {

                cmdCreate.ExecuteNonQuery();
                // The new id is read from the output parameter after execution. A DBNull output
                // becomes an empty string, fails to parse and lands in the catch.
                iRetour = Int32.Parse(cmdCreate.Parameters["@EmailId"].Value.ToString());


            }
            catch (Exception)
            {
                // Any failure, during execution or while parsing the id, returns -11; on success
                // the new email id is returned.
                iRetour = -11;
            }


            conn.CloseConnection();
            return (iRetour);

        }

        #region Translations
        public static DataSet GetTranslatedSubject(string Lng, int id)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Calls a scalar function, so the DataSet holds one table with one row and one column
            // containing the translated subject for that language.
            string txtReq = "SELECT dbo.EmailGetSubjectTranslation(" + id.ToString() + " , " + Utils.txt2sql(Lng) + ")";
            DataSet ds = conn.FillDataSet(txtReq);

            conn.CloseConnection();
            return (ds);
        }

        public static DataSet GetTranslatedBody(string Lng, int id)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string txtReq = "SELECT dbo.EmailGetBodyTranslation(" + id.ToString() + " , " + Utils.txt2sql(Lng) + ")";
            DataSet ds = conn.FillDataSet(txtReq);

            conn.CloseConnection();
            return (ds);
        }

        public static int AddSubjectTranslation(string Lng, string SubjectTranslation, int id)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Null or empty text is sent as SQL NULL. Otherwise the N prefix makes the server read
            // the literal as Unicode. The method returns 1 whatever the procedure did.
            string txtReq = "EXEC dbo.EmailAddSubjectTranslation @EmailId=" + id.ToString() + ", @Lng=" + Utils.txt2sql(Lng) + ", @Translation=" + (string.IsNullOrEmpty(SubjectTranslation) ? "NULL" : "N" + Utils.txt2sql(SubjectTranslation));
            conn.ExecuteNonQuery(txtReq);
            conn.CloseConnection();
            return (1);
        }

        public static int AddBodyTranslation(string Lng, string BodyTranslation, int id)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Same pattern as AddSubjectTranslation, applied to the body translation.
            string txtReq = "EXEC dbo.EmailAddBodyTranslation @EmailId=" + id.ToString() + ", @Lng=" + Utils.txt2sql(Lng) + ", @Translation=" + (string.IsNullOrEmpty(BodyTranslation) ? "NULL" : "N" + Utils.txt2sql(BodyTranslation));
            conn.ExecuteNonQuery(txtReq);
            conn.CloseConnection();
            return (1);
        }
	    #endregion
	}
}
