using System.Data;
using System.Data.SqlClient;
using System.Linq;
using galrovex;

namespace Dal.Message
{
    /// <summary>
    /// Static access to the links between instructors and events, through stored procedures. Each
    /// method opens and closes its own connection.
    /// </summary>
    public static class DalEventInstructor
    {
        /// <summary>
        /// insert or update a link for an instructor to an event
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="instructorId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int SaveInstructor(int messageId, int instructorId, int id = 0)
        {
            // attach parameters to command object
            int ret = -1;

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            SqlCommand loSqlCmd = new SqlCommand("MessageInstructorSave", sqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@MessageId", messageId));
            loSqlCmd.Parameters.Add(new SqlParameter("@Id", id));
            loSqlCmd.Parameters.Add(new SqlParameter("@InstructorId", instructorId));

            try
            {
                // The cast requires the scalar to be a boxed int. A null or other type raises an
                // exception and leaves -1.
                ret = (int)loSqlCmd.ExecuteScalar();
            }
            catch (System.Exception)
            {
            }

            sqlConn.CloseConnection();

            return ret;
        }

        /// <summary>
        /// returns a list of instructors
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        public static DataSet GetInstructors(int messageId)
        {
            // attach parameters to command object
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            SqlCommand loSqlCmd = new SqlCommand("MessageInstructorGet", sqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;
            loSqlCmd.Parameters.Add(new SqlParameter("@MessageId", messageId));
            DataSet loDataSet = new DataSet();
            SqlDataAdapter loSqlDataAdapter = new SqlDataAdapter();
            // load result in dataset
            loSqlDataAdapter.SelectCommand = loSqlCmd;
            loSqlDataAdapter.Fill(loDataSet);
            sqlConn.CloseConnection();

            return loDataSet;
        }



        /// <summary>
        /// returns a list of events for an instructor
        /// </summary>
        /// <param name="pMemberId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public static DataSet GetEventByInstructor(int pMemberId, System.DateTime startDate, System.DateTime endDate)
        {
            // attach parameters to command object
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            SqlCommand loSqlCmd = new SqlCommand("EventGetByInstructor", sqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;
            loSqlCmd.Parameters.Add(new SqlParameter("@PMemberId", pMemberId));
            loSqlCmd.Parameters.Add(new SqlParameter("@StartDate", startDate));
            loSqlCmd.Parameters.Add(new SqlParameter("@EndDate", endDate));
            DataSet loDataSet = new DataSet();
            SqlDataAdapter loSqlDataAdapter = new SqlDataAdapter();
            // load result in dataset
            loSqlDataAdapter.SelectCommand = loSqlCmd;
            loSqlDataAdapter.Fill(loDataSet);
            sqlConn.CloseConnection();

            return loDataSet;
        }

        /// <summary>
        /// returns a list of all instructors
        /// </summary>
        /// <returns></returns>
        public static DataSet GetAllInstructors()
        {
            // attach parameters to command object
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            SqlCommand loSqlCmd = new SqlCommand("MessageInstructorGetAll", sqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            DataSet loDataSet = new DataSet();

            try
            {
                SqlDataAdapter loSqlDataAdapter = new SqlDataAdapter();
                // load result in dataset
                loSqlDataAdapter.SelectCommand = loSqlCmd;
                loSqlDataAdapter.Fill(loDataSet);

            }
            catch (System.Exception)
            {
            }

            sqlConn.CloseConnection();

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
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            SqlCommand loSqlCmd = new SqlCommand("MessageInstructorDelete", sqlConn.Connection);
            loSqlCmd.CommandType = CommandType.StoredProcedure;

            loSqlCmd.Parameters.Add(new SqlParameter("@MessageId", messageId));
            loSqlCmd.Parameters.Add(new SqlParameter("@InstructorId", instructorId));
            try
            {
                loSqlCmd.ExecuteNonQuery();
            }
            catch (System.Exception)
            {
                sqlConn.CloseConnection();
                throw;
            }

            sqlConn.CloseConnection();
        }
    }
}
