/*
 * Reads and saves iframe package records through stored procedures. Each call wraps its SQLConn in
 * a using block so it is disposed on exit. Get and GetAll share the IframeGet procedure and differ
 * only in whether @Id is passed. Save sends an entity to IframePackageSave and returns the key
 * that procedure selects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using log4net;
using galrovex;
using Entities;

namespace Dal.Scorm
{
	public static class DalIframePackage
	{

		private static readonly ILog _log = LogManager.GetLogger(typeof(DalIframePackage));

		#region ScormPackage

		public static DataSet Get(int id)
		{
			DataSet ds = new DataSet();
			using (SQLConn conn = new SQLConn())
			{
				conn.OpenConnection();
				SqlCommand cmd = new SqlCommand("IframeGet", conn.Connection);
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add(new SqlParameter("@Id", id));

				var adapter = new SqlDataAdapter()
				{
					SelectCommand = cmd
				};

				adapter.Fill(ds);
			}
			return ds;
		}

		/// <summary>
		/// Retrieves all existing iframe packages
		/// </summary>
		/// <returns></returns>
		public static DataSet GetAll()
		{
			DataSet ds = new DataSet();
			using (SQLConn conn = new SQLConn())
			{
				conn.OpenConnection();
				// Omitting @Id is the only difference from Get; which rows come back rests on how
				// the procedure treats the missing parameter.
				SqlCommand cmd = new SqlCommand("IframeGet", conn.Connection);
				cmd.CommandType = CommandType.StoredProcedure;

				var adapter = new SqlDataAdapter()
				{
					SelectCommand = cmd
				};

				adapter.Fill(ds);
			}
			return ds;
		}

		/// <summary>
		/// Saves data about an iframe package
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public static int Save(EntityIframePackage entity)
		{
			// res stays -1 only until TryParse runs, which sets it to 0 when the scalar's text is
			// not an integer.
			int res = -1;
			using (SQLConn conn = new SQLConn())
			{
			conn.OpenConnection();

			var cmd = new SqlCommand("IframePackageSave", conn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;
			// A null Id leaves @Id out entirely, so the procedure falls back to its default for
			// that parameter.
			if(entity.Id != null)
				cmd.Parameters.Add(new SqlParameter("@Id", entity.Id));
			cmd.Parameters.Add(new SqlParameter("@Name", entity.Name));
			cmd.Parameters.Add(new SqlParameter("@PathDirectory", entity.PathDirectory));
			cmd.Parameters.Add(new SqlParameter("@NumberUpload", entity.NumberUpload));
			cmd.Parameters.Add(new SqlParameter("@Code", entity.Code));
            cmd.Parameters.Add(new SqlParameter("@Deleted", entity.Deleted));
			cmd.Parameters.Add(new SqlParameter("@AuthorId", entity.AuthorId));
			
			// ExecuteScalar returns null when there is no row, and ToString on null then throws.
			// The connection is still disposed on that path.
			Int32.TryParse(cmd.ExecuteScalar().ToString(), out res);

			conn.CloseConnection();
			}
			return res;
		}
		#endregion ScormPackage
	}
}
