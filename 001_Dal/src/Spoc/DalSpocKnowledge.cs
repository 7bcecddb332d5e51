/*
 * Data access for knowledge items attached to a section, plus recording a member's knowledge for a
 * session. Every method opens and closes its own SQLConn. Create is the one method that reads a
 * value back, the new @KnowledgeId from an output parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Spoc
{
	public static class DalSpocKnowledge
	{
		public static DataSet Load(int pKnowledgeId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string rq = "EXEC dbo.spocKnowledgeGetInfo @KnowledgeId=" + pKnowledgeId;
			DataSet ds = cn.FillDataSet(rq);

			cn.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Adds a knowledge item to a section via spocSectionAddKnowledge and returns its id. It
		/// returns -11 if the call throws or the output value cannot be parsed as an int.
		/// </summary>
		public static int Create(int pSectionId, int pAuthorId, string pTitle)
		{
			SQLConn SQLcn = new SQLConn();
			SQLcn.OpenConnection();

			SqlCommand cmd = new SqlCommand("spocSectionAddKnowledge", SQLcn.Connection);
			cmd.CommandType = CommandType.StoredProcedure; //set cmd to execute the stored procedure

			cmd.Parameters.Add(new SqlParameter("@SectionId", SqlDbType.Int));
			cmd.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
			SqlParameter objOutputParam = new SqlParameter("@KnowledgeId", SqlDbType.Int);
			objOutputParam.Direction = ParameterDirection.Output;
			cmd.Parameters.Add(objOutputParam);

			cmd.Parameters["@SectionId"].Value = pSectionId;
			cmd.Parameters["@AuthorId"].Value = pAuthorId;

			int nRetour = -1;

			try
			{
				cmd.ExecuteNonQuery(); // Execution de la procedure stockee

				nRetour = int.Parse(cmd.Parameters["@KnowledgeId"].Value.ToString());
			}
			catch (Exception ) { nRetour = -11; }

			SQLcn.CloseConnection();

			return nRetour;
		}

		/// <summary>
		/// Rewrites title, illustration, date, author and section of the knowledge row and returns
		/// 1. The title must be non-null and keeps at most 255 characters. A MinValue creationDate
		/// stores the server time instead.
		/// </summary>
		public static int Update(string title, string illustration, DateTime creationDate, int authorId, int sectionId, int knowledgeId)
		{
			string requete = "UPDATE dbo.SPOC_Knowledge SET " +
					 " title = N" + Utils.txt2sql(title.Substring(0, Math.Min(255, title.Length))) +
					 ", illustration = " + Utils.txt2sql(illustration, true) + 
					 ", cdate = " + ((creationDate != DateTime.MinValue) ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
					 ", author_id = " + authorId +
					 ", section_id = " + sectionId +
					 " WHERE knowledge_id = " + knowledgeId;

			SQLConn cn = new SQLConn();
			cn.OpenConnection();
			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			return 1;
		}

		/// <summary>
		/// Removes the knowledge item through spocSectionDropKnowledge; always returns 1.
		/// </summary>
		public static int Delete(int knowledgeId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string requete = "EXEC dbo.spocSectionDropKnowledge @KnowledgeId=" + knowledgeId;

			cn.ExecuteNonQuery(requete);
			cn.CloseConnection();

			return 1;
		}

		/// <summary>
		/// Records the knowledge item for a member in a session via spocSetPMKnowledge; the integer
		/// ids are appended as plain literals.
		/// </summary>
		public static int SetPMKnowledge(int pPmId, int pSessionId, int knowledgeId)
		{
			SQLConn cn = new SQLConn();
			cn.OpenConnection();

			string requete = "EXEC dbo.spocSetPMKnowledge @KnowledgeId=" + knowledgeId + ", @PmId = " + pPmId + ", @SessionId = " + pSessionId;

			cn.ExecuteNonQuery(requete);

			cn.CloseConnection();
			return 1;
		}
	}
}
