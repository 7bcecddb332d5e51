/*
 * Reads and updates invitation rows: loading one by id, validating an email and key pair through a
 * stored procedure that outputs the matching invitation id, refreshing an invitation's date, and
 * marking it refused. Each method creates its own SQLConn, opens it and closes it after one
 * command.
 */
using System.Data;
using System.Data.SqlClient;
using galrovex;


namespace Dal.Email
{

    /// <summary>
    /// Summary description for DalInvitation
    /// </summary>
    public static class DalInvitation
    {
        public static DataSet Load(int pInvitationId)
        {

            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            string sql = "";
            sql += "EXEC dbo.invitationGetInfo @InvitationId=" + pInvitationId.ToString();

            DataSet dtb = sconn.FillDataSet(sql);
            sconn.CloseConnection();

            return dtb;
        }
        
        public static int CheckInvitation(string email, string key){
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            SqlCommand comm = new SqlCommand("invitationCheckValidity", sconn.Connection);
            comm.CommandType = CommandType.StoredProcedure;

            comm.Parameters.Add(new SqlParameter("@Email", SqlDbType.VarChar, 120));
            comm.Parameters.Add(new SqlParameter("@IKey", SqlDbType.VarChar, 255));
            SqlParameter p_invitationid = new SqlParameter("@InvitationId", SqlDbType.Int);
            p_invitationid.Direction = ParameterDirection.Output;
            comm.Parameters.Add(p_invitationid);

            //not important param but must be present with direction set to ReturnValue
            SqlParameter outPrm = new SqlParameter("@Return_Value", SqlDbType.Int);
            outPrm.Direction = ParameterDirection.ReturnValue;
            comm.Parameters.Add(outPrm);

            // Email and key are cut to 120 and 255 characters to match the declared parameter
            // sizes, so a 130-character email is checked using its first 120. A null email or key
            // throws here, before anything is executed.
            if (email.Length > 120)
            {
                email = email.Substring(0, 120);
            }
            if (key.Length > 255)
            {
                key = key.Substring(0, 255);
            }

            comm.Parameters["@Email"].Value = email;
            comm.Parameters["@IKey"].Value = key;

            comm.ExecuteNonQuery();

            sconn.CloseConnection();

            int res = -1; //invalid
            // Output parameters keep their values after the connection is closed, so reading them
            // here works. int.TryParse always assigns res: the id when the output is an integer,
            // otherwise 0, as with a DBNull output.
            int.TryParse(comm.Parameters["@InvitationId"].Value.ToString(), out res);

            return res;
        }

        public static void UpdateInvitationDate(int invitationId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            // GETDATE() stamps cdate with the database server's current time, not the
            // application's clock.
            string sql = "UPDATE Invitation SET cdate = GETDATE() WHERE invitation_id = " + invitationId.ToString();

            sconn.ExecuteNonQuery(sql);

            sconn.CloseConnection();
        }

        public static void Refuse(int invitationId)
        {
            SQLConn sconn = new SQLConn();

            sconn.OpenConnection();
            // Sets status to the literal 'R' for this invitation id; no other column changes.
            string sql = "UPDATE Invitation SET status = 'R' WHERE invitation_id = " + invitationId.ToString();

            sconn.ExecuteNonQuery(sql);

            sconn.CloseConnection();
        }

    }

}
