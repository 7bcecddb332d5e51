/*
 * Maintains rows that link an idea to a competency, by key: load, create, update and delete, each
 * on its own SQLConn opened and closed within the call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
using Entities;

namespace Dal.Idea
{
	public static class DalIdeaCompetencies
	{
		public static DataSet Load(int ideaCompetenciesId)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			string SQLStr = "EXEC dbo.IdeaCompetenciesGetInfo @IdeaCompetenciesId=" + ideaCompetenciesId.ToString();
			DataSet PROCIdeaCompetenciesGetInfo = MyConn.FillDataSet(SQLStr);

			MyConn.CloseConnection();

			return PROCIdeaCompetenciesGetInfo;
		}

		public static int Create(int pIdeaId, int pCompetenciesId)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			//build out our command object
			SqlCommand PROCIdeaCompetenciesCreate = new SqlCommand
			{
				CommandText = "IdeaCompetenciesCreate",
				Connection = MyConn.Connection,
				CommandType = CommandType.StoredProcedure,
				Parameters =
                {
                    new SqlParameter("@ideaId", System.Data.SqlDbType.Int),
                    new SqlParameter("@CompetenciesId", System.Data.SqlDbType.Int)
                }
			};
			// The output parameter joins the two inputs from the initializer. Its Direction must
			// be Output for the procedure's value to be readable after execution.
			SqlParameter NewIdeaCompetenciesId = new SqlParameter("@IdeaCompetenciesId", System.Data.SqlDbType.Int);
			NewIdeaCompetenciesId.Direction = System.Data.ParameterDirection.Output;
			PROCIdeaCompetenciesCreate.Parameters.Add(NewIdeaCompetenciesId);
			PROCIdeaCompetenciesCreate.Parameters["@ideaId"].Value = pIdeaId;
			PROCIdeaCompetenciesCreate.Parameters["@CompetenciesId"].Value = pCompetenciesId;            

			PROCIdeaCompetenciesCreate.ExecuteNonQuery();

			// int.Parse throws when the output comes back as DBNull, since its text is empty.
			int returnValue = int.Parse(PROCIdeaCompetenciesCreate.Parameters["@IdeaCompetenciesId"].Value.ToString());

			MyConn.CloseConnection();

			return returnValue;
		}

		/// <summary>
		/// Rewrites both link columns of one row with a direct UPDATE and returns 1 however many
		/// rows matched.
		/// </summary>
		public static int Update(Int32 competenciesId, Int32 ideaId, Int32 ideaCompetenciesId)
		{
			string SQLStr = "UPDATE dbo.IdeaCompetencies SET " +
				"competencies_id = " + competenciesId.ToString() +
				", idea_id = " + ideaId.ToString() +
				" WHERE IdeaCompetencies_id = " + ideaCompetenciesId.ToString();

			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			MyConn.ExecuteNonQuery(SQLStr);
			MyConn.CloseConnection();

			return 1;
		}

		/// <summary>
		/// Deletes through IdeaCompetenciesDelete; the 1 returned says nothing about whether a row
		/// was removed.
		/// </summary>
		public static int Delete(int ideaCompetenciesId)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			string SQLStr = "EXEC dbo.IdeaCompetenciesDelete @IdeaCompetenciesId=" + ideaCompetenciesId.ToString();
			MyConn.ExecuteNonQuery(SQLStr);

			MyConn.CloseConnection();

			return 1;
		}
	}
}
