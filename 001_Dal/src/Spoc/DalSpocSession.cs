/*
 * Loads learning-path sessions and manages what is attached to them: the event link, instructors
 * by list, missions and the session's section rows. Each method builds an EXEC string from int
 * arguments, opens its own SQLConn, runs the string through FillDataSet or ExecuteNonQuery and
 * closes the connection. No method returns a generated id or a count.
 */
using System.Data.SqlClient;
using System.Data;

using galrovex;

namespace Dal.Spoc
{
    public static class DalSpocSession
    {

        public static DataSet Load(int pSessionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocSessionGetInfo @SessionId=" + pSessionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Sends the session id and four link ids to spocSessionLinkToEvent in one call and returns
        /// nothing to the caller.
        /// </summary>
        public static void SpocSessionLinkToEvent(int sessionId, int instructorListId, int memberListId, int communityId, int streamThemeId)
        {
            string query = @"EXEC dbo.spocSessionLinkToEvent @SessionId =" + sessionId
                            + @", @InstructorListId =" + instructorListId
                            + @",@MemberListId =  " + memberListId
                            + @",@CommunityId=" + communityId
                            + @",@StreamThemeId=" + streamThemeId;

            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();            
            Conn.ExecuteNonQuery(query);
            Conn.CloseConnection();
        }
        /// <summary>
        /// Each call passes both the instructor list and the member list to the procedure, together
        /// with the member id.
        /// </summary>
        public static DataSet AddInstructor(int nPmId, int instructorListId, int memberListId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocAddInstructor @InstructorListId = " + instructorListId + ",@MemberListId =" + memberListId + ", @PmId = " + nPmId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet DeleteInstructor(int nPmId, int instructorListId, int memberListId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocDeleteInstructor @InstructorListId = " + instructorListId + ",@MemberListId =" + memberListId + ", @PmId = " + nPmId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetInstructor(int sessionId, int instructorListId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetInstructor @SessionId=" + sessionId + ", @InstructorListId = " + instructorListId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Sends exactly the same EXEC text as GetInstructor, so both return the same result for
        /// the same arguments.
        /// </summary>
        public static DataSet SpocGetInstructor(int sessionId, int instructorListId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocGetInstructor @SessionId=" + sessionId + ", @InstructorListId = " + instructorListId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Returns a list of missions affected to a session 
        /// </summary>
        public static DataSet GetMissions(int spocId, int sessionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();

            // Unlike DalSpoc.GetMissions, this procedure is given a session id as well as the
            // learning-path id.
            string query = "EXEC dbo.spocSessionGetMissions @SpocId="+ spocId +", @SessionId=" + sessionId;

            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();

            return ds;
        }
        /// <summary>
        /// Returns every session-section row that spocSessionGetAllSpocSessionSection finds for the
        /// session.
        /// </summary>
        public static DataSet GetAllSessionSection(int sessionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocSessionGetAllSpocSessionSection @SessionId=" + sessionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }       

    }
}
