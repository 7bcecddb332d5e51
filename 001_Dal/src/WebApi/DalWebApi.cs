/*
 * Carries the database work behind the web API: consumer auth keys, linking consumers to projects
 * and members, access checks, member registration and external ids, member and project listings,
 * API logging and persistent-login tokens. Every public method makes its own SQLConn; some open
 * and close it by hand, some wrap it in using, and nothing is kept between calls. Lookups come
 * back as a DataSet, an output parameter or a procedure return value, and the private FillDataSet
 * fills table Result for commands built without a connection. Integer ids are often written
 * straight into EXEC text, while strings and GUIDs travel as typed parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.WebApi
{
    public static class DalWebApi
    {
        /// <summary>
        /// Fetches a consumer's auth record through APIAuthGetInfo and returns it in table Result.
        /// </summary>
        public static DataSet Load(int pConsumerId, string pConsumerKey, string pAuthKey)
        {
            using (SQLConn myConn = new SQLConn())
            {
                myConn.OpenConnection();
                // The command starts without a connection; FillDataSet attaches the one opened
                // above.
                using (SqlCommand myCmd = new SqlCommand("dbo.APIAuthGetInfo"))
                {
                    myCmd.CommandType = CommandType.StoredProcedure;
                    myCmd.Parameters.Add("@ConsumerId", SqlDbType.Int).Value = pConsumerId;
                    myCmd.Parameters.Add("@ConsumerKey", SqlDbType.VarChar).Value = (object)pConsumerKey ?? DBNull.Value;
                    // A non-empty key goes through the Guid constructor and back to text, so
                    // braces or upper case become the lowercase hyphenated form and a key that is
                    // not a GUID throws FormatException before the query runs; a null or empty key
                    // is sent as the text of new Guid().
                    myCmd.Parameters.Add("@AuthKey", SqlDbType.VarChar).Value
                        = (String.IsNullOrEmpty(pAuthKey) ? new Guid().ToString() : new Guid(pAuthKey).ToString());
                    return FillDataSet(myConn, myCmd);
                }
            }
        }

        /// <summary>
        /// Attaches the caller's connection to a command built without one and fills table Result;
        /// the caller keeps ownership of the connection and of closing it.
        /// </summary>
        private static DataSet FillDataSet(SQLConn conn, SqlCommand cmd)
        {
            cmd.Connection = conn.Connection;
            var ds = new DataSet();
            using (var adapter = new SqlDataAdapter(cmd))
            {
                adapter.Fill(ds, "Result");
            }
            return ds;
        }

        public static String Authenticate(int consumerId)
        {
            using (var sqlConn = new SQLConn())
            {
                using (SqlCommand myCmd = new SqlCommand("dbo.APICreateAuthKey"))
                {
                    myCmd.CommandType = CommandType.StoredProcedure;

                    myCmd.Parameters.Add(new SqlParameter("@ConsumerId", SqlDbType.Int));
                    SqlParameter authKeyOutPut = new SqlParameter("@AuthKey", SqlDbType.UniqueIdentifier) { Direction = ParameterDirection.Output };
                    myCmd.Parameters.Add(authKeyOutPut);

                    myCmd.Parameters["@ConsumerId"].Value = consumerId;

                    return sqlConn.ExecuteNonQuery(myCmd) > -1 ? myCmd.Parameters["@AuthKey"].Value?.ToString() : null;
                }
            }
        }

        /// <summary>
        /// Runs APILinkProject with both ids written into the EXEC text; the returned count is
        /// discarded.
        /// </summary>
        public static void LinkProject(int pProjectId, int consumerId)
        {
            using (var sqlConn = new SQLConn())
            {
                string mySQLCommand
                = "EXEC dbo.APILinkProject @ConsumerId=" + consumerId.ToString()
                  + ", @ProjectId=" + pProjectId.ToString();
                sqlConn.ExecuteNonQuery(mySQLCommand);
            }
        }

        /// <summary>
        /// Mirror of LinkProject through APIUnlinkProject, also discarding the count.
        /// </summary>
        public static void UnlinkProject(int pProjectId, int consumerId)
        {
            using (var sqlConn = new SQLConn())
            {
                string mySQLCommand
                = "EXEC dbo.APIUnlinkProject @ConsumerId=" + consumerId.ToString()
                  + ", @ProjectId=" + pProjectId.ToString();
                sqlConn.ExecuteNonQuery(mySQLCommand);
            }
        }

        /// <summary>
        /// Checks access through the procedure's return value rather than a result set. The value
        /// is already set when ExecuteNonQuery returns, so reading it after closing the connection
        /// still works.
        /// </summary>
        public static bool HasProjectAccess(int pProjectId, int consumerId)
        {
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            // The collection initializer adds both input parameters without values; they are
            // filled by name after the return-value parameter is added.
            var myCmd = new SqlCommand("APIHasProjectAccess", myConn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
                {
                    new SqlParameter("@ConsumerId", SqlDbType.Int),
                    new SqlParameter("@ProjectId", SqlDbType.Int)
                }
            };
            var returnParameter
                = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            myCmd.Parameters.Add(returnParameter);

            myCmd.Parameters["@ConsumerId"].Value = consumerId;
            myCmd.Parameters["@ProjectId"].Value = pProjectId;
            myCmd.ExecuteNonQuery();
            myConn.CloseConnection();
            // Only a return of exactly 1 means access; 0, 2 or any other number gives false.
            return (int.Parse(myCmd.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        /// <summary>
        /// Same return-value check as HasProjectAccess, for a member through APIHasMemberAccess.
        /// </summary>
        public static bool HasMemberAccess(int pMemberId, int consumerId)
        {
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            var myCmd = new SqlCommand("APIHasMemberAccess", myConn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
                {
                    new SqlParameter("@ConsumerId", SqlDbType.Int),
                    new SqlParameter("@MemberId", SqlDbType.Int)
                }
            };
            var returnParameter
                = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            myCmd.Parameters.Add(returnParameter);

            myCmd.Parameters["@ConsumerId"].Value = consumerId;
            myCmd.Parameters["@MemberId"].Value = pMemberId;
            myCmd.ExecuteNonQuery();
            myConn.CloseConnection();
            return (int.Parse(myCmd.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        public static Int32 AutoRegisterMember(string extId, string email,
            string firstName, string lastName, string password, int consumerId)
        {
            var rtn = -1;
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection(); //we need to open manually the SQL connection because we use a custom sql command.
            var myCmd = new SqlCommand("APIAutoRegisterMember", myConn.Connection)
            {
                CommandType = CommandType.StoredProcedure
            };
            myCmd.Parameters.Add(new SqlParameter("@ConsumerId", SqlDbType.Int));
            myCmd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.VarChar, 50));
            myCmd.Parameters.Add(new SqlParameter("@Email", SqlDbType.VarChar, 120));
            // First name, last name and password are added only when non-empty, so the procedure
            // receives no value for the ones left out.
            if (!String.IsNullOrEmpty(firstName))
            {
                myCmd.Parameters.Add(new SqlParameter("@FName", SqlDbType.NVarChar, 120));
            }
            if (!String.IsNullOrEmpty(lastName))
            {
                myCmd.Parameters.Add(new SqlParameter("@LName", SqlDbType.NVarChar, 255));
            }
            if (!String.IsNullOrEmpty(password))
            {
                myCmd.Parameters.Add(new SqlParameter("@Password", SqlDbType.NVarChar, 255));
            }
            // @MemberId is declared after the optional inputs; order does not matter because
            // stored-procedure parameters are sent by name.
            SqlParameter MemberOutPut = new SqlParameter("@MemberId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            myCmd.Parameters.Add(MemberOutPut);
            // Values are cut to the declared sizes: a 60-character extId keeps its first 50, email
            // keeps 120, first name 120, last name 255. extId and email must not be null, since
            // Length throws before the try and that error is not turned into -11.
            if (extId.Length > 50) extId = extId.Substring(0, 50);
            if (email.Length > 120) email = email.Substring(0, 120);
            if (firstName != null && firstName.Length > 120) firstName = firstName.Substring(0, 120);
            if (lastName != null && lastName.Length > 255) lastName = lastName.Substring(0, 255);
            myCmd.Parameters["@ConsumerId"].Value = consumerId;
            myCmd.Parameters["@ExtId"].Value = extId;
            // Email is lower-cased after truncation, so mixed-case input is sent in one form.
            myCmd.Parameters["@Email"].Value = email.ToLower();
            if (!String.IsNullOrEmpty(firstName))
            {
                myCmd.Parameters["@FName"].Value = firstName;
            }
            if (!String.IsNullOrEmpty(lastName))
            {
                myCmd.Parameters["@LName"].Value = lastName;
            }
            if (!String.IsNullOrEmpty(password))
            {
                myCmd.Parameters["@Password"].Value = password;
            }

            // Any exception from the procedure or from parsing the output, such as empty text from
            // a NULL, becomes -11.
            try
            {
                myCmd.ExecuteNonQuery();
                rtn = Int32.Parse(myCmd.Parameters["@MemberId"].Value.ToString());
            }
            catch (Exception)
            {
                rtn = -11;
            }

            myConn.CloseConnection();
            return rtn;
        }

        /// <summary>
        /// Deletes the APIAuth rows whose authkey equals the token, sent as varchar text; a null
        /// token is sent as SQL NULL.
        /// </summary>
        public static void DeleteAuthenticationKey(string token)
        {
            string mySQLCommand = "DELETE FROM APIAuth WHERE authkey = @AuthKey";
            var myConn = new SQLConn();
            myConn.OpenConnection();
            var myCmd = new SqlCommand(mySQLCommand, myConn.Connection);
            myCmd.Parameters.Add("@AuthKey", SqlDbType.VarChar).Value = (object)token ?? DBNull.Value;
            myCmd.ExecuteNonQuery();
            myConn.CloseConnection();
        }

        public static Int32 GetMemberIdFromExtId(string extId, int consumerId)
        {
            using (SQLConn myConn = new SQLConn())
            {
                using (SqlCommand myCmd = new SqlCommand("APIGetMemberIdFromExtId"))
                {
                    myCmd.CommandType = CommandType.StoredProcedure;
                    myCmd.Parameters.Add(new SqlParameter("@ConsumerId", SqlDbType.Int));
                    myCmd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.VarChar, 50));
                    SqlParameter MemberOutPut = new SqlParameter("@MemberId", SqlDbType.Int) { Direction = ParameterDirection.Output };
                    myCmd.Parameters.Add(MemberOutPut);

                    // Cut to 50 characters to fit the parameter; a null extId throws here.
                    if (extId.Length > 50) extId = extId.Substring(0, 50);
                    myCmd.Parameters["@ConsumerId"].Value = consumerId;
                    myCmd.Parameters["@ExtId"].Value = extId;

                    // A DB NULL output gives an empty string, and Int32.Parse on it throws. The
                    // procedure gives 0 for an unknown extId.
                    return myConn.ExecuteNonQuery(myCmd) > -1 ? Int32.Parse(myCmd.Parameters["@MemberId"].Value.ToString()) : -11;
                }
            }
        }

        /// <summary>
        /// Lists the projects linked to the consumer through APIGetLinkedProjects;
        /// SQLConn.FillDataSet builds the DataSet from the EXEC text.
        /// </summary>
        public static DataSet GetLinkedProjects(int consumerId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand
                = "EXEC dbo.APIGetLinkedProjects @ConsumerId=" + consumerId.ToString();
            DataSet mydata = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return mydata;
        }

        public static String GetOAuthKey(int memberId, int pProjectId, int consumerId)
        {
            using (var sqlConn = new SQLConn())
            {
                using (SqlCommand myCmd = new SqlCommand("dbo.APIGetMemberAuthKey"))
                {
                    myCmd.CommandType = CommandType.StoredProcedure;

                    myCmd.Parameters.Add(new SqlParameter("@MemberId", SqlDbType.Int));
                    myCmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
                    myCmd.Parameters.Add(new SqlParameter("@ConsumerId", SqlDbType.Int));
                    SqlParameter member_id_out_put = new SqlParameter("@AuthKey", SqlDbType.UniqueIdentifier) { Direction = ParameterDirection.Output };
                    myCmd.Parameters.Add(member_id_out_put);

                    myCmd.Parameters["@MemberId"].Value = memberId;
                    myCmd.Parameters["@ProjectId"].Value = pProjectId;
                    myCmd.Parameters["@ConsumerId"].Value = consumerId;

                    // The output is declared UniqueIdentifier, so the returned text is the Guid's
                    // hyphenated form.
                    return sqlConn.ExecuteNonQuery(myCmd) > -1 ? myCmd.Parameters["@AuthKey"].Value.ToString() : null;
                }
            }
        }

        /// <summary>
        /// Runs APIGetMemberProjects with the consumer and member ids in the EXEC text.
        /// </summary>
        public static DataSet GetMemberProjects(int pMemberId, int consumerId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand
                = "EXEC dbo.APIGetMemberProjects @ConsumerId=" + consumerId.ToString() + ",@MemberId=" + pMemberId.ToString();
            DataSet mydata = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return mydata;
        }

        public static DataSet GetMemberArticles(int pMemberId, int consumerId, int rowCount = 0)
        {
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            // @RowCount is appended only when rowCount is positive: rowCount 10 adds ",
            // @RowCount=10", while the default 0 or any negative value leaves the argument out.
            string mySQLCommand
                = "EXEC dbo.APIGetMemberArticles @ConsumerId=" + consumerId.ToString()
                + ",@MemberId=" + pMemberId.ToString()
                + (rowCount > 0 ? (", @RowCount=" + rowCount.ToString()) : "");
            DataSet mydata = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return mydata;
        }

        /// <summary>
        /// Same pattern as GetMemberProjects, through APIGetMemberEvents.
        /// </summary>
        public static DataSet GetMemberEvents(int pMemberId, int consumerId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand
                = "EXEC dbo.APIGetMemberEvents @ConsumerId=" + consumerId.ToString() + ",@MemberId=" + pMemberId.ToString();
            DataSet mydata = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return mydata;
        }

        /// <summary>
        /// Looks up auth info by app name; the command has no connection until FillDataSet attaches
        /// the opened one.
        /// </summary>
        public static DataSet LoadFromAppname(String pAppName)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            var myCmd = new SqlCommand("dbo.APIAuthGetInfoFromAppname")
            {
                CommandType = CommandType.StoredProcedure
            };
            myCmd.Parameters.Add("@Appname", SqlDbType.VarChar).Value = (object)pAppName ?? DBNull.Value;
            var mydata = FillDataSet(myConn, myCmd);
            myConn.CloseConnection();
            return mydata;
        }

        public static String GetExtIdFromMemberId(int memberId, int consumerId)
        {
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            var myCmd = new SqlCommand("APIGetExtIdFromMemberId", myConn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
                {
                    new SqlParameter("@ConsumerId", SqlDbType.Int),
                    new SqlParameter("@MemberId", SqlDbType.Int) 
                }
            };
            var returnParameter
                = new SqlParameter("@ExtId", SqlDbType.VarChar, 50) { Direction = ParameterDirection.Output };
            myCmd.Parameters.Add(returnParameter);
            myCmd.Parameters["@ConsumerId"].Value = consumerId;
            myCmd.Parameters["@MemberId"].Value = memberId;
            myCmd.ExecuteNonQuery();
            string rtn = myCmd.Parameters["@ExtId"].Value.ToString();
            myConn.CloseConnection();
            return rtn;
        }

        /// <summary>
        /// Runs APIGetGuestProjects for the consumer; no member id is involved.
        /// </summary>
        public static DataSet GetGuestProjects(int consumerId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand
                = "EXEC dbo.APIGetGuestProjects @ConsumerId=" + consumerId.ToString();
            DataSet mydata = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return mydata;
        }

        public static DataSet GetArticles(int pRowCount, int consumerId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand = "EXEC dbo.APIGetArticles @ConsumerId=" + consumerId.ToString() + ", @RowCount=" + pRowCount.ToString();
            DataSet mydata = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return mydata;
        }

        /// <summary>
        /// Runs APIGetMemberInvitations with the consumer and member ids in the EXEC text.
        /// </summary>
        public static DataSet GetMemberInvitations(int pMemberId, int consumerId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand = "EXEC dbo.APIGetMemberInvitations @ConsumerId=" + consumerId.ToString() + ", @MemberId=" + pMemberId.ToString();
            DataSet mydata = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return mydata;
        }

        /// <summary>
        /// Lists members linked to the consumer through APIGetLinkedMembers.
        /// </summary>
        public static DataSet GetLinkedMembers(int consumerId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand
                = "EXEC dbo.APIGetLinkedMembers @ConsumerId=" + consumerId.ToString();
            DataSet mydata = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return mydata;
        }

        /// <summary>
        /// Runs BadgeGetList with the consumer and member ids in the EXEC text and returns its
        /// result sets.
        /// </summary>
        public static DataSet GetBadgesList(int pMemberId, int consumerId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            string query = "";
            query = query = "EXEC dbo.BadgeGetList "
                + " @ConsumerId=" + consumerId.ToString() + ", @MemberId=" + pMemberId.ToString();
            DataSet mydata = myConn.FillDataSet(query);
            myConn.CloseConnection();
            return mydata;
        }

        public static String GetOAuthKey(string pExtId, int pProjectId)
        {
            using (var sqlConn = new SQLConn())
            {
                using (SqlCommand myCmd = new SqlCommand("dbo.memberOAuth"))
                {
                    myCmd.CommandType = CommandType.StoredProcedure;

                    myCmd.Parameters.Add(new SqlParameter("@ExternalId", SqlDbType.VarChar, 50));
                    myCmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
                    SqlParameter authKeyOutPut = new SqlParameter("@AuthKey", SqlDbType.UniqueIdentifier) { Direction = ParameterDirection.Output };
                    myCmd.Parameters.Add(authKeyOutPut);

                    myCmd.Parameters["@ExternalId"].Value = pExtId;
                    myCmd.Parameters["@ProjectId"].Value = pProjectId;

                    return sqlConn.ExecuteNonQuery(myCmd) > -1 ? myCmd.Parameters["@AuthKey"].Value?.ToString() : null;
                }
            }
        }

        /// <summary>
        /// Passes the key as plain text to authGetInfo, without the Guid normalization Load
        /// applies, and fills table Result.
        /// </summary>
        public static DataSet GetAuthInfo(string pAuthKey)
        {
            using (var sqlConn = new SQLConn())
            {
                sqlConn.OpenConnection();
                // Text command: the EXEC batch hands @AuthKey to the procedure's first parameter
                // by position.
                using (SqlCommand myCmd = new SqlCommand("EXEC dbo.authGetInfo @AuthKey"))
                {
                    myCmd.Parameters.Add("@AuthKey", SqlDbType.VarChar).Value = (object)pAuthKey ?? DBNull.Value;
                    return FillDataSet(sqlConn, myCmd);
                }
            }
        }

        /// <summary>
        /// Removes an auth key through OAuthDelete, passing it as a typed UniqueIdentifier; the
        /// result count is discarded.
        /// </summary>
        public static void InvalidAuthKey(Guid authKey)
        {
            using (var sqlConn = new SQLConn())
            {
                var myCmd = new SqlCommand("OAuthDelete", sqlConn.Connection)
                {
                    CommandType = CommandType.StoredProcedure
                };
                myCmd.Parameters.Add(new SqlParameter("@AuthKey", SqlDbType.UniqueIdentifier)).Value = authKey;
                sqlConn.ExecuteNonQuery(myCmd);
            }
        }

        /// <summary>
        /// Writes one APIWriteLog entry; pAction must not be null because it is upper-cased.
        /// </summary>
        public static void WriteLogLine(int pConsumerId, int pMemberId, string pAction, int pProjectId = -1)
        {
            using (var sqlConn = new SQLConn())
            {
                using (SqlCommand myCmd = new SqlCommand("dbo.APIWriteLog"))
                {
                    myCmd.CommandType = CommandType.StoredProcedure;
                    myCmd.Parameters.Add("@ConsumerId", SqlDbType.Int).Value = pConsumerId;
                    myCmd.Parameters.Add("@MemberId", SqlDbType.Int).Value = pMemberId;
                    // Example: an action of "login" is sent as "LOGIN".
                    myCmd.Parameters.Add("@Action", SqlDbType.VarChar).Value = pAction.ToUpper();
                    // @ProjectId is added only for positive ids, so the default -1 and 0 both
                    // leave it out.
                    if (pProjectId > 0)
                    {
                        myCmd.Parameters.Add("@ProjectId", SqlDbType.Int).Value = pProjectId;
                    }
                    sqlConn.ExecuteNonQuery(myCmd);
                }
            }
        }

        /// <summary>
        /// Stores an email and token pair through persistentAuthCreateRequest; values are not
        /// trimmed to the declared 120 and 50 here.
        /// </summary>
        public static void PersistentAuthCreateRequest(string email, string token)
        {
            using (var sqlConn = new SQLConn())
            {
                var myCmd = new SqlCommand("persistentAuthCreateRequest", sqlConn.Connection)
                {
                    CommandType = CommandType.StoredProcedure
                };
                myCmd.Parameters.Add(new SqlParameter("@Email", SqlDbType.VarChar, 120));
                myCmd.Parameters.Add(new SqlParameter("@Token", SqlDbType.VarChar, 50));

                myCmd.Parameters["@Email"].Value = email;
                myCmd.Parameters["@Token"].Value = token;
                sqlConn.ExecuteNonQuery(myCmd);
            }
        }

        /// <summary>
        /// Returns persistentAuthCheckRequest's return value for the email and token pair, or -1
        /// when SQLConn reports a count below zero, so a procedure return of -1 looks the same as
        /// that case.
        /// </summary>
        public static int PersistentAuthCheckRequest(string email, string token)
        {
            using (var sqlConn = new SQLConn())
            {
                using (SqlCommand myCmd = new SqlCommand("persistentAuthCheckRequest"))
                {
                    myCmd.CommandType = CommandType.StoredProcedure;

                    myCmd.Parameters.Add(new SqlParameter("@Email", SqlDbType.VarChar, 120));
                    myCmd.Parameters.Add(new SqlParameter("@Token", SqlDbType.VarChar, 50));
                    SqlParameter returnParameter = new SqlParameter("@Return_Value", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue };
                    myCmd.Parameters.Add(returnParameter);

                    myCmd.Parameters["@Email"].Value = email;
                    myCmd.Parameters["@Token"].Value = token;

                    return sqlConn.ExecuteNonQuery(myCmd) > -1 ? int.Parse(myCmd.Parameters["@Return_Value"].Value.ToString()) : -1;
                }
            }
        }

        /// <summary>
        /// Links a token to a member through persistentAuthCreateToken; returns 1 when SQLConn
        /// reports zero or more and -1 otherwise.
        /// </summary>
        public static int PersistentAuthCreateToken(int memberId, string token)
        {
            using (var sqlConn = new SQLConn())
            {
                using (SqlCommand myCmd = new SqlCommand("persistentAuthCreateToken"))
                {
                    myCmd.CommandType = CommandType.StoredProcedure;

                    myCmd.Parameters.Add(new SqlParameter("@MemberId", SqlDbType.Int));
                    myCmd.Parameters.Add(new SqlParameter("@Token", SqlDbType.VarChar, 50));

                    myCmd.Parameters["@MemberId"].Value = memberId;
                    myCmd.Parameters["@Token"].Value = token;

                    return sqlConn.ExecuteNonQuery(myCmd) > -1 ? 1 : -1;
                }
            }
        }

        public static void UpdateApiConsumerMemberExternalId(int memberId, int consumerId, string externalId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            // Plain UPDATE rather than a procedure: sets ext_id and stamps mdate with the server's
            // GETDATE() on the row for this member and consumer; no matching row means no change
            // and no error.
            string mySQLCommand =
                "update [dbo].[APIConsumerMember] set mdate = GETDATE(), ext_id = @ExtId where member_id = @MemberId and consumer_id = @ConsumerId";
            var myCmd = new SqlCommand(mySQLCommand, myConn.Connection);
            myCmd.Parameters.Add("@ExtId", SqlDbType.VarChar).Value = (object)externalId ?? DBNull.Value;
            myCmd.Parameters.Add("@MemberId", SqlDbType.Int).Value = memberId;
            myCmd.Parameters.Add("@ConsumerId", SqlDbType.Int).Value = consumerId;
            myCmd.ExecuteNonQuery();
            myConn.CloseConnection();
        }

        /// <summary>
        /// Sets the external id through consumerMemberSetExtId, with extId declared as 50 varchar
        /// characters. Any exception from opening, running or disposing returns false; true only
        /// means the procedure ran without throwing, not that a row changed.
        /// </summary>
        public static bool SetExtId(int consumerId, int memberId, string extId)
        {
            try
            {
                using (SQLConn myConn = new SQLConn())
                {
                    myConn.OpenConnection();
                    using (SqlCommand myCmd = new SqlCommand("consumerMemberSetExtId", myConn.Connection))
                    {
                        myCmd.CommandType = CommandType.StoredProcedure;
                        myCmd.Parameters.Add(new SqlParameter("@ConsumerId", SqlDbType.Int));
                        myCmd.Parameters.Add(new SqlParameter("@MemberId", SqlDbType.Int));
                        myCmd.Parameters.Add(new SqlParameter("@ExtId", SqlDbType.VarChar, 50));

                        myCmd.Parameters["@ConsumerId"].Value = consumerId;
                        myCmd.Parameters["@MemberId"].Value = memberId;
                        myCmd.Parameters["@ExtId"].Value = extId;
                        myCmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
