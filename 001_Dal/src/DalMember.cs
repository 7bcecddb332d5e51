/*
 * Provides static data-access calls for member records: look-ups by email, name or external id,
 * profile and password updates, sign-up and sign-in, invitations, persistent-login tokens,
 * additional emails, badge and experience queries, and app connection identifiers. Each public
 * method that reaches the database opens a fresh SQLConn, runs one stored procedure or SQL
 * statement on it, and calls CloseConnection after the command runs; no connection or command is
 * shared between calls, and the class keeps no state apart from its logger. String inputs travel
 * as SqlParameters, while integer ids and the two notification flags are spliced into the SQL text
 * as literals. Results come back through ExecuteScalar, output parameters, the procedure's RETURN
 * value, or DataSets filled either by SQLConn.FillDataSet from raw text or by the local
 * FillDataSet helper from a prepared command.
 */
using log4net;
using galrovex;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Dal
{
    public static class DalMember
    {
        /// <summary>
        /// Logger used only by AddAppConnection, to record the exception it catches before
        /// returning a default Guid.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DalMember));

        /// <summary>
        /// Converts a C# null string to DBNull.Value so AddWithValue sends SQL NULL. ADO.NET treats
        /// a parameter whose Value is null as not supplied, which makes the statement fail.
        /// Non-null strings pass through unchanged.
        /// </summary>
        private static object DbValue(string value)
        {
            return (object)value ?? DBNull.Value;
        }

        /// <summary>
        /// Runs a prepared command through a SqlDataAdapter and returns each result set it yields
        /// as a table of a new DataSet. Callers open the command's connection first, and Fill
        /// leaves an already open connection open, so callers still call CloseConnection
        /// themselves. A statement that yields no result set, such as an UPDATE, leaves the DataSet
        /// with no tables.
        /// </summary>
        private static DataSet FillDataSet(SqlCommand cmd)
        {
            DataSet data = new DataSet();
            using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                adapter.Fill(data);
            return data;
        }

        #region GetMemberIdByName

        public static int GetMemberByEmail(string email)
        {
            // Looks up a member id through memberGetByEmail using ExecuteScalar, which reads the
            // first column of the first row. The email is sent as given, with no lowercasing or
            // truncation.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberGetByEmail",
                Parameters = { new SqlParameter("@Email", email) }
            };

            object obj = cmd.ExecuteScalar();
            conn.CloseConnection();

            int memberId = -1;

            // ExecuteScalar yields null when the procedure returns no row, so the -1 default
            // stands for not found; a value that is not a boxed int would make the cast throw.
            if (obj != null)
                memberId = (int)obj;

            return memberId;
        }

        // Retrive the Member Id based on First Name and Last Name
        public static int GetMemberIdByName(string lastName, string firstName)
        {
            // Same pattern as GetMemberByEmail but matched on both name parts through
            // memberGetByName, with the last name as the first argument. If several rows come
            // back, only the first column of the first row is used.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberGetByName",
                Parameters = { new SqlParameter("@LastName", lastName), new SqlParameter("@FirstName", firstName) }
            };

            object obj = cmd.ExecuteScalar();
            conn.CloseConnection();

            int memberId = -1;

            // A null from ExecuteScalar (no matching row) leaves the -1 result.
            if (obj != null)
                memberId = (int)obj;

            return memberId;
        }

        #endregion GetMemberIdByName

        #region Load

        public static DataSet Load(int pMemberId)
        {
            // Runs memberGetInfo through SQLConn.FillDataSet with the id inlined into the EXEC
            // text; pMemberId 42 gives "EXEC dbo.memberGetInfo @MemberId=42". Each result set the
            // procedure returns becomes a table in the DataSet.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.memberGetInfo @MemberId=" + pMemberId.ToString();
            DataSet data = conn.FillDataSet(sql);
            conn.CloseConnection();
            return data;
        }
        public static DataSet GetByPMID(int pMemberId)
        {
            // Same as Load, but calls memberGetInfoByPMID with the value bound to @PMemberId
            // rather than @MemberId.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.memberGetInfoByPMID @PMemberId=" + pMemberId.ToString();
            DataSet data = conn.FillDataSet(sql);
            conn.CloseConnection();
            return data;
        }

        #endregion Load

        #region Update

        public static int Update(string email, string firstName, string lastName, string country, string culture,
                                    string bio, string twitter, string website, bool emailNotification,
                                    bool customAvatar, string avatarFileName, int memberId)
        {
            // Builds one UPDATE of every profile column for the row with this member id. The
            // booleans become literal 1 or 0 in the text, so emailNotification true and
            // customAvatar false give "notification = 1, usecustomavatar = 0". All string fields
            // go through the named parameters added below.
            string sql = "UPDATE dbo.Member" +
                            " SET " +
                            " email = @Email" +
                            ", fname = @FName" +
                            ", lname = @LName" +
                            ", country = @Country" +
                            ", culture = @Culture" +
                            ", bio = @Bio" +
                            ", twitter = @Twitter" +
                            ", website = @Website" +
                            ", notification = " + ((emailNotification) ? "1" : "0") +
                            ", usecustomavatar = " + ((customAvatar) ? "1" : "0") +
                            ", avatarfilename = @AvatarFileName" +
                            " WHERE member_id = " + memberId.ToString();

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            // Email and first name are cut to 120 characters and last name to 255 before binding;
            // a 130-character email keeps its first 120. These three are used directly rather than
            // through DbValue, so they must be non-null.
            cmd.Parameters.AddWithValue("@Email", email.Substring(0, Math.Min(120, email.Length)));
            cmd.Parameters.AddWithValue("@FName", firstName.Substring(0, Math.Min(120, firstName.Length)));
            cmd.Parameters.AddWithValue("@LName", lastName.Substring(0, Math.Min(255, lastName.Length)));
            // The optional fields go through DbValue, so a null argument sets the column to SQL
            // NULL instead of failing. They are not truncated here.
            cmd.Parameters.AddWithValue("@Country", DbValue(country));
            cmd.Parameters.AddWithValue("@Culture", DbValue(culture));
            cmd.Parameters.AddWithValue("@Bio", DbValue(bio));
            cmd.Parameters.AddWithValue("@Twitter", DbValue(twitter));
            cmd.Parameters.AddWithValue("@Website", DbValue(website));
            cmd.Parameters.AddWithValue("@AvatarFileName", DbValue(avatarFileName));
            cmd.ExecuteNonQuery();
            conn.CloseConnection();
            // Returns 1 once ExecuteNonQuery completes, whatever number of rows matched. A failure
            // surfaces as an exception rather than as another return code.
            return 1;
        }

        public static int UpdateLastConnection(int memberId)
        {
            // lastconn is set with the server's GETDATE(), so the stored time follows the database
            // clock, not the caller's. Returns 1 unconditionally after the statement runs.
            string sql = "UPDATE dbo.Member SET lastconn = GETDATE() WHERE member_id = " + memberId.ToString();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(sql);
            conn.CloseConnection();
            return 1;
        }

        #endregion Update

        #region MemberSignUp

        // Common Method
        public static int MemberSignUp(string email, string firstName, string lastName, string country, string password)
        {
            // Registers a member through memberSignUp and returns the new id from the @MemberId
            // output parameter. The -1 start value is overwritten on both paths of the try below:
            // the parsed id on success, or -11 on any exception. Callers therefore see -11 for any
            // database or parse failure inside the try.
            int ret = -1;
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberSignUp"
            };
            // Parameter types and sizes match the values prepared below: varchar(120) email,
            // nvarchar names and password, char(2) country. The code cuts email, names and country
            // to these lengths before assigning them.
            cmd.Parameters.Add(new SqlParameter("@Email", SqlDbType.VarChar, 120));
            cmd.Parameters.Add(new SqlParameter("@FName", SqlDbType.NVarChar, 120));
            cmd.Parameters.Add(new SqlParameter("@LName", SqlDbType.NVarChar, 255));
            cmd.Parameters.Add(new SqlParameter("@Country", SqlDbType.Char, 2));
            cmd.Parameters.Add(new SqlParameter("@Password", SqlDbType.NVarChar, 255));
            SqlParameter pmemberId = new SqlParameter("@MemberId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(pmemberId);

            email = email.ToLower();
            if (email.Length > 120)
                email = email.Substring(0, 120);
            if (firstName.Length > 120)
                firstName = firstName.Substring(0, 120);
            if (lastName.Length > 255)
                lastName = lastName.Substring(0, 255);
            if (country.Length > 2)
                country = country.Substring(0, 2);
            cmd.Parameters["@Email"].Value = email;
            cmd.Parameters["@FName"].Value = firstName;
            cmd.Parameters["@LName"].Value = lastName;
            cmd.Parameters["@Country"].Value = country;
            cmd.Parameters["@Password"].Value = password;
            try
            {
                cmd.ExecuteNonQuery();
                // The output value is converted to a string and parsed. If the procedure leaves
                // @MemberId NULL, ToString gives an empty string, int.Parse throws, and the catch
                // turns that into -11.
                ret = Int32.Parse(cmd.Parameters["@MemberId"].Value.ToString());
            }
            catch (Exception ex)
            {
                ret = -11;
            }
            conn.CloseConnection();
            return ret;
        }

        // External autoregister method
        public static int AutoRegister(string externalId, string email, string firstName, string lastName)
        {
            // External-account variant of MemberSignUp that calls memberAutoRegister with an
            // external id instead of a password and country. The return convention is the same:
            // the output @MemberId on success, or -11 when execution or parsing throws.
            int ret = -1;
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberAutoRegister"
            };
            cmd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.VarChar, 50));
            cmd.Parameters.Add(new SqlParameter("@Email", SqlDbType.VarChar, 120));
            cmd.Parameters.Add(new SqlParameter("@FName", SqlDbType.NVarChar, 120));
            cmd.Parameters.Add(new SqlParameter("@LName", SqlDbType.NVarChar, 255));
            SqlParameter pmemberId = new SqlParameter("@MemberId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(pmemberId);

            // The external id is cut to 50 characters to fit its varchar(50) parameter. The email
            // is lowercased and then cut to 120, and the names are cut to 120 and 255.
            email = email.ToLower();
            if (externalId.Length > 50)
                externalId = externalId.Substring(0, 50);
            if (email.Length > 120)
                email = email.Substring(0, 120);
            if (firstName.Length > 120)
                firstName = firstName.Substring(0, 120);
            if (lastName.Length > 255)
                lastName = lastName.Substring(0, 255);
            cmd.Parameters["@ExtId"].Value = externalId;
            cmd.Parameters["@Email"].Value = email;
            cmd.Parameters["@FName"].Value = firstName;
            cmd.Parameters["@LName"].Value = lastName;
            try
            {
                cmd.ExecuteNonQuery();
                ret = Int32.Parse(cmd.Parameters["@MemberId"].Value.ToString());
            }
            catch (Exception ex)
            {
                ret = -11;
            }
            conn.CloseConnection();
            return ret;
        }

        #endregion MemberSignUp

        #region MemberSignIn

        // the Command return 3 params
        // @MemberId Integer - return
        // @Password - return
        // @Return_Value - return
        public static SqlCommand MemberSignIn(string pEmail)
        {
            // Returns the executed SqlCommand itself, so the caller reads the output and return
            // values from its Parameters collection. ExecuteNonQuery fills those values, and they
            // stay readable on the command after CloseConnection.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberSignIn",
                Parameters = { new SqlParameter("@Email", SqlDbType.VarChar, 120) }
            };
            SqlParameter pmemberId = new SqlParameter("@MemberId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(pmemberId);
            SqlParameter pPassword = new SqlParameter("@Password", SqlDbType.NVarChar, 255) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(pPassword);
            SqlParameter pReturn = new SqlParameter("@Return_Value", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(pReturn);
            string email = pEmail.Trim().ToLower();
            if (email.Length > 120)
                email = email.Substring(0, 120);
            cmd.Parameters["@Email"].Value = email;
            cmd.ExecuteNonQuery();
            conn.CloseConnection();
            return cmd;
        }

        #endregion MemberSignIn

        #region GetProjects

        public static DataSet GetProjects(int memberId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // Inlines the member id into the EXEC text, as Load does, and returns
            // memberGetProjects' result sets as they are.
            string sql = "EXEC dbo.memberGetProjects @MemberId=" + memberId.ToString();
            DataSet data = conn.FillDataSet(sql);
            conn.CloseConnection();
            return data;
        }

        #endregion GetProjects

        #region HasProjectAccess

        public static bool HasProjectAccess(int pProjectId, int memberId)
        {
            // Calls memberHasProjectAccess and reads its RETURN value. The result is true only
            // when that value is exactly 1; 0, 2 or any other integer gives false.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberHasProjectAccess",
                Parameters = { new SqlParameter("@MemberId", SqlDbType.Int),
                                new SqlParameter("@ProjectId", SqlDbType.Int)
                }
            };

            SqlParameter preturnvalue = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(preturnvalue);

            cmd.Parameters["@MemberId"].Value = memberId;
            cmd.Parameters["@ProjectId"].Value = pProjectId;

            cmd.ExecuteNonQuery();

            conn.CloseConnection();

            return (int.Parse(cmd.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        #endregion HasProjectAccess

        #region GetProjectMemberId

        // Return the ProjectMemberId if the member has access to the project, else -1
        public static int GetProjectMemberId(int pProjectId, int memberId, bool includeDisabled = false)
        {
            // The procedure writes the id into the @ProjectMemberId output. includeDisabled
            // defaults to false and is passed through as a bit; what it changes is up to the
            // procedure.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberGetProjectMemberId",
                Parameters = { new SqlParameter("@MemberId", SqlDbType.Int),
                                new SqlParameter("@ProjectId", SqlDbType.Int),
                                new SqlParameter("@IncludeDisabled", SqlDbType.Bit)
                }
            };

            SqlParameter ppmid = new SqlParameter("@ProjectMemberId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(ppmid);

            cmd.Parameters["@MemberId"].Value = memberId;
            cmd.Parameters["@ProjectId"].Value = pProjectId;
            cmd.Parameters["@IncludeDisabled"].Value = includeDisabled;

            cmd.ExecuteNonQuery();

            // The output is parsed while the connection is still open. If the procedure left it
            // NULL, the empty string from ToString would make int.Parse throw, so the -1 described
            // above depends on the procedure setting that value.
            int ret = int.Parse(cmd.Parameters["@ProjectMemberId"].Value.ToString());
            conn.CloseConnection();
            return ret;
        }

        #endregion GetProjectMemberId

        #region AcceptInvitation

        public static int AcceptInvitation(string pIEmail, string pIKey, int memberId)
        {
            // Sends the invitation email and key, with the accepting member's id, to
            // memberAcceptInvitation. The procedure's RETURN value is returned as it is, with no
            // mapping to a boolean.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberAcceptInvitation",
                Parameters = { new SqlParameter("@MemberId", SqlDbType.Int),
                                new SqlParameter("@Email", SqlDbType.VarChar, 120),
                                new SqlParameter("@IKey", SqlDbType.VarChar, 255)
                }
            };

            SqlParameter preturnvalue = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(preturnvalue);

            cmd.Parameters["@MemberId"].Value = memberId;
            cmd.Parameters["@Email"].Value = pIEmail;
            cmd.Parameters["@IKey"].Value = pIKey;
            cmd.ExecuteNonQuery();
            conn.CloseConnection();
            // Read after CloseConnection; the return parameter keeps the value set during
            // ExecuteNonQuery.
            int ret = int.Parse(cmd.Parameters["@Return_Value"].Value.ToString());
            return ret;
        }

        #endregion AcceptInvitation

        #region UpdateActivity

        public static void UpdateActivity(int memberId)
        {
            // Runs memberUpdateActivity with the id inlined. Nothing is read back, and errors
            // propagate as exceptions.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.memberUpdateActivity @MemberId=" + memberId.ToString();
            conn.ExecuteNonQuery(sql);
            conn.CloseConnection();
        }

        #endregion UpdateActivity

        #region Logout

        public static void Logout(int memberId)
        {
            // Same shape as UpdateActivity but calls memberLogOut; the member id is the only
            // input.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.memberLogOut @MemberId=" + memberId.ToString();
            conn.ExecuteNonQuery(sql);
            conn.CloseConnection();
        }

        #endregion Logout

        #region Additional emails

        public static DataSet GetAdditionalEmails(int memberId)
        {
            // Returns the member's additional addresses from memberGetAdditionalEmails as a
            // DataSet.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.memberGetAdditionalEmails @MemberId=" + memberId.ToString();
            DataSet data = conn.FillDataSet(sql);
            conn.CloseConnection();
            return data;
        }

        public static void AddAdditionalEmail(string pEmail, int memberId)
        {
            // The address is trimmed, and an empty or whitespace-only input is ignored without
            // touching the database; "   " trims to "" and the method returns at once.
            string email = pEmail.Trim();
            if (!string.IsNullOrEmpty(email))
            {
                SQLConn conn = new SQLConn();
                conn.OpenConnection();
                // The text mixes an inlined member id with the batch parameter @Email, which the
                // EXEC forwards to the procedure's own @Email; id 7 gives "EXEC
                // dbo.memberAddAdditionalEmail @MemberId=7, @Email=@Email".
                string sql = "EXEC dbo.memberAddAdditionalEmail @MemberId=" + memberId.ToString() + ", @Email=@Email";
                SqlCommand cmd = new SqlCommand(sql, conn.Connection);
                // Lowercased, so lookups in AdditionalEmailExists and GetByAdditionalEmail, which
                // also lowercase, send the same text.
                cmd.Parameters.AddWithValue("@Email", email.ToLower());
                cmd.ExecuteNonQuery();
                conn.CloseConnection();
            }
        }

        public static void RemoveAdditionalEmail(string pEmail, int memberId)
        {
            // Applies the same trim, empty check and lowercasing as AddAdditionalEmail, so a
            // removal sends the same form that adding sent.
            string email = pEmail.Trim();
            if (!string.IsNullOrEmpty(email))
            {
                SQLConn conn = new SQLConn();
                conn.OpenConnection();
                string sql = "EXEC dbo.memberRemoveAdditionalEmail @MemberId=" + memberId.ToString() + ", @Email=@Email";
                SqlCommand cmd = new SqlCommand(sql, conn.Connection);
                cmd.Parameters.AddWithValue("@Email", email.ToLower());
                cmd.ExecuteNonQuery();
                conn.CloseConnection();
            }
        }

        public static DataSet AdditionalEmailExists(string email)
        {
            // Uses a prepared command and the local FillDataSet helper because the email needs a
            // parameter. The answer comes back as result sets, not as a flag. The email is
            // lowercased here but not trimmed.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.memberAdditionalEmailExists @Email=@Email";
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.AddWithValue("@Email", email.ToLower());
            DataSet data = FillDataSet(cmd);
            conn.CloseConnection();
            return data;
        }

        public static DataSet GetByAdditionalEmail(string email)
        {
            // Same as AdditionalEmailExists, but calls memberGetByAdditionalEmail and returns
            // whatever result sets that procedure produces.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.memberGetByAdditionalEmail @Email=@Email";
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.AddWithValue("@Email", email.ToLower());
            DataSet data = FillDataSet(cmd);
            conn.CloseConnection();
            return data;
        }

        #endregion Additional emails

        #region MemberCheckPersistentAuth

        public static bool MemberCheckPersistentAuth(int pMemberId, string pToken, string pNewToken)
        {
            // Passes the member id, the current token and a new token to memberCheckPersistentAuth
            // in one call. The result is true only when the procedure RETURNs exactly 1.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberCheckPersistentAuth",
                Parameters = { new SqlParameter("@MemberId", SqlDbType.Int),
                                new SqlParameter("@Token", SqlDbType.VarChar, 255),
                                new SqlParameter("@NewToken", SqlDbType.VarChar, 255)
                }
            };

            SqlParameter preturnvalue = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(preturnvalue);

            cmd.Parameters["@MemberId"].Value = pMemberId;
            cmd.Parameters["@Token"].Value = pToken;
            cmd.Parameters["@NewToken"].Value = pNewToken;
            cmd.ExecuteNonQuery();

            conn.CloseConnection();

            return (int.Parse(cmd.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        #endregion MemberCheckPersistentAuth

        #region MemberAddConnInfo

        public static void MemberUpdateConnInfo(int pMemberId)
        {
            // Runs memberUpdateConnInfo with the id inlined; no result is read.
            string sql = "EXEC dbo.memberUpdateConnInfo @MemberId=" + pMemberId.ToString();
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(sql);
            conn.CloseConnection();
        }

        #endregion MemberAddConnInfo

        #region DisablePersistentAuth

        public static void DisablePersistentAuth(string pToken, int memberId)
        {
            // pToken goes through DbValue, so a null token is sent as SQL NULL rather than leaving
            // @Token unsupplied.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.memberDisablePersistentAuth @MemberId=" + memberId.ToString() + ", @Token=@Token";
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.AddWithValue("@Token", DbValue(pToken));
            cmd.ExecuteNonQuery();
            conn.CloseConnection();
        }

        #endregion DisablePersistentAuth

        #region MemberBadgeGetInfo

        public static DataSet MemberBadgeGetInfoBy(int pBadgeId, int pProjectId, int pMemberId)
        {
            // Named arguments in the EXEC text make their order irrelevant. The method takes
            // badge, project, member but writes badge, member, project: (3, 9, 42) gives
            // "@BadgeId=3, @MemberId=42, @ProjectId=9".
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.MemberBadgeGetInfoBy @BadgeId=" + pBadgeId.ToString() + ", @MemberId=" + pMemberId.ToString() + ", @ProjectId=" + pProjectId.ToString();
            DataSet data = conn.FillDataSet(sql);
            conn.CloseConnection();
            return data;
        }

        #endregion MemberBadgeGetInfo

        #region MemberBadgeGetInfo

        public static DataSet MemberGetExperienceInfoBy(int pMemberId, int pProjectId, int pConsumerId)
        {
            // Inlines the member, project and consumer ids for MemberExperienceGetInfoBy; (42, 9,
            // 1) gives "@MemberId=42, @ProjectId=9, @ConsumerId=1".
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.MemberExperienceGetInfoBy @MemberId=" + pMemberId.ToString() + ", @ProjectId=" + pProjectId.ToString() + ", @ConsumerId=" + pConsumerId.ToString();
            DataSet data = conn.FillDataSet(sql);
            conn.CloseConnection();
            return data;
        }

        public static DataSet MemberGetExperiencePointsWin(int pMemberId, int pProjectId, int pConsumerId)
        {
            // Sends the same three ids as MemberGetExperienceInfoBy, but to
            // MemberExperienceGetPointsWin.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.MemberExperienceGetPointsWin @MemberId=" + pMemberId.ToString() + ", @ProjectId=" + pProjectId.ToString() + ", @ConsumerId=" + pConsumerId.ToString();
            DataSet data = conn.FillDataSet(sql);
            conn.CloseConnection();
            return data;
        }

        #endregion MemberBadgeGetInfo

        #region MemberBadgeScaleByValue

        public static DataSet MemberBadgeScaleByValue(int pBadgeId, int NewValue)
        {
            // Passes the badge id and NewValue to BadgeScaleByValue as @BadgeId and @Value and
            // returns its result sets.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.BadgeScaleByValue @BadgeId=" + pBadgeId.ToString() + ", @Value=" + NewValue.ToString();
            DataSet data = conn.FillDataSet(sql);
            conn.CloseConnection();
            return data;
        }

        #endregion MemberBadgeScaleByValue

        #region EmailExists

        public static bool EmailExists(string email)
        {
            // True only when memberEmailExists RETURNs 1. The email is cut to 120 characters but
            // neither trimmed nor lowercased here, so callers pass it in the form they want
            // compared.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberEmailExists",
                Parameters = { new SqlParameter("@Email", SqlDbType.VarChar, 120) }
            };
            SqlParameter preturnvalue = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(preturnvalue);
            if (email.Length > 120)
                email = email.Substring(0, 120);
            cmd.Parameters["@Email"].Value = email;
            cmd.ExecuteNonQuery();
            conn.CloseConnection();

            return (int.Parse(cmd.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        #endregion EmailExists

        #region GetMemberIdFromExtId

        public static int GetMemberIdFromExtId(string extId)
        {
            // The procedure's RETURN value is handed back unchanged as the result. External ids
            // over 50 characters are cut first, so two ids that share their first 50 characters
            // are looked up the same way.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberExtIdExists",
                Parameters = { new SqlParameter("@ExtId", SqlDbType.VarChar, 50) }
            };
            SqlParameter preturnvalue = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(preturnvalue);
            if (extId.Length > 50)
                extId = extId.Substring(0, 50);
            cmd.Parameters["@ExtId"].Value = extId;
            cmd.ExecuteNonQuery();
            conn.CloseConnection();

            return int.Parse(cmd.Parameters["@Return_Value"].Value.ToString());
        }

        #endregion GetMemberIdFromExtId

        #region ConfirmRegistration

        public static bool ConfirmRegistration(string email, string key, int projectId)
        {
            // Sends the email (at most 120 characters), the confirmation key (at most 255) and the
            // project id to memberConfirm. The result is true only when it RETURNs 1.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberConfirm",
                Parameters = {
                    new SqlParameter("@Email", SqlDbType.VarChar, 120),
                    new SqlParameter("@CKey", SqlDbType.VarChar, 255),
                    new SqlParameter("@ProjectId", SqlDbType.Int)
                }
            };
            SqlParameter preturnvalue = new SqlParameter("@Return_Value", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(preturnvalue);
            if (email.Length > 120)
                email = email.Substring(0, 120);
            if (key.Length > 255)
                key = key.Substring(0, 255);
            cmd.Parameters["@Email"].Value = email;
            cmd.Parameters["@CKey"].Value = key;
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.ExecuteNonQuery();
            conn.CloseConnection();

            return (int.Parse(cmd.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        #endregion ConfirmRegistration

        #region GetMemberIdFromEmail

        public static int GetMemberIdFromEmail(string email)
        {
            // Reads the id from the @MemberId output parameter after CloseConnection; the email is
            // only cut to 120 characters.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "memberGetIdFromEmail"
            };
            cmd.Parameters.Add(new SqlParameter("@Email", SqlDbType.VarChar, 120));
            SqlParameter pmemberId = new SqlParameter("@MemberId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(pmemberId);
            if (email.Length > 120)
                email = email.Substring(0, 120);
            cmd.Parameters["@Email"].Value = email;
            cmd.ExecuteNonQuery();
            conn.CloseConnection();
            int memberId = -1;
            // If the procedure leaves @MemberId NULL, ToString yields an empty string and
            // int.Parse throws FormatException. The empty catch then keeps -1 as the not-found
            // result.
            try
            {
                memberId = Int32.Parse(cmd.Parameters["@MemberId"].Value.ToString());
            }
            catch (Exception ex)
            {
            }

            return memberId;
        }

        #endregion GetMemberIdFromEmail

        #region ProjectOrder

        public static void MemberSaveProjectOrder(int projectId, int sort, int memberId)
        {
            // sort is shifted by one before it is sent: sort 0 becomes "@sorder=1", and sort 4
            // becomes "@sorder=5".
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "EXEC dbo.memberSaveProjectOrder @ProjectId=" + projectId.ToString() + ", @sorder=" + (sort + 1).ToString() + ", @MemberId=" + memberId.ToString();
            conn.ExecuteNonQuery(sql);
            conn.CloseConnection();
        }

        #endregion ProjectOrder

        #region ChangePasswordAndEmail

        public static DataSet GetMember(int memberId, string Password)
        {
            // Selects member_id only when both the id and the password column match, so the
            // DataSet's table holds rows only for a match. The password is compared exactly as
            // passed, without any transformation in this code.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "SELECT member_id FROM dbo.Member WHERE member_id = " + memberId.ToString() + " AND password = @Password";
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.AddWithValue("@Password", DbValue(Password));
            DataSet data = FillDataSet(cmd);
            conn.CloseConnection();
            return data;
        }

        public static DataSet UpdatePasswordAndEmail(string hashedPwd, string newMail, int memberId)
        {
            // Writes password and email together in one UPDATE. Because it runs through
            // FillDataSet, the returned DataSet carries no rows from the UPDATE and tells callers
            // nothing about rows affected.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "UPDATE dbo.Member SET password = @Password, email = @Email WHERE member_id = " + memberId.ToString();
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.AddWithValue("@Password", DbValue(hashedPwd));
            cmd.Parameters.AddWithValue("@Email", DbValue(newMail));
            DataSet data = FillDataSet(cmd);
            conn.CloseConnection();
            return data;
        }

        public static DataSet ErasePassword(string newMail, int memberId)
        {
            // Clears the password to SQL NULL and sets the new email in the same statement.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "UPDATE dbo.Member SET password = NULL, email = @Email WHERE member_id = " + memberId.ToString();
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.AddWithValue("@Email", DbValue(newMail));
            DataSet data = FillDataSet(cmd);
            conn.CloseConnection();
            return data;
        }

        public static DataSet UpdatePassword(string hashedPwd, int memberId)
        {
            // Overload keyed by member id; a null hashedPwd becomes SQL NULL through DbValue.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "UPDATE dbo.Member SET password = @Password WHERE member_id = " + memberId.ToString();
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.AddWithValue("@Password", DbValue(hashedPwd));
            DataSet data = FillDataSet(cmd);
            conn.CloseConnection();
            return data;
        }

        public static DataSet UpdatePassword(string hashedPwd, string email)
        {
            // Overload keyed by email. The email is lowercased for the WHERE match, so every row
            // whose email equals that lowercase text is updated.
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string sql = "UPDATE dbo.Member SET password = @Password WHERE email = @Email";
            SqlCommand cmd = new SqlCommand(sql, conn.Connection);
            cmd.Parameters.AddWithValue("@Password", DbValue(hashedPwd));
            cmd.Parameters.AddWithValue("@Email", email.ToLower());
            DataSet data = FillDataSet(cmd);
            conn.CloseConnection();
            return data;
        }

        #endregion ChangePasswordAndEmail

        #region App access

        /// <summary>
        /// Stores the email with a new Guid and the local DateTime.Now through appAddConnection,
        /// then returns that Guid. On any exception it logs through _log and returns new Guid()
        /// instead of throwing. The using block disposes the SQLConn on both paths.
        /// </summary>
        public static Guid AddAppConnection(string email)
        {
            try
            {
                using (var conn = new SQLConn())
                {
                    conn.OpenConnection();
                    // Generated before the insert, so the same value is both stored and returned
                    // to the caller.
                    Guid uniqueIdentifier = Guid.NewGuid();

                    SqlCommand cmd = new SqlCommand
                    {
                        Connection = conn.Connection,
                        CommandType = CommandType.StoredProcedure,
                        CommandText = "appAddConnection",
                        Parameters = {
                            new SqlParameter("@Email", SqlDbType.VarChar, 120),
                            new SqlParameter("@ConnectionGuid", SqlDbType.UniqueIdentifier),
                            new SqlParameter("@CreationDate", SqlDbType.DateTime)
                        }
                    };

                    cmd.Parameters["@Email"].Value = email;
                    cmd.Parameters["@ConnectionGuid"].Value = uniqueIdentifier;
                    cmd.Parameters["@CreationDate"].Value = DateTime.Now;

                    cmd.ExecuteNonQuery();

                    conn.CloseConnection();

                    return uniqueIdentifier;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return new Guid();
        }

        /// <summary>
        /// Sends the email and Guid to appCheckConnection; the result is true only when its RETURN
        /// is 1. Unlike AddAppConnection, this method lets exceptions propagate to the caller.
        /// </summary>
        public static bool CheckAppConnection(string email, Guid uniqueIdentifier)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            SqlCommand cmd = new SqlCommand
            {
                Connection = conn.Connection,
                CommandType = CommandType.StoredProcedure,
                CommandText = "appCheckConnection",
                Parameters = {
                    new SqlParameter("@Email", SqlDbType.VarChar, 120),
                    new SqlParameter("@Identifier", SqlDbType.UniqueIdentifier)
                }
            };
            SqlParameter preturnvalue = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(preturnvalue);
            cmd.Parameters["@Email"].Value = email;
            cmd.Parameters["@Identifier"].Value = uniqueIdentifier;

            cmd.ExecuteNonQuery();
            conn.CloseConnection();

            return (int.Parse(cmd.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        #endregion App access
    }
}
