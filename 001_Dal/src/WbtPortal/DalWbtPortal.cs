/*
 * Reads badges, badge scales and category tags with their ext_id, and marks ideas for removal by
 * inserting IdeaExtProp rows keyed extPropPrefix + "2BDeleted" with value 'true'.
 * DestroyOrMoveWBT2BeDeleted consumes those flags, so a flag method must run before it with the
 * same prefix and project. GetPMemberFromWBTLogin maps a login kept in PMExtProp to a project
 * member id. Each method opens its own SQLConn and closes it before returning.
 */
using System.Data;
using System.Data.SqlClient;
using galrovex;


namespace Dal.WbtPortal
{
    public static class DalWbtPortal
    {

        /// <summary>
        /// Returns every badge scale paired with its badge id and the badge's ext_id; there is no
        /// filter, so all badges that have scales are covered.
        /// </summary>
        public static DataSet GetBadgeScaleSyncToDelete()
        {
            string mySQLCommand = "SELECT bs.badgescale_id , b.badge_id , b.ext_id "
                         + "FROM badge b "
                            + "INNER JOIN badgescale bs "
                                + "ON b.badge_id = bs.badge_id ";
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            DataSet resultSet = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return resultSet;
        }

        public static DataSet GetBadgeSyncToDelete()
        {
            string mySQLCommand = "SELECT badge_id, ext_id FROM badge "; 
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            DataSet resultSet = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return resultSet;
        }


        /// <summary>
        /// Only category tags of the given project that carry an ext_id are returned; tags with a
        /// NULL ext_id are left out.
        /// </summary>
        public static DataSet GetTagIdToDelete(int projectId)
        {
            string mySQLCommand = "SELECT tag_id, ext_id FROM Tag "
                        + " WHERE project_id = " + projectId.ToString()
                        + " AND is_category = 1 "
                        + " AND ext_id IS NOT NULL";
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            DataSet resultSet = myConn.FillDataSet(mySQLCommand);
            myConn.CloseConnection();
            return resultSet;
        }

        /// <summary>
        /// for those who don't use Manage Delete updated
        /// tagset and site delete
        /// only class context delete
        /// </summary>

        public static void FlagWbtClasses(string extPropPrefix, string classPrefix, int projectId)
        {
            // Adds one flag row for every idea in the project whose ext_id starts with
            // classPrefix. A null prefix becomes an empty string, so LIKE '%' then matches every
            // idea with a non-null ext_id, and any % or _ inside the prefix acts as a wildcard.
            // Running it twice adds a second flag row per idea.
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand = "INSERT INTO IdeaExtProp (idea_id, ep_key, ep_value) \n";
            mySQLCommand += "   SELECT idea_id, @EpKey, 'true' \n";
            mySQLCommand += "   FROM Idea \n";
            mySQLCommand += "   WHERE project_id = " + projectId.ToString()
                + "     AND ext_id LIKE @ClassPrefix + '%'\n";
            var myCmd = new SqlCommand(mySQLCommand, myConn.Connection);
            // Key example: extPropPrefix "Abc" gives "Abc2BDeleted", the key
            // DestroyOrMoveWBT2BeDeleted looks for.
            myCmd.Parameters.AddWithValue("@EpKey", extPropPrefix + "2BDeleted");
            myCmd.Parameters.AddWithValue("@ClassPrefix", classPrefix ?? "");
            myCmd.ExecuteNonQuery();
            myConn.CloseConnection();
        }

