/*
 * Reads and writes stream theme data and its per-language labels, one command per call. Every
 * method builds its own SQLConn, opens it, runs a single statement or procedure and closes it, so
 * nothing is shared between calls and they can run in any order. Ids are written into the SQL text
 * in all but AddTranslation, while text values go as typed parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Theme
{
    public static class DalStreamTheme
    {
        /// <summary>
        /// Runs streamThemeGetInfo for one theme and returns whatever result sets
        /// SQLConn.FillDataSet builds from it.
        /// </summary>
        public static DataSet Load(Int32 pStreamThemeId)
        {
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand = "EXEC dbo.streamThemeGetInfo"
                + " @StreamThemeId=" + pStreamThemeId.ToString();
            DataSet mydata = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return mydata;
        }
        
        /// <summary>
        /// Sets only the label column of the row with the given id and returns 1 once
        /// ExecuteNonQuery completes, whether or not a row matched.
        /// </summary>
        public static int Update(String label, Int32 streamThemeId){

            string mySQLCommand = ""
                                + " UPDATE dbo.StreamTheme SET "
                                + " label = @Label"
                                + " WHERE streamtheme_id = " + streamThemeId.ToString();

            var myConn = new SQLConn();
            myConn.OpenConnection();
            var myCmd = new SqlCommand(mySQLCommand, myConn.Connection);
            // Labels over 120 characters are cut to their first 120, so a 200-character label
            // stores characters 0 to 119; a null label throws at label.Length before anything
            // runs.
            myCmd.Parameters.Add("@Label", SqlDbType.NVarChar).Value = label.Substring(0, Math.Min(120, label.Length));
            myCmd.ExecuteNonQuery();
            myConn.CloseConnection();
            return 1;
        }

        public static bool Drop(Int32 streamThemeId)
        {
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand = "EXEC dbo.projectDropStreamTheme"
                                    + " @StreamThemeId=" + streamThemeId.ToString();
            int r = myConn.ExecuteNonQuery(mySQLCommand);
            myConn.CloseConnection();
            // Any count of zero or more from SQLConn counts as success; what the procedure did is
            // not checked here.
            return r >= 0;
        }

        public static DataSet GetTranslatedLabel(String pLng, Int32 streamThemeId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            // Calls the scalar function with the id inlined and the language as a parameter, so
            // the DataSet holds one table named Result with a single row and column.
            string mySQLCommand = "SELECT dbo.StreamThemeGetTranslation("
            + streamThemeId.ToString() + " , "
            + "@Lng)";
            var myCmd = new SqlCommand(mySQLCommand, myConn.Connection);
            myCmd.Parameters.Add("@Lng", SqlDbType.VarChar).Value = (object)pLng ?? DBNull.Value;
            DataSet mydata = new DataSet();
            using (var adapter = new SqlDataAdapter(myCmd))
            {
                adapter.Fill(mydata, "Result");
            }
            myConn.CloseConnection();
            return mydata;
        }

        public static int AddTranslation(String pLng, String pTranslation, Int32 streamThemeId)
        {
            var myConn = new SQLConn();
            myConn.OpenConnection();
            var myCmd = new SqlCommand("dbo.streamThemeAddTranslation", myConn.Connection)
            {
                CommandType = CommandType.StoredProcedure
            };
            myCmd.Parameters.Add("@StreamThemeId", SqlDbType.Int).Value = streamThemeId;
            myCmd.Parameters.Add("@Lng", SqlDbType.VarChar).Value = (object)pLng ?? DBNull.Value;
            // A null or empty translation both reach the procedure as SQL NULL.
            myCmd.Parameters.Add("@Translation", SqlDbType.NVarChar).Value
                = String.IsNullOrEmpty(pTranslation) ? (object)DBNull.Value : pTranslation;
            myCmd.ExecuteNonQuery();
            myConn.CloseConnection();
            return 1;
        }

    }
}
