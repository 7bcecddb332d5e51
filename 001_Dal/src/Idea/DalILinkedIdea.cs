/*
 * Static data-access methods for linked-idea records, which tie a main idea to related ideas with
 * positions and sections. Each call creates and opens its own SQLConn, runs one stored procedure,
 * and closes the connection before returning. Lookups return DataSets filled by a SqlDataAdapter,
 * Save returns the procedure's scalar result as an int, and the deletes return nothing. The three
 * public TopThree methods differ only in the period string they pass to one private helper, which
 * always asks for three rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
using Entities;

namespace Dal.Idea
{
    public static class DalILinkedIdea
    {
        public static DataSet GetById(int id, int projectId)
        {
            var resultDataSet = new DataSet();

            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            // Only @Id is supplied here. GetByMainIdeaId and GetByLinedIdeaId call the same
            // LinkedIdeaGet procedure with @MainIdeaId or @LinkedIdeaId instead.
            var cmd = new SqlCommand("LinkedIdeaGet", mySQLConn.Connection) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add(new SqlParameter("@Id", id));
            var adap = new SqlDataAdapter { SelectCommand = cmd };
            adap.Fill(resultDataSet);

            mySQLConn.CloseConnection();
            return resultDataSet;
        }

        public static DataSet GetAllById(int id, int projectId)
        {
            var resultDataSet = new DataSet();
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            var cmd = new SqlCommand("LinkedIdeaGetAll", mySQLConn.Connection);
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            // Setting CommandType after a parameter has been added is fine, because both are only
            // used when Fill executes the command.
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@id", id));
            var adap = new SqlDataAdapter { SelectCommand = cmd };

            adap.Fill(resultDataSet);
            mySQLConn.CloseConnection();
            return resultDataSet;
        }

        public static DataSet GetByMainIdeaId(int mainIdeaId)
        {
            var resultDataSet = new DataSet();

            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            var cmd = new SqlCommand("LinkedIdeaGet", mySQLConn.Connection) { CommandType = CommandType.StoredProcedure };
            // Lists links by their main idea, sending only @MainIdeaId to LinkedIdeaGet.
            cmd.Parameters.Add(new SqlParameter("@MainIdeaId", mainIdeaId));
            var adap = new SqlDataAdapter { SelectCommand = cmd };
            adap.Fill(resultDataSet);

            mySQLConn.CloseConnection();
            return resultDataSet;
        }
        public static DataSet GetByLinedIdeaId(int linkedIdeaId, int projectId)
        {
            var resultDataSet = new DataSet();

            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            var cmd = new SqlCommand("LinkedIdeaGet", mySQLConn.Connection) { CommandType = CommandType.StoredProcedure };
            // Looks up by the linked idea's id, sending only @LinkedIdeaId to LinkedIdeaGet.
            cmd.Parameters.Add(new SqlParameter("@LinkedIdeaId", linkedIdeaId));
            var adap = new SqlDataAdapter { SelectCommand = cmd };
            adap.Fill(resultDataSet);

            mySQLConn.CloseConnection();
            return resultDataSet;
        }

        /// <summary>
        /// Create a record for the Linked Idea (related resources)
        /// </summary>
        /// <param name="linkedIdea">a EntityLinkedIdea object</param>
        /// <returns></returns>
        public static Int32 Save(EntityLinkedIdea linkedIdea)
        {
            var success = -1;

            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            var cmd = new SqlCommand("LinkedIdeaSave", mySQLConn.Connection) { CommandType = CommandType.StoredProcedure };
            // When Id is null no @Id parameter is sent at all.
            if (linkedIdea.Id!=null)
            {
                cmd.Parameters.Add(new SqlParameter("@Id", linkedIdea.Id));
            }
            cmd.Parameters.Add(new SqlParameter("@MainIdeaId", linkedIdea.MainIdeaId));
           // LinkedIdeaId is sent only when it is positive, so 0 or a negative value leaves the
           // parameter out.
           if(linkedIdea.LinkedIdeaId>0)
            { 
                cmd.Parameters.Add(new SqlParameter("@LinkedIdeaId", linkedIdea.LinkedIdeaId));
            }
            cmd.Parameters.Add(new SqlParameter("@Position", linkedIdea.Position));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", linkedIdea.ProjectId));
            cmd.Parameters.Add(new SqlParameter("@SectionIdeaId", linkedIdea.SectionIdeaId));
            cmd.Parameters.Add(new SqlParameter("@SectionPosition", linkedIdea.SectionPosition));
            // TryParse overwrites success, so a non-numeric or DBNull result gives 0 rather than
            // -1. A null scalar makes ToString throw before parsing.
            Int32.TryParse(cmd.ExecuteScalar().ToString(),out success);
            mySQLConn.CloseConnection();
            return success;
        }
        private static DataSet TopThreeResourcesByMainIdeaId(int mainIdeaId, string period, int projectId)
        {
            var resultDataSet = new DataSet();
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();
            var cmd = new SqlCommand("LinkedIdeaTopView", mySQLConn.Connection) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add(new SqlParameter("@MainIdeaId", mainIdeaId));
            // The period is one of "YEAR", "WEEK" or "MONTH", as passed by the public wrappers
            // below.
            cmd.Parameters.Add(new SqlParameter("@Period", period));
            cmd.Parameters.Add(new SqlParameter("@Count", 3));
            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            var adap = new SqlDataAdapter { SelectCommand = cmd };
            adap.Fill(resultDataSet);
            mySQLConn.CloseConnection();
            return resultDataSet;
        }
        public static DataSet TopThreeCurrentYearResources(int mainIdeaId, int projectId)
        {
            return TopThreeResourcesByMainIdeaId(mainIdeaId, "YEAR", projectId);
        }
        public static DataSet TopThreeCurrentWeekResources(int mainIdeaId, int projectId)
        {
            return TopThreeResourcesByMainIdeaId(mainIdeaId, "WEEK", projectId);
        }
        public static DataSet TopThreeCurrentMonthResources(int mainIdeaId, int projectId)
        {
            return TopThreeResourcesByMainIdeaId(mainIdeaId, "MONTH", projectId);
        }

        public static void Delete(int id)
        {
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            var command = new SqlCommand("LinkedIdeaDelete", mySQLConn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
								{
										new SqlParameter("@Id", id)
								}
            };
            // The affected row count is discarded, so a missing id raises no error here.
            command.ExecuteNonQuery();

            mySQLConn.CloseConnection();
        }
        public static void DeleteAll(int mainIdeaId)
        {
            var mySQLConn = new SQLConn();
            mySQLConn.OpenConnection();

            var command = new SqlCommand("LinkedIdeaDeleteAll", mySQLConn.Connection)
            {
                CommandType = CommandType.StoredProcedure,
                Parameters =
								{
                                    new SqlParameter("@MainIdeaId", mainIdeaId)
								}
            };
            // This removes the links of one main idea by its id, unlike Delete, which takes a
            // single link's id.
            command.ExecuteNonQuery();
            mySQLConn.CloseConnection();
        }
    }
}
