using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Badge
{
   /// <summary>
   /// Database operations for the ExperiencePoint table, its label and description translations,
   /// and the member ranking.
   /// </summary>
   public static class DalExperiencePoint
    {
        /// <summary>
        /// Returns a DataSet containing the experiencePoint corresponding to the ExperiencePoint_Id supplied
        /// </summary>
        /// <param name="pExperiencePointId">The ExperiencePoint Id</param>
        /// <returns>DataSet</returns>
        public static DataSet Load(int pExperiencePointId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string sQuery = "EXEC dbo.ExperiencePointGetInfo @ExperiencePointId=" +
                            pExperiencePointId.ToString();
            DataSet result = sqlConn.FillDataSet(sQuery);
            sqlConn.CloseConnection();
            return result;
        }

        public static DataSet LoadByExtId(string pExtId)
      {
         using (SQLConn conn = new SQLConn())
         {
            string sQuery = "EXEC dbo.experiencePointsGetByExtId @ExtId=" + Utils.txt2sql(pExtId);

            return conn.FillDataSet(sQuery);
         }
      }

      /// <summary>
        /// Creates experience point and returns its id
        /// </summary>
        public static int Create(string pVerb, string pLabel, string pObjectType, int pPoints)
        {

            // Unlike the Badge and BadgeScale Create methods, this one has no catch. A procedure
            // error, or a NULL id that int.Parse rejects, goes to the caller as an exception
            // instead of -1.
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();

            SqlCommand cmd = new SqlCommand("ExperiencePointCreate", sqlConn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@Verb", SqlDbType.NVarChar, 50));
            cmd.Parameters.Add(new SqlParameter("@Label", SqlDbType.NVarChar, 50));
            cmd.Parameters.Add(new SqlParameter("@ObjectType", SqlDbType.NVarChar, 50));
            // Verb, label and object type are cut to 50 characters by their declared size. Points
            // is sent as a plain int.
            cmd.Parameters.Add(new SqlParameter("@Points", SqlDbType.Int));

            // ExperiencePointId is an OUTPUT param!
            SqlParameter paramExperiencePointId = new SqlParameter("@ExperiencePointId", SqlDbType.Int);
            paramExperiencePointId.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(paramExperiencePointId);

            cmd.Parameters["@Verb"].Value = pVerb;
            cmd.Parameters["@Label"].Value = pLabel;
            cmd.Parameters["@ObjectType"].Value = pObjectType;
            cmd.Parameters["@Points"].Value = pPoints;

            cmd.ExecuteNonQuery();
            // The new id comes only from the output parameter. A NULL there gives an empty string,
            // which int.Parse rejects with a FormatException.
            int nResult = int.Parse(cmd.Parameters["@ExperiencePointId"].Value.ToString());

            sqlConn.CloseConnection();

            return nResult;
        }

      public static int Update(string label, string imageSrc, string verb, string objectType, int tagId, int consumerId, string description, int points, int experiencePointId, string ext_id)
      {
         // Overwrites every listed column, points and ext_id included, on the row matching
         // experiencePointId. It returns 1 whatever the row count.
         var query = "UPDATE dbo.ExperiencePoint SET " +
            "  Label = " + Utils.txt2sql(label) +
            ", imagesrc = " + Utils.txt2sql(imageSrc) +
            ", verb = " + Utils.txt2sql(verb) +
            ", object_type = " + Utils.txt2sql(objectType) +
            ", tag_id = " + tagId +
            ", consumer_id = " + consumerId +
            ", descr = " + Utils.txt2sql(description) +
            ", points = " + points +
            ", ext_id = " + Utils.txt2sql(ext_id) +
            " WHERE ExperiencePoint_Id = " + experiencePointId;

         var sqlConn = new SQLConn();

         sqlConn.OpenConnection();
         sqlConn.ExecuteNonQuery(query);
         sqlConn.CloseConnection();

         return 1;
      }

        /// <summary>
        /// Deletes the experience point
        /// </summary>
        ///<param name="experiencePointId">ExperiencePoint_Id to delete</param>
        public static bool Delete(int experiencePointId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string sQuery = "EXEC dbo.ExperiencePointDelete @ExperiencePointId=" + experiencePointId;
            int result = sqlConn.ExecuteNonQuery(sQuery);
            sqlConn.CloseConnection();

         // True for any count of zero or more, so deleting an id that does not exist still gives
         // true.
         return result >= 0;
        }


        /// <summary>
        /// Method to translate a specified ExperiencePoint 
        /// </summary>
        /// <param name="experiencePointId">ExperiencePoint Id</param>
        /// <param name="pLng">Country Code</param>
        /// <returns>DataSet with translated ExperiencePoint label</returns>
        public static DataSet GetTranslatedLabel(String pLng, int experiencePointId)
        {
            // The language comes before the id here, the reverse of the DalBadge methods. The
            // whole DataSet is returned, so callers read the single value themselves, and a NULL
            // translation shows up as DBNull in it.
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string sQuery = "SELECT dbo.ExperiencePointGetTranslation(" + experiencePointId + " , " + Utils.txt2sql(pLng) + ")";
            DataSet result = sqlConn.FillDataSet(sQuery);
            sqlConn.CloseConnection();
            return result;
        }

		/// <summary>
		/// Method to add translation to a specified ExperiencePoint 
		/// </summary>
		/// <param name="experiencePointId">ExperiencePoint ID</param>
		/// <param name="pLng">Country Code</param>
		/// <param name="pTranslation">Translation for specified label</param>
        public static int AddTranslation(String pLng, String pTranslation, int experiencePointId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // A null or empty translation is sent as SQL NULL. Other text is sent as a Unicode
            // literal through the N prefix.
            string sQuery = "EXEC dbo.ExperiencePointAddTranslation @ExperiencePointId=" + experiencePointId + ", @Lng=" + Utils.txt2sql(pLng) + ", @Translation=" + ((String.IsNullOrEmpty(pTranslation)) ? "NULL" : ("N" + Utils.txt2sql(pTranslation)));
            sqlConn.ExecuteNonQuery(sQuery);
            sqlConn.CloseConnection();
            return 1;
        }

		/// <summary>
		/// Method to translate a specified ExperiencePoint Description
		/// </summary>
		/// <param name="experiencePointId">ExperiencePoint Id</param>
		/// <param name="pLng">Country Code</param>
		/// <returns>DataSet with translated ExperiencePoint description</returns>
		public static DataSet GetTranslatedDescr(String pLng, int experiencePointId)
        {
            // Returns the raw DataSet like GetTranslatedLabel, with the language first and the id
            // last.
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string sQuery = "SELECT dbo.ExperiencePointGetDescrTranslation(" + experiencePointId + " , " + Utils.txt2sql(pLng) + ")";
            DataSet result = sqlConn.FillDataSet(sQuery);
            sqlConn.CloseConnection();
            return result;
        }

        /// <summary>
		/// Method to add translation for the specified ExperiencePoint Description
		/// </summary>
		/// <param name="experiencePointId">ExperiencePoint Id</param>
		/// <param name="pLng">Country Code</param>
		/// <param name="pTranslation">String of the translated ExperiencePoint Point description</param>
        public static int AddDescrTranslation(String pLng, String pTranslation, int experiencePointId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            // A null or empty description is sent as SQL NULL, and other text as a Unicode
            // literal.
            string sQuery = "EXEC dbo.ExperiencePointAddDescrTranslation @ExperiencePointId=" + experiencePointId + ", @Lng=" + Utils.txt2sql(pLng) + ", @Translation=" + ((String.IsNullOrEmpty(pTranslation)) ? "NULL" : ("N" + Utils.txt2sql(pTranslation)));
            sqlConn.ExecuteNonQuery(sQuery);
            sqlConn.CloseConnection();
            return 1;
        }

		/// <summary>
		/// Returns top ranked members
		/// </summary>
		/// <param name="pMemberId">Member Identifier from whom we want to retrieve the ranking</param>
		/// <param name="pTop">Amount of best members to be retrieved</param>
		/// <param name="pStartDate">The minimum date</param>
		/// <param name="pEndDate">The maximum date</param>
		public static DataSet GetExperienceRanking(int pMemberId, int pTop, DateTime pStartDate, DateTime pEndDate)
		{
			SQLConn sqlConn = new SQLConn();
			sqlConn.OpenConnection();
	
			// Interval or null
			string _strStartDate = (pStartDate != DateTime.MinValue) ? Utils.txt2sql(pStartDate.ToString("yyyyMMdd HH:mm")) : "NULL";
			// As with the start date, DateTime.MinValue leaves this end open and sends NULL. Any
			// other value is sent to the minute as yyyyMMdd HH:mm.
			string _strEndDate = (pEndDate != DateTime.MinValue) ? Utils.txt2sql(pEndDate.ToString("yyyyMMdd HH:mm")) : "NULL";
			string _strTop = pTop.ToString();

			// Arguments are passed by name, so their order in the string does not matter to the
			// procedure.
			string sQuery = "EXEC dbo.ExperiencePointRanking  @StartDate=" + _strStartDate + ", @EndDate=" + _strEndDate + ", @Top=" + _strTop + ", @MemberId=" + pMemberId.ToString();
				
			DataSet result = sqlConn.FillDataSet(sQuery);
			sqlConn.CloseConnection();

			return result;
		}
	}
}
