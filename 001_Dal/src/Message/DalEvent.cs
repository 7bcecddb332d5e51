/*
 * Wraps SQL Server stored procedures for events: their details, instructors, registrations, linked
 * ideas, notification flags, statistics and date-filtered session or promotion lists. Each static
 * method opens its own galrovex.SQLConn, runs one procedure, closes the connection and returns a
 * DataSet, an int, a bool or nothing, so no state is shared between calls and no call order is
 * required. Two calling styles are mixed. One builds an EXEC text by concatenation or
 * string.Format and hands it to SQLConn.FillDataSet or SQLConn.ExecuteNonQuery. The other builds a
 * SqlCommand on SQLConn.Connection with SqlParameters and fills through a SqlDataAdapter. Where
 * the procedure's RETURN code matters, a ReturnValue parameter is read after execution and
 * converted to int or bool.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Entities;
using galrovex;
using log4net;


namespace Dal.Message
{
    public static class DalEvent
    {
        /// <summary>
        /// Runs eventGetInfo with both ids written as digits straight into the EXEC text, and
        /// returns whatever SQLConn.FillDataSet produces for it.
        /// </summary>
        public static DataSet Load(int messageId, int pMemberId)
        {
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();


            string strProcName = "EXEC dbo.eventGetInfo";
            strProcName += " @MessageId=" + messageId.ToString();
            strProcName += ", @PMemberId=" + pMemberId.ToString();

            DataSet dsReturn = laSqlConn.FillDataSet(strProcName);
            laSqlConn.CloseConnection();
            return dsReturn;
        }

        /// <summary>
        /// Reads the first column of the first row from GetPrivateMessage as an int. The result is
        /// -1 when the procedure yields no row, because ExecuteScalar then returns null and the
        /// parse is skipped.
        /// </summary>
        public static int GetPrivateMessage(int userId, int missionId)
        {
            int iReturn = -1;
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("GetPrivateMessage", laSqlConn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@UserId", userId));
            cmd.Parameters.Add(new SqlParameter("@MissionId", missionId));

            Object oReturn = cmd.ExecuteScalar();

            if (oReturn != null)
            {
                // TryParse overwrites iReturn even when it fails. A DBNull cell (whose ToString is
                // "") or non-numeric text such as "abc" therefore yields 0, not -1, while a value
                // of 42 yields 42.
                int.TryParse(oReturn.ToString(), out iReturn);
            }

            laSqlConn.CloseConnection();
            return iReturn;
        }
        /// <summary>
        /// returns a list of instructors
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        public static DataSet GetInstructors(int messageId)
        {
            // attach parameters to command object
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            // Same query as DalEventInstructor.GetInstructors (MessageInstructorGet with
            // @MessageId), but the Fill here sits inside a try block.
            laSqlConn.OpenConnection();


            SqlCommand loSqlCmd = new SqlCommand("MessageInstructorGet", laSqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@MessageId", messageId));
            DataSet loDataSet = new DataSet();

            // Any exception during Fill is caught with no further action, so the caller receives
            // the DataSet as far as it was filled, possibly with no tables. Callers must check
            // Tables.Count before indexing.
            try
            {
                SqlDataAdapter loSqlDataAdapter = new SqlDataAdapter();
                // load result in dataset
                loSqlDataAdapter.SelectCommand = loSqlCmd;
                loSqlDataAdapter.Fill(loDataSet);

            }
            catch (Exception)
            {
            }

            laSqlConn.CloseConnection();

            return loDataSet;
        }

        /// <summary>
        /// delete an instructor from an event
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="instructorId"></param>
        public static void DeleteInstructor(int messageId, int instructorId = 0)
        {
            // attach parameters to command object
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            // Deletes through MessageInstructorDelete. The default instructorId of 0 is sent
            // as-is, so what 0 means is decided inside the procedure.
            laSqlConn.OpenConnection();

            SqlCommand loSqlCmd = new SqlCommand("MessageInstructorDelete", laSqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@MessageId", messageId));
            loSqlCmd.Parameters.Add(new SqlParameter("@InstructorId", instructorId));
            try
            {
                loSqlCmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // The connection is closed before the exception is rethrown. The bare throw keeps
                // the original stack trace for the caller.
                laSqlConn.CloseConnection();
                throw;
            }

            laSqlConn.CloseConnection();
        }

        /**
         * Description : Get the event list for a spoc Id and type, ordered by start date
         * input : projectId, spocSessionSectionId, MessageType
         * output : list of messages
         */
        public static DataSet GetMessagesBySpocSessionSectionId(int projectId, int spocSessionSectionId, int messageType)
        {
            // Loads the event list for one project, spoc session section and type. Unlike
            // GetInstructors, Fill is not wrapped in a try, so database errors reach the caller.
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();


            SqlCommand loSqlCmd = new SqlCommand("GetMessageBySpocSessionSectionId", laSqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            loSqlCmd.Parameters.Add(new SqlParameter("@SpocSessionSectionId", spocSessionSectionId));
            // The messageType argument is sent under the procedure's parameter name @Type.
            loSqlCmd.Parameters.Add(new SqlParameter("@Type", messageType));

            DataSet loDataSet = new DataSet();
            SqlDataAdapter loSqlDataAdapter = new SqlDataAdapter();
            // load result in dataset
            loSqlDataAdapter.SelectCommand = loSqlCmd;
            loSqlDataAdapter.Fill(loDataSet);
            laSqlConn.CloseConnection();

            return loDataSet;

        }

        public static int GetRegistrationCount(int eventId)
        {
            // attach parameters to command object
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();


            SqlCommand loSqlCmd = new SqlCommand("eventGetRegList", laSqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@EventId", eventId));
            loSqlCmd.Parameters.Add(new SqlParameter("@Status", "ACCEPTED"));

            DataSet loDataSet = new DataSet();

            SqlDataAdapter loSqlDataAdapter = new SqlDataAdapter();
            // load result in dataset
            loSqlDataAdapter.SelectCommand = loSqlCmd;
            loSqlDataAdapter.Fill(loDataSet);
            laSqlConn.CloseConnection();
            int iReturnNb = 0;
            // Guards against a DataSet with no tables, for which indexing Tables[0] would throw.
            // An empty or missing result leaves the count at 0.
            if (loDataSet != null && loDataSet.Tables.Count > 0 && loDataSet.Tables[0].Rows.Count > 0)
            {
                iReturnNb = loDataSet.Tables[0].Rows.Count;
            }


            return iReturnNb;
        }

        public static void setEventType(int eventId, string pEventType)
        {
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();

            string strProcName = "EXEC dbo.eventSetType ";
            strProcName += " @EventId=" + eventId.ToString().ToString();
            strProcName += ", @EventType=" + galrovex.Utils.txt2sql(pEventType, true);

            laSqlConn.ExecuteNonQuery(strProcName);
            
            laSqlConn.CloseConnection();
        }
        public static DataSet GetRegistrationList(int eventId, string pStatus = "")
        {
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();


            string strProcName = "EXEC dbo.eventGetRegList";
            strProcName += " @EventId=" + eventId.ToString();
            if (!String.IsNullOrEmpty(pStatus))
                strProcName += ", @Status=" + galrovex.Utils.txt2sql(pStatus);

            DataSet dsReturn = laSqlConn.FillDataSet(strProcName);
            laSqlConn.CloseConnection();
            return dsReturn;
        }


        #region Event Registration

        /// <summary>
        /// List the registrations for the session
        /// </summary>
        /// <returns>Dataset</returns>
        public static DataSet GetEventRegistrationList(int eventId, int resourceId, string pStatus = "")
        {
            // Lists registrations from EventRegistrationGetList, always scoped by both event and
            // resource, with @Status added only when pStatus is non-empty.
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            //EventRegistrationGetList 
            string storeProcedureName = "EXEC dbo.EventRegistrationGetList";
            // For eventId 12 and resourceId 5, the text at this point is "EXEC
            // dbo.EventRegistrationGetList @EventId=12 ,@ResourceId=5".
            storeProcedureName += " @EventId=" + eventId.ToString() + " ,@ResourceId=" + resourceId.ToString();

            if (!String.IsNullOrEmpty(pStatus))
                storeProcedureName += ", @Status=" + Utils.txt2sql(pStatus);



            DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
            sqlConn.CloseConnection();
            return dsReturn;
        }



        /// <summary>
        /// List the registrations for the session filtered by promotion type
        /// </summary>
        /// <returns>Dataset</returns>
        public static DataSet GetRegistrationsByPromotionType(int eventId, int resourceId, string promotionType, string pStatus = "")
        {
            // Same pattern as GetEventRegistrationList, targeting
            // EventGetRegistrationsByPromotionType and adding a promotion type filter.
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            string storeProcedureName = "EXEC dbo.EventGetRegistrationsByPromotionType";
            storeProcedureName += " @EventId=" + eventId.ToString() + " ,@ResourceId=" + resourceId.ToString();

            if (!String.IsNullOrEmpty(pStatus))
                storeProcedureName += ", @Status=" + Utils.txt2sql(pStatus);

            // @PromotionType is always appended, after the optional @Status. Because every
            // argument is passed by name, SQL Server does not depend on this order.
            storeProcedureName += ", @PromotionType=" + Utils.txt2sql(promotionType);



            DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
            sqlConn.CloseConnection();
            return dsReturn;
        }


        public static DataSet GetRegistrationFilterList(int pSpocId, int pSessionId, string pOrganisationId, string pStatus = "")
        {
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();

            string strProcName = "EXEC dbo.eventGetFilterRegList";
            strProcName += " @EventId=" + pSessionId.ToString();

            if (!String.IsNullOrEmpty(pStatus))
                strProcName += ", @Status=" + galrovex.Utils.txt2sql(pStatus);
            // For example, pStatus "ACCEPTED" and pOrganisationId "" produce @EventId and @Status
            // only, with no @OrganisationId clause.
            if (!String.IsNullOrEmpty(pOrganisationId))
                strProcName += ", @OrganisationId=" + galrovex.Utils.txt2sql(pOrganisationId);

            DataSet dsReturn = laSqlConn.FillDataSet(strProcName);
            laSqlConn.CloseConnection();
            return dsReturn;
        }

        /// <summary>
        /// Lists registrations over all events via eventGetAllRegList. With no pStatus the command
        /// carries no parameters at all.
        /// </summary>
        public static DataSet GetRegistrations(string pStatus = "")
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();


            SqlCommand loSqlCmd = new SqlCommand("eventGetAllRegList", sqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            if (!String.IsNullOrEmpty(pStatus))
            {
                // The VarChar parameter is declared without a size, so SqlClient infers the size
                // from the value assigned on the next line.
                loSqlCmd.Parameters.Add(new SqlParameter("@Status", SqlDbType.VarChar));
                loSqlCmd.Parameters["@Status"].Value = pStatus;
            }

            SqlDataAdapter loSqlDataAdapter = new SqlDataAdapter();
            loSqlDataAdapter.SelectCommand = loSqlCmd;

            DataSet loDataSet = new DataSet();
            loSqlDataAdapter.Fill(loDataSet);

            sqlConn.CloseConnection();

            return loDataSet;
        }


        /// <summary>
        /// Subscribes the registration.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <param name="pPMId">The p pm id.</param>
        /// <param name="pStatus">The p status.</param>
        /// <param name="projectMemberEditorId">The project member editor id.</param>
        /// <returns></returns>
        public static int ManageRegistration(int eventId, int pPMId, string pStatus, int projectMemberEditorId = 0)
        {
            // Creates or changes a registration through eventRegManage and returns the procedure's
            // RETURN code. Typed parameters are declared first and given values only after the
            // return parameter has been added.
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();


            SqlCommand loSqlCmd = new SqlCommand("eventRegManage", laSqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@PMId", SqlDbType.Int));
            loSqlCmd.Parameters.Add(new SqlParameter("@EventId", SqlDbType.Int));
            // @Status is limited to 10 characters. SqlClient truncates a longer pStatus to that
            // size when it sends the value.
            loSqlCmd.Parameters.Add(new SqlParameter("@Status", SqlDbType.VarChar, 10));

            // @EditorId is sent only for a positive editor id. With the default 0, the procedure
            // receives no @EditorId at all.
            if (projectMemberEditorId > 0)
            {
                loSqlCmd.Parameters.Add(new SqlParameter("@EditorId", SqlDbType.Int));
                loSqlCmd.Parameters["@EditorId"].Value = projectMemberEditorId;
            }

            // The ReturnValue direction makes SqlClient store the procedure's RETURN value in this
            // parameter once execution completes.
            System.Data.SqlClient.SqlParameter retval = new System.Data.SqlClient.SqlParameter("@Return_Value", System.Data.DbType.Int32);
            retval.Direction = System.Data.ParameterDirection.ReturnValue;
            loSqlCmd.Parameters.Add(retval);


            loSqlCmd.Parameters["@PMId"].Value = pPMId;
            loSqlCmd.Parameters["@EventId"].Value = eventId;
            loSqlCmd.Parameters["@Status"].Value = pStatus;

            // The RETURN value is available only after ExecuteNonQuery finishes. It stays in the
            // parameter after the connection is closed, which is why it is read last.
            loSqlCmd.ExecuteNonQuery();

            laSqlConn.CloseConnection();

            // The value is converted through its text. For example, RETURN 2 from eventRegManage
            // gives 2.
            return Int32.Parse(loSqlCmd.Parameters["@Return_Value"].Value.ToString());
        }
        #endregion

        #region Workshop, Events Linked Idéa
        /// <summary>
        /// Returns the full DataSet from eventGetLinkedIdea for one event, sending the id as a
        /// typed int parameter.
        /// </summary>
        public static DataSet GetLinkedIdeaId(int eventId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();


            SqlCommand loSqlCmd = new SqlCommand("eventGetLinkedIdea", sqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@EventId", SqlDbType.Int));
            loSqlCmd.Parameters["@EventId"].Value = eventId;

            SqlDataAdapter loSqlDataAdapter = new SqlDataAdapter();
            loSqlDataAdapter.SelectCommand = loSqlCmd;

            DataSet loDataSet = new DataSet();
            loSqlDataAdapter.Fill(loDataSet);

            sqlConn.CloseConnection();

            return loDataSet;
        }

        /// <summary>
        /// Removes an event's link to an idea via eventUnlinkFromIdea. Both ids are ints, so the
        /// EXEC text holds only digits and minus signs besides the fixed words.
        /// </summary>
        public static void UnlinkFromIdea(int eventId, int pIdeaId)
        {
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();

            string strProcName = "EXEC dbo.eventUnlinkFromIdea ";
            strProcName += " @EventId=" + eventId.ToString().ToString();
            strProcName += ", @IdeaId=" + pIdeaId.ToString();
            laSqlConn.ExecuteNonQuery(strProcName);
            
            laSqlConn.CloseConnection();
        }

        /// <summary>
        /// Returns whatever GetAllUsedPlacesInSessions yields for one project id.
        /// </summary>
        public static DataSet GetAllUsedPlaces(int projectId)
        {
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();

            string strProcName = "EXEC dbo.GetAllUsedPlacesInSessions ";
            strProcName += " @ProjectId=" + projectId.ToString();

            DataSet dsReturn = laSqlConn.FillDataSet(strProcName);
            laSqlConn.CloseConnection();
            return dsReturn;
        }

        /// <summary>
        /// Links an event to an idea via eventLinkToIdea. sessionId and beanId are each sent only
        /// when they hold a value.
        /// </summary>
        public static void LinkToIdea(int eventId, int pIdeaId, int? sessionId = null, int? beanId = null)
        {
            // For example, LinkToIdea(4, 9) sends only @EventId=4 and @IdeaId=9, and LinkToIdea(4,
            // 9, 3) also appends ", @SessionId = 3". Comparing an int? with null tests HasValue.
            string _session = sessionId != null ? ", @SessionId = " + sessionId.ToString() : "";
            string _bean = beanId != null ? ", @BeanId = " + beanId.ToString() : "";
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();

            string strProcName = "EXEC dbo.eventLinkToIdea ";
            strProcName += " @EventId=" + eventId.ToString();
            strProcName += ", @IdeaId=" + pIdeaId.ToString();
            strProcName += _session;
            strProcName += _bean;
            laSqlConn.ExecuteNonQuery(strProcName);

            laSqlConn.CloseConnection();

        }

        #endregion

        #region Notify Me Process
        /// <summary>
        /// Notifies the specified event id.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <param name="pProjectMemberId">The p project member id.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static bool Notify(int eventId, int pProjectMemberId, string value)
        {
            // Calls objNotifyMe with the value string as @ObjType (VarChar(10)), the event as
            // @ObjId and the member as @PmId.
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();



            SqlCommand loSqlCmd = new SqlCommand("objNotifyMe", laSqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@ObjType", SqlDbType.VarChar, 10));
            loSqlCmd.Parameters.Add(new SqlParameter("@ObjId", SqlDbType.Int));
            loSqlCmd.Parameters.Add(new SqlParameter("@PmId", SqlDbType.Int));

            System.Data.SqlClient.SqlParameter retval = new System.Data.SqlClient.SqlParameter("@Return_Value", System.Data.DbType.Int32);
            retval.Direction = System.Data.ParameterDirection.ReturnValue;
            loSqlCmd.Parameters.Add(retval);


            loSqlCmd.Parameters["@ObjType"].Value = value;
            loSqlCmd.Parameters["@ObjId"].Value = eventId;
            loSqlCmd.Parameters["@PmId"].Value = pProjectMemberId;


            loSqlCmd.ExecuteNonQuery();

            laSqlConn.CloseConnection();

            // True only when the procedure returns exactly 1. A return of 0 or any other code
            // gives false.
            return Int32.Parse(loSqlCmd.Parameters["@Return_Value"].Value.ToString()) == 1;
        }
        #endregion

        /// <summary>
        /// Updates the event registration.
        /// </summary>
        /// <param name="entityEventRegistration">The entity event registration.</param>
        public static void UpdateRegistration(EntityEventRegistration entityEventRegistration)
        {
            // Sends every field of the registration entity to UpdateEventRegistration, with the
            // entity's MessageId mapped to @EventId. Each SqlParameter infers its SQL type from
            // the property's runtime value.
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();



            SqlCommand loSqlCmd = new SqlCommand("UpdateEventRegistration", laSqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@ProjectMemberId", entityEventRegistration.ProjectMemberId));
            loSqlCmd.Parameters.Add(new SqlParameter("@EventId", entityEventRegistration.MessageId));
            loSqlCmd.Parameters.Add(new SqlParameter("@IsAbsent", entityEventRegistration.IsAbsent));
            loSqlCmd.Parameters.Add(new SqlParameter("@AttendanceSent", entityEventRegistration.AttendanceSent));
            // A parameter whose Value is null is not sent at all, so the procedure falls back on
            // its default for it. Only DBNull.Value would send SQL NULL.
            loSqlCmd.Parameters.Add(new SqlParameter("@AttendanceComment", entityEventRegistration.AttendanceComment));
            loSqlCmd.Parameters.Add(new SqlParameter("@ConvocationSent", entityEventRegistration.ConvocationSent));
            loSqlCmd.Parameters.Add(new SqlParameter("@ConventionSent", entityEventRegistration.ConventionSent));
            loSqlCmd.Parameters.Add(new SqlParameter("@ConventionSigned", entityEventRegistration.ConventionSigned));
            loSqlCmd.Parameters.Add(new SqlParameter("@RequestCancellationStatus", entityEventRegistration.RequestCancellationStatus));
            loSqlCmd.Parameters.Add(new SqlParameter("@RequestCancellationComment", entityEventRegistration.RequestCancellationComment));
            loSqlCmd.Parameters.Add(new SqlParameter("@ValidateCancellationComment", entityEventRegistration.ValidateCancellationComment));
            loSqlCmd.Parameters.Add(new SqlParameter("@RequestCancellationCallerId", entityEventRegistration.RequestCancellationCallerId));
            loSqlCmd.ExecuteNonQuery();


            laSqlConn.CloseConnection();

        }

        /// <summary>
        /// List the registrations for the session
        /// </summary>
        /// <returns>Dataset</returns>
        public static DataSet GetProjectMemberEventsInResource(int resourceId, int projectMemberId, string status)
        {

            // The using block calls SQLConn.Dispose when the block exits, even on an exception.
            // CloseConnection is still called explicitly before the return.
            using (SQLConn sqlConn = new SQLConn())
            {
                sqlConn.OpenConnection();

                // @Status is always sent here, unlike the optional @Status in the registration
                // list methods. For example, resource 7 and member 15 produce "@ResourceId=7,
                // @ProjectMemberId=15, @Status=" followed by the txt2sql output.
                string storeProcedureName = string.Format("EXEC dbo.pmemberEventsInResource @ResourceId={0}, @ProjectMemberId={1}, @Status={2}", resourceId, projectMemberId, Utils.txt2sql(status));

                DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
                sqlConn.CloseConnection();

                return dsReturn;
            }
        }

        #region "is notification on"

        /// <summary>
        /// Same shape as Notify, but queries objIsNotificationOn instead of changing anything.
        /// </summary>
        public static bool IsNotificationOn(int messageId, int pmId, string value)
        {
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();



            SqlCommand loSqlCmd = new SqlCommand("objIsNotificationOn", laSqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@ObjType", SqlDbType.VarChar, 10));
            loSqlCmd.Parameters.Add(new SqlParameter("@ObjId", SqlDbType.Int));
            loSqlCmd.Parameters.Add(new SqlParameter("@PmId", SqlDbType.Int));

            System.Data.SqlClient.SqlParameter retval = new System.Data.SqlClient.SqlParameter("@Return_Value", System.Data.DbType.Int32);
            retval.Direction = System.Data.ParameterDirection.ReturnValue;
            loSqlCmd.Parameters.Add(retval);


            loSqlCmd.Parameters["@ObjType"].Value = value;
            loSqlCmd.Parameters["@ObjId"].Value = messageId;
            loSqlCmd.Parameters["@PmId"].Value = pmId;


            loSqlCmd.ExecuteNonQuery();

            laSqlConn.CloseConnection();

            // Only a RETURN code of 1 counts as on; 0 or any other value returns false.
            return Int32.Parse(loSqlCmd.Parameters["@Return_Value"].Value.ToString()) == 1;
        }
        #endregion

        public static DataSet GetPMStatsPercentBeanCompleted(int eventId, int pSpocId)
        {
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();
            string strProcName = "EXEC dbo.spocGetPMStatsPercentGeneric";
            strProcName += " @SessionId=" + eventId.ToString() + " , @SpocId=" + pSpocId.ToString();

            DataSet dsReturn = laSqlConn.FillDataSet(strProcName);
            laSqlConn.CloseConnection();

            return dsReturn;
            

        }

        /// <summary>
        /// Returns list of Spoc Registered Members for a given event and input
        /// </summary>
        /// <returns>Dataset</returns>
        public static DataSet GetSpocRegisteredMembers(int eventId,string input, string pStatus="")
        {
            // Queries GetSpocRegisteredMembers for one event, with optional @Status and a
            // mandatory @input filter.
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            //GetSpocRegisteredMembers 
            string storeProcedureName = "EXEC dbo.GetSpocRegisteredMembers";
            storeProcedureName += " @EventId=" + eventId.ToString();

            if (!String.IsNullOrEmpty(pStatus))
                storeProcedureName += ", @Status=" + Utils.txt2sql(pStatus);

            // @input is appended even when empty, always after any @Status clause.
            storeProcedureName += " , @input=" + Utils.txt2sql(input);
            
            DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
            sqlConn.CloseConnection();
            return dsReturn;
        }

        /// <summary>
        /// Checks if the user is registered in the upcoming idea events 
        /// </summary>
        /// <param name="projectMemberId">The project member id.</param>
        /// <param name="ideaId">The idea id.</param>
        /// <returns>true or false</returns>
        public static bool HasUpcomingIdeaEvents(int projectMemberId,int ideaId)
        {
            // The answer comes from the result rows rather than a return code: the procedure's
            // output is loaded into a DataSet and judged by galrovex.Utils.IsDataSetValid.
            galrovex.SQLConn laSqlConn = new galrovex.SQLConn();
            laSqlConn.OpenConnection();

            SqlCommand loSqlCmd = new SqlCommand("pmemberHasUpcomingIdeaEvents", laSqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@PMId", SqlDbType.Int));
            loSqlCmd.Parameters.Add(new SqlParameter("@IdeaId", SqlDbType.Int));

            loSqlCmd.Parameters["@PMId"].Value = projectMemberId;
            loSqlCmd.Parameters["@IdeaId"].Value = ideaId;


            SqlDataAdapter loSqlDataAdapter = new SqlDataAdapter();
            loSqlDataAdapter.SelectCommand = loSqlCmd;

            DataSet loDataSet = new DataSet();
            loSqlDataAdapter.Fill(loDataSet);


            laSqlConn.CloseConnection();


            // Returns the helper's verdict unchanged: true when it accepts the filled DataSet,
            // false otherwise.
            if (galrovex.Utils.IsDataSetValid(loDataSet)) { return true; } else { return false; }
        }

        /// <summary>
        /// Gets the event registration on the event Id
        /// </summary>
        /// <returns>Dataset</returns>
        public static DataSet GetEventRegistration(int messageId)
        {
            // Loads the registrations of one event through GetEventRegistration, keyed by the
            // message id.
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            string storeProcedureName = "EXEC dbo.GetEventRegistration";
            storeProcedureName += " @MessageId=" + messageId.ToString();

            DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
            sqlConn.CloseConnection();
            return dsReturn;
        }

        /// <summary>
        /// Gets the event registration with member details on the event Id
        /// </summary>
        /// <returns>Dataset</returns>
        public static DataSet GetEventRegistrationWithMemberDetails(int messageId)
        {
            // Same lookup as GetEventRegistration, but through
            // GetEventRegistrationWithMemberDetails, so the rows also carry member data.
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            string storeProcedureName = "EXEC dbo.GetEventRegistrationWithMemberDetails";
            storeProcedureName += " @MessageId=" + messageId.ToString();

            DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
            sqlConn.CloseConnection();
            return dsReturn;
        }

        /// <summary>
        /// Gets the event registration by the project member and event id
        /// </summary>
        /// <returns>Dataset</returns>
        public static DataSet GetEventRegistrationByEvent(int projectMemberId, int eventId)
        {
            // Loads one member's registration for one event.
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            // For member 15 and event 42, the text becomes "EXEC dbo.GetEventRegistrationByEvent
            // @ProjectMemberId=15,@EventId=42".
            string storeProcedureName = string.Format("EXEC dbo.GetEventRegistrationByEvent @ProjectMemberId={0},@EventId={1}", projectMemberId, eventId);

            DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
            sqlConn.CloseConnection();
            return dsReturn;
        }

        /// <summary>
        /// Loads a single registration by its own id through GetEventRegistrationById.
        /// </summary>
        public static DataSet GetEventRegistrationById(int Id)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            string storeProcedureName = string.Format("EXEC dbo.GetEventRegistrationById @Id={0}", Id);

            DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
            sqlConn.CloseConnection();
            return dsReturn;
        }


        /// <summary>
        /// Filter Sessions by project and project member
        /// </summary>
        /// <param name="ProjectId"></param>
        /// <param name="ProjectMemberId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static DataSet FilterSessionsByProjectMember(int ProjectId, int ProjectMemberId, DateTime startDate, DateTime endDate)
        {
            // Lists one member's sessions within a date range, widened to whole days before the
            // query is built.
            using (SQLConn sqlConn = new SQLConn())
            {
                DataSet dsResult = new DataSet();

                sqlConn.OpenConnection();

                // The start is moved to midnight and the end to 23:59:59 of its day. For example,
                // a start at 14:30 becomes 00:00 and an end at 09:10 becomes 23:59:59 on the same
                // days.
                startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
                endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);

                // The format keeps no seconds, so the widened end bound reaches the procedure as
                // 23:59 of the end day, and HH writes 24-hour time.
                string storeProcedureName =  string.Format("exec GetSessionsByProjectMember @ProjectId = {0}, @StartDate = {1}, @EndDate = {2}, @ProjectMemberId ={3} ",
                    ProjectId, Utils.txt2sql(startDate.ToString("yyyyMMdd HH:mm")), Utils.txt2sql(endDate.ToString("yyyyMMdd HH:mm")), ProjectMemberId);

                DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
                sqlConn.CloseConnection();

                return dsReturn;
            }
        }

        /// <summary>
        /// Filter Promotions by project and project member
        /// </summary>
        /// <param name="ProjectId"></param>
        /// <param name="ProjectMemberId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static DataSet FilterPromotionsByProjectMember(int ProjectId, int ProjectMemberId, DateTime startDate, DateTime endDate)
        {
            // Same whole-day widening and EXEC layout as FilterSessionsByProjectMember, but calls
            // GetPromotionsByProjectMember.
            using (SQLConn sqlConn = new SQLConn())
            {
                DataSet dsResult = new DataSet();

                sqlConn.OpenConnection();

                startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
                endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);

                // As with sessions, the end bound is sent as 23:59 of the end day because the
                // seconds are dropped by the format.
                string storeProcedureName = string.Format("exec GetPromotionsByProjectMember @ProjectId = {0}, @StartDate = {1}, @EndDate = {2}, @ProjectMemberId ={3} ",
                    ProjectId, Utils.txt2sql(startDate.ToString("yyyyMMdd HH:mm")), Utils.txt2sql(endDate.ToString("yyyyMMdd HH:mm")), ProjectMemberId);

                DataSet dsReturn = sqlConn.FillDataSet(storeProcedureName);
                sqlConn.CloseConnection();

                return dsReturn;
            }
        }
    }
}
