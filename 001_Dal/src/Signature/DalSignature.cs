/*
 * Reads and changes project member signature records through stored procedures. Each method opens
 * a SQLConn inside a using block and closes it before returning. Lookups by id, member, session,
 * day part, document, creator or token return the procedure's DataSet unchanged. Save adds a
 * record and returns its new id from an output parameter, Sign sends the signing fields for an
 * existing id, and Enable, Disable and Delete act on one id. These write methods catch any
 * exception and report it through their return value instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using log4net;
using galrovex;
using Entities.Signature;

namespace Dal.Signature
{
	public static class DalSignature
	{
		/// <summary>
		/// The explicit CloseConnection runs before the using block disposes the connection.
		/// </summary>
		public static DataSet Get(int Id)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				string SQLStr = "EXEC dbo.PMSignatureById @Id=" + Id.ToString();
				DataSet Signature = MyConn.FillDataSet(SQLStr);
				MyConn.CloseConnection();

				return Signature;
			}
		}

		/// <summary>
		/// The only lookup sent as a parameterized command rather than EXEC text. A null dayPart
		/// throws at ToString before the command runs.
		/// </summary>
		public static DataSet GetByMemberAndSessionAndDayPart(int ProjectMemberId, int SessionId, string dayPart)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				SqlCommand PMSignatureByDayPart = new SqlCommand("PMSignatureByMemberAndSessionAndDayPart", MyConn.Connection);
				PMSignatureByDayPart.CommandType = CommandType.StoredProcedure;
				PMSignatureByDayPart.Parameters.Add(new SqlParameter("@SessionId", SessionId));
				PMSignatureByDayPart.Parameters.Add(new SqlParameter("@MemberId", ProjectMemberId));
				PMSignatureByDayPart.Parameters.Add(new SqlParameter("@DayPart", dayPart.ToString()));
				DataSet Signature = new DataSet();
				new SqlDataAdapter() { SelectCommand = PMSignatureByDayPart }.Fill(Signature);
				MyConn.CloseConnection();
				return Signature;
			}
		}

		/// <summary>
		/// All records for one member within one session, without a day part filter.
		/// </summary>
		public static DataSet GetByMemberAndSession(int ProjectMemberId, int SessionId)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				string SQLStr = "EXEC dbo.PMSignatureByMemberAndSession @SessionId=" + SessionId.ToString() + ", @MemberId="
					+ ProjectMemberId.ToString();
				DataSet Signature = MyConn.FillDataSet(SQLStr);
				MyConn.CloseConnection();
				return Signature;
			}
		}

		public static DataSet GetMemberSignatures(int ProjectMemberId)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				string SQLStr = "EXEC dbo.PMSignatureByMember @MemberId=" + ProjectMemberId.ToString();
				DataSet Signatures = MyConn.FillDataSet(SQLStr);
				MyConn.CloseConnection();
				return Signatures;
			}
		}

		public static DataSet GetSignaturesByCreator(int ProjectMemberId)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				string SQLStr = "EXEC dbo.PMSignaturesByCreator @MemberId=" + ProjectMemberId.ToString();
				DataSet Signatures = MyConn.FillDataSet(SQLStr);
				MyConn.CloseConnection();
				return Signatures;
			}
		}

		/// <summary>
		/// Records for one member tied to one document.
		/// </summary>
		public static DataSet GetByMemberAndDocumentId(int ProjectMemberId, int DocumentId)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				string SQLStr = "EXEC dbo.PMSignatureByMemberAndDocument @DocumentId=" + DocumentId.ToString() + ", @MemberId="
					+ ProjectMemberId.ToString();
				DataSet Signature = MyConn.FillDataSet(SQLStr);
				MyConn.CloseConnection();
				return Signature;
			}
		}

		public static int Save(EntitySignature EntitySignature)
		{
			int SignatureId = -1;
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				SqlCommand PMSignatureAdd = new SqlCommand();
				PMSignatureAdd.CommandText = "PMSignatureAdd";
				PMSignatureAdd.CommandType = CommandType.StoredProcedure;
				PMSignatureAdd.Connection = MyConn.Connection;
				// Parameters are declared by type here and filled below; a VarChar with no size
				// takes its size from the assigned value.
				PMSignatureAdd.Parameters.Add(new SqlParameter("@Token", System.Data.SqlDbType.VarChar));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@CreationDateTime", System.Data.SqlDbType.DateTime));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@CreatorType", System.Data.SqlDbType.Int));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@CreatorId", System.Data.SqlDbType.Int));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@SignatureType", System.Data.SqlDbType.Int));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@ProjectMemberId", System.Data.SqlDbType.Int));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@SessionId", System.Data.SqlDbType.Int));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@DocumentId", System.Data.SqlDbType.Int));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@DayPart", System.Data.SqlDbType.VarChar));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@ValidFrom", System.Data.SqlDbType.DateTime));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@Comment", System.Data.SqlDbType.VarChar));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@SignatoryFName", System.Data.SqlDbType.VarChar));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@SignatoryLName", System.Data.SqlDbType.VarChar));
				PMSignatureAdd.Parameters.Add(new SqlParameter("@Callback", System.Data.SqlDbType.VarChar));
				SqlParameter PMSignatureId = new SqlParameter("@Id", System.Data.SqlDbType.Int);
				PMSignatureId.Direction = System.Data.ParameterDirection.Output;
				PMSignatureAdd.Parameters.Add(PMSignatureId);
				PMSignatureAdd.Parameters["@Token"].Value = EntitySignature.Token;
				// The creation time always comes from the local clock of the machine running this
				// code, never from the entity.
				PMSignatureAdd.Parameters["@CreationDateTime"].Value = DateTime.Now;
				PMSignatureAdd.Parameters["@CreatorType"].Value = EntitySignature.CreatorType;
				PMSignatureAdd.Parameters["@CreatorId"].Value = EntitySignature.CreatorId;
				PMSignatureAdd.Parameters["@SignatureType"].Value = EntitySignature.SignatureType;
				PMSignatureAdd.Parameters["@ProjectMemberId"].Value = EntitySignature.ProjectMemberId;
				PMSignatureAdd.Parameters["@SessionId"].Value = EntitySignature.SessionId;
				PMSignatureAdd.Parameters["@DocumentId"].Value = EntitySignature.DocumentId;
				PMSignatureAdd.Parameters["@DayPart"].Value = EntitySignature.DayPart;
				PMSignatureAdd.Parameters["@ValidFrom"].Value = EntitySignature.ValidFrom;
				PMSignatureAdd.Parameters["@Comment"].Value = EntitySignature.Comment;
				PMSignatureAdd.Parameters["@SignatoryFName"].Value = EntitySignature.SignatoryFName;
				PMSignatureAdd.Parameters["@SignatoryLName"].Value = EntitySignature.SignatoryLName;
				PMSignatureAdd.Parameters["@Callback"].Value = EntitySignature.Callback;
				try
				{
					PMSignatureAdd.ExecuteNonQuery();
					// int.Parse throws if @Id comes back DBNull, and the catch below turns that
					// into -11.
					SignatureId = int.Parse(PMSignatureAdd.Parameters["@Id"].Value.ToString());
				}
				catch (Exception)
				{
					SignatureId = -11;
				}
				finally
				{
					// finally closes the connection on both the success and failure paths, before
					// the using block disposes it.
					MyConn.CloseConnection();
				}
			}

			return SignatureId;
		}

		/// <summary>
		/// Sends the signing fields for an existing record by id. Each parameter's type is inferred
		/// from its value. Returns true only if ExecuteNonQuery completes; any exception becomes
		/// false, and its details are dropped.
		/// </summary>
		public static bool Sign(EntitySignature EntitySignature)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				SqlCommand PMSignatureSign = new SqlCommand();
				PMSignatureSign.CommandText = "PMSignatureSign";
				PMSignatureSign.CommandType = CommandType.StoredProcedure;
				PMSignatureSign.Connection = MyConn.Connection;

				PMSignatureSign.Parameters.Add(new SqlParameter("@Id", EntitySignature.Id));
				PMSignatureSign.Parameters.Add(new SqlParameter("@ProjectMemberId", EntitySignature.ProjectMemberId));
				PMSignatureSign.Parameters.Add(new SqlParameter("@SessionId", EntitySignature.SessionId));
				PMSignatureSign.Parameters.Add(new SqlParameter("@DocumentId", EntitySignature.DocumentId));
				PMSignatureSign.Parameters.Add(new SqlParameter("@DayPart", EntitySignature.DayPart));
				PMSignatureSign.Parameters.Add(new SqlParameter("@Signature", EntitySignature.Signature));
				PMSignatureSign.Parameters.Add(new SqlParameter("@SignatureType", EntitySignature.SignatureType));
				PMSignatureSign.Parameters.Add(new SqlParameter("@IsSigned", EntitySignature.IsSigned));
				PMSignatureSign.Parameters.Add(new SqlParameter("@SignatureDate", EntitySignature.SignatureDate));
				PMSignatureSign.Parameters.Add(new SqlParameter("@SignatureTimeStamp", EntitySignature.SignatureTimeStamp));
				PMSignatureSign.Parameters.Add(new SqlParameter("@UserIpAddress", EntitySignature.UserIpAddress));
				PMSignatureSign.Parameters.Add(new SqlParameter("@Comment", EntitySignature.Comment));
				PMSignatureSign.Parameters.Add(new SqlParameter("@Token", EntitySignature.Token));
				try
				{
					PMSignatureSign.ExecuteNonQuery();
					// Returning inside try still runs finally, so the connection is closed before
					// the result leaves.
					return true;
				}
				catch (Exception)
				{
					return false;
				}
				finally
				{
					MyConn.CloseConnection();
				}
			}
		}

		/// <summary>
		/// A null Token throws at ToString before the EXEC runs. Otherwise the token is passed
		/// through Utils.txt2sql into the statement text.
		/// </summary>
		public static DataSet GetByToken(string Token)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				string SQLStr = "EXEC dbo.PMSignatureByToken @Token=" + Utils.txt2sql(Token.ToString());
				DataSet Signature = MyConn.FillDataSet(SQLStr);
				MyConn.CloseConnection();
				return Signature;
			}
		}

		public static bool Disable(int Id)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				SqlCommand PMSignatureDisableById = new SqlCommand();
				PMSignatureDisableById.CommandText = "PMSignatureDisableById";
				PMSignatureDisableById.CommandType = CommandType.StoredProcedure;
				PMSignatureDisableById.Connection = MyConn.Connection;
				PMSignatureDisableById.Parameters.Add(new SqlParameter("@Id", Id));
				try
				{
					PMSignatureDisableById.ExecuteNonQuery();
					return true;
				}
				catch (Exception)
				{
					return false;
				}
				finally
				{
					MyConn.CloseConnection();
				}
			}
		}

		/// <summary>
		/// Same pattern as Disable, calling PMSignatureEnableById.
		/// </summary>
		public static bool Enable(int Id)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				SqlCommand PMSignatureEnableById = new SqlCommand();
				PMSignatureEnableById.CommandText = "PMSignatureEnableById";
				PMSignatureEnableById.CommandType = CommandType.StoredProcedure;
				PMSignatureEnableById.Connection = MyConn.Connection;
				PMSignatureEnableById.Parameters.Add(new SqlParameter("@Id", Id));
				try
				{
					PMSignatureEnableById.ExecuteNonQuery();
					return true;
				}
				catch (Exception)
				{
					return false;
				}
				finally
				{
					MyConn.CloseConnection();
				}
			}
		}

		/// <summary>
		/// Deletes through PMSignatureDeleteById; true means only that no exception was raised, not
		/// that a row existed.
		/// </summary>
		public static bool Delete(int Id)
		{
			using (SQLConn MyConn = new SQLConn())
			{
				MyConn.OpenConnection();
				SqlCommand PMSignatureDeleteById = new SqlCommand();
				PMSignatureDeleteById.CommandText = "PMSignatureDeleteById";
				PMSignatureDeleteById.CommandType = CommandType.StoredProcedure;
				PMSignatureDeleteById.Connection = MyConn.Connection;
				PMSignatureDeleteById.Parameters.Add(new SqlParameter("@Id", Id));
				try
				{
					PMSignatureDeleteById.ExecuteNonQuery();
					return true;
				}
				catch (Exception)
				{
					return false;
				}
				finally
				{
					MyConn.CloseConnection();
				}
			}
		}
	}
}
