using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Badge
{
   /// <summary>
    /// Contains all the database operations related to the table Badge
    /// </summary>
		public static class DalBadge
    	{
        /// <summary>
        /// Returns a DataSet containing the badge corresponding to the Badge_Id supplied
        /// </summary>
        /// <param name="pBadgeId">The Badge Id</param>
        /// <returns>DataSet</returns>		
		  public static DataSet Load(int pBadgeId, string lng = "")
      {
         using (SQLConn conn = new SQLConn())
         {
            // The id is an int, so adding it to the statement cannot break it. Only the optional
            // language value needs quoting.
            string sQuery = "EXEC dbo.BadgeGetInfo @BadgeId=" + pBadgeId.ToString();

            // When lng is null, empty or whitespace, the @lng argument is left out of the call
            // entirely rather than sent empty.
            if (!string.IsNullOrWhiteSpace(lng))
            {
               // Single quotes are doubled so the value stays inside the T-SQL literal: d'x is
               // sent as 'd''x'.
               sQuery += " , @lng = '" + lng.Replace("'", "''") + "'";
            }

            return conn.FillDataSet(sQuery);
         }
      }

        public static DataSet LoadByExtId(string pExtId)
    		{
           using (SQLConn conn = new SQLConn())
           {
              string sQuery = "EXEC dbo.badgeGetByExtId @ExtId=" + Utils.txt2sql(pExtId);

              return conn.FillDataSet(sQuery);
           }
		}

      /// <summary>
      /// Overwrites every listed column of the row matching badgeId, with is_external written as 1
      /// or 0. It returns 1 whatever number of rows was touched, including none.
      /// </summary>
      public static int Update(string label, string imageSrc, string verb, string objectType, int tagId, int consumerId, string description, bool isExternal, string extId, int badgeId)
      {
         var query = "UPDATE dbo.Badge SET " +
         "  Label = " + Utils.txt2sql(label) +
         ", imagesrc = " + Utils.txt2sql(imageSrc) +
         ", verb = " + Utils.txt2sql(verb) +
         ", object_type = " + Utils.txt2sql(objectType) +
         ", tag_id = " + tagId +
         ", consumer_id = " + consumerId +
         ", descr = " + Utils.txt2sql(description) +
         ", is_external = " + (isExternal ? "1" : "0") +
         ", ext_id = " + Utils.txt2sql(extId) +
         " WHERE Badge_Id = " + badgeId;

         var sqlConn = new SQLConn();

         sqlConn.OpenConnection();
         sqlConn.ExecuteNonQuery(query);
         sqlConn.CloseConnection();

         return 1;
      }

		/// <summary>
		/// Returns Dataset containing all badge object info
		/// </summary>
		public static DataSet GetAll(string lng)
		{
			SQLConn sqlConn=new SQLConn();
			sqlConn.OpenConnection();
			// A null lng is sent as an empty string literal, not as NULL.
			string sQuery="EXEC dbo.ProjectBadgeGetList @lng = '"+(lng ?? "").Replace("'", "''")+"'";
			DataSet result=sqlConn.FillDataSet(sQuery);			
			sqlConn.CloseConnection();
			return result;
		}

		/// <summary>
		/// Creates Badge and returns its id
		/// </summary>
		public static int Create(string pVerb, string pLabel, string pObjectType)
		{
			// Stays -1 unless the procedure runs and its output parameter parses as an integer, so
			// callers take -1 to mean no badge id was obtained.
			int nResult = -1;
			SQLConn sqlConn=new SQLConn();
			sqlConn.OpenConnection();

			SqlCommand cmd = new SqlCommand("BadgeCreate", sqlConn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;
			// SqlClient cuts input longer than the declared 50 characters down to 50 before it
			// reaches the procedure.
			cmd.Parameters.Add(new SqlParameter("@Verb", SqlDbType.NVarChar, 50));
			cmd.Parameters.Add(new SqlParameter("@Label", SqlDbType.NVarChar, 50));
			cmd.Parameters.Add(new SqlParameter("@ObjectType", SqlDbType.NVarChar, 50));

			// BadgeId is an OUTPUT param!
			SqlParameter paramBadgeId = new SqlParameter("@BadgeId", SqlDbType.Int);
			paramBadgeId.Direction = ParameterDirection.Output;
			cmd.Parameters.Add(paramBadgeId);
			
			cmd.Parameters["@Verb"].Value = pVerb;
			cmd.Parameters["@Label"].Value = pLabel;
			cmd.Parameters["@ObjectType"].Value = pObjectType;

			try 
			{
				cmd.ExecuteNonQuery();
				// A NULL output arrives as DBNull, whose ToString is empty. int.Parse then throws,
				// and nResult keeps -1.
				nResult = int.Parse(cmd.Parameters["@BadgeId"].Value.ToString());
			} 
			catch (Exception) 
			{
			}   					
			sqlConn.CloseConnection();
			return nResult;
		}

        /// <summary>
		/// Returns a DataSet containing badge scales for the Badge corresponding to the Badge_Id supplied
		/// </summary>
		/// <param name="badgeId">Badge Id</param>
		/// <returns>DataSet</returns>
		public static DataSet LoadBadgeScale(int badgeId)
		{
			string sQuery="SELECT badgescale_id FROM dbo.BadgeScale WHERE badge_id=" + badgeId;
       	SQLConn sqlConn=new SQLConn();
			sqlConn.OpenConnection();
			DataSet result=sqlConn.FillDataSet(sQuery);
			sqlConn.CloseConnection();
			return result;
		}

        /// <summary>
        /// Deletes the badge
        /// </summary>
        ///<param name="badgeId">Badge to delete</param>
        public static bool Delete(int badgeId)
        {
            SQLConn sqlConn = new SQLConn();
            sqlConn.OpenConnection();
            string sQuery = "EXEC dbo.BadgeDelete @BadgeId=" + badgeId;
            int result = sqlConn.ExecuteNonQuery(sQuery);
            sqlConn.CloseConnection();

         // True when the reported count is zero or more, so a delete that matched no row still
         // gives true. Only a negative count gives false.
         return result >= 0;
        }

        /// <summary>
        /// Method to translate a specified Badge
        /// </summary>
        /// <param name="badgeId">Badge Id</param>
        /// <param name="pLng">Country Code</param>
        /// <returns>String with translated Badge label</returns>
        public static string GetTranslatedLabel(int badgeId, string pLng)
        {
          SQLConn sqlConn=new SQLConn();
			 sqlConn.OpenConnection();
           string sQuery="SELECT dbo.BadgeGetTranslation(" + badgeId + " , " + Utils.txt2sql(pLng) + ")";

             DataSet result = sqlConn.FillDataSet(sQuery);
			sqlConn.CloseConnection();
			// Expects a table named result holding at least one row. A missing table or an empty
			// result throws here. A NULL translation comes back as "", since DBNull converts to an
			// empty string.
			return result.Tables["result"].Rows[0][0].ToString();
        }

        /// <summary>
        /// Method to add translation to a specified Badge
        /// </summary>
        /// <param name="badgeId">Badge Id</param>
        /// <param name="pLng">Country Code</param>
        /// <param name="pTranslation">Translation for specified label</param>
        public static int AddTranslation(int badgeId, string pLng, string pTranslation)
        {
              SQLConn sqlConn=new SQLConn();
				  sqlConn.OpenConnection();
              // A null or empty translation is sent as SQL NULL. Any other text gets the N prefix,
              // which makes the literal Unicode so non-Latin characters are kept.
              string sQuery="EXEC dbo.badgeAddTranslation @BadgeId=" + badgeId + ", @Lng=" + Utils.txt2sql(pLng) + ", @Translation=" + ((String.IsNullOrEmpty(pTranslation))? "NULL" : ("N"+Utils.txt2sql(pTranslation)));
				  sqlConn.ExecuteNonQuery(sQuery);
				  sqlConn.CloseConnection();
				  return 1;
		  }

         ///<summary>
         ///Method to translate the specified Badge Description
         ///</summary>
         ///<param name="badgeId">Badge Id</param>
         ///<param name="pLng">Country code</param>
         ///<returns>String with translated badge description</returns>
         public static string GetTranslatedDescr(int badgeId, string pLng)
         {
             SQLConn sqlConn = new SQLConn();
             sqlConn.OpenConnection();
            string sQuery="SELECT dbo.BadgeGetDescrTranslation(" + badgeId + " , " + Utils.txt2sql(pLng) + ")";

             DataSet result = sqlConn.FillDataSet(sQuery);
             sqlConn.CloseConnection();

             // Works like GetTranslatedLabel: it needs a result table with one row, and a NULL
             // description gives "".
             return result.Tables["result"].Rows[0][0].ToString();
         }

		 /// <summary>
         /// Method to add translation to the specified Badge Description
         /// </summary>
         /// <param name="badgeId">Badge Id</param>
         /// <param name="pLng">Country code</param>
		 /// <param name="pTranslation">Translation for badge description</param>
         public static int AddDescrTranslation(int badgeId, string pLng, string pTranslation)
         {
             SQLConn sqlConn=new SQLConn();
			 sqlConn.OpenConnection();
              // As in AddTranslation, a null or empty description is sent as SQL NULL, and other
              // text goes as a Unicode literal.
              string sQuery="EXEC dbo.badgeAddDescrTranslation @BadgeId=" + badgeId + ", @Lng=" + Utils.txt2sql(pLng) + ", @Translation=" + ((String.IsNullOrEmpty(pTranslation))? "NULL" : ("N"+Utils.txt2sql(pTranslation)));
				  sqlConn.ExecuteNonQuery(sQuery);
				  sqlConn.CloseConnection();
				  return 1;
			}
	   }
  }
