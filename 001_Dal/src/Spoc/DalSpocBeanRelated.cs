/*
 * Data access for a bean's related items, mirroring the activity class. Create returns an id from
 * an output parameter, Update rewrites SPOC_Bean_Related, and Load and Delete call stored
 * procedures, each on its own short-lived connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Spoc
{
	public static class DalSpocBeanRelated
	{
		public static DataSet Load(int pRelatedId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocBeanRelatedGetInfo @RelatedId=" + pRelatedId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		public static int Create(int pBeanId, int pAuthorId, string pTitle)
		{
			SQLConn SQLcn = new SQLConn();
			SQLcn.OpenConnection();

			SqlCommand cmd = new SqlCommand("spocBeanAddRelated", SQLcn.Connection);
			cmd.CommandType = CommandType.StoredProcedure;
			
			cmd.Parameters.Add(new SqlParameter("@BeanId", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
			SqlParameter objOutputParam = new SqlParameter("@RelatedId", SqlDbType.Int);
			objOutputParam.Direction = ParameterDirection.Output;
			cmd.Parameters.Add(objOutputParam);

			cmd.Parameters["@BeanId"].Value = pBeanId;
			cmd.Parameters["@AuthorId"].Value = pAuthorId;

			int nRetour = -1;

			try
			{
				cmd.ExecuteNonQuery();			// Execution de la procedure stockee

				nRetour = int.Parse(cmd.Parameters["@RelatedId"].Value.ToString());
			}
			catch (Exception ) { nRetour = -11; }

			SQLcn.CloseConnection();

			return nRetour;
		}

		/// <summary>
		/// Rewrites the related row and always returns 1. The title is truncated to 255 characters
		/// and must not be null. A MinValue date becomes GETDATE(), and an ideaId of 0 or below is
		/// stored as NULL.
		/// </summary>
		public static int Update(string title, string illustration, DateTime creationDate, int authorId, int beanId, int position, int ideaId, int relatedId)
		{
			string requete = "UPDATE dbo.SPOC_Bean_Related SET " +
					 " title = N" + Utils.txt2sql(title.Substring(0, Math.Min(255, title.Length))) +
					 ", illustration = " + Utils.txt2sql(illustration, true) + 
					 ", cdate = " + ((creationDate != DateTime.MinValue) ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
					 ", author_id = " + authorId +
					 ", bean_id = " + beanId +
					 ", position = " + position +
					 ", idea_id = " + ((ideaId > 0) ? ideaId.ToString() : "NULL") +
					 " WHERE related_id = " + relatedId;

			SQLConn cn = new SQLConn();
			cn.OpenConnection();
			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			return 1;
		}
		
		/// <summary>
		/// Removes the related item through spocBeanDropRelated and returns 1 whether or not
		/// anything was removed.
		/// </summary>
		public static int Delete(int relatedId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string requete = "EXEC dbo.spocBeanDropRelated @RelatedId=" + relatedId;

			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			return 1;
		}
	}
}
