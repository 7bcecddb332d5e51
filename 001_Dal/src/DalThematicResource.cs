/*
 * Stores and reads links between thematics and resources through stored procedures. Each method
 * opens its own SQLConn and closes it after the command runs. Save creates a link, the two Get
 * methods read links by thematic or by resource into a DataSet, and DeleteResourceFromThematic
 * removes one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using galrovex;
using Entities;

namespace Dal
{
	public static class DalThematicResource
	{
		/// <summary>
		/// Save a new thematicResource
		/// </summary>
		/// <param name="entityThematicResource"></param>
		/// <returns>1</returns>
		public static int Save(EntityThematicResource entityThematicResource)
		{
			var conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd = new SqlCommand("ThematicResourceCreate", conn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;

			cmd.Parameters.Add(new SqlParameter("@Thematic_Id", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@Highlighted", SqlDbType.Bit));
			cmd.Parameters.Add(new SqlParameter("@Highlighted_From", SqlDbType.DateTime));
			cmd.Parameters.Add(new SqlParameter("@Highlighted_To", SqlDbType.DateTime));
			cmd.Parameters.Add(new SqlParameter("@Idea_Id", SqlDbType.NVarChar));
		
			cmd.Parameters["@Thematic_Id"].Value = entityThematicResource.ThematicId;
			cmd.Parameters["@Highlighted"].Value = entityThematicResource.Highlighted;

			// A missing From date is sent as SqlDateTime.MinValue and a missing To date as
			// SqlDateTime.MaxValue, the smallest and largest values SQL datetime holds. An unset
			// range therefore covers every date the column can store.
			if (entityThematicResource.HighlightedFrom.HasValue)
				cmd.Parameters["@Highlighted_From"].Value = entityThematicResource.HighlightedFrom;
			else
				cmd.Parameters["@Highlighted_From"].Value = SqlDateTime.MinValue;

			if (entityThematicResource.HighlightedTo.HasValue)
				cmd.Parameters["@Highlighted_To"].Value = entityThematicResource.HighlightedTo;
			else
				cmd.Parameters["@Highlighted_To"].Value = SqlDateTime.MaxValue;


			cmd.Parameters["@Idea_Id"].Value = entityThematicResource.ResourceId;

			//execute
			int retval = -1;
			// ExecuteScalar returns the first column of the first row, or null when there is no
			// row. TryParse sets retval to 0 if the text is not an integer.
			var ret = cmd.ExecuteScalar();
			if (ret != null)
			{
				int.TryParse(ret.ToString(), out retval);
			}

			conn.CloseConnection();

			// Returns 1 whenever execution does not throw.
			return 1;
		}

		/// <summary>
		/// Get all RessourcesThematics by ThematicId
		/// </summary>
		public static DataSet GetAllByThematicSubThematic(int thematicId)
		{
			DataSet ds = new DataSet();
			var conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd = new SqlCommand("ThematicResourceGet", conn.Connection);
			// Adding the parameter before setting CommandType is fine, since both are read only
			// when Fill runs the command.
			cmd.Parameters.Add(new SqlParameter("@ThematicId", thematicId));
			cmd.CommandType = CommandType.StoredProcedure;

			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			da.Fill(ds);

			conn.CloseConnection();

			return ds;
		}

		/// <summary>
		/// Delete a RessourceThematic
		/// </summary>
		public static bool DeleteResourceFromThematic(int ideaId, int thematicId, int themeId)
		{
			var result = -1;
			var conn = new SQLConn();
			conn.OpenConnection();

			// The idea id and the thematic id are the two values sent to the delete procedure.
			SqlCommand cmd = new SqlCommand("ThematicResourceDelete", conn.Connection)
			{
				Parameters =
				{
					new SqlParameter("@IdeaId", ideaId),
					new SqlParameter("@ThematicId", thematicId)
				},
				CommandType = CommandType.StoredProcedure
			};

			result = cmd.ExecuteNonQuery();

			conn.CloseConnection();

			// A count of zero or more gives true, so a delete that matched nothing still reports
			// success. If the procedure sets NOCOUNT ON, ExecuteNonQuery returns -1 and this
			// yields false.
			return result >= 0;
		}

		/// <summary>
		/// Get all RessourcesThematics by Resource Id
		/// </summary>
		public static DataSet GetAllByResourceId(int resourceId)
		{
			DataSet ds = new DataSet();
			var conn = new SQLConn();
			conn.OpenConnection();

			SqlCommand cmd = new SqlCommand("ThematicResourceGetByResourceId", conn.Connection);
			cmd.Parameters.Add(new SqlParameter("@ResourceId", resourceId));
			cmd.CommandType = CommandType.StoredProcedure;

			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = cmd;
			da.Fill(ds);

			conn.CloseConnection();

			return ds;
		}
	}
}
