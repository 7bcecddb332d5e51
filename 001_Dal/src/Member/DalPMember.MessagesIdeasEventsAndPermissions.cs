/*
 * Collects the remaining member-scoped reads and writes: ideas, comments, documents, votes,
 * messages, events, lists, categories, permissions, roles and extended properties. Reads build
 * EXEC text, appending integers directly and strings through Utils.txt2sql, and return the DataSet
 * from FillDataSet. Permission, access, extended-property and event-registration calls instead use
 * SqlCommand with typed parameters and read Output or ReturnValue parameters after
 * ExecuteNonQuery. Each method creates its own SQLConn, so no connection is shared between calls.
 * Boolean flags written into EXEC text become 1 or 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetIdeas(String pSortKind, Int32 pRowCount, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // pSortKind is lowercased before it goes through Utils.txt2sql, so callers may pass
            // any case, but a null sort kind throws here. The row count goes both to the procedure
            // and to FillDataSet.
            string lSQL = "EXEC dbo.pmemberGetIdeas @PMemberId=" + pMemberId +
                                       ", @SortKind=" + Utils.txt2sql(pSortKind.ToLower()) +
                                       ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetComments(Int32 pRowCount, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Returns the member's comments, with the same row count sent to the procedure as
            // @RowCount and to FillDataSet.
            string lSQL = "EXEC dbo.pmemberGetComments @PMemberId=" + pMemberId + ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetPortfolio(string pFilter, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // The filter string is passed through Utils.txt2sql and sent unchanged; the procedure
            // decides which filter values it accepts.
            string lSQL = "EXEC dbo.pmemberGetPortfolio @PMemberId=" + pMemberId + ", @Filter=" + Utils.txt2sql(pFilter);

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetDocuments(Int32 pRowCount, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // This procedure names its member argument @PMId rather than @PMemberId; the names are
            // matched by the procedure, so each call must keep its own spelling.
            string lSQL = "EXEC dbo.pmemberGetDocuments @PMId=" + pMemberId + ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetVotes(Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // No row count is sent, and the plain FillDataSet overload is used.
            string lSQL = "EXEC dbo.pmemberGetVotes @PMemberId=" + pMemberId;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static Int16? GetVote(Int32 pmemberId, Int32 ideaId)
        {
            using (SQLConn lSQLConn = new SQLConn())
            {
                string lSQL = "EXEC dbo.pmemberGetVote @ideaId=" + ideaId + ", @pmemberId =" + pmemberId;
                var vote = lSQLConn.ExecuteScalar(lSQL);
                // as Int16? yields a value only when the scalar is a boxed short, which a smallint
                // column produces. A DBNull, a missing row (null) or an int result all give null.
                return vote as Int16?;
            }
        }

        public static DataSet GetProjectMembersByOrganizationId(int projectId, int organizationId)
        {
            using (SQLConn sqlConn = new SQLConn())
            {
                // The format string is built by concatenation before String.Format fills {0} and
                // {1}; @ReturnDisabled is always sent as 0.
                string sql = string.Format("EXEC dbo.BackOfficeGetAllProjectMembersByOrganization" + " @ProjectId={0}" + ", @OrganizationId={1}" + ", @ReturnDisabled=0",
                                                                projectId, organizationId);
                DataSet ds = sqlConn.FillDataSet(sql);
                return ds;
            }
        }


        //****************************************************************************
        //*     return the idea permission
        //****************************************************************************
        public static Int32 GetPermission(string pObject, string pAction, Int32 pMemberId, int projectId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberGetPermission", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
            // Object and action are typed char with size 3, so each code is expected to be three
            // characters long.
            lCommand.Parameters.Add(new SqlParameter("@Obj", SqlDbType.Char, 3));
            lCommand.Parameters.Add(new SqlParameter("@Action", SqlDbType.Char, 3));
            // @Permission is an output parameter: the procedure writes the result into it instead
            // of returning rows.
            SqlParameter pPermission = new SqlParameter("@Permission", SqlDbType.Int);
            pPermission.Direction = ParameterDirection.Output;
            lCommand.Parameters.Add(pPermission);

            lCommand.Parameters["@ProjectId"].Value = projectId;
            lCommand.Parameters["@PMemberId"].Value = pMemberId;
            lCommand.Parameters["@Obj"].Value = pObject;
            lCommand.Parameters["@Action"].Value = pAction;

            // 0 is the result both for a NULL output and for any exception thrown inside the try,
            // so a failure reads the same as no permission.
            var permission = 0;

            try
            {
                lCommand.ExecuteNonQuery();
                // A NULL output arrives as DBNull, whose ToString is empty. The emptiness check
                // leaves permission at 0 instead of letting Int32.Parse throw.
                var resultPermission = lCommand.Parameters["@Permission"].Value.ToString();
                if (!string.IsNullOrEmpty(resultPermission))
                {
                    permission = Int32.Parse(resultPermission);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            lSQLConn.CloseConnection();
            return permission;
        }


        //****************************************************************************
        //*     set idea permission
        //****************************************************************************
        public static void SetPermission(String pObject, String pAction, Boolean pPermission, Int32 pMemberId, int projectId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberSetPermission", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@Obj", SqlDbType.Char, 3));
            lCommand.Parameters.Add(new SqlParameter("@Action", SqlDbType.Char, 3));
            // The permission flag is typed bit, so true and false reach the procedure as 1 and 0.
            lCommand.Parameters.Add(new SqlParameter("@Permission", SqlDbType.Bit));

            lCommand.Parameters["@ProjectId"].Value = projectId;
            lCommand.Parameters["@PMemberId"].Value = pMemberId;
            lCommand.Parameters["@Obj"].Value = pObject;
            lCommand.Parameters["@Action"].Value = pAction;
            lCommand.Parameters["@Permission"].Value = pPermission;

            lCommand.ExecuteNonQuery();

            lSQLConn.CloseConnection();
        }


        //****************************************************************************
        //*     delete idea permission
        //****************************************************************************
        public static void DeletePermission(String pObject, String pAction, Int32 pMemberId, int projectId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Takes the same four identifying inputs as SetPermission, but no permission value.
            SqlCommand lCommand = new SqlCommand("pmemberDeletePermission", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@Obj", SqlDbType.Char, 3));
            lCommand.Parameters.Add(new SqlParameter("@Action", SqlDbType.Char, 3));

            lCommand.Parameters["@ProjectId"].Value = projectId;
            lCommand.Parameters["@PMemberId"].Value = pMemberId;
            lCommand.Parameters["@Obj"].Value = pObject;
            lCommand.Parameters["@Action"].Value = pAction;

            lCommand.ExecuteNonQuery();

            lSQLConn.CloseConnection();
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static void Revoke(Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Revoke and UnRevoke differ only in the procedure name. Each runs its EXEC text
            // through SQLConn.ExecuteNonQuery and returns nothing.
            string lSQL = "EXEC dbo.pmemberRevoke @PMemberId=" + pMemberId;
            lSQLConn.ExecuteNonQuery(lSQL);

            lSQLConn.CloseConnection();
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static void UnRevoke(Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberUnRevoke @PMemberId=" + pMemberId;
            lSQLConn.ExecuteNonQuery(lSQL);

            lSQLConn.CloseConnection();
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetAllEventsInPeriod(Int32 pMemberId, DateTime StartDate, DateTime endDate)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Both bounds use the yyyyMMdd HH:mm pattern, so seconds and fractions of the given
            // DateTime values are dropped before the procedure sees them.
            string lSQL = "EXEC dbo.pmemberGetAllEventsInPeriod @PMemberId=" + pMemberId +
                                       ", @StartDate=" + Utils.txt2sql(StartDate.ToString("yyyyMMdd HH:mm")) +
                                       ", @EndDate=" + Utils.txt2sql(endDate.ToString("yyyyMMdd HH:mm"));

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
        public static DataSet GetAllEventsForWS(int pmemberId, string period, int rowCount)
        {
            using (SQLConn lSQLConn = new SQLConn())
            {
                // No OpenConnection call is made here: FillDataSet is called on the new SQLConn
                // directly, and the using block disposes it. The period is always sent, even when
                // empty, unlike the readers that skip an empty pYyyyMM.
                var lSQL = "EXEC dbo.pmemberGetAllEvents @PMemberId=" + pmemberId +
                           ", @EventPeriod=" + Utils.txt2sql(period) +
                            ", @RowCount=" + rowCount;

                return lSQLConn.FillDataSet(lSQL);
            }
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetEventsFromTag(Int32 pMemberId, Int32 sysTagId)
        {
            var lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // The tag id is appended as a plain integer; no row count or language argument is
            // sent.
            var lSQL = "EXEC dbo.pmemberGetAllEventsFromTag @PMemberId=" + pMemberId +
                                       ", @TagId=" + sysTagId;

            var ds = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return ds;
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetAllMessages(Int32 pRowCount, string pObjectType, string pYyyyMM, string pLng, bool pAllowNullLng, Boolean pHighlighted, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Takes the same arguments as the category and tag variants without a scope id. An
            // empty pYyyyMM leaves @EventPeriod out entirely rather than sending an empty string.
            string lSQL = "EXEC dbo.pmemberGetAllMessages @PMemberId=" + pMemberId +
                                            ", @ObjectType=" + Utils.txt2sql(pObjectType) +
                        (string.IsNullOrEmpty(pYyyyMM) ? "" : ", @EventPeriod=" + Utils.txt2sql(pYyyyMM)) +
                                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                            ", @HighlightedOnly=" + (pHighlighted ? "1" : "0") +
                                            ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        public static DataSet GetMessages(string pType, Int32 pRowCount, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // The message type is sent through Utils.txt2sql; the procedure decides which values
            // are valid.
            string lSQL = "EXEC dbo.pmemberGetMessages @PMemberId=" + pMemberId +
                                        ", @Type=" + Utils.txt2sql(pType) +
                                        ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        public static DataSet GetPrivateMessages(Int32 pRowCount, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // GetPrivateMessages and GetPrivateAndListMessages differ only in the procedure they
            // call; both send the member id and the row count.
            string lSQL = "EXEC dbo.pmemberGetPrivateMessages @PMemberId=" + pMemberId +
                                        ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        public static DataSet GetPrivateAndListMessages(Int32 pRowCount, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetPrivateAndListMessages @PMemberId=" + pMemberId +
                                        ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }


        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetLists(Int32 pMemberId, Boolean isSystem)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // isSystem is written as 1 or 0 next to the member id.
            string lSQL = "EXEC dbo.pmemberGetLists @PmId=" + pMemberId + " ,@IsSytem=" + (isSystem ? "1" : "0");

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }


        //****************************************************************************
        //*
        //****************************************************************************
        public static Boolean IsMemberOfTheList(Int32 pListId, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberIsMemberOfTheList", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@PmId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@ListId", SqlDbType.Int));
            // Membership is read from the procedure's RETURN value; only 1 means member, and every
            // other code returns false.
            SqlParameter pReturnValue = new SqlParameter("@Return_Value", DbType.Int32);
            pReturnValue.Direction = ParameterDirection.ReturnValue;
            lCommand.Parameters.Add(pReturnValue);

            lCommand.Parameters["@PmId"].Value = pMemberId;
            lCommand.Parameters["@ListId"].Value = pListId;

            lCommand.ExecuteNonQuery();

            lSQLConn.CloseConnection();
            // The return value is read after the connection is closed; the parameter already holds
            // it once ExecuteNonQuery has returned.
            return (Int32.Parse(lCommand.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        //****************************************************************************
        //*     return the string esxtened property
        //****************************************************************************
        public static String GetExtProp(String pKey, Int32 pMemberId)
        {
            using (var sqlConn = new SQLConn())
            {

                sqlConn.OpenConnection();
                var command = new SqlCommand("pmemberGetExtProp", sqlConn.Connection);
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
                command.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));
                // Size -1 declares the output as nvarchar(max), so values of any length come back.
                SqlParameter pEPValue = new SqlParameter("@EPValue", SqlDbType.NVarChar, -1);
                pEPValue.Direction = ParameterDirection.Output;
                command.Parameters.Add(pEPValue);

                command.Parameters["@PMemberId"].Value = pMemberId;
                command.Parameters["@EPKey"].Value = pKey;

                command.ExecuteNonQuery();

                // A NULL output arrives as DBNull, whose ToString gives an empty string, so a
                // missing property returns "" rather than null.
                var extPropValue = command.Parameters["@EPValue"].Value.ToString();

                sqlConn.CloseConnection();
                return extPropValue;

            }
        }

        //****************************************************************************
        //*     check if a string extended property exists
        //****************************************************************************
        public static bool CheckExistExtProp(string epKey, string epValue, int? pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberCheckExistExtProp", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            // With no member id, @PMemberId is neither added nor set, so the call omits that
            // argument and the procedure handles its absence.
            if (pMemberId.HasValue)
                lCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));
            lCommand.Parameters.Add(new SqlParameter("@EPValue", SqlDbType.VarChar));

            if (pMemberId.HasValue)
                lCommand.Parameters["@PMemberId"].Value = pMemberId;
            lCommand.Parameters["@EPKey"].Value = epKey;
            lCommand.Parameters["@EPValue"].Value = epValue;

            var hasValue = false;
            // ExecuteScalar returns null when there is no row and DBNull when the first column is
            // NULL. Both, and an empty string, give false.
            var result = lCommand.ExecuteScalar();
            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                hasValue = true;
            }

            lSQLConn.CloseConnection();
            return hasValue;
        }

        //****************************************************************************
        //*     set the string extended propery
        //****************************************************************************
        public static void SetExtProp(String pKey, String pValue, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberSetExtProp", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));
            //management of nvarchar with 256+ letters
            if (pValue?.Length < 256)
            {
                // Values of up to 255 characters go to @EPValue as nvarchar(255); 256 characters
                // or more go to @EP_LongValue as nvarchar(max). A null value also takes the long
                // branch, because null < 256 is false for a lifted comparison.
                lCommand.Parameters.Add(new SqlParameter("@EPValue", SqlDbType.NVarChar, 255));
            }
            else
            {
                lCommand.Parameters.Add(new SqlParameter("@EP_LongValue", SqlDbType.NVarChar, -1));
            }

            lCommand.Parameters["@PMemberId"].Value = pMemberId;
            lCommand.Parameters["@EPKey"].Value = pKey;
            // This condition must stay identical to the one above: each branch sets the parameter
            // that the matching branch added, and looking up a name that was not added throws.
            if (pValue?.Length < 256)
            {
                lCommand.Parameters["@EPValue"].Value = pValue;
            }
            else
            {
                lCommand.Parameters["@EP_LongValue"].Value = pValue;
            }



            lCommand.ExecuteNonQuery();
            lSQLConn.CloseConnection();
        }

        //****************************************************************************
        //*     drop a string extended property
        //****************************************************************************
        public static void DropExtProp(String pKey, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Drops one key for the member; the key goes through Utils.txt2sql and the member id
            // is appended as an integer.
            string lSQL = "EXEC dbo.pmemberDropExtProp @PMemberId=" + pMemberId + ", @EPKey=" + Utils.txt2sql(pKey);
            lSQLConn.ExecuteNonQuery(lSQL);

            lSQLConn.CloseConnection();
        }

        //****************************************************************************
        //*     Apply Role to a Project Member
        //****************************************************************************
        public static void ApplyRole(String pRole, Int32 pMemberId, int projectId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberApplyRole", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
            // The role is sent as a code typed char with size 3, alongside the project and member
            // ids.
            lCommand.Parameters.Add(new SqlParameter("@Role", SqlDbType.Char, 3));

            lCommand.Parameters["@ProjectId"].Value = projectId;
            lCommand.Parameters["@PMemberId"].Value = pMemberId;
            lCommand.Parameters["@Role"].Value = pRole;

            lCommand.ExecuteNonQuery();
            lSQLConn.CloseConnection();
        }

        public static void SetDefaultPermission(int projectMemberId, int projectId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Sends only the project and member ids; the procedure decides which permissions
            // apply.
            SqlCommand lCommand = new SqlCommand("pmemberSetDefaultPermission", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));

            lCommand.Parameters["@ProjectId"].Value = projectId;
            lCommand.Parameters["@PMemberId"].Value = projectMemberId;

            lCommand.ExecuteNonQuery();
            lSQLConn.CloseConnection();
        }

        public static DataSet GetHighlighedIdeas(Int32 pCategoryId, string pLng, bool pAllowNullLng, Int32 pRowCount, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Returns the highlighted ideas of a category for a member. @NullLng comes from
            // pAllowNullLng as 1 or 0, and the row count goes to the procedure and to FillDataSet.
            string lSQL = "EXEC dbo.pmemberGetHighlightedIdeas " +
                                        " @PMId=" + pMemberId +
                                        ", @CategoryId=" + pCategoryId +
                                        ", @Lng=" + Utils.txt2sql(pLng, true) +
                                        ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                        ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*     return the idea array of a project
        //****************************************************************************
        public static DataSet GetAllIdeas(String pLng, Boolean pAllowNullLng, String pSortKind, Int32 pRowCount, Int32 pMemberId, bool pHighLighted = false)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // pSortKind is lowercased, so it must not be null. pHighLighted defaults to false,
            // which sends @HighlightedOnly=0.
            string lSQL = "EXEC dbo.pmemberGetAllIdeas " +
                                        " @PMId=" + pMemberId +
                                        ", @Lng=" + Utils.txt2sql(pLng, true) +
                                        ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                        ", @SortKind=" + Utils.txt2sql(pSortKind.ToLower()) +
                                        ", @HighlightedOnly=" + (pHighLighted ? "1" : "0") +
                                        ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }
        public static DataSet GetAllIdeasForWS(String Lng, Boolean AllowNullLng, Int32 PMemberID)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Sends only the member and language arguments, with no sort kind or row count, and
            // uses the plain FillDataSet overload.
            string lSQL = "EXEC dbo.pmemberGetAllIdeasForWS " +
                                        " @PMId=" + PMemberID +
                                        ", @Lng=" + Utils.txt2sql(Lng, true) +
                                        ", @NullLng=" + (AllowNullLng ? "1" : "0");


            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        public static DataSet GetAllIdeasByType(String Lng, kernel.Enums.SystemTagType type, bool withSessions, Boolean AllowNullLng, Int32 PMemberID)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // The system tag type is sent as its integer value, so the enum and the procedure must
            // agree on the numbers.
            string lSQL = "EXEC dbo.pmemberGetAllIdeasByType " +
                                        " @PMId=" + PMemberID +
                                        ", @Type=" + (int)type +
                                        ", @Lng=" + Utils.txt2sql(Lng, true) +
                                        ", @NullLng=" + (AllowNullLng ? "1" : "0");
            // @WithSessions is appended only when true, as 1; otherwise the argument is omitted
            // from the call.
            if (withSessions)
            {
                lSQL += ", @WithSessions=" + 1;
            }

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        public static DataSet GetAllIdeasToAsgnForManager(int traineeId, int managerId, kernel.Enums.SystemTagType type, String Lng, Boolean AllowNullLng, bool withSessions)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Takes the same type, language and session arguments as GetAllIdeasByType, plus the
            // trainee and manager ids, with @WithSessions appended the same way.
            string lSQL = "EXEC dbo.managerGetAllIdeasToAsgn " +
                                        " @TraineeId=" + traineeId +
                                        ", @ManagerId=" + managerId +
                                        ", @Type=" + (int)type +
                                        ", @Lng=" + Utils.txt2sql(Lng, true) +
                                        ", @NullLng=" + (AllowNullLng ? "1" : "0");
            if (withSessions)
            {
                lSQL += ", @WithSessions=" + 1;
            }

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*     return the idea array of a project from a modality type
        //****************************************************************************
        public static DataSet GetIdeasFromModality(int modalityType, String pLng, Boolean pAllowNullLng, String pSortKind, Int32 pRowCount, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // The modality type is an int appended directly. pSortKind is lowercased, so it must
            // not be null.
            string lSQL = "EXEC dbo.pmemberGetIdeasFromModality " +
                                        " @PMId=" + pMemberId +
                                        ", @ModalityType=" + modalityType +
                                        ", @Lng=" + Utils.txt2sql(pLng, true) +
                                        ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                        ", @SortKind=" + Utils.txt2sql(pSortKind.ToLower()) +
                                        ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*     return the idea array of a project from a category
        //****************************************************************************
        public static DataSet GetIdeasFromCat(Int32 pCategoryId, String pLng, Boolean pAllowNullLng, String pSortKind, Int32 pRowCount, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Category counterpart of GetIdeasFromModality, with the same lowercasing and
            // row-count handling.
            string lSQL = "EXEC dbo.pmemberGetIdeasFromCat " +
                                        " @PMId=" + pMemberId +
                                        ", @CategoryId=" + pCategoryId +
                                        ", @Lng=" + Utils.txt2sql(pLng, true) +
                                        ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                        ", @SortKind=" + Utils.txt2sql(pSortKind.ToLower()) +
                                        ", @RowCount=" + pRowCount;

            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }


        //****************************************************************************
        //*     permet de verifier si l'utilisateur peut acceder au document
        //*     retourne true si il peut accéder
        //****************************************************************************
        public static Boolean HasIdeaAccess(Int32 pIdeaId, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberHasIdeaAccess", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@PMId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@IdeaId", SqlDbType.Int));
            // The procedure's RETURN value is captured here and compared with 1 after the call.
            SqlParameter pReturnValue = new SqlParameter("@Return_Value", DbType.Int32);
            pReturnValue.Direction = ParameterDirection.ReturnValue;
            lCommand.Parameters.Add(pReturnValue);

            lCommand.Parameters["@PMId"].Value = pMemberId;
            lCommand.Parameters["@IdeaId"].Value = pIdeaId;

            lCommand.ExecuteNonQuery();

            lSQLConn.CloseConnection();
            return (Int32.Parse(lCommand.Parameters["@Return_Value"].Value.ToString()) == 1);
        }

        //****************************************************************************
        //*     permet de verifier si l'utilisateur peut accéder au message
        //*     retourne true si il peut accéder
        //****************************************************************************
        public static Boolean HasMessageAccess(Int32 pMessageId, String pObjectType, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberHasMessageAccess", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@PMId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@MessageId", SqlDbType.Int));
            // The object type is typed varchar with size 10.
            lCommand.Parameters.Add(new SqlParameter("@ObjectType", SqlDbType.VarChar, 10));
            SqlParameter pReturnValue = new SqlParameter("@Return_Value", DbType.Int32);
            pReturnValue.Direction = ParameterDirection.ReturnValue;
            lCommand.Parameters.Add(pReturnValue);

            lCommand.Parameters["@PMId"].Value = pMemberId;
            lCommand.Parameters["@MessageId"].Value = pMessageId;
            lCommand.Parameters["@ObjectType"].Value = pObjectType;

            lCommand.ExecuteNonQuery();

            lSQLConn.CloseConnection();
            return (Int32.Parse(lCommand.Parameters["@Return_Value"].Value.ToString()) == 1);
        }
        //****************************************************************************
        //*     return the notifications for the latest activity
        //****************************************************************************
        public static DataSet GetNotificationForLatestActivity(String pLng, Boolean pAllowNullLng, Int32 pDeltaDay, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // pDeltaDay is appended as an integer; the procedure decides how it bounds the
            // activity period.
            string lSQL = "EXEC dbo.pmemberGetNotificationForLatestActivity " +
                                        " @PMId=" + pMemberId +
                                        ", @Lng=" + Utils.txt2sql(pLng, true) +
                                        ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                        ", @DeltaDay=" + pDeltaDay;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*     return the notifications for the latest activity
        //****************************************************************************
        public static DataSet GetNotificationForLatestActivityBk(String pLng, Boolean pAllowNullLng, Int32 pDeltaDay, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Sends the same arguments as GetNotificationForLatestActivity to the procedure with
            // the Bk suffix.
            string lSQL = "EXEC dbo.pmemberGetNotificationForLatestActivityBk " +
                                        " @PMId=" + pMemberId +
                                        ", @Lng=" + Utils.txt2sql(pLng, true) +
                                        ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                                        ", @DeltaDay=" + pDeltaDay;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
        //****************************************************************************
        //*     return the extended properties of a project member
        //****************************************************************************
        public static DataSet GetExtProps(int projectMemberId)
        {
            var sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            // This overload takes no culture; GetExtProps(int, string) calls a different procedure
            // and passes a language argument.
            var sql = "EXEC dbo.pmemberGetExtProps @ProjectMemberId=" + projectMemberId;

            var ds = sqlConn.FillDataSet(sql);

            sqlConn.CloseConnection();
            return ds;
        }
        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetIdeaEventsForWS(Int32 pIdeaId, string pRegStatus, bool pUpcomingOnly, bool pHighlightedOnly, Int32 pMemberId, string catList = "")
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // An idea id of 0 or less omits @IdeaId. A non-empty registration status is uppercased
            // before Utils.txt2sql, so callers may pass any case. Both booleans become 1 or 0.
            string lSQL = "EXEC dbo.pmemberGetIdeaEventsForWS @PMId=" + pMemberId +
                    (pIdeaId > 0 ? " , @IdeaId=" + pIdeaId : "") +
                    (!string.IsNullOrEmpty(pRegStatus) ? ", @RegStatus=" + Utils.txt2sql(pRegStatus.ToUpper()) : "") +
                                        ", @UpcomingOnly=" + (pUpcomingOnly ? "1" : "0") +
                                        ", @HighlightedOnly=" + (pHighlightedOnly ? "1" : "0");
            // The category list is sent as one string, and only when non-empty.
            if (!string.IsNullOrEmpty(catList))
            {
                lSQL += ", @TagsId=" + Utils.txt2sql(catList);
            }

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetIdeaEvents(Int32 pIdeaId, string pRegStatus, Boolean pUpcomingOnly, Boolean pHighlightedOnly, Int32 pMemberId, string catList = "")
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Same argument rules as GetIdeaEventsForWS; only the procedure name differs.
            string lSQL = "EXEC dbo.pmemberGetIdeaEvents @PMId=" + pMemberId +
                    (pIdeaId > 0 ? " , @IdeaId=" + pIdeaId : "") +
                    (!string.IsNullOrEmpty(pRegStatus) ? ", @RegStatus=" + Utils.txt2sql(pRegStatus.ToUpper()) : "") +
                                        ", @UpcomingOnly=" + (pUpcomingOnly ? "1" : "0") +
                                        ", @HighlightedOnly=" + (pHighlightedOnly ? "1" : "0");
            if (!string.IsNullOrEmpty(catList))
            {
                lSQL += ", @TagsId=" + Utils.txt2sql(catList);
            }

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetIdeaEventsWithoutDestinations(Int32 pIdeaId, string pRegStatus, Boolean pUpcomingOnly,
            Boolean pHighlightedOnly, Int32 pMemberId, string catList = "")
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // A third variant with identical arguments; only the procedure called changes.
            string lSQL = "EXEC dbo.pmemberGetIdeaEventsWithoutDestinations @PMId=" + pMemberId +
                    (pIdeaId > 0 ? " , @IdeaId=" + pIdeaId : "") +
                    (!string.IsNullOrEmpty(pRegStatus) ? ", @RegStatus=" + Utils.txt2sql(pRegStatus.ToUpper()) : "") +
                                        ", @UpcomingOnly=" + (pUpcomingOnly ? "1" : "0") +
                                        ", @HighlightedOnly=" + (pHighlightedOnly ? "1" : "0");
            if (!string.IsNullOrEmpty(catList))
            {
                lSQL += ", @TagsId=" + Utils.txt2sql(catList);
            }

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        public static DataSet GetIdeaEvent(int eventId, int pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // The event id is sent to the procedure as @MessageId, together with the member id.
            string lSQL = "EXEC dbo.eventIdeaGetInfo " +
                    " @MessageId=" + eventId +
                                         ", @PMemberId=" + pMemberId;

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*     request registration to an event
        //****************************************************************************
        public static Int32 RequestEventRegistration(Int32 pEventId, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberRequestEventReg", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@PMId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@EventId", SqlDbType.Int));
            // The RETURN value is the whole result and is passed through unchanged; the procedure
            // decides what each code means.
            SqlParameter pReturnValue = new SqlParameter("@Return_Value", DbType.Int32);
            pReturnValue.Direction = ParameterDirection.ReturnValue;
            lCommand.Parameters.Add(pReturnValue);

            lCommand.Parameters["@PMId"].Value = pMemberId;
            lCommand.Parameters["@EventId"].Value = pEventId;

            lCommand.ExecuteNonQuery();

            lSQLConn.CloseConnection();
            return (Int32.Parse(lCommand.Parameters["@Return_Value"].Value.ToString()));
        }

        //****************************************************************************
        //*     Update registration of member to event
        //****************************************************************************
        public static void UpdateEventRegistration(Int32 pEventId, Int32 pMemberId, String status, kernel.Enums.EventRegistrationAttendance? attendance)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberUpdateEventReg", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@PMId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@EventId", SqlDbType.Int));
            // Attendance and status are optional: each parameter is added and set only when
            // provided, so a missing one is not sent at all. Attendance is sent as the enum's
            // integer value in a parameter typed varchar.
            if (attendance.HasValue)
            {
                lCommand.Parameters.Add(new SqlParameter("@Attendance", SqlDbType.VarChar));
                lCommand.Parameters["@Attendance"].Value = (int)attendance.Value;
            }

            if (!String.IsNullOrEmpty(status))
            {
                lCommand.Parameters.Add(new SqlParameter("@Status", SqlDbType.VarChar));
                lCommand.Parameters["@Status"].Value = status;
            }
            // The two required values are assigned after the optional parameters are added. Stored
            // procedure parameters are bound by name, so their order in the collection does not
            // matter.
            lCommand.Parameters["@PMId"].Value = pMemberId;
            lCommand.Parameters["@EventId"].Value = pEventId;


            lCommand.ExecuteNonQuery();
            lSQLConn.CloseConnection();
        }

        //****************************************************************************
        //*     cancel registration of member to event
        //****************************************************************************
        public static void CancelEventRegistration(Int32 pEventId, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            SqlCommand lCommand = new SqlCommand("pmemberCancelEventReg", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            // Only the member and event ids are sent.
            lCommand.Parameters.Add(new SqlParameter("@PMId", SqlDbType.Int));
            lCommand.Parameters.Add(new SqlParameter("@EventId", SqlDbType.Int));

            lCommand.Parameters["@PMId"].Value = pMemberId;
            lCommand.Parameters["@EventId"].Value = pEventId;

            lCommand.ExecuteNonQuery();

            lSQLConn.CloseConnection();
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet GetEventReg(Int32 pEventId, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // An event id of 0 or less omits @EventId, leaving only the member id.
            string lSQL = "EXEC dbo.pmemberGetEventReg " +
                     " @PMId=" + pMemberId +
                    (pEventId > 0 ? " , @EventId=" + pEventId : "");

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
        public static DataSet GetAllEventReg(Int32 pEventId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();
            // With an event id of 0 or less, no argument is sent and the EXEC text is just the
            // procedure name. With a positive id, only @EventId is sent, without a member.
            string lSQL = "EXEC dbo.pmemberGetEventReg "
                 + (pEventId > 0 ? " @EventId=" + pEventId : "");
            DataSet lDS = lSQLConn.FillDataSet(lSQL);
            lSQLConn.CloseConnection();
            return lDS;
        }
        //****************************************************************************
        //*     Get the root category for a project
        //****************************************************************************
        public static DataSet GetRootCategoryTree(String pLng, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // The language is passed through Utils.txt2sql with the second argument set to true,
            // as for the other language arguments in this file.
            string lSQL = "EXEC dbo.pmemberGetRootCategoryTree " +
                                        " @PMId=" + pMemberId +
                                        ", @Lng=" + Utils.txt2sql(pLng, true);

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*     Get the root category for a project
        //****************************************************************************
        public static DataSet GetRootCategoryTreeWithEPFilter(String pEPKey, String pEPValue, String pLng, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // The extended property key and value are sent with the same txt2sql call as the
            // language, alongside the member id.
            string lSQL = "EXEC dbo.pmemberGetRootCategoryTreeWithEPFilter " +
                                        " @PMId=" + pMemberId +
                        " , @EPKey=" + Utils.txt2sql(pEPKey, true) +
                        " , @EPValue=" + Utils.txt2sql(pEPValue, true) +
                                        ", @Lng=" + Utils.txt2sql(pLng, true);

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }


        //****************************************************************************
        //*     Get the category of a category
        //****************************************************************************
        public static DataSet GetCategoryTreeWithEPFilter(Int32 pParentCatId, String pEPKey, String pEPValue, String pLng, Int32 pMemberId)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // Returns the child categories of pParentCatId, with the same property arguments as
            // the root variant.
            string lSQL = "EXEC dbo.pmemberGetCategoryTreeWithEPFilter " +
                                        " @PMId=" + pMemberId +
                                        " , @ParentCatId=" + pParentCatId +
                        " , @EPKey=" + Utils.txt2sql(pEPKey, true) +
                        " , @EPValue=" + Utils.txt2sql(pEPValue, true) +
                                        ", @Lng=" + Utils.txt2sql(pLng, true);

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }


        //****************************************************************************
        //*     Get the category of a category
        //****************************************************************************
        public static DataSet GetCategoryTree(Int32 pParentCatId, String pLng, Int32 pMemberId, string extProp = "", string extPropValue = "")
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetCategoryTree " +
                                        " @PMId=" + pMemberId +
                                        " , @ParentCatId=" + pParentCatId +
                                        ", @Lng=" + Utils.txt2sql(pLng, true);

            // The property key and value are optional and independent; each is added only when
            // non-empty.
            if (!string.IsNullOrEmpty(extProp))
            {
                lSQL += ", @EpKey=" + Utils.txt2sql(extProp);
            }

            if (!string.IsNullOrEmpty(extPropValue))
            {
                lSQL += ", @EpValue=" + Utils.txt2sql(extPropValue);
            }

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }


        //****************************************************************************
        //*     Get the category of a category
        //****************************************************************************
        public static DataSet GetUsedCategoryTree(Int32 pSystemTagId, String pLng, Int32 pMemberId, string extProp = "", string extPropValue = "")
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.pmemberGetUsedCategoryTree " +
                                        " @PMId=" + pMemberId;

            // Every argument except the member id is optional. A system tag id of 0 or less and an
            // empty language are left out, and here the language uses the one-argument txt2sql
            // call.
            if (pSystemTagId > 0)
                lSQL += ", @FilterSystemTagId=" + pSystemTagId;

            if (!String.IsNullOrEmpty(pLng))
                lSQL += ", @Lng=" + Utils.txt2sql(pLng);

            if (!string.IsNullOrEmpty(extProp))
            {
                lSQL += ", @EpKey=" + Utils.txt2sql(extProp);
            }

            if (!string.IsNullOrEmpty(extPropValue))
            {
                lSQL += ", @EpValue=" + Utils.txt2sql(extPropValue);
            }

            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*     return th date when the use acceded to the resource
        //****************************************************************************
        public static DateTime? GetLastResourceViewed(int memberId, int resourceId)
        {
            var lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            var lCommand = new SqlCommand("pmemberGetLastResourceViewed", lSQLConn.Connection);
            lCommand.CommandType = CommandType.StoredProcedure;

            lCommand.Parameters.Add(new SqlParameter("@MemberId", memberId));
            lCommand.Parameters.Add(new SqlParameter("@ResourceId", resourceId));
            var pDateValue = new SqlParameter("@Date", SqlDbType.DateTime);
            pDateValue.Direction = ParameterDirection.Output;
            lCommand.Parameters.Add(pDateValue);

            DateTime? lDate = null;

            lCommand.ExecuteNonQuery();

            try
            {
                // A NULL date arrives as DBNull, whose ToString is empty, so the check yields null
                // without an exception. The catch covers any other value that does not cast to
                // DateTime?.
                lDate = !String.IsNullOrWhiteSpace(lCommand.Parameters["@Date"].Value?.ToString()) ? (DateTime?)lCommand.Parameters["@Date"].Value : null;
            }
            catch (Exception)
            {
                // ignored
            }

            lSQLConn.CloseConnection();
            return lDate;
        }
    }
}
