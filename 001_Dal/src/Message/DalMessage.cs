/*
 * Reads and writes messages and their related rows (tags, categories, destinations, extended
 * properties, organizations, documents, comments) in SQL Server through a SQLConn wrapper. Most
 * public methods open a fresh SQLConn, build one command, run it and close the connection before
 * returning, so nothing is shared between calls and callers need no setup. Commands reach the
 * database in two ways: stored procedures with named SqlParameters, often built through
 * CreateProcedure, TextParameter and FillDataSet, or SQL text strings handed to SQLConn's own
 * FillDataSet or ExecuteNonQuery. Reads return a DataSet, and writes return a row count, a new id
 * or nothing. Several methods catch exceptions and return a default instead: -11, 0, an empty
 * string or an empty DataSet.
 */
namespace Dal.Message
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using galrovex;

    /// <summary>
    ///     Data access for messages
    /// </summary>
    public static class DalMessage
    {
        /// <summary>
        /// Uses the open connection's underlying SqlConnection and sets
        /// CommandType.StoredProcedure, so the procedure name is executed directly and parameters
        /// are bound by name. No transaction or timeout is set, so the command runs with its
        /// defaults.
        /// </summary>
        private static SqlCommand CreateProcedure(SQLConn conn, string procedure)
        {
            return new SqlCommand(procedure, conn.Connection) { CommandType = CommandType.StoredProcedure };
        }

        /// <summary>
        /// Size -1 gives NVARCHAR(MAX), so the client does not cut long text. A null string becomes
        /// DBNull.Value because ADO.NET treats a parameter whose Value is null as not supplied. The
        /// procedure would then use its default or fail for a missing argument, instead of
        /// receiving SQL NULL.
        /// </summary>
        private static SqlParameter TextParameter(string name, string value)
        {
            return new SqlParameter(name, SqlDbType.NVarChar, -1) { Value = (object)value ?? DBNull.Value };
        }

        /// <summary>
        /// SqlDataAdapter.Fill adds one DataTable per result set the command returns, named Table,
        /// Table1 and so on. It leaves the connection open or closed as it found it, so the
        /// caller's CloseConnection still applies.
        /// </summary>
        private static DataSet FillDataSet(SqlCommand command)
        {
            var dataSet = new DataSet();
            var adaptor = new SqlDataAdapter { SelectCommand = command };
            adaptor.Fill(dataSet);
            return dataSet;
        }

        /// <summary>
        /// Load message
        /// </summary>
        /// <param name="pMessageId">Id of the message</param>
        /// <returns>DataSet</returns>
        public static DataSet Load(int pMessageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // The int id is appended as digits, for example id 42 gives "EXEC dbo.messageGetInfo
            // @MessageId=42". The text is run through SQLConn rather than through CreateProcedure.
            string order = "EXEC dbo.messageGetInfo @MessageId=" + pMessageId;
            var dsComms = conn.FillDataSet(order);
            conn.CloseConnection();
            return dsComms;
        }

        /// <summary>
        /// Get Event By title and date
        /// </summary>
        /// <param name="projectId">Network id</param>
        /// <param name="title">title</param>
        /// <param name="startDate">startDate</param>
        /// <param name="endDate">endDate</param>
        /// <returns>DataSet</returns>
        public static DataSet GetByTitleAndDate(int projectId, string title, DateTime startDate, DateTime endDate)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Unlike Load, this goes through the procedure helpers, so the free-text title is
            // passed as a parameter rather than spliced into SQL.
            var myCommand = CreateProcedure(conn, "dbo.projectGetEventsByTitleAndDate");
            myCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            myCommand.Parameters.Add(TextParameter("@Title", title));
            // Both dates are sent as NVarChar text in "yyyyMMdd HH:mm" form rather than as
            // DateTime values. Seconds and fractions are dropped, so a start at 14:07:59 is sent
            // as 14:07, and the procedure must read that text form.
            myCommand.Parameters.Add(TextParameter("@BeginDate", startDate.ToString("yyyyMMdd HH:mm")));
            myCommand.Parameters.Add(TextParameter("@EndDate", endDate.ToString("yyyyMMdd HH:mm")));
            var ds = FillDataSet(myCommand);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Check if a value already exists in extended properties
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsExtPropValueUsed(string key, string value)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = CreateProcedure(conn, "dbo.messageIsExtPropValueUsed");
            myCommand.Parameters.Add(TextParameter("@Key", key));
            myCommand.Parameters.Add(TextParameter("@Value", value));
            var dsComms = FillDataSet(myCommand);
            conn.CloseConnection();
            // The rows of the first result set are not inspected; only whether it has any. One or
            // more rows means the key/value pair is already in use, and zero rows returns false.
            if (dsComms != null && dsComms.Tables != null && dsComms.Tables[0].Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///     getAll
        /// </summary>
        /// <param name="currentProjectId">Project id</param>
        /// <param name="startDate">The Publish date Start</param>
        /// <param name="endDate">The Publish date End</param>
        /// <returns>DataSet</returns>
        public static DataSet GetAll(int currentProjectId, DateTime? startDate, DateTime? endDate)
        {
            // The only method that wraps SQLConn in using, so the wrapper is disposed even though
            // the return sits inside the block. CloseConnection runs first on the normal path.
            using (var conn = new SQLConn())
            {
                conn.OpenConnection();
                var myCommand = new SqlCommand("projectGetAllEvents", conn.Connection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add(new SqlParameter("@ProjectId", currentProjectId));
                // A null date adds no parameter at all, so the procedure's own default for
                // @BeginDate applies. This is different from passing DBNull.
                if (startDate.HasValue)
                {
                    // Typed as SqlDbType.DateTime, so the full DateTime reaches the procedure,
                    // unlike the text-formatted dates used elsewhere in this class. The value must
                    // fall in SQL DATETIME's range.
                    myCommand.Parameters.Add(new SqlParameter("@BeginDate", SqlDbType.DateTime));
                    myCommand.Parameters["@BeginDate"].Value = startDate;
                }

                if (endDate.HasValue)
                {
                    // Same rule as @BeginDate: omitted when endDate is null, sent as DateTime
                    // otherwise.
                    myCommand.Parameters.Add(new SqlParameter("@EndDate", SqlDbType.DateTime));
                    myCommand.Parameters["@EndDate"].Value = endDate;
                }

                var dataSet = new DataSet();
                var adaptor = new SqlDataAdapter
                                  {
                                      SelectCommand = myCommand
                                  };
                adaptor.Fill(dataSet);
                conn.CloseConnection();
                return dataSet;
            }
        }

        /// <summary>
        /// Get events by type
        /// </summary>
        /// <param name="type">0=>Article, 1=>Event, 2=>lnk</param>
        /// <param name="startDate">Event date start</param>
        /// <param name="endDate">Event date end</param>
        /// <returns>DataSet</returns>
        public static DataSet GetByTypeAndDate(int type, DateTime startDate, DateTime endDate)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Type is appended as digits. Each date is formatted as "yyyyMMdd HH:mm" and passed
            // through Utils.txt2sql before being concatenated, so the procedure receives minute
            // precision only.
            string order = "EXEC dbo.EventGetByTypeAndDate @Type=" + type + ", @StartDate="
                           + Utils.txt2sql(startDate.ToString("yyyyMMdd HH:mm")) + ", @EndDate="
                           + Utils.txt2sql(endDate.ToString("yyyyMMdd HH:mm"));
            var ds = conn.FillDataSet(order);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get Events (eid:map) by SpocSessionSectionId 
        /// </summary>
        /// <param name="sessionId">SpocSessionSectionId</param>
        /// <returns>DataSet</returns>
        public static DataSet GetBySession(int sessionId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Runs the procedure by name with the int session id appended as digits to the EXEC
            // text.
            string order = "EXEC dbo.EventGetBySession @SessionId=" + sessionId;
            var ds = conn.FillDataSet(order);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get places for a message
        /// </summary>
        /// <param name="messageId">Id of the message</param>
        /// <returns>DataSet</returns>
        public static DataSet GetPlaces(int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Returns whatever result sets the procedure yields, with no filtering or shaping
            // here.
            string order = "EXEC dbo.messageGetPlaces @MessageId=" + messageId;
            var dsComms = conn.FillDataSet(order);
            conn.CloseConnection();
            return dsComms;
        }

        /// <summary>
        /// Load message by ext_id
        /// </summary>
        /// <param name="pProjectId">Owner of this message</param>
        /// <param name="pExtId">Ext Id</param>
        /// <returns>DataSet</returns>
        public static DataSet LoadByExtId(int pProjectId, string pExtId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // ExtId is free text, so it goes through TextParameter. A null ExtId reaches the
            // procedure as SQL NULL.
            var myCommand = CreateProcedure(conn, "dbo.messageGetByExtId");
            myCommand.Parameters.Add(new SqlParameter("@ProjectId", pProjectId));
            myCommand.Parameters.Add(TextParameter("@ExtId", pExtId));
            var dsComms = FillDataSet(myCommand);
            conn.CloseConnection();
            return dsComms;
        }

        /// <summary>
        /// Create a message
        /// </summary>
        /// <param name="pProjectId">Owner of this message</param>
        /// <param name="pAuthorId">Creator of this message</param>
        /// <param name="resourceId">The resource (Pool link) related to this message (link)</param>
        /// <returns>Integer</returns>
        public static int Create(int pProjectId, int pAuthorId, int resourceId = 0)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // The procedure reports the new id through the @MessageId output parameter, not as a
            // result set or return value.
            var myCommand = new SqlCommand("projectWriteMessage", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            myCommand.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
            // @ResourceId is added only for positive ids, so 0 (the default) or a negative id lets
            // the procedure's default apply.
            if (resourceId > 0)
            {
                myCommand.Parameters.Add(new SqlParameter("@ResourceId", SqlDbType.Int));
            }

            // Output direction: the value is filled in by the server after ExecuteNonQuery and is
            // read from the same parameter object.
            var uiDId = new SqlParameter("@MessageId", SqlDbType.Int) {Direction = ParameterDirection.Output};
            myCommand.Parameters.Add(uiDId);
            myCommand.Parameters["@ProjectId"].Value = pProjectId;
            myCommand.Parameters["@AuthorId"].Value = pAuthorId;
            // This guard must match the earlier one at the Add call. Indexing
            // Parameters["@ResourceId"] when it was never added throws IndexOutOfRangeException.
            if (resourceId > 0)
            {
                myCommand.Parameters["@ResourceId"].Value = resourceId;
            }

            // Any exception in execution or parsing replaces this with -11. Callers should treat
            // -11 as the failure marker, not as an id.
            int returnValue = -1;
            try
            {
                myCommand.ExecuteNonQuery();
                // The output value is turned into text and then parsed. If the procedure leaves
                // @MessageId NULL, DBNull's text is empty, Int32.Parse throws, and the catch
                // returns -11.
                returnValue = Int32.Parse(myCommand.Parameters["@MessageId"].Value.ToString());
            }
            catch (Exception)
            {
                returnValue = -11;
            }

            // The catch does not rethrow, so this close runs on both the success and failure
            // paths.
            conn.CloseConnection();
            return returnValue;
        }

        /// <summary>
        /// Update a message
        /// </summary>
        public static int Update(
            string title,
            string content,
            bool allowComments,
            bool isHighlighted,
            string destinationType,
            int destinationId,
            bool isArticle,
            string illustration,
            bool isEvent,
            bool isMission,
            DateTime startDate,
            DateTime endDate,
            string location,
            bool reminderOn,
            string reminderUnit,
            int reminderValue,
            string eventType,
            int eventCapacity,
            DateTime creationDate,
            int authorId,
            int MessageType,
            int? spocSessionSectionId,
            int messageId,
            int? parentId,
            string extId,
            DateTime? highlightedFrom = null,
            DateTime? highlightedTo = null)
        {
            // Builds one UPDATE in which free text goes through named parameters while flags, ids
            // and dates are written as literals. DateTime.MinValue means unset and writes NULL,
            // except creationDate, which falls back to the server's GETDATE(). Non-positive
            // destinationId or reminderValue write NULL, but non-positive eventCapacity writes 0.
            // mdate always takes the client's DateTime.Now. highlighted_from falls back to
            // startDate, then NULL, and highlighted_to to endDate. parentId and
            // SpocSessionSectionId are only set when they have values, so null leaves the stored
            // column unchanged.
            var order = "UPDATE dbo.Message SET "
                        + " title = @Title"
                        + ", content = @Content, allowcomments = "
                        + (allowComments ? "1" : "0") + ", highlighted = " + (isHighlighted ? "1" : "0")
                        + ", destination_type = @DestinationType"
                        + (destinationId > 0 ? ", destination_id = " + destinationId : ", destination_id = NULL")
                        + ", isArticle = " + (isArticle ? "1" : "0") + ", illustration = @Illustration"
                        + ", isEvent = " + (isEvent ? "1" : "0") + ", is_mission = " + (isMission ? "1" : "0")
                        + ", startdate = " + (startDate != DateTime.MinValue ? Utils.txt2sql(startDate.ToString("yyyyMMdd HH:mm")) : "NULL")
                        + ", enddate = " + (endDate != DateTime.MinValue ? Utils.txt2sql(endDate.ToString("yyyyMMdd HH:mm")) : "NULL")
                        + ", mdate = " + Utils.txt2sql(DateTime.Now.ToString("yyyyMMdd HH:mm"))
                        + ", location = @Location, ext_id = @ExtId, reminder = "
                        + (reminderOn ? "1" : "0") + ", reminder_unit = @ReminderUnit"
                        + (reminderValue > 0 ? ", reminder_value = " + reminderValue : ", reminder_value = NULL")
                        + ", event_type = @EventType"
                        + (eventCapacity > 0 ? ", event_capacity = " + eventCapacity : ", event_capacity = 0") + ", cdate = "
                        + (creationDate != DateTime.MinValue ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()")
                        + ", author_id = " + authorId + ", highlighted_from = "
                        + (highlightedFrom.HasValue && highlightedFrom.Value != DateTime.MinValue ? Utils.txt2sql(highlightedFrom.Value.ToString("yyyyMMdd HH:mm")) :
                         startDate != DateTime.MinValue ? Utils.txt2sql(startDate.ToString("yyyyMMdd HH:mm")) : "NULL") + ", highlighted_to = "
                        + (highlightedTo.HasValue && highlightedTo.Value != DateTime.MinValue ? Utils.txt2sql(highlightedTo.Value.ToString("yyyyMMdd HH:mm")) :
                        endDate != DateTime.MinValue ?  Utils.txt2sql(endDate.ToString("yyyyMMdd HH:mm")) : "NULL") 
                        + ", type = " + MessageType + (parentId.HasValue ? ", parentId = " + parentId.Value : "")
                        + (spocSessionSectionId.HasValue ? ", SpocSessionSectionId = " + spocSessionSectionId.Value : "") + " WHERE message_id = " + messageId;

            var conn = new SQLConn();
            conn.OpenConnection();
            // Leaves the default CommandType.Text, so the statement above is sent as is. The named
            // parameters below must cover every @ placeholder it contains, eight in all.
            var myCommand = new SqlCommand(order, conn.Connection);
            // Title is cut to 255 characters to fit the parameter size, so a 300-character title
            // keeps its first 255. The null-conditional means a null title becomes DBNull instead
            // of throwing.
            myCommand.Parameters.Add(new SqlParameter("@Title", SqlDbType.NVarChar, 255)
                                         {
                                             Value = (object)title?.Substring(0, Math.Min(255, title.Length)) ?? DBNull.Value
                                         });
            myCommand.Parameters.Add(TextParameter("@Content", content));
            myCommand.Parameters.Add(TextParameter("@DestinationType", destinationType));
            myCommand.Parameters.Add(TextParameter("@Illustration", illustration));
            myCommand.Parameters.Add(TextParameter("@Location", location));
            myCommand.Parameters.Add(TextParameter("@ExtId", extId));
            myCommand.Parameters.Add(TextParameter("@ReminderUnit", reminderUnit));
            myCommand.Parameters.Add(TextParameter("@EventType", eventType));
            // Returns the affected row count: normally 1, or 0 when no row has that message_id.
            // There is no catch, so SQL errors reach the caller.
            int result = myCommand.ExecuteNonQuery();
            conn.CloseConnection();

            return result;
        }

        /// <summary>
        /// Delete message
        /// </summary>
        /// <param name="messageId">Id of the message</param>
        /// <returns>Bool</returns>
        public static bool MessageDelete(int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            string order = "EXEC dbo.messageDelete @MessageId=" + messageId;
            // Only the count returned by SQLConn is used. No exception handling is done here.
            int nbRowsAffected = conn.ExecuteNonQuery(order);
            conn.CloseConnection();
            // Zero or more counts as success, so a delete that touched no rows still returns true.
            // Only a negative count yields false.
            return nbRowsAffected >= 0;
        }

        /// <summary>
        /// Get message's documents
        /// </summary>
        /// <param name="pRowCount">Number of documents to return</param>
        /// <param name="messageId">Id of the message</param>
        /// <returns>DataSet</returns>
        public static DataSet GetDocuments(int pRowCount, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Both ints are appended as digits, for example message 7 with 10 rows gives
            // "@MessageId=7, @RowCount=10".
            string order = "EXEC dbo.messageGetDocuments @MessageId=" + messageId + ", @RowCount=" + pRowCount;
            var ds = conn.FillDataSet(order);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get message's comments
        /// </summary>
        /// <param name="pSortOrder">ASC / DESC</param>
        /// <param name="pRowCount">Number of comments to return</param>
        /// <param name="messageId">Id of the message</param>
        /// <returns>DataSet</returns>
        public static DataSet GetComments(string pSortOrder, int pRowCount, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = CreateProcedure(conn, "dbo.messageGetComments");
            myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
            // The sort order is upper-cased, so "asc" becomes "ASC". A null pSortOrder throws
            // NullReferenceException before any database call, leaving the connection open.
            myCommand.Parameters.Add(TextParameter("@SortOrder", pSortOrder.ToUpper()));
            myCommand.Parameters.Add(new SqlParameter("@RowCount", pRowCount));
            var ds = FillDataSet(myCommand);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get message's Extended property
        /// </summary>
        /// <param name="pKey">Key</param>
        /// <param name="messageId">Id of the resource</param>
        /// <returns>String</returns>
        public static string GetExtProp(string pKey, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = new SqlCommand("messageGetExtProp", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@MessageId", SqlDbType.Int));
            myCommand.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));
            // Output typed NVARCHAR(MAX) so a long stored value is not cut when read back.
            var output = new SqlParameter("@EPValue", SqlDbType.NVarChar, -1) {Direction = ParameterDirection.Output};
            myCommand.Parameters.Add(output);
            myCommand.Parameters["@MessageId"].Value = messageId;
            myCommand.Parameters["@EPKey"].Value = pKey;
            // Empty string is the result both when the key has no value (the output is DBNull,
            // whose text is empty) and when the call throws, because the catch below discards the
            // error.
            string returnValue = "";
            try
            {
                myCommand.ExecuteNonQuery();
                returnValue = myCommand.Parameters["@EPValue"].Value.ToString();
            }
            catch (Exception)
            {
            }

            conn.CloseConnection();
            return returnValue;
        }

        /// <summary>
        /// Set message's extended property
        /// </summary>
        /// <param name="pKey">Key</param>
        /// <param name="pValue">Value</param>
        /// <param name="messageId">Id of the resource</param>
        public static void SetExtProp(string pKey, string pValue, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = new SqlCommand("messageSetExtProp", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@MessageId", SqlDbType.Int));
            myCommand.Parameters.Add(new SqlParameter("@EPKey", SqlDbType.VarChar, 50));
            // Values shorter than 256 characters go in @EPValue as NVarChar(255); 256 or more go
            // in @EP_LongValue as NVarChar(MAX). A 255-character value uses the short parameter
            // and a 256-character one the long one, and exactly one is sent. A null pValue throws
            // here.
            if (pValue.Length < 256)
            {
                myCommand.Parameters.Add(new SqlParameter("@EPValue", SqlDbType.NVarChar, 255));
            }
            else
            {
                myCommand.Parameters.Add(new SqlParameter("@EP_LongValue", SqlDbType.NVarChar, -1));
            }

            myCommand.Parameters["@MessageId"].Value = messageId;
            myCommand.Parameters["@EPKey"].Value = pKey;
            // Must test the same length as the Add step above, or the indexer looks up a parameter
            // that was never added.
            if (pValue.Length < 256)
            {
                myCommand.Parameters["@EPValue"].Value = pValue;
            }
            else
            {
                myCommand.Parameters["@EP_LongValue"].Value = pValue;
            }

            // Errors from the procedure are discarded, so the caller gets no signal that the value
            // was not stored.
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }

            conn.CloseConnection();
        }

        /// <summary>
        /// Drop message's extended property
        /// </summary>
        /// <param name="pKey">Key</param>
        /// <param name="messageId">Id of the resource</param>
        public static void DropExtProp(string pKey, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = CreateProcedure(conn, "dbo.messageDropExtProp");
            myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
            myCommand.Parameters.Add(TextParameter("@EPKey", pKey));
            // Unlike GetExtProp and SetExtProp, this call is not wrapped in try, so procedure
            // errors propagate to the caller.
            myCommand.ExecuteNonQuery();
            conn.CloseConnection();
        }

        /// <summary>
        /// Get message's extended properties
        /// </summary>
        /// <param name="messageId">Id of the resource</param>
        /// <returns>DataSet</returns>
        public static DataSet GetExtProps(int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Returns all extended properties of the message in one DataSet, while GetExtProp
            // fetches a single key through an output parameter.
            string order = "EXEC dbo.messageGetExtProps @MessageId=" + messageId;
            var ds = conn.FillDataSet(order);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get message's tags
        /// </summary>
        /// <param name="pRowCount">Number of ratings to return</param>
        /// <param name="messageId">Id of the message</param>
        /// <returns>DataSet</returns>
        public static DataSet GetTags(int pRowCount, int messageId, string lng = null)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = CreateProcedure(conn, "dbo.messageGetTags");
            myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
            myCommand.Parameters.Add(new SqlParameter("@RowCount", pRowCount));
            // The language is sent only when it is not null, empty or whitespace; otherwise the
            // procedure's default applies.
            if (!string.IsNullOrWhiteSpace(lng))
            {
                myCommand.Parameters.Add(TextParameter("@lng", lng));
            }
            var ds = FillDataSet(myCommand);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get the system tags associated with this message
        /// </summary>
        /// <param name="pRowCount">Number of tags to return</param>
        /// <param name="messageId">Id of the message</param>
        /// <returns>DataSet</returns>
        public static DataSet GetSystemTags(int pRowCount, int messageId, string lng = null)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = CreateProcedure(conn, "dbo.messageGetSystemTags");
            myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
            myCommand.Parameters.Add(new SqlParameter("@RowCount", pRowCount));
            // Only null is filtered here, so an empty or whitespace lng is still sent as @Lng,
            // unlike GetTags.
            if (lng != null)
            {
                myCommand.Parameters.Add(TextParameter("@Lng", lng));
            }
            var ds = FillDataSet(myCommand);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get message's categories
        /// </summary>
        /// <param name="messageId">Id of the message</param>
        /// <returns>DataSet</returns>
        public static DataSet GetCategories(int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Returns the procedure's category rows; GetDefaultCategory reads a single id through
            // an output parameter instead.
            string order = "EXEC dbo.messageGetCategories @MessageId=" + messageId;
            var ds = conn.FillDataSet(order);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get default category of a message
        /// </summary>
        /// <param name="messageId">Id of the message</param>
        /// <returns>int</returns>
        public static int GetDefaultCategory(int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = new SqlCommand("messageGetDefaultCategory", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@MessageId", SqlDbType.Int));
            var output = new SqlParameter("@Category", SqlDbType.Int) {Direction = ParameterDirection.Output};
            myCommand.Parameters.Add(output);
            myCommand.Parameters["@MessageId"].Value = messageId;
            // Stays 0 when the output is NULL (parsing the empty text throws) or when the call
            // fails, so 0 stands for no category as well as for an error.
            int category = 0;
            try
            {
                myCommand.ExecuteNonQuery();
                category = Int32.Parse(myCommand.Parameters["@Category"].Value.ToString());
            }
            catch (Exception)
            {
            }

            conn.CloseConnection();
            return category;
        }

        /// <summary>
        /// Add a tag to a message
        /// </summary>
        /// <param name="tag">Tag to add</param>
        /// <param name="messageId">Id of the message</param>
        public static void AddTag(string tag, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = CreateProcedure(conn, "dbo.messageAddTag");
            myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
            // The tag is lower-cased and then cut to at most 120 characters, so "Summer" is stored
            // as "summer" and a 150-character tag keeps its first 120. A null tag throws before
            // the call.
            myCommand.Parameters.Add(TextParameter("@Tag", tag.ToLower().Substring(0, Math.Min(120, tag.Length))));
            myCommand.ExecuteNonQuery();
            conn.CloseConnection();
        }

        /// <summary>
        /// Add a tag
        /// </summary>
        /// <param name="pTagId">Id of tag to add</param>
        /// <param name="messageId">Id of the message</param>
        public static void AddTag(int pTagId, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // This overload takes an existing tag by id, while the string overload passes the tag
            // text to a different procedure.
            string order = "EXEC dbo.messageAddTagById @MessageId=" + messageId + ", @TagId=" + pTagId;
            conn.ExecuteNonQuery(order);
            conn.CloseConnection();
        }

        /// <summary>
        /// Remove a message's tag
        /// </summary>
        /// <param name="pTagId">Id of tag to remove</param>
        /// <param name="messageId">Id of the message</param>
        public static void RemoveTag(int pTagId, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Both ids are ints appended as digits. The affected count from SQLConn is ignored, so
            // removing a tag that is not attached is silent here.
            string order = "EXEC dbo.messageRemoveTag @MessageId=" + messageId + ", @TagId=" + pTagId;
            conn.ExecuteNonQuery(order);
            conn.CloseConnection();
        }

        /// <summary>
        /// Add a category
        /// </summary>
        /// <param name="pCategoryId">Category id</param>
        /// <param name="messageId">Id of the message</param>
        public static void AddCategory(int pCategoryId, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Links the category to the message by id; any duplicate handling is left to the
            // procedure.
            string order = "EXEC dbo.messageAddCategory @MessageId=" + messageId + ", @CategoryId=" + pCategoryId;
            conn.ExecuteNonQuery(order);
            conn.CloseConnection();
        }

        /// <summary>
        /// Remove a message's category
        /// </summary>
        /// <param name="pCategoryId">Category id</param>
        /// <param name="messageId">Id of the message</param>
        public static void RemoveCategory(int pCategoryId, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Unlinks the category; the returned count is not checked.
            string order = "EXEC dbo.messageRemoveCategory @MessageId=" + messageId + ", @CategoryId=" + pCategoryId;
            conn.ExecuteNonQuery(order);
            conn.CloseConnection();
        }

        /// <summary>
        /// Add a destination to a message
        /// </summary>
        /// <param name="pListId">Id of the list</param>
        /// <param name="messageId">Id of the message</param>
        public static void AddDestination(int pListId, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Adds the list given by pListId as a destination of the message, with both ids
            // appended as digits.
            string order = "EXEC dbo.messageAddDestination @MessageId=" + messageId + ", @ListId=" + pListId;
            conn.ExecuteNonQuery(order);
            conn.CloseConnection();
        }

        /// <summary>
        /// Remove a message's destination
        /// </summary>
        /// <param name="pListId">Id of the list</param>
        /// <param name="messageId">Id of the message</param>
        public static void RemoveDestination(int pListId, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Removes that list from the message's destinations; the count is ignored.
            string order = "EXEC dbo.messageRemoveDestination @MessageId=" + messageId + ", @ListId=" + pListId;
            conn.ExecuteNonQuery(order);
            conn.CloseConnection();
        }

        /// <summary>
        /// Get message's destination
        /// </summary>
        /// <param name="messageId">Id of the message</param>
        /// <returns>DataSet</returns>
        public static DataSet GetDestination(int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Returns the message's destination rows as the procedure yields them.
            string order = "EXEC dbo.messageGetDestination @MessageId=" + messageId;
            var ds = conn.FillDataSet(order);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Add message to special issue
        /// </summary>
        /// <param name="objType">Type of object</param>
        /// <param name="pSpecialIssueId">Id of the list</param>
        /// <param name="messageId">Id of the Object</param>
        public static void AddToSpecialIssue(string objType, int pSpecialIssueId, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // The message id is sent as the generic @ObjId, with objType passed as text beside it.
            var myCommand = CreateProcedure(conn, "dbo.objAddToSpecialIssue");
            myCommand.Parameters.Add(TextParameter("@ObjType", objType));
            myCommand.Parameters.Add(new SqlParameter("@ObjId", messageId));
            myCommand.Parameters.Add(new SqlParameter("@SpecialIssueId", pSpecialIssueId));
            myCommand.ExecuteNonQuery();
            conn.CloseConnection();
        }

        /// <summary>
        /// Remove a message from special issue
        /// </summary>
        /// <param name="objType">Type of object</param>
        /// <param name="pSpecialIssueId">Id of the list</param>
        /// <param name="messageId">Id of the CM</param>
        public static void RemoveFromSpecialIssue(string objType, int pSpecialIssueId, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Mirrors AddToSpecialIssue with the same three parameters; errors propagate since
            // there is no catch.
            var myCommand = CreateProcedure(conn, "dbo.objRemoveFromSpecialIssue");
            myCommand.Parameters.Add(TextParameter("@ObjType", objType));
            myCommand.Parameters.Add(new SqlParameter("@ObjId", messageId));
            myCommand.Parameters.Add(new SqlParameter("@SpecialIssueId", pSpecialIssueId));
            myCommand.ExecuteNonQuery();
            conn.CloseConnection();
        }

        /// <summary>
        /// Get the number of message's documents
        /// </summary>
        /// <param name="messageId">Id of the message</param>
        /// <returns>Integer</returns>
        public static int GetDocumentCount(int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = new SqlCommand("messageGetDocumentCount", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@MessageId", SqlDbType.Int));
            var output = new SqlParameter("@DocCount", SqlDbType.Int) {Direction = ParameterDirection.Output};
            myCommand.Parameters.Add(output);
            myCommand.Parameters["@MessageId"].Value = messageId;
            // Stays 0 when the output is NULL or the call throws, so a failure reads the same as a
            // message with no documents.
            int returnValue = 0;
            try
            {
                myCommand.ExecuteNonQuery();
                returnValue = Int32.Parse(myCommand.Parameters["@DocCount"].Value.ToString());
            }
            catch (Exception)
            {
            }

            conn.CloseConnection();
            return returnValue;
        }

        /// <summary>
        /// Get message's parent comments
        /// </summary>
        /// <param name="pSortOrder">ASC / DESC</param>
        /// <param name="pRowCount">Number of comments to return</param>
        /// <param name="messageId">Id of the message</param>
        /// <returns>DataSet</returns>
        public static DataSet GetParentComments(string pSortOrder, int pRowCount, int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = CreateProcedure(conn, "dbo.messageGetParentComments");
            myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
            // Same parameters and upper-casing as GetComments, sent to the procedure for top-level
            // comments.
            myCommand.Parameters.Add(TextParameter("@SortOrder", pSortOrder.ToUpper()));
            myCommand.Parameters.Add(new SqlParameter("@RowCount", pRowCount));
            var ds = FillDataSet(myCommand);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Get Linked Message Session selection
        /// </summary>
        /// <param name="pMemberId">Patient Member Id</param>
        /// <param name="date">Events Date</param>
        /// <returns>DataSet</returns>
        public static DataSet GetLinkedSessionSelection(int pMemberId, DateTime date)
        {
            // Created before the try so the caller always gets a DataSet. On any error, including
            // failure to open the connection, it is returned empty or with whatever Fill added
            // before the error.
            var ds = new DataSet();
            try
            {
                var conn = new SQLConn();
                conn.OpenConnection();
                var myCommand = new SqlCommand("messageGetLinkedSessionSelection", conn.Connection);
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
                myCommand.Parameters.Add(new SqlParameter("@Date", SqlDbType.DateTime));
                myCommand.Parameters["@PMemberId"].Value = pMemberId;
                // Passed as a typed DateTime, keeping seconds, unlike the text-formatted dates
                // used by other methods.
                myCommand.Parameters["@Date"].Value = date;
                var adaptor = new SqlDataAdapter {SelectCommand = myCommand};
                adaptor.Fill(ds);
                conn.CloseConnection();
            }
            catch (Exception)
            {
            }

            return ds;
        }

        /// <summary>
        /// Returns the liked programme 
        /// </summary>
        /// <param name="messageId">the messageId</param>
        /// <returns>Dataset</returns>
        public static DataSet GetLinkedMessage(int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // The procedure name has no schema prefix, so it resolves through the connection
            // user's default schema.
            var myCommand = new SqlCommand("GetLinkedMessage", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
            var dataSet = new DataSet();
            var adaptor = new SqlDataAdapter
                              {
                                  SelectCommand = myCommand
                              };
            adaptor.Fill(dataSet);
            conn.CloseConnection();
            return dataSet;
        }

        /// <summary>
        /// Load message by ext value and ProjectId
        /// </summary>
        /// <param name="key">ext prop key</param>
        /// <param name="value">ext value</param>
        /// <param name="projectId">The actual association</param>
        /// <returns>DataSet</returns>
        public static DataSet LoadByExtValue(string key, string value, int projectId)
        {
            var returnValue = new DataSet();
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = new SqlCommand("messageGetByExtValue", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // The SqlParameter(name, value) constructor infers the type from the value: strings
            // become NVarChar sized to their length. A null key or value leaves Value null, which
            // ADO.NET treats as not supplied.
            myCommand.Parameters.Add(new SqlParameter("@ep_key", key));
            myCommand.Parameters.Add(new SqlParameter("@ep_value", value));
            myCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            var adaptor = new SqlDataAdapter {SelectCommand = myCommand};
            // Only Fill is guarded; an error while opening the connection still propagates. A
            // failed Fill returns the empty DataSet created above.
            try
            {
                adaptor.Fill(returnValue);
            }
            catch (Exception)
            {
            }

            conn.CloseConnection();
            return returnValue;
        }

        /// <summary>
        /// Load message by parent id
        /// </summary>
        /// <param name="parentId">parent id </param>
        /// <param name="resourceId">The resource (Pool link) related to this message (link)</param>
        /// <returns>DataSet</returns>
        public static DataSet GetByParentId(int parentId, int? resourceId = null)
        {
            var returnValue = new DataSet();
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = new SqlCommand("messageGetByParentId", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@MessageParentId", parentId));
            // @ResourceId is sent only for a positive value; null, 0 or a negative value lets the
            // procedure's default apply.
            if (resourceId.HasValue && resourceId.Value > 0)
            {
                myCommand.Parameters.Add(new SqlParameter("@ResourceId", resourceId));
            }

            var adaptor = new SqlDataAdapter {SelectCommand = myCommand};
            // As in LoadByExtValue, a failed query yields an empty DataSet instead of an
            // exception.
            try
            {
                adaptor.Fill(returnValue);
            }
            catch (Exception)
            {
            }

            conn.CloseConnection();
            return returnValue;
        }

        /// <summary>
        /// Get the Message organization
        /// </summary>
        /// <param name="messageId">the messageId</param>
        /// <param name="lng">the language</param>
        /// <returns>DataSet</returns>
        public static DataSet GetOrganizations(int messageId, string lng)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = new SqlCommand("MessageOrganizationGet", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
            // lng is bound through the inferred-type constructor, so a null language leaves the
            // parameter unsent rather than passing NULL.
            myCommand.Parameters.Add(new SqlParameter("@lng", lng));
            var dataSet = new DataSet();
            var adaptor = new SqlDataAdapter
            {
                SelectCommand = myCommand
            };
            adaptor.Fill(dataSet);
            conn.CloseConnection();
            return dataSet;
        }

        /// <summary>
        /// Add organization to a message
        /// </summary>
        /// <param name="organizationsId">the organizations Id</param>
        /// <param name="messageId">the messageId</param>
        public static void AddOrganizations(System.Collections.Generic.List<int> organizationsId, int messageId)
        {
            // Replaces rather than merges: all existing organization links are deleted first, then
            // one row is saved per id. An empty list therefore leaves the message with none.
            // DeleteOrganizations returns true whenever it does not throw, so this guard only
            // stops the loop through an exception.
            if (DeleteOrganizations(messageId))
            {
                foreach (int organizationId in organizationsId)
                {
                    // Each id gets its own connection and call. An exception partway leaves the
                    // earlier inserts in place with the old set already removed.
                    var conn = new SQLConn();
                    conn.OpenConnection();
                    var myCommand = new SqlCommand("MessageOrganizationSave", conn.Connection);
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
                    myCommand.Parameters.Add(new SqlParameter("@OrganizationId", organizationId));
                    // The scalar result is discarded; only the side effect of saving the link is
                    // used.
                    myCommand.ExecuteScalar();
                    conn.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Delete all organization for a messageId
        /// </summary>
        /// <param name="messageId">the messageId</param>
        /// <returns>boolean</returns>
        public static bool DeleteOrganizations(int messageId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = new SqlCommand("MessageOrganizationDelete", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@MessageId", messageId));
            myCommand.ExecuteNonQuery();
            conn.CloseConnection();
            // Returns true whenever ExecuteNonQuery completes. The affected count is not looked
            // at, so deleting from a message with no organizations also returns true.
            return true;
        }

        /// <summary>
        /// Set message's isEvent
        /// </summary>
        /// <param name="messageId">Id of the resource</param>
        public static void SetIsEvent(int messageId)
        {
            // Sets only the isEvent flag for that id. Unlike Update, mdate and every other column
            // are left as they are.
            var order = "UPDATE dbo.Message SET "
                        + " isEvent = 1 WHERE message_id = " + messageId;
            var conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(order);
            conn.CloseConnection();
        }

        /// <summary>
        ///  Get messages by theme
        /// </summary>
        /// <param name="themeId">themeId</param>
        /// <returns>DataSet</returns>
        public static DataSet GetMessageByTheme(int themeId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var myCommand = new SqlCommand("GetMessagesByTheme", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            // ThemeId is passed as an inferred Int parameter, and the procedure's result sets are
            // returned unchanged.
            myCommand.Parameters.Add(new SqlParameter("@ThemeId", themeId));
            var dataSet = new DataSet();
            var adaptor = new SqlDataAdapter
            {
                SelectCommand = myCommand
            };
            adaptor.Fill(dataSet);
            conn.CloseConnection();
            return dataSet;
        }

        /// <summary>
        /// getAllArticle
        /// </summary>
        /// <param name="projectId">Project id</param>
        /// <returns>DataSet</returns>
        public static DataSet GetAllArticle(int projectId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            // Same fill pattern as GetAll but with no date range; only the project id is sent.
            var myCommand = new SqlCommand("projectGetAllArticles", conn.Connection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            var dataSet = new DataSet();
            var adaptor = new SqlDataAdapter
            {
                SelectCommand = myCommand
            };
            adaptor.Fill(dataSet);
            conn.CloseConnection();
            return dataSet;
        }
    }
}
