/*
 * Reads and writes learning-path data in SQL Server, mostly one stored procedure per method, with
 * a few ad hoc SELECT or UPDATE statements and one scalar function call. Each method opens its own
 * SQLConn, runs one command and closes the connection before returning, so calls share no
 * connection or state and can be made in any order. Values reach the server in one of two ways: as
 * SqlParameter objects on a stored-procedure command, or concatenated into an EXEC or SELECT
 * string that SQLConn runs. Reads return the raw DataSet, or a scalar converted to int, and the
 * caller interprets the tables.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using galrovex;

namespace Dal.Spoc
{
    /// <summary>
    /// Learning-path (SPOC) data access. Methods built on SqlCommand with an adapter close the
    /// connection and rethrow the exception when the query fails.
    /// </summary>
    public static class DalSpoc
    {    

        public static DataSet GetSpocSessionSection(int id)
        {
            SQLConn Conn = new SQLConn();            
            Conn.OpenConnection();
            
            SqlCommand cmd = new SqlCommand("spocSectionGet", Conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Id", id));


            DataSet ds = new DataSet();
            // An exception closes the connection and is rethrown to the caller.
            try
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = cmd;
                // Fill runs on a connection that is already open, and the adapter leaves such a
                // connection open, so CloseConnection is called explicitly on both the success and
                // the failure path.
                adapter.Fill(ds);
            }
            catch (Exception)
            {

                Conn.CloseConnection();
                throw;
            }
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// The arguments are ints and are concatenated straight into the EXEC text; the string
        /// sends SpocId, SessionId, SectionId, which is not the order of the method's parameters.
        /// </summary>
        public static DataSet GetPMKnowledgesGeneric(int pSessionId, int pSectionId, int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetPMKnowledgesGeneric @SpocId=" + spocId + ", @SessionId=" + pSessionId + ", @SectionId=" + pSectionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Builds the command in one of two forms.
        /// </summary>
        public static DataSet GetInstructorDashboard(int sessionId, int? organizationId = null)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetInstructorDashboard @SessionId=" + sessionId;
            // A null or non-positive organizationId fails this lifted comparison, so
            // @OrganisationId is left out; for example (12, null) gives "EXEC
            // dbo.spocGetInstructorDashboard @SessionId=12" and (12, 5) adds ",
            // @OrganisationId=5".
            if (organizationId > 0)
                query = "EXEC dbo.spocGetInstructorDashboard @SessionId=" + sessionId + ", @OrganisationId=" + organizationId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetPMStatsGeneric(int pSessionId, int pSectionId, int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetPMStatsGeneric @SpocId=" + spocId + ", @SessionId=" + pSessionId + ", @SectionId=" + pSectionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetAllSpocSessionSection()
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("spocSectionGet", Conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            

            DataSet ds = new DataSet();
            try
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = cmd;
                adapter.Fill(ds);
            }
            catch (Exception)
            {

                Conn.CloseConnection();
                throw;
            }
            Conn.CloseConnection();
            return ds;
        }

        public static DataSet GetLearningPathSections(string promotionType)
        {
            // The using block disposes the SQLConn even when Fill throws, so this method needs no
            // try/catch.
            using (var conn = new SQLConn())
            {
                conn.OpenConnection();
                var cmd = new SqlCommand("dbo.GetLearningPathSections", conn.Connection);
                cmd.CommandType = CommandType.StoredProcedure;
                // A null promotionType is sent as DBNull.Value, which is SQL NULL; the cast to
                // object lets the ?? operands share a type.
                cmd.Parameters.Add(new SqlParameter("@PromotionType", (object)promotionType ?? DBNull.Value));
                DataSet ds = new DataSet();
                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = cmd;
                adapter.Fill(ds);
                conn.CloseConnection();
                return ds;
            }
        }

        /// <summary>
        /// Both bounds are typed datetime parameters, so no date formatting happens here;
        /// spocSectionSessionGetByDate decides whether the range is inclusive.
        /// </summary>
        public static DataSet GetSessionSectionByDate(DateTime startDate, DateTime endDate)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("spocSectionSessionGetByDate", Conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@startDate", startDate));
            cmd.Parameters.Add(new SqlParameter("@endDate", endDate));
            
            DataSet ds = new DataSet();
            try
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = cmd;
                adapter.Fill(ds);
            }
            catch (Exception)
            {

                Conn.CloseConnection();
                throw;
            }
            Conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Returns the events linked to one session-section row, identified by its own id and not
        /// by the section or session id.
        /// </summary>
        public static DataSet GetEventsBySpocSessionSection(int spocSessionSectionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("spocSessionSectionGetAllEvents", Conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            
            cmd.Parameters.Add(new SqlParameter("@SpocSessionSectionId", spocSessionSectionId));
            
            DataSet ds = new DataSet();
            try
            {
                SqlDataAdapter adapter = new SqlDataAdapter();
                adapter.SelectCommand = cmd;
                adapter.Fill(ds);
            }
            catch (Exception)
            {

                Conn.CloseConnection();
                throw;
            }
            Conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// pExists chooses between the update and the insert procedure, and both receive the same
        /// parameters. The result is the first value the procedure returns: -1 when it returns no
        /// value at all, and 0 when that value is NULL or not an integer, because int.TryParse
        /// writes 0 when it fails.
        /// </summary>
        public static int SpocSectionSetAvailability(bool pExists, int pSectionId, int pSessionId, DateTime pDate, string pMessage, DateTime? beginDate = null, DateTime? EndDate = null)
        {
            int retVal = -1;
            // Each optional date is added only when it has a value, as a quoted literal formatted
            // yyyyMMdd HH:mm (eight digits for the day, then hour and minute); without a value the
            // parameter is left out of the EXEC.
            string BDate = beginDate.HasValue ? ", @BeginDate='" + beginDate.Value.ToString("yyyyMMdd HH:mm") + "'" : "";
            string EDate = EndDate.HasValue ? ", @EndDate='" + EndDate.Value.ToString("yyyyMMdd HH:mm") + "'" : "";
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string proc = pExists ? "dbo.spocSectionUpdateAvailability" : "dbo.spocSectionSetAvailability";
            // @Date carries only the day part of pDate, and the N prefix on @Message makes the
            // message a Unicode literal.
            string query = "EXEC " + proc + " @SectionId=" + pSectionId + ", @SessionId=" + pSessionId + ", @Date=" + Utils.txt2sql(pDate.ToString("yyyyMMdd")) + ", @Message=N" + Utils.txt2sql(pMessage) + BDate + EDate;
            try
            {                
                // ExecuteScalar returns the first column of the first row, or null when there are
                // no rows.
                object ret = new SqlCommand(query, Conn.Connection).ExecuteScalar();
                if (ret != null) int.TryParse(ret.ToString(), out retVal);
                Conn.CloseConnection();
            }
            catch (Exception e)
            {
                // The new exception's message is the full query text followed by the original
                // message; the original exception is not attached as its InnerException.
                throw new Exception(query + "   " + e.Message);
            }
            return retVal;
        }
        /// <summary>
        /// Returns true when SpocIsInstructor yields a positive integer in its first cell; empty,
        /// NULL or non-numeric text parses to 0 and gives false.
        /// </summary>
        public static bool IsInstructor(int learningPathId, int projectMemberId)
        {
            var conn = new SQLConn();
            conn.OpenConnection();
            var query = string.Format("exec [dbo].[SpocIsInstructor] @SpocId={0},@ProjectMemberId={1}", learningPathId, projectMemberId);
            var command = new SqlCommand(query, conn.Connection);
            var ds = conn.FillDataSet(query);
            conn.CloseConnection();
            // A null DataSet makes isInstructor null through ?., and TryParse then gives 0; the
            // code expects the first table to have at least one row.
            var isInstructor = ds?.Tables[0].Rows[0][0].ToString();
            int count;
            int.TryParse(isInstructor, out count);
            return count > 0; ;
        }
        /// <summary>
        /// Returns every result set from spocGetInfo for one learning path.
        /// </summary>
        public static DataSet Load(int pSpocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetInfo @SpocId=" + pSpocId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Rewrites the four SPOC columns for one spoc_id. A zero or negative id is stored as NULL;
        /// for example streamThemeId 7, designerListId 0 and spocId 3 set streamtheme_id = 7 and
        /// designerList_id = NULL where spoc_id = 3.
        /// </summary>
        public static int Update(string infoGoal, string infoStudent, int streamThemeId,int designerListId, int spocId)
        {
            string query = @" 
                               UPDATE dbo.SPOC 
                               SET  infoGoal = N" + Utils.txt2sql(infoGoal) + @", 
                                    infoStudent = N" + Utils.txt2sql(infoStudent) + @", 
                                    streamtheme_id = " + (streamThemeId > 0 ? streamThemeId.ToString(): "NULL") + @",
                                    designerList_id = " + (designerListId > 0 ? designerListId.ToString(): "NULL")
                            + @" WHERE spoc_id = " + spocId;            

            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            Conn.ExecuteNonQuery(query);
            Conn.CloseConnection();
            // Always returns 1, whatever number of rows the UPDATE changed.
            return 1;
        }
        /// <summary>
        /// Returns the spocId it was given, not a value read from the procedure.
        /// </summary>
        public static int CreateFromIdea(int spocId)
        {
            string query = "EXEC dbo.spocSpocLinkToIdea @SpocId =" + spocId;

            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            Conn.ExecuteNonQuery(query);
            Conn.CloseConnection();

            return spocId;
        }
        /// <summary>
        /// Adds the member to the designer list and returns whatever result sets spocAddDesigner
        /// produces; DeleteDesigner below does the reverse through spocDeleteDesigner.
        /// </summary>
        public static DataSet AddDesigner(int nPmId, int designerListId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocAddDesigner @DesignerListId = " + designerListId + ", @PmId = " + nPmId;            
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet DeleteDesigner(int nPmId, int designerListId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocDeleteDesigner @DesignerListId = " + designerListId + ", @PmId = " + nPmId;   
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetDesigner(int spocId, int designerListId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetDesigner @SpocId="+ spocId + ", @DesignerListId = " + designerListId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Always returns 1; the procedure's outcome is not read.
        /// </summary>
        public static int Delete(int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocDelete @SpocId=" + spocId;
            Conn.ExecuteNonQuery(query);
            Conn.CloseConnection();
            return 1;
        }
        public static DataSet GetSections(int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetSections @SpocId=" + spocId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetKnowledges(int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetKnowledges @SpocId=" + spocId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetAllSession(int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetAllSession @SpocId=" + spocId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }        
        
        public static DataSet GetEnrollmentInfo(int pPMId, int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetEnrollmentInfo @SpocId=" + spocId + ", @PMId=" + pPMId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Counts the PMList rows for this member and list; the single value sits in the "count"
        /// column of the first row, and any value above 0 means at least one matching row.
        /// </summary>
        public static DataSet isPMDesigner(int pPMId, int designerListId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();            
            string query = "SELECT COUNT(*) as count FROM PMList where pm_id =" + pPMId + " and list_id =" + designerListId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Passes member, learning path, session, section and bean ids to spocGetPMStats;
        /// GetPMStatsGeneric sends the same ids without a member or bean id.
        /// </summary>
        public static DataSet GetPMStats(int pPMId, int pSessionId, int pSectionId, int pBeanId, int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetPMStats @PMId=" + pPMId + ", @SpocId=" + spocId + ", @SessionId=" + pSessionId + ", @SectionId=" + pSectionId + ", @BeanId=" + pBeanId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetPMKnowledges(int pPMId, int pSessionId, int pSectionId, int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetPMKnowledges @PMId=" + pPMId + ", @SpocId=" + spocId + ", @SessionId=" + pSessionId + ", @SectionId=" + pSectionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetSyncAndCollabEvents(int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetSyncAndCollabEvents @SpocId=" + spocId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetSynchrone(int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetSyncEvents @SpocId=" + spocId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Calls the scalar SQL function with a plain SELECT. A null result or a database NULL
        /// (whose ToString is empty) makes TryParse fail, and score is then 0.
        /// </summary>
        public static int LearningPathScoreFromLastValidatedScorm(int hubLearningPathId, int projectMemberId)
        {
            int score = 0;
            using (var conn = new SQLConn())
            {
                conn.OpenConnection();
                var commandText = string.Format("SELECT dbo.[LearningPathScoreFromLastValidatedScorm]({0},{1})", hubLearningPathId, projectMemberId);
                var cmd = new SqlCommand(commandText, conn.Connection);
                var result = cmd.ExecuteScalar();
                int.TryParse(result?.ToString(), out score);
                conn.CloseConnection();
            }
            return score;
        }
        public static DataSet GetSessionsFromBean(int promotionId, int beanId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            // An interpolated string built from ints, like the concatenated EXEC strings elsewhere
            // in this class.
            string query = $"EXEC dbo.GetSessionsFromBean @PromotionId={promotionId},@BeanId={beanId}";
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;

        }
        public static DataSet GetPresentialResources(int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.GetPresentialResourceFromLearningPath @SpocId=" + spocId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetMissions(int spocId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetMissions @SpocId=" + spocId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Passes a resource id, not a learning-path id, to LearningPathBlendisable.
        /// </summary>
        public static DataSet GetBlendisable(int resourceId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.LearningPathBlendisable @ResourceId=" + resourceId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Returns a completion percentage: completed SPOC_Stats rows for the member divided by all
        /// beans in the learning path's sections, truncated to an int. For example, 3 completed out
        /// of 8 beans gives CONVERT(INT, 37.5) = 37. A bean count of 0 gives 0 instead of a
        /// division by zero, and pSessionId of 0 or less drops the session filter so that
        /// completions from all sessions count.
        /// </summary>
        public static int PMGetSpocProgression(int pPMId, int pSpocId, int pSessionId)
        {
            // Multiplying by 100.0 makes the division decimal; with integer division, any count
            // below BeanCount would come out as 0.
            string query =
            @" SELECT 
                 CASE WHEN BeanCount > 0 THEN CONVERT(INT, 100.0 * CompletedCount / BeanCount) 
                 ELSE 0 
                 END  AS progression
               FROM (
                    SELECT 
                        COUNT(*) AS CompletedCount
                        , ( SELECT COUNT(*) AS BeanCount FROM SPOC_ABean sb
                        INNER JOIN SPOC_ASection ss ON sb.section_id = ss.section_id
                        WHERE ss.spoc_id = " + pSpocId + @"
                    ) AS BeanCount
                FROM SPOC_Stats st
                INNER JOIN SPOC_ABean sb ON st.bean_id = sb.bean_id
                INNER JOIN SPOC_ASection ss ON sb.section_id = ss.section_id
                INNER JOIN SPOC s ON ss.spoc_id = s.spoc_id
                WHERE 
                    st.pm_id = " + pPMId + @"
                    AND s.spoc_id = " + pSpocId + (pSessionId > 0 ? @"
                    AND st.session_id = " + pSessionId : "")
                    + @"
                    AND st.status = 'completed'
                ) t
            ";
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            // The inner query is an aggregate without GROUP BY, so it always yields exactly one
            // row and the outer SELECT always has one value to parse.
            int progression = Int32.Parse(Conn.ExecuteScalar(query).ToString());
            Conn.CloseConnection();
            return progression;
        }
        /// <summary>
        /// Sums elapsedTime over the member's stats rows in this learning path, using the same
        /// session filter as PMGetSpocProgression; ISNULL turns a sum over no rows into 0, so
        /// Int32.Parse always receives a number.
        /// </summary>
        public static int PMGetSpocElapsedTime(int pPMId, int pSpocId, int pSessionId)
        {
            string query =
            @" 
            SELECT ISNULL( SUM(elapsedTime), 0) AS elapsedTime
                FROM SPOC_Stats st
                INNER JOIN SPOC_ABean sb ON st.bean_id = sb.bean_id
                INNER JOIN SPOC_ASection ss ON sb.section_id = ss.section_id
                INNER JOIN SPOC s ON ss.spoc_id = s.spoc_id
                WHERE 
                    st.pm_id = " + pPMId + @"
                    AND s.spoc_id = " + pSpocId + (pSessionId > 0 ? @"
                    AND st.session_id = " + pSessionId : "")                ;

            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            int result = Int32.Parse(Conn.ExecuteScalar(query).ToString());
            Conn.CloseConnection();
            return result;
        }

        /// <summary>
        /// The using block disposes the connection if FillDataSet throws.
        /// </summary>
        public static DataSet GetSessionsBySectionId(int projectId, int sectionId, int promotionId)
        {
            using (var conn = new SQLConn())
            {
                conn.OpenConnection();
                var query = $"EXEC dbo.LearningPathGetSessionsBySection @ProjectId={projectId}, @SectionId={sectionId}, @PromotionId={promotionId}";
                DataSet ds = conn.FillDataSet(query);
                conn.CloseConnection();
                return ds;
            }
        }

        /// <summary>
        /// Returns the stat_id and score of rows that match the bean, member and session exactly;
        /// the table is empty when none match.
        /// </summary>
        public static DataSet GetSpocStat(int beanId, int pmId, int sessionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();

            string query = "SELECT stat_id , score FROM dbo.SPOC_STATS " +
                           " WHERE bean_id =" + beanId + " AND pm_id=" + pmId + " AND SESSION_ID=" + sessionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
    }
}
