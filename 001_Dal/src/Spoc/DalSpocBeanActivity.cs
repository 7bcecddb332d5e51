/*
 * Data access for the activities inside a bean, following the same open-run-close pattern per call
 * as the other Spoc DAL classes. Create binds typed parameters and reads the new id back; Load and
 * Delete run stored procedures; Update writes a literal UPDATE on SPOC_Bean_Activity.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Spoc
{
	public static class DalSpocBeanActivity
	{
		public static DataSet Load(int pActivityId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanActivityGetInfo @ActivityId=" + pActivityId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		public static int Create(int pBeanId, int pAuthorId, string pTitle)
		{
			SQLConn SQLcn = new SQLConn();
			SQLcn.OpenConnection();

			SqlCommand cmd = new SqlCommand("spocBeanAddActivity", SQLcn.Connection);
			cmd.CommandType = CommandType.StoredProcedure; // on informe la commande que l'on va excuter  une procedure stocke 
			
			cmd.Parameters.Add(new SqlParameter("@BeanId", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
			SqlParameter objOutputParam = new SqlParameter("@ActivityId", SqlDbType.Int);
			objOutputParam.Direction = ParameterDirection.Output;
			cmd.Parameters.Add(objOutputParam);

			cmd.Parameters["@BeanId"].Value = pBeanId;
			cmd.Parameters["@AuthorId"].Value = pAuthorId;

			int nRetour = -1;

			try
			{
				cmd.ExecuteNonQuery(); // Execution de la procedure stockee

				nRetour = int.Parse(cmd.Parameters["@ActivityId"].Value.ToString());
			}
			catch (Exception ) { nRetour = -11; }

			SQLcn.CloseConnection();

			return nRetour;
		}

		/// <summary>
		/// Overwrites every column of the activity row and always returns 1. The title must be
		/// non-null and is cut to 255 characters; description and link are written as N literals.
		/// DateTime.MinValue stores GETDATE(). Because beanId is written too, this can move the
		/// activity to another bean.
		/// </summary>
		public static int Update(string title, string description, string externalLink, string illustration, DateTime creationDate, int authorId, int beanId, int position, int activityId)
		{
			string requete = "UPDATE dbo.SPOC_Bean_Activity SET " +
					 " title = N" + Utils.txt2sql(title.Substring(0, Math.Min(255, title.Length))) +
					 ", descr = N" + Utils.txt2sql(description) + ", ext_link = N" + Utils.txt2sql(externalLink) +
					 ", illustration = " + Utils.txt2sql(illustration, true) + 
					 ", cdate = " + ((creationDate != DateTime.MinValue) ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
					 ", author_id = " + authorId +
					 ", bean_id = " + beanId +
					 ", position = " + position +
					 " WHERE activity_id = " + activityId;

			SQLConn cn = new SQLConn();
			cn.OpenConnection();
			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			return 1;
		}

		/// <summary>
		/// Removes the activity via spocBeanDropActivity and returns 1 regardless of the outcome.
		/// </summary>
		public static int Delete(int activityId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string requete = "EXEC dbo.spocBeanDropActivity @ActivityId=" + activityId;

			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			return 1;
		}
	}
}
