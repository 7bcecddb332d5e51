/*
 * Stores and reads corrections of summary homework responses through stored procedures. The three
 * readers build EXEC text with an int id and return the DataSet filled by the SQLConn wrapper.
 * Create and Update use parameterized stored procedure commands. Instead of letting exceptions
 * from the command escape, they turn them into return codes. Each method owns its connection
 * inside a using block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Entities;

namespace Dal
{
    public static class DalSummaryHomeworkResponseCorrection
    {
      
        public static DataSet Get(int Id)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                string sql = "EXEC dbo.SummaryHomeworkResponseCorrectionById @Id=" + Id;
                DataSet ds = conn.FillDataSet(sql);
                conn.CloseConnection();
                return ds;
            }
        }
        
        /// <summary>
        /// Returns the corrections written by one corrector, using the same EXEC-text pattern.
        /// </summary>
        public static DataSet GetByCorrectorId(int CorrectorId)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                string sql = "EXEC dbo.SummaryHomeworkResponseCorrectionByCorrectorId @CorrectorId=" + CorrectorId;
                DataSet ds = conn.FillDataSet(sql);
                conn.CloseConnection();
                return ds;
            }
        }

        /// <summary>
        /// Returns the corrections attached to one response.
        /// </summary>
        public static DataSet GetByResponseId(int ResponseId)
        {
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                string sql = "EXEC dbo.SummaryHomeworkResponseCorrectionByResponseId @ResponseId=" + ResponseId;
                DataSet ds = conn.FillDataSet(sql);
                conn.CloseConnection();
                return ds;
            }
        }
        
        /// <summary>
        /// Inserts a correction and returns its new id, or -11 when the command or the parse of the
        /// id throws.
        /// </summary>
        public static int Create(SummaryHomeworkResponseCorrection SummaryHomeworkResponseCorrection)
        {
            int id = -1;
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand myCmd = new SqlCommand("SummaryHomeworkResponseCorrectionAdd", conn.Connection);
                myCmd.CommandType = CommandType.StoredProcedure;
                // Parameters are filled below by position (0 to 3), so this add order must match
                // the value assignments.
                myCmd.Parameters.Add(new SqlParameter("@ProjectMemberId", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@ResponseId", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@Note", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@Appreciation", System.Data.SqlDbType.NVarChar));
                SqlParameter s = new SqlParameter("@Id", System.Data.SqlDbType.Int);
                s.Direction = ParameterDirection.Output;
                myCmd.Parameters.Add(s);
                myCmd.Parameters[0].Value = SummaryHomeworkResponseCorrection.ProjectMemberId;
                myCmd.Parameters[1].Value = SummaryHomeworkResponseCorrection.ResponseId;
                myCmd.Parameters[2].Value = SummaryHomeworkResponseCorrection.Note;
                myCmd.Parameters[3].Value = SummaryHomeworkResponseCorrection.Appreciation;
                try
                {
                    myCmd.ExecuteNonQuery();
                    // int.Parse throws on a DBNull output, which sends the call into the catch and
                    // so to -11.
                    id = int.Parse(myCmd.Parameters["@Id"].Value.ToString());
                }
                catch (Exception)
                {
                    // Since either the try or the catch sets id, the starting -1 is never what
                    // gets returned.
                    id = -11; //erreur
                }
                finally
                {
                    conn.CloseConnection();
                }
            }
            return id;
        }

        /// <summary>
        /// Updates the note, appreciation and member of an existing correction. It returns true on
        /// success and false if executing the command throws.
        /// </summary>
        public static bool Update(SummaryHomeworkResponseCorrection SummaryHomeworkResponseCorrection)
        {
            bool result = false;
            using (var conn = new galrovex.SQLConn())
            {
                conn.OpenConnection();
                SqlCommand myCmd = new SqlCommand("SummaryHomeworkResponseCorrectionUpdate", conn.Connection);
                myCmd.CommandType = CommandType.StoredProcedure;
                myCmd.Parameters.Add(new SqlParameter("@Id", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@Note", System.Data.SqlDbType.Int));
                myCmd.Parameters.Add(new SqlParameter("@Appreciation", System.Data.SqlDbType.NVarChar));
                myCmd.Parameters.Add(new SqlParameter("@ProjectMemberId", System.Data.SqlDbType.Int));
                // Positions 0 to 3 follow the add order above: Id, Note, Appreciation,
                // ProjectMemberId.
                myCmd.Parameters[0].Value = SummaryHomeworkResponseCorrection.Id;
                myCmd.Parameters[1].Value = SummaryHomeworkResponseCorrection.Note;
                myCmd.Parameters[2].Value = SummaryHomeworkResponseCorrection.Appreciation;
                myCmd.Parameters[3].Value = SummaryHomeworkResponseCorrection.ProjectMemberId;
                try
                {
                    myCmd.ExecuteNonQuery();
                    // The finally block still closes the connection before this return takes
                    // effect.
                    return true;
                }
                catch (Exception)
                {
                    result = false;
                }
                finally
                {
                    conn.CloseConnection();
                }
            }
            // This line is reached only after the catch, so it returns false.
            return result;
        }
    }
}
