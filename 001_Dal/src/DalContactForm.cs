/*
 * Stores contact form requests and their extended key/value properties, and reads all forms back,
 * through stored procedures. Each method opens its own galrovex.SQLConn and closes it before
 * returning. Save sends the whole entity in one call and returns the scalar the procedure yields.
 * SetExtProp attaches one property to a form identified by an integer id. Besides the static
 * logger, no connection or state is shared between calls.
 */
using System.Data;
using System.Data.SqlClient;
using log4net;

namespace Dal
{
    public static class DalContactForm
    {
		/// <summary>
		/// One log4net logger for the class, written only by Save and SetExtProp, and only when an
		/// exception is caught.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof(DalContactForm));

        /// <summary>
        /// Save a new contact form request.
        /// </summary>
        /// <param name="entityGuestMember">EntityContactForm</param>
        /// <returns>The value returned by the save procedure, or -1 on error.</returns>
        public static int Save(Entities.EntityContactForm entityGuestMember)
        {
	        // Stays -1 when something throws before the parse, such as a failed open or a null
	        // scalar whose ToString throws. If the scalar is present but not an integer, TryParse
	        // overwrites it with 0, so the caller sees 0 rather than -1.
	        int lineNb = -1;

            try
            {
                // The using block disposes the connection even when the command throws; the
                // explicit CloseConnection inside runs only on success.
                using (galrovex.SQLConn conn = new galrovex.SQLConn())
                {
                    conn.OpenConnection();

                    // Parameters take the entity's values as they stand. Their names, spelling
                    // included, must match those of the ContactFormSave procedure.
                    using (SqlCommand cmd = new SqlCommand("ContactFormSave", conn.Connection)
                    {
                        CommandType = CommandType.StoredProcedure,
                        Parameters =
		                {
			                new SqlParameter("@Id", entityGuestMember.Id),
			                new SqlParameter("@ProjectId", entityGuestMember.ProjectId),
			                new SqlParameter("@Gender", entityGuestMember.Gender),
			                new SqlParameter("@LastName", entityGuestMember.LastName),
			                new SqlParameter("@FirstName", entityGuestMember.FirstName),
			                new SqlParameter("@Company", entityGuestMember.Company),
			                new SqlParameter("@Function", entityGuestMember.Function),
			                new SqlParameter("@Email", entityGuestMember.Email),
			                new SqlParameter("@Phone", entityGuestMember.Phone),
			                new SqlParameter("@CollaboratorsNumber", entityGuestMember.CollaboratorsNumber),
			                new SqlParameter("@Subscruption", entityGuestMember.Subscruption),
			                new SqlParameter("@CommercialInfos", entityGuestMember.CommercialInfos),
			                new SqlParameter("@Message", entityGuestMember.Message),
			                new SqlParameter("@UrgentNeed", entityGuestMember.UrgentNeed),
			                new SqlParameter("@Type", entityGuestMember.Type)
		                }
                    })
                    {
	                    // The first column of the first row is converted through its string form,
	                    // so any integer type coming back parses the same way.
	                    int.TryParse(cmd.ExecuteScalar().ToString(), out lineNb);
						  
                        conn.CloseConnection();
                    }
                }
             
            }
            catch (System.Exception ex)
            {
				// The exception is logged and swallowed, and the method returns whatever lineNb
				// held at that point.
				_log.Error(ex);
			}

            return lineNb;
        }

        /// <summary>
        /// Get all the contact forms from database.
        /// </summary>
        /// <returns>A Dataset of all the contact forms.</returns>
        public static DataSet GetAllContacts()
        {
            //Initialisation
            var conn = new galrovex.SQLConn();

            //Database call
            conn.OpenConnection();

            // The adapter fills the DataSet without a table name, so the first result table is
            // named "Table". Nothing is caught here, so a database error reaches the caller.
            SqlCommand cmd = new SqlCommand("GetAllContacts", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            var ds = new DataSet();
            var da = new SqlDataAdapter();
            da.SelectCommand = cmd;
            da.Fill(ds);
            conn.CloseConnection();

            //Return list
            return ds;
        }



        /// <summary>
        /// Save a specific extended property for a specific contact form line.
        /// </summary>
        /// <param name="pKey">string</param>
        /// <param name="pValue">NVARCHAR(255)</param>
        /// <param name="contactFormId">int</param>
        public static void SetExtProp(string pKey, string pValue, int contactFormId)
        {
            //Initialisation
            galrovex.SQLConn conn = new galrovex.SQLConn();

            //Database call
            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("ContactFormSetExtProp", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@ContactFormId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));
            // A value under 256 characters goes to @EPValue as nvarchar(255), and a longer one
            // goes to @EP_LongValue as nvarchar(max), which size -1 selects. For example, 255
            // characters go to @EPValue and 300 go to @EP_LongValue. A null pValue makes the
            // lifted comparison false, so null also takes the long branch.
            if (pValue?.Length < 256)
            {
                cmd.Parameters.Add(new SqlParameter("@EPValue", SqlDbType.NVarChar, 255));
            }
            else
            {
                cmd.Parameters.Add(new SqlParameter("@EP_LongValue", SqlDbType.NVarChar, -1));
            }

            cmd.Parameters["@ContactFormId"].Value = contactFormId;
            cmd.Parameters["@EPKey"].Value = pKey;
            // The same test is repeated so the value lands in whichever parameter was added above,
            // so the two if statements must stay in step.
            if (pValue?.Length < 256)
            {
                cmd.Parameters["@EPValue"].Value = pValue;
            }
            else
            {
                cmd.Parameters["@EP_LongValue"].Value = pValue;
            }

            try
            {
                // Failures are logged, the connection closed and the error passed on, so the caller
                // can tell that the value was not saved.
                cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
                // Closing before the rethrow keeps a failed save from leaving the connection open.
                conn.CloseConnection();
                throw;
            }

            //Other treatments
            conn.CloseConnection();
        }

    }
}
