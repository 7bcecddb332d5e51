/*
 * Stores planning records tied to an object id and object type within a project. Each record
 * carries a label, description, external id and system flag, and can be read back singly, by
 * external id, by object, per project, with its actions, or as duplication candidates. Every
 * static method opens a fresh SQLConn and closes it after one statement. Create binds typed
 * parameters and reads the id from an output parameter, while the others concatenate integers and
 * txt2sql strings into EXEC or UPDATE text. Update and Drop report success as a boolean, and
 * Create signals failure with -11.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

using galrovex;

namespace Dal.Emp
{
    public static class DalEmpPlannification
    {
        public static DataSet GetPlannificationsForDuplication( int projectId )
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // Takes only the project id and returns the procedure's rows as a DataSet.
            string pSql = "EXEC dbo.projectGetPlannificationsForDuplication @ProjectId="+projectId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;
        }

        public static DataSet Load( int plannificationId )
        {
                SQLConn sqlConn = new SQLConn();
                sqlConn.OpenConnection();
                string pSql = "EXEC dbo.EMP_PlannificationGetInfo @PlannificationId=" + plannificationId;
                DataSet ds;
                ds = sqlConn.FillDataSet(pSql);
                sqlConn.CloseConnection();

                return ds;
        }

        public static DataSet LoadByExtId( int projectId, string extId )
        {
           SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // The lookup is keyed by both external id and project id.
            string pSql = "EXEC dbo.EMP_PlannificationGetByExtId @ExtId="+Utils.txt2sql(extId)+" , @ProjectId="+projectId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;

        }

        public static int Create( int ObjectId, string ObjectType, string Label, string Descr, int AuthorId, int ProjectId, bool IsSystem)
        {
             // This initial value is always replaced below, either by the parsed id on success or
             // by -11 when anything in the try throws.
             int oID = -1;

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("EMP_PlannificationCreate", sqlConn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;



            cmd.Parameters.Add(new SqlParameter("@ObjectId" , System.Data.SqlDbType.Int));
            // Sizes 10, 120 and 255 cap what is sent for type, label and description. Update trims
            // label and descr to the same 120 and 255.
            cmd.Parameters.Add(new SqlParameter("@ObjectType", System.Data.SqlDbType.NVarChar , 10));
            cmd.Parameters.Add(new SqlParameter("@Label" ,System.Data.SqlDbType.NVarChar , 120));
            cmd.Parameters.Add(new SqlParameter("@Descr", System.Data.SqlDbType.NVarChar, 255));
            cmd.Parameters.Add(new SqlParameter("@AuthorId", System.Data.SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", System.Data.SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@IsSystem", System.Data.SqlDbType.Bit));
            SqlParameter oparameter = new SqlParameter("@PlannificationId", System.Data.SqlDbType.Int);
            oparameter.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(oparameter);

            cmd.Parameters["@ObjectId"].Value = ObjectId;
            cmd.Parameters["@ObjectType"].Value = ObjectType;
            cmd.Parameters["@Label"].Value = Label;
            // A null, empty or whitespace-only description is sent as an empty string instead.
            cmd.Parameters["@Descr"].Value = string.IsNullOrWhiteSpace(Descr)? "" : Descr ;
            cmd.Parameters["@AuthorId"].Value = AuthorId;
            cmd.Parameters["@ProjectId"].Value = ProjectId;
            cmd.Parameters["@IsSystem"].Value = IsSystem;

            try
            {
               cmd.ExecuteNonQuery();
               oID = int.Parse(cmd.Parameters["@PlannificationId"].Value.ToString());
            }
            catch (Exception)
            {
                // -11 marks a failed create. Callers cannot tell a failed execution from a failed
                // parse of the output.
                oID = -11;
            }

            sqlConn.CloseConnection();
            return oID;
        }

        public static bool Update( string label , string descr , string extId, int plannificationId)
        {
            // A null descr becomes empty so the Length and Substring calls below work. Label has
            // no such guard, so a null label throws.
            descr = descr ?? "";
            // Label and descr are cut before quoting; for example, a 300-character descr keeps its
            // first 255. uDate is set on the server with GETDATE(), and ext_id is always
            // overwritten.
            string sql = "UPDATE dbo.EMP_Plannification SET  uDate= GETDATE(), label = " + Utils.txt2sql(label.Substring(0 , Math.Min(120 , label.Length)) , true) + ", descr = " + Utils.txt2sql(descr.Substring(0, Math.Min(255, descr.Length)) ) + ", ext_id = " + Utils.txt2sql(extId) + " WHERE plannification_id = " + plannificationId;

            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            int result = sqlConn.ExecuteNonQuery(sql);
            sqlConn.CloseConnection();

            // Any result of zero or more gives true, so an update that matched no row still
            // returns true.
            return result >= 0;
        }

        public static bool Drop( int plannificationId )
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.EMP_PlannificationDrop @PlannificationId=" + plannificationId;
            int result = sqlConn.ExecuteNonQuery(pSql);
            sqlConn.CloseConnection();

            // Uses the same rule as Update: a result of zero or more counts as success.
            return result >= 0;

        }

        public static DataSet PlannificationExists( int ObjId , string ObjType)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // The existence check is keyed by the object id and object type pair, and the answer
            // comes back as a DataSet.
            string pSql = "EXEC dbo.EMP_PlannificationExists @ObjectId=" + ObjId +", @ObjectType= "+Utils.txt2sql(ObjType);
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds; 
        }

        public static DataSet GetActions( int plannificationId )
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string pSql = "EXEC dbo.EMP_PlannificationGetActions @PlannificationId="+plannificationId;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds;           
        }

        public static DataSet GetAllPlannifications(int projectId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // Returns every planning record for the project in one DataSet.
            string pSql = "EXEC dbo.EMP_PlannificationGetAll @ProjectId=" + projectId ;
            DataSet ds;
            ds = sqlConn.FillDataSet(pSql);
            sqlConn.CloseConnection();

            return ds; 
        }

    }
}
