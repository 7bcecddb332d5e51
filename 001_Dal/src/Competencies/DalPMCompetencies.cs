/*
 * Manages the assignments of competencies to project members: loading, creating, updating, adding
 * with an assigner, deleting, and listing by competency. Each static method opens its own SQLConn
 * for one statement and closes it, and no state is shared between calls. Create alone binds typed
 * parameters on a SqlCommand and reads the new assignment id from an output parameter. The other
 * methods concatenate ids and txt2sql-wrapped strings into SQL text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
namespace Dal.Competencies
{
    public static class DalPMCompetencies
    {
        public static DataSet Load(int pPMCompetenciesId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.PMCompetenciesGetInfo @PMCompetenciesId=" + pPMCompetenciesId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;
        }
        public static int Update(int pmId, string level, string comment, int pMCompetenciesId)
        {
            // Stamps mdate with the local clock formatted yyyyMMdd HH:mm, so seconds are dropped,
            // whereas Create sends a full DateTime. pm_id is overwritten with the given value as
            // well.
            string pSql = "UPDATE dbo.PMCompetencies SET pm_id = " + pmId + " , level = " + Utils.txt2sql(level) + " , comment = " + Utils.txt2sql(comment) + ", mdate = " + Utils.txt2sql(DateTime.Now.ToString("yyyyMMdd HH:mm")) + " WHERE PMCompetencies_id = " + pMCompetenciesId;
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();

            // Returns 1 whatever ExecuteNonQuery reports.
            return 1;
        }

        /// <summary>
        /// Adds through a procedure that also records the assigner id. Unlike Create, it returns no
        /// new id.
        /// </summary>
        public static void AddCompetencies( int competencyId , int projectMemberId, int assignerId )
        {
            SQLConn sql = new SQLConn();
            sql.OpenConnection();
            
            string query = "EXEC dbo.PMCompetenciesAdd @ProjectMemberId="+projectMemberId+", @CompetenciesId="+competencyId+", @AssignerId="+assignerId;

            sql.ExecuteNonQuery(query);

            sql.CloseConnection();

        }
        public static int Create(int pPMId, int? pRefPMId, int pCompetenciesId, string plevel, string pComment)
        {
            int oID = -1;
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            SqlCommand cmd = new SqlCommand("PMCompetenciesCreate", sqlConn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@PMId", System.Data.SqlDbType.Int));
            // @RefPMId is sent only when a value is given; with null the procedure receives no
            // such argument.
            if (pRefPMId.HasValue)
            {
                cmd.Parameters.Add(new SqlParameter("@RefPMId", System.Data.SqlDbType.Int));
            }
            cmd.Parameters.Add(new SqlParameter("@CompetenciesId", System.Data.SqlDbType.Int));
            // Level is sized 5, so a longer string is cut to its first 5 characters when sent,
            // while Comment is NVarChar(max).
            cmd.Parameters.Add(new SqlParameter("@Level", System.Data.SqlDbType.NVarChar, 5));
            cmd.Parameters.Add(new SqlParameter("@Comment", System.Data.SqlDbType.NVarChar, -1));
            cmd.Parameters.Add(new SqlParameter("@MDate", System.Data.SqlDbType.DateTime));
            SqlParameter oparameter = new SqlParameter("@PMCompetenciesId", System.Data.SqlDbType.Int);
            oparameter.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(oparameter);
            cmd.Parameters["@PMId"].Value = pPMId;
            if (pRefPMId.HasValue)
            {
                cmd.Parameters["@RefPMId"].Value = pRefPMId;
            }
            cmd.Parameters["@CompetenciesId"].Value = pCompetenciesId;
            cmd.Parameters["@Level"].Value = plevel;
            cmd.Parameters["@Comment"].Value = pComment;
            // MDate is taken from the local clock at call time, including seconds.
            cmd.Parameters["@MDate"].Value = System.DateTime.Now;
            try
            {
                cmd.ExecuteNonQuery();
                // Any exception from executing or parsing the output is caught, leaving the
                // returned id at -1.
                oID = int.Parse(cmd.Parameters["@PMCompetenciesId"].Value.ToString());
            }
            catch (Exception)
            {

            }
            sqlConn.CloseConnection();
            return oID;
        }

        /// <summary>
        /// Deletes by assignment id. The overload below reaches the same procedure by competency
        /// and member.
        /// </summary>
        public static int Delete(int projectMemberCompetencyId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = String.Format("EXEC dbo.PMCompetenciesDelete @PMCompetenciesId={0} ",projectMemberCompetencyId);
            sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();

            return 1;
        }

        public static int Delete(int comptencyId, int projectMemberId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // For example, (4, 9) produces "EXEC dbo.PMCompetenciesDelete @CompetenciesId=4,
            // @ProjectMemberId=9".
            string pSql = String.Format("EXEC dbo.PMCompetenciesDelete @CompetenciesId={0}, @ProjectMemberId={1}",comptencyId , projectMemberId);
            sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();

            // Returns 1 whatever ExecuteNonQuery reports.
            return 1;
        }

        public static DataSet PMCompetenciesById(int nCompetenciesId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // Lists assignments by competency id, not by assignment id as in Load.
            string pSql = "EXEC dbo.PMCompetenciesById @CompetenciesId=" + nCompetenciesId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;
        }
    }
}
