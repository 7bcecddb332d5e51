using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal
{
	/// <summary>
    /// Summary description for MemberInstructor.
	/// </summary>
	public static class DalMemberInstructor
	{
		/// <summary>
		/// Save a member inistructor unavailability
		/// </summary>
		/// <param name="pm_id">The pm_id</param>
		/// <param name="startDate">The start date</param>
		/// <param name="endDate">The end date</param>
		/// <param name="id">The id  (0 if save else update)</param>
		/// <returns>Id of the record (> 0)  if success else <0</returns>
        public static int SaveInstructorUnavailability(int pm_id, DateTime startDate, DateTime endDate, int id = 0)
		{
			// Stays -1 when the procedure fails or returns no usable id, so callers can tell
			// failure by a value below zero.
			int retval = -1;

            SQLConn conn = null;

            conn = new SQLConn();
            conn.OpenConnection();

            // The connection is opened before the try block, so a failure to open throws to the
            // caller instead of returning -1.
            SqlCommand cmd = new SqlCommand("InstructorUnavailabilitySave", conn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add(new SqlParameter("@Pm_id", pm_id));
            // An id of 0 asks the procedure to insert and any other id to update; the procedure is
            // expected to write the resulting id back through this parameter.
            cmd.Parameters.Add(new SqlParameter("@Id", id)).Direction = ParameterDirection.InputOutput;
            // Dates go as "yyyyMMdd HH:mm" strings, so seconds are dropped and 14 March 2024
            // 09:05:42 is sent as "20240314 09:05".
            cmd.Parameters.Add(new SqlParameter("@StartDate", startDate.ToString("yyyyMMdd HH:mm")));
            cmd.Parameters.Add(new SqlParameter("@EndDate", endDate.ToString("yyyyMMdd HH:mm")));

			try
			{
				cmd.ExecuteNonQuery();

				// The parameter is added with an InputOutput direction, so if no new value is
				// written back this yields the id passed in.
				retval = Int32.Parse(cmd.Parameters["@Id"].Value.ToString());
			}
			catch (Exception)
			{
			}
			// Every exception is swallowed, so the connection is closed here on both the success
			// and failure paths.
			conn.CloseConnection();

            return retval;
		}

		/// <summary>
        /// Get all member instructors unavailabilities
		/// </summary>
        /// <param name="pm_id">The pm_id for filtering or -1 otherwise</param>
		/// <returns>DataSet</returns>
        public static DataSet GetInstructorUnavailabilities(int pm_id)
		{

			DataSet ds = new DataSet();

            SQLConn conn = null;

            conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("InstructorUnavailabilityGet", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            // A pm_id of -1 asks for the unavailabilities of all instructors.
            cmd.Parameters.Add(new SqlParameter("@Pm_id", pm_id));

			try
			{
                SqlDataAdapter da = new SqlDataAdapter();

                da.SelectCommand = cmd;
				// Any error leaves the DataSet empty or partly filled, and the caller cannot tell
				// that apart from having no rows.
				da.Fill(ds);
			}
			catch (Exception)
			{
			}
			conn.CloseConnection();

			return ds;
		}

        /// <summary>
        /// Delete Instructor Unabailibility
        /// </summary>
        /// <param name="instructorUnavailibilityId">The Id</param>
        public static void InstructorUnavailabilityDelete(int instructorUnavailibilityId = 0)
        {
            SQLConn conn = null;

            conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("InstructorUnavailabilityDelete", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            // With the default id of 0 the call still runs; what it deletes is up to the
            // procedure.
            cmd.Parameters.Add(new SqlParameter("@Id", instructorUnavailibilityId));

            try
            {
                // Errors are swallowed, so the caller gets no sign that the delete failed.
                cmd.ExecuteNonQuery();

            }
            catch (Exception)
            {
            }
            conn.CloseConnection();
        }

        /// <summary>
        /// Get all instructors with the number of events withion a given daterange
        /// </summary> 
        /// <param name="projectId">The ProjectId</param>
        /// <param name="startDate">The start date</param>
        /// <param name="endDate">The end date</param>
        /// <returns>DataSet</returns>
        public static DataSet GetNumberEventsByInstructors(int projectId, DateTime startDate, DateTime endDate)
        {

            DataSet ds = new DataSet();

            SQLConn conn = null;

            conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("GetNumberEventsByInstructors", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            // Same minute-precision text format as the unavailability save; seconds in the range
            // bounds are lost.
            cmd.Parameters.Add(new SqlParameter("@BeginDate", startDate.ToString("yyyyMMdd HH:mm")));
            cmd.Parameters.Add(new SqlParameter("@EndDate", endDate.ToString("yyyyMMdd HH:mm")));

            try
            {
                SqlDataAdapter da = new SqlDataAdapter();

                da.SelectCommand = cmd;
                // Errors are swallowed and an empty DataSet is returned in that case.
                da.Fill(ds);
            }
            catch (Exception)
            {
            }
            conn.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Get the instructor events within a given daterange
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="pm_id"></param>
        /// <param name="startDate">The start date</param>
        /// <param name="endDate">The end date</param>
        /// <returns>DataSet</returns>
        public static DataSet GetInstructorEvents(int projectId, int pm_id, DateTime startDate, DateTime endDate)
        {

            DataSet ds = new DataSet();

            SQLConn conn = null;

            conn = new SQLConn();
            conn.OpenConnection();

            SqlCommand cmd = new SqlCommand("instructorGetEvents", conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            // The instructor is identified by pm_id under the procedure's @InstructorId name.
            cmd.Parameters.Add(new SqlParameter("@InstructorId", pm_id));
            cmd.Parameters.Add(new SqlParameter("@BeginDate", startDate.ToString("yyyyMMdd HH:mm")));
            cmd.Parameters.Add(new SqlParameter("@EndDate", endDate.ToString("yyyyMMdd HH:mm")));

            try
            {
                SqlDataAdapter da = new SqlDataAdapter();

                da.SelectCommand = cmd;
                // Errors are swallowed and an empty DataSet is returned in that case.
                da.Fill(ds);
            }
            catch (Exception)
            {
            }
            conn.CloseConnection();

            return ds;
        }
    }
}
