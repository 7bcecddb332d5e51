#region Using Directives

using System;
using System.Data;
using System.Data.SqlClient;

using galrovex;

#endregion

namespace Dal.Recommandation
{
    /// <summary>
    /// Implementation of Dal.Recommandation
    /// </summary>
    public static class DalRecommandation
    {
        #region Methods (8)

        // Public Methods (8) 

        /// <summary>
        /// Load the selected recommandation
        /// </summary>
        /// <param name="recommandationId">identifier</param>
        public static DataSet Load(int recommandationId)
        {
            // Each method opens and closes its own connection.
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.RecommendationGetInfo @Recommendation_id=" + recommandationId;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        #region Create

        /// <summary>
        /// Create in database
        /// </summary>
        /// <param name="pPMIdFrom">identifier of user that create</param>
        /// <param name="pPMIdTo">identifier of user recommanded</param>
        /// <param name="pObjectType">type of object</param>
        /// <param name="pObjectId">identifier of object</param>
        /// <param name="pMessage">message: why he recommand it</param>
        /// <param name="pRead">is it read</param>
        /// <param name="pCDate">date of creation</param>
        public static int Create(int pPMIdFrom, int pPMIdTo, string pObjectType, int pObjectId, string pMessage, bool pRead, DateTime pCDate)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // Every value is sent as a typed parameter. Only the identifier comes back, through
            // @RecommendationId.
            SqlCommand cmd = new SqlCommand("RecommendationCreate", tp.Connection)
            {
                CommandType = CommandType.StoredProcedure
            };
            cmd.Parameters.Add(new SqlParameter("@PMIdFrom", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@PMIdTo", SqlDbType.Int));
            // The object type is limited to 255 characters. The message uses VarChar(-1), which is
            // varchar(max); both are non-Unicode.
            cmd.Parameters.Add(new SqlParameter("@ObjectType", SqlDbType.VarChar, 255));
            cmd.Parameters.Add(new SqlParameter("@ObjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@Message", SqlDbType.VarChar, -1));
            cmd.Parameters.Add(new SqlParameter("@Read", SqlDbType.Bit));
            cmd.Parameters.Add(new SqlParameter("@CDate", SqlDbType.DateTime));
            SqlParameter myParameter = new SqlParameter("@RecommendationId", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            cmd.Parameters.Add(myParameter);

            cmd.Parameters["@PMIdFrom"].Value = pPMIdFrom;
            cmd.Parameters["@PMIdTo"].Value = pPMIdTo;
            cmd.Parameters["@ObjectType"].Value = pObjectType;
            cmd.Parameters["@ObjectId"].Value = pObjectId;
            cmd.Parameters["@Message"].Value = pMessage;
            // The creation date and read flag come from the caller and are not set by the server.
            cmd.Parameters["@Read"].Value = pRead;
            cmd.Parameters["@CDate"].Value = pCDate;

            // Stays -1 when execution or parsing of the output throws.
            int newId = -1;

            try
            {
                cmd.ExecuteNonQuery();
                newId = int.Parse(cmd.Parameters["@RecommendationId"].Value.ToString());

            }
            catch (Exception)
            {
            }

            tp.CloseConnection();

            return newId;
        }
        #endregion Create

        #region Update

        /// <summary>
        /// Update a recommandation
        /// </summary>
        /// <param name="pMemberIdFrom">identifier of project member that recommanded</param>
        /// <param name="pMemberIdTo">identifier of project project member recommanded</param>
        /// <param name="objectType">type of object</param>
        /// <param name="objectId">identifier of object</param>
        /// <param name="message">message: why he recommand it</param>
        /// <param name="read">is it read</param>
        /// <param name="recommandationId">identifier of recommandaiton</param>
        public static int Update(int pMemberIdFrom, int pMemberIdTo, string objectType, int objectId, string message, bool read, int recommandationId)
        {
            // The creation date is not touched. Read is written as 1 or 0, and all other columns
            // are overwritten.
            string query = "UPDATE dbo.Recommendation SET " +
                " PMemberIdFrom=" + pMemberIdFrom +
                ", PMemberIdTo = " + pMemberIdTo +
                ", object_type = " + Utils.txt2sql(objectType) +
                ", object_id = " + objectId +
                ", Message = " + Utils.txt2sql(message) +
                ", [Read] = " + (read ? "1" : "0") +
                " WHERE Recommendation_id = " + recommandationId
                ;

            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            tp.ExecuteNonQuery(query);

            tp.CloseConnection();

            // Always returns 1, whatever the row count.
            return 1;
        }

        #endregion Update

        #region Get

        /// <summary>
        /// Get the recommandation of a project member, for an other project member
        /// </summary>
        /// <param name="pPMIdTo">identifier of project member</param>
        /// <param name="pObjectId">identifier of object</param>
        /// <param name="pObjectType">type of object</param>
        /// <returns>dataset of recommendation</returns>
        public static DataSet RecommendationGet(int pPMIdTo, int pObjectId, string pObjectType)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // Matches on the recipient and on one object. RecommendationBy is the same lookup from
            // the sender's side.
            string query = "EXEC dbo.RecommendationGet @PMIdTo=" + pPMIdTo + ", @ObjectType=" + Utils.txt2sql(pObjectType)
                + ", @ObjectId=" + pObjectId;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Get all recommandations programmed for the user
        /// </summary>
        /// <param name="pPMIdTo">identifier</param>
        public static DataSet RecommendationReceivedBy(int pPMIdTo)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.RecommendationListGet @PMIdTo=" + pPMIdTo;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Get all recommandation made by a project member
        /// </summary>
        /// <param name="pPMIdFrom">identifier</param>
        /// <param name="pObjectId">identifier</param>
        /// <param name="pObjectType">type</param>
        public static DataSet RecommendationBy(int pPMIdFrom, int pObjectId, string pObjectType)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.RecommendationBy @PMIdFrom=" + pPMIdFrom + ", @ObjectType=" + Utils.txt2sql(pObjectType)
                + ", @ObjectId=" + pObjectId;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Get all recommandation made by a project member
        /// </summary>
        /// <param name="pPMIdFrom">identifier</param>
        public static DataSet RecommendationSentBy(int pPMIdFrom)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            string query = "EXEC dbo.RecommendationListBy @PMIdFrom=" + pPMIdFrom;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Get all recommandations programmed for the user but not read
        /// </summary>
        /// <param name="pPMIdTo">identifier</param>
        public static DataSet RecommendationNotif(int pPMIdTo)
        {
            SQLConn tp = new SQLConn();
            tp.OpenConnection();

            // Lists the recipient's recommendations that are not yet read.
            string query = "EXEC dbo.RecommendationNotif @PMIdTo=" + pPMIdTo;
            DataSet ds = tp.FillDataSet(query);

            tp.CloseConnection();

            return ds;
        }

        #endregion Get

        #endregion Methods
    }
}
