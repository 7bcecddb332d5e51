/*
 * Reads and writes idea assignment rows, each tying an idea to a project member. It uses stored
 * procedures, plus two direct UPDATE statements. Every method opens its own SQLConn, runs one
 * command, closes the connection and returns, so no state is shared between calls. Reads return
 * the raw DataSet. Create returns the new key, and the other writes return a fixed 1 or true.
 * Integers are concatenated straight into the SQL text, while strings and formatted dates pass
 * through Utils.txt2sql first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
using Entities;

namespace Dal.Idea
{
	public static class DalIdeaAsgn
	{
		/// <summary>
		/// Fetches one assignment by its key through ideaAsgnGetInfo and hands back the procedure's
		/// DataSet unchanged.
		/// </summary>
		public static DataSet Load(int pIdeaAsgnId)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			string SQLStr = "EXEC dbo.ideaAsgnGetInfo @IdeaAsgnId=" + pIdeaAsgnId.ToString();
			DataSet PROCIdeaAsgnGetInfo = MyConn.FillDataSet(SQLStr);

			MyConn.CloseConnection();

			return PROCIdeaAsgnGetInfo;
		}

		public static DataSet Load(int pPMId, int pIdeaId, int eventId = 0)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			string SQLStr = "EXEC dbo.ideaAsgnGetInfo2 @PMId=" + pPMId.ToString() + ", @IdeaId=" + pIdeaId.ToString();
			if (eventId > 0)
			{
                SQLStr += ", @EventId=" + eventId.ToString();
			}

			DataSet PROCIdeaAsgnGetInfo = MyConn.FillDataSet(SQLStr);

			MyConn.CloseConnection();

			return PROCIdeaAsgnGetInfo;
		}
				
		public static DataSet LoadWithSessions(int projectMemberId, int resourceId)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			string SQLStr = "EXEC dbo.ideaAsgnGetInfoWithSession @PMId=" + projectMemberId.ToString() + ", @IdeaId=" + resourceId.ToString();
			DataSet PROCIdeaAsgnGetInfo = MyConn.FillDataSet(SQLStr);

			MyConn.CloseConnection();

			return PROCIdeaAsgnGetInfo;
		}

		/// <summary>
		/// Inserts an assignment and returns the key read from the first column of the first row of
		/// the procedure's result.
		/// </summary>
		public static int Create(int pIdeaId, int pPmId, int assignerId, string status = null, DateTime? targetDate = null, int eventId = 0)
		{
			int pIdeaAsgnId = -1;
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			SqlCommand PROCIdeaAsgnCreate = new SqlCommand();
			PROCIdeaAsgnCreate.CommandText = "ideaAsgnCreate";
			PROCIdeaAsgnCreate.CommandType = CommandType.StoredProcedure;
			PROCIdeaAsgnCreate.Connection = MyConn.Connection;
			PROCIdeaAsgnCreate.Parameters.Add(new SqlParameter("@IdeaId", System.Data.SqlDbType.Int));
			PROCIdeaAsgnCreate.Parameters.Add(new SqlParameter("@PmId", System.Data.SqlDbType.Int));
			PROCIdeaAsgnCreate.Parameters.Add(new SqlParameter("@AssignerId", System.Data.SqlDbType.Int));

            // Optional parameters are added only when supplied, so the procedure's defaults apply
            // otherwise. A blank or whitespace status, a null targetDate and an eventId of 0 are
            // all left out; any nonzero eventId, even negative, is sent.
            if (!string.IsNullOrWhiteSpace(status))
                PROCIdeaAsgnCreate.Parameters.Add(new SqlParameter("@Status", System.Data.SqlDbType.NVarChar));

            if (targetDate.HasValue)
				PROCIdeaAsgnCreate.Parameters.Add(new SqlParameter("@TargetDate", System.Data.SqlDbType.DateTime));

			if (eventId != 0)
				PROCIdeaAsgnCreate.Parameters.Add(new SqlParameter("@EventId", System.Data.SqlDbType.Int));

			// Each optional value below repeats the condition of its Add above, because indexing a
			// parameter name that was never added throws.
			PROCIdeaAsgnCreate.Parameters["@IdeaId"].Value = pIdeaId;
			PROCIdeaAsgnCreate.Parameters["@PmId"].Value = pPmId;
			PROCIdeaAsgnCreate.Parameters["@AssignerId"].Value = assignerId;
            if (!string.IsNullOrWhiteSpace(status))
                PROCIdeaAsgnCreate.Parameters["@Status"].Value = status;

            if (targetDate.HasValue)
				PROCIdeaAsgnCreate.Parameters["@TargetDate"].Value = targetDate.Value;

			if (eventId != 0)
				PROCIdeaAsgnCreate.Parameters["@EventId"].Value = eventId;
			
			object idObj = PROCIdeaAsgnCreate.ExecuteScalar();

			// The key stays -1 only when ExecuteScalar returns null; a value that does not parse,
			// such as DBNull whose text is empty, makes TryParse set it to 0.
			if (idObj != null)
				int.TryParse(idObj.ToString(), out pIdeaAsgnId);

			MyConn.CloseConnection();

			return pIdeaAsgnId;
		}

		/// <summary>
		/// Overwrites every column of one row by id. A date equal to DateTime.MinValue becomes
		/// GETDATE(), so a default DateTime stamps the current time instead of clearing the column.
		/// Other dates are written as yyyyMMdd HH:mm, which drops seconds, e.g. 14:05:59 is stored
		/// as 14:05.
		/// </summary>
		public static void Update(Int32 ideaId, Int32 pmId, DateTime creationDate, Int32 assignerId, string status, DateTime statusDate, Int32 score, DateTime scoreDate, Int32 elapsedTime, DateTime targetDate, Int32 ideaAsgnId)
		{
			string SQLStr = "UPDATE dbo.ideaAsgn SET " +
				" idea_id = " + ideaId.ToString() +
				", pm_id = " + pmId.ToString() +
				", cdate = " + (creationDate != DateTime.MinValue ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
				", assigner_id = " + assignerId.ToString() +
				", status = " + Utils.txt2sql(status) +
				", status_date = " + (statusDate != DateTime.MinValue ? Utils.txt2sql(statusDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
				", score = " + score.ToString() +
				", score_date = " + (scoreDate != DateTime.MinValue ? Utils.txt2sql(scoreDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
				", elapsedtime = " + elapsedTime.ToString() +
				", target_date = " + (targetDate != DateTime.MinValue ? Utils.txt2sql(targetDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") +
				" WHERE IdeaAsgn_Id = " + ideaAsgnId.ToString();

			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();
			MyConn.ExecuteNonQuery(SQLStr);
			MyConn.CloseConnection();
		}
		/// <summary>
		/// Partial update from an entity: status, score and elapsed time are always written. Each
		/// date is included only when its year is after 1900, so a MinValue date leaves its column
		/// unchanged rather than taking GETDATE(). event_id is written only when EventId has a
		/// value; idea, member, assigner, creation and target date columns are not touched.
		/// </summary>
		public static void Update(EntityIdeaAsgn resourcetraining)
		{
			string sdate = ", status_date = " + (resourcetraining.StatusDate != DateTime.MinValue ? Utils.txt2sql(resourcetraining.StatusDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()");
			string scdate = ", score_date = " + (resourcetraining.ScoreDate != DateTime.MinValue ? Utils.txt2sql(resourcetraining.ScoreDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()");

			string SQLStr = "UPDATE dbo.ideaAsgn SET " + " status = " + Utils.txt2sql(resourcetraining.Status) +
				(resourcetraining.StatusDate.Year > 1900 ? sdate : "") + ", score = " + resourcetraining.Score.ToString() +
				(resourcetraining.ScoreDate.Year > 1900 ? scdate : "") +
				", elapsedtime = " + resourcetraining.Elapsedtime.ToString() + (resourcetraining.EventId.HasValue ? ", event_id =" + resourcetraining.EventId.ToString() : "") + " WHERE IdeaAsgn_Id = " + resourcetraining.IdeaAsgnId.ToString();

			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();
			MyConn.ExecuteNonQuery(SQLStr);
			MyConn.CloseConnection();
		}
		/// <summary>
		/// Deletes through ideaAsgnDelete and returns 1 whether or not a row matched.
		/// </summary>
		public static int Delete(int ideaAsgnId)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			string SQLStr = "EXEC dbo.ideaAsgnDelete @IdeaAsgnId=" + ideaAsgnId.ToString();
			MyConn.ExecuteNonQuery(SQLStr);

			MyConn.CloseConnection();

			return 1;
		}

		/// <summary>
		/// Builds one EXEC of ideaAsgnAddStatus from member, idea and status. Each optional
		/// argument is appended only when positive or present, so a score or elapsed time of 0
		/// cannot be sent and the procedure default applies; mandatory is written as 1 or 0.
		/// Returns true once the command runs; errors surface as exceptions.
		/// </summary>
		public static bool CreateOrUpdateStatus(int pPMId, int pIdeaId, string pStatus, int eventId = 0, int assignerId = 0, DateTime? targetDate = null, DateTime? statusDate = null, int score = 0, int elapsedtime = 0, bool? mandatory = null)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			// A null pStatus throws here, after the connection is opened but before any SQL runs.
			string SQLStr = "EXEC dbo.ideaAsgnAddStatus @PMId=" + pPMId.ToString() + ", @IdeaId=" + pIdeaId.ToString() + ", @Status=" + Utils.txt2sql(pStatus.ToString());
			if (eventId > 0)
			{
				SQLStr += ", @EventId=" + eventId.ToString();
			}
			if (assignerId > 0)
			{
				SQLStr += ", @AssignerId=" + assignerId.ToString();
			}
			if (targetDate.HasValue)
			{
				SQLStr += ", @TargetDate=" + Utils.txt2sql(targetDate.Value.ToString("yyyyMMdd HH:mm"));
			}
			if (statusDate.HasValue)
			{
				SQLStr += ", @StatusDate=" + Utils.txt2sql(statusDate.Value.ToString("yyyyMMdd HH:mm"));
			}
			if (score > 0)
			{
				SQLStr += ", @Score=" + score.ToString();
			}
			if (elapsedtime > 0)
			{
				SQLStr += ", @ElapsedTime=" + elapsedtime.ToString();
			}
			if (mandatory.HasValue)
			{
				SQLStr += ", @Mandatory=" + (mandatory.Value == true ? "1" : "0");
			}
			MyConn.ExecuteNonQuery(SQLStr);

			MyConn.CloseConnection();

			return true;
		}

		/// <summary>
		/// Runs IdeaAsgnUpdateFromScorm through FillDataSet and discards whatever result set it
		/// returns.
		/// </summary>
		public static void UpdateFromScorm(int projectMemberId, int ideaId)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			string SQLStr = "EXEC dbo.IdeaAsgnUpdateFromScorm @ProjectMemberId=" + projectMemberId.ToString() + ", @IdeaId=" + ideaId.ToString();
			MyConn.FillDataSet(SQLStr);

			MyConn.CloseConnection();
		}

		/// <summary>
		/// Sets one assignment's status by key; the filled DataSet is discarded and true is
		/// returned whenever no exception occurs.
		/// </summary>
		public static bool UpdateStatus(int ideaAsgnId, string status)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			string SQLStr = "EXEC dbo.ideaAsgnUpdateStatus @IdeaAsgnId=" + ideaAsgnId.ToString() + ", @Status=" + Utils.txt2sql(status.ToString());
			MyConn.FillDataSet(SQLStr);

			MyConn.CloseConnection();

			return true;
		}

		/// <summary>
		/// The score comes entirely from GetProjectMemberResourceScore; this method returns its
		/// DataSet as is and computes nothing.
		/// </summary>
		public static DataSet CalculateProjectMemberResourceScore(int ProjectMemberId, int ResourceId)
		{
			SQLConn MyConn = new SQLConn();
			MyConn.OpenConnection();

			string SQLStr = "EXEC dbo.GetProjectMemberResourceScore @ProjectMemberId=" + ProjectMemberId.ToString() + ", @ResourceId=" + ResourceId.ToString();
			DataSet ResourceScore = MyConn.FillDataSet(SQLStr);

			MyConn.CloseConnection();

			return ResourceScore;
		}
	}
}