        /// <summary>
        /// Runs three statements in one batch on the ideas flagged with the key and value 'true':
        /// deletes their IdeaDestination rows, inserts a row pointing at hiddenObjectListId, then
        /// removes the flags.
        /// </summary>
        public static void DestroyOrMoveWBT2BeDeleted(string extPropPrefix, int hiddenObjectListId, int projectId)
        {
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand = "";
            
            mySQLCommand += "DELETE FROM dbo.IdeaDestination WHERE idea_id IN ( \n";
            mySQLCommand += "     SELECT i.idea_id FROM Idea i \n";
            mySQLCommand += "     INNER JOIN IdeaExtProp iep ON i.idea_id = iep.idea_id \n";
            mySQLCommand += "     WHERE project_id = " + projectId.ToString() + " AND iep.ep_key = @EpKey AND iep.ep_value = 'true' \n";
            mySQLCommand += "     )\n\n";

            // The order is required: the flags must still exist while the first two statements
            // select by them, and clearing old destinations first leaves each flagged idea on the
            // hidden list alone. An idea with two flag rows gets two inserted rows.
            mySQLCommand +=
                //need to move the idea to the hidden OBJECT : List
                "INSERT INTO dbo.IdeaDestination (idea_id, list_id) \n"
                + "    SELECT i.idea_id, " + hiddenObjectListId.ToString() + " AS list_id FROM Idea i \n"
                + "    INNER JOIN IdeaExtProp iep ON i.idea_id = iep.idea_id \n"
                + "    WHERE project_id = " + projectId.ToString() + " AND iep.ep_key = @EpKey AND iep.ep_value = 'true' \n\n";

            // The cleanup matches the key only, not the value, so every flag row under this key in
            // the project goes whatever its value.
            mySQLCommand += "DELETE iep FROM IdeaExtProp iep \n";
            mySQLCommand += "     INNER JOIN Idea i ON iep.idea_id = i.idea_id \n";
            mySQLCommand += "     WHERE i.project_id = " + projectId.ToString() + " AND iep.ep_key = @EpKey \n\n";

            var myCmd = new SqlCommand(mySQLCommand, myConn.Connection);
            myCmd.Parameters.AddWithValue("@EpKey", extPropPrefix + "2BDeleted");
            myCmd.ExecuteNonQuery();
            myConn.CloseConnection();
        }

        /// <summary>
        /// Works like FlagWbtClasses but flags ideas whose ext_id starts with either prefix; an
        /// idea matching both still gets one row, since the test is a single OR. A null prefix
        /// matches every non-null ext_id.
        /// </summary>
        public static void FlagCourse2BeDeleted(string extPropPrefix, string coursePrefix, string lessonPrefix, int projectId)
        {
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            string mySQLCommand = "INSERT INTO IdeaExtProp (idea_id, ep_key, ep_value) \n";
            mySQLCommand += "   SELECT idea_id, @EpKey, 'true' \n";
            mySQLCommand += "   FROM Idea \n";
            mySQLCommand += "   WHERE project_id = " + projectId.ToString()
                + "       AND (\n          ext_id LIKE @CoursePrefix + '%'"
                + "          OR ext_id LIKE @LessonPrefix + '%'"
                + "       )\n";
            var myCmd = new SqlCommand(mySQLCommand, myConn.Connection);
            myCmd.Parameters.AddWithValue("@EpKey", extPropPrefix + "2BDeleted");
            myCmd.Parameters.AddWithValue("@CoursePrefix", coursePrefix ?? "");
            myCmd.Parameters.AddWithValue("@LessonPrefix", lessonPrefix ?? "");
            myCmd.ExecuteNonQuery();
            myConn.CloseConnection();
        }

        /// <summary>
        /// Returns the project member ids whose 'WBT_Login' value equals the login within the
        /// project; several matches give several rows, none gives an empty table.
        /// </summary>
        public static DataSet GetPMemberFromWBTLogin(string WBTLogin, int pProjectId)
        {
            SQLConn myConn = new SQLConn();
            myConn.OpenConnection();
            string myQuery = " SELECT pe.pm_id"
                            + " FROM PMExtProp pe "
                            + " INNER JOIN ProjectMember prm "
                            + " ON pe.pm_id = prm.pm_id "
                            + " INNER JOIN Project pr ON prm.project_id = pr.project_id "
                            + " WHERE ep_key = 'WBT_Login' "
                            + " AND ep_value = @WBTLogin"
                            + " AND pr.project_id = " + pProjectId.ToString();

            var myCmd = new SqlCommand(myQuery, myConn.Connection);
            myCmd.Parameters.Add("@WBTLogin", SqlDbType.VarChar).Value = (object)WBTLogin ?? System.DBNull.Value;
            DataSet resultSet = new DataSet();
            using (var adapter = new SqlDataAdapter(myCmd))
            {
                // Fill without a table name puts the rows in a table named Table.
                adapter.Fill(resultSet);
            }
            myConn.CloseConnection();
            return resultSet;
        }

    }
}
