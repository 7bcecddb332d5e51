using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Badge
{
	/// <summary>
	/// Contains all the database operations related to the table BadgeScale
	/// </summary>
	public static class DalBadgeScale
	{
		/// <summary>
		/// Returns a DataSet containing the badge scale object corresponding to the BadgeScale_Id supplied
		/// </summary>
		/// <param name="pBadgeScaleId">BadgeScale Id</param>
		/// <returns>DataSet</returns>
		public static DataSet Load(int pBadgeScaleId)
		{
			SQLConn sqlConn=new SQLConn();
			sqlConn.OpenConnection();
			string sQuery="EXEC dbo.BadgeScaleGetInfo @BadgeScaleId=" + pBadgeScaleId;
			DataSet result=sqlConn.FillDataSet(sQuery);
			sqlConn.CloseConnection();
			return result;
		}

	/// <summary>
	/// Updates the Badge Scale record corresponding to the BadgeScale_id
	/// </summary>
	/// <param name="badgeId">Badge Id</param>
	/// <param name="scaleValueMin">Minimum value of the badge range</param>
	/// <param name="scaleValueMax">Maximum value of the badge range</param>
	/// <param name="scaleLabel">Value of the badge</param>
	/// <param name="cssClass">CSS class for the badge</param>
	/// <param name="badgeScaleId">Badge Scale Id</param>
	public static int Update(int badgeId, int scaleValueMin, int scaleValueMax, String scaleLabel, string cssClass, int badgeScaleId)
	{
		 // Badge_id is rewritten as well, so this call can move a scale to another badge. Min and
		 // max are written as given, without comparing them. It returns 1 whatever the row count.
		 var query = "UPDATE dbo.BadgeScale SET " +
			" Badge_id = " + badgeId +
			", Scale_Value_Min = " + scaleValueMin +
			", Scale_Value_Max = " + scaleValueMax +
			", Scale_Label = " + Utils.txt2sql(scaleLabel)+
			", CssClass = " + Utils.txt2sql(cssClass)+
			" WHERE BadgeScale_id = " + badgeScaleId;

			var sqlConn = new SQLConn();

			sqlConn.OpenConnection();
			sqlConn.ExecuteNonQuery(query);
			sqlConn.CloseConnection();

			return 1;
	}

		/// <summary>
		/// Creates Badge Scale and returns its id
		/// </summary>
		public static int Create (int pBadge_id, int pScale_Value_Min, int pScale_Value_Max, string pScale_Label, string pCssClass, DateTime pCDate, DateTime pMDate)
		{
			// Stays -1 unless the procedure runs and returns an integer id in @BadgeScale_Id, so
			// callers take -1 to mean nothing usable came back.
			int nResult = -1;
			SQLConn sqlConn=new SQLConn();
			sqlConn.OpenConnection();

			SqlCommand cmd = new SqlCommand("BadgeScaleCreate", sqlConn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add(new SqlParameter("@Badge_id", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@Scale_Value_Min", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@Scale_Value_Max", SqlDbType.Int));
			// Label and CSS class are cut to 50 characters by the declared size before they reach
			// the procedure.
			cmd.Parameters.Add(new SqlParameter("@Scale_Label", SqlDbType.NVarChar, 50));
			cmd.Parameters.Add(new SqlParameter("@CssClass", SqlDbType.NVarChar, 50));

			// BadgeScaleId is an OUTPUT param!
			SqlParameter paramBadgeScaleId = new SqlParameter("@BadgeScale_Id", SqlDbType.Int);
			paramBadgeScaleId.Direction = ParameterDirection.Output;
			cmd.Parameters.Add(paramBadgeScaleId);
			
			cmd.Parameters["@Badge_id"].Value = pBadge_id;
			cmd.Parameters["@Scale_Value_Min"].Value = pScale_Value_Min;
			cmd.Parameters["@Scale_Value_Max"].Value = pScale_Value_Max;
			cmd.Parameters["@Scale_Label"].Value = pScale_Label;
			cmd.Parameters["@CssClass"].Value = pCssClass;

			try 
			{
				cmd.ExecuteNonQuery();
				// A NULL output is DBNull, whose ToString is empty. int.Parse then throws, and
				// nResult keeps -1.
				nResult = int.Parse(cmd.Parameters["@BadgeScale_Id"].Value.ToString());
			} 
			catch (Exception) 
			{
			}   					
			sqlConn.CloseConnection();
			return nResult;
		}


      /// <summary>
      /// Deletes the badge scale
      /// </summary>
      ///	<param name="badgeScaleId">The ID of the badge scale to be deleted</param>
      public static int Delete(int badgeScaleId)
      {
			SQLConn sqlConn=new SQLConn();
			sqlConn.OpenConnection();
			string sQuery="EXEC dbo.BadgeScaleDelete @BadgeScaleId=" + badgeScaleId;
			sqlConn.ExecuteNonQuery(sQuery);
			sqlConn.CloseConnection();

         // Returns 1 whether or not a scale matched badgeScaleId.
         return 1;
      }

        /// <summary>
        /// Returns a DataSet containing badge scales for the Badge corresponding to the Badge_Id supplied, which match a given value
        /// </summary>
        /// <param name="badgeId">Badge Id</param>
        /// <returns>DataSet</returns>
        public static DataSet BadgeScaleByValue(int badgeId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string sQuery = "EXEC dbo.BadgeScaleByValue @BadgeId=" + badgeId;
            DataSet result = sqlConn.FillDataSet(sQuery);
            sqlConn.CloseConnection();
            return result;
        }

        /// <summary>
        /// Returns a DataSet containing all the badge scales for the Badge corresponding to the Badge_Id supplied
        /// </summary>
        /// <param name="badgeId">The Badge ID to which the Badge Scale relates</param>
        /// <returns>DataSet</returns>
        public static DataSet BadgeScaleGetList(int badgeId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string sQuery = "EXEC dbo.BadgeScaleGetList @BadgeId=" + badgeId;
            DataSet result = sqlConn.FillDataSet(sQuery);
            sqlConn.CloseConnection();
            return result;
        }
	}
}
