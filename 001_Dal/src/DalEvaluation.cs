/*
 * Reads, creates, updates and deletes evaluation rows in SQL Server. Each method opens its own
 * SQLConn inside a using block, runs one stored procedure or SQL statement, and calls
 * CloseConnection before returning, so calls share no state. Reads return a DataSet, Delete
 * returns a bool, Update returns rows affected, and Create returns the new id from an output
 * parameter or a negative value on failure.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using log4net;

using galrovex;

namespace Dal
{
  public static class DalEvaluation
  {
    #region Get

    public static DataSet GetAll()
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        // The call goes through SQLConn.FillDataSet. If that throws, CloseConnection is skipped,
        // but the using block still disposes sqlConn.
        string strSQL = "EXEC dbo.EvaluationGetAll";
        DataSet dtSource = sqlConn.FillDataSet(strSQL);
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    public static DataSet Get(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        // The int is formatted straight into the command text, so id 42 gives EXEC
        // EvaluationGetById @Id=42.
        string strSQL = "EXEC EvaluationGetById @Id=" + id.ToString();
        DataSet dtSource = sqlConn.FillDataSet(strSQL);
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    public static DataSet GetByExtId(string extId)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand("EvaluationGetByExternalId", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;
        // A null extId is sent as SQL NULL through DBNull.Value. Size -1 declares the parameter as
        // varchar(max).
        cmd.Parameters.Add(new SqlParameter("@ExternalId", SqlDbType.VarChar, -1)).Value = (object)extId ?? DBNull.Value;
        DataSet dtSource = new DataSet();
        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
        {
          // Fill leaves an already open connection open, so CloseConnection below is still what
          // closes it.
          adapter.Fill(dtSource);
        }
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    #endregion Get

    #region Delete

    public static bool Delete(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();

        string strSQL = "EXEC EvaluationDelete @Id=" + id.ToString();
        int ret = sqlConn.ExecuteNonQuery(strSQL);

        sqlConn.CloseConnection();

        // Success means SQLConn.ExecuteNonQuery reported a count of zero or more. Only a negative
        // count yields false.
        return (ret >= 0);
      }
    }

    #endregion Delete

    #region Create

    public static int Create(string extId, string title, string description, int? familyId)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // The starting -1 is always overwritten inside the try: success stores the output id and
        // any exception stores -11.
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand("EvaluationCreate", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;

        //entrada de parámetros
        cmd.Parameters.Add(new SqlParameter("@ExternalId", SqlDbType.VarChar, 50));
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1));
        cmd.Parameters.Add(new SqlParameter("@Description", SqlDbType.VarChar, -1));
        cmd.Parameters.Add(new SqlParameter("@FamilyId", SqlDbType.Int));


        //salida de parámetros
        SqlParameter paramOut = new SqlParameter("@Id", SqlDbType.Int);
        paramOut.Direction = ParameterDirection.Output;
        cmd.Parameters.Add(paramOut);



        // @ExternalId is declared varchar(50), so ADO.NET cuts longer strings to 50 characters
        // when sending.
        cmd.Parameters["@ExternalId"].Value = extId;
        cmd.Parameters["@Title"].Value = title;
        // Only familyId maps null to DBNull.Value; the string values are assigned exactly as
        // given.
        cmd.Parameters["@FamilyId"].Value = familyId ?? (Object)DBNull.Value;
        cmd.Parameters["@Description"].Value = description;




        try
        {
          cmd.ExecuteNonQuery();
          // If the procedure leaves @Id NULL, DBNull.ToString() gives an empty string, so
          // int.Parse throws and control moves to the catch.
          id = int.Parse(cmd.Parameters["@Id"].Value.ToString());
        }
        catch (Exception)
        {
          // Any failure, including a database error, is swallowed and reported as -11 instead of
          // being thrown.
          id = -11;
        }

        sqlConn.CloseConnection();


        return id;

      }
    }


    #endregion Create

    #region Update

    public static int Update(int Id, string extId, string title, string description, int? familyId)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // UpdateDate comes from the server clock through GETDATE(), not from the caller.
        string strSQL = "UPDATE dbo.Evaluation SET   " +
                                "externalId = @ExternalId" +
                            " , title = @Title" +
                            " , [description] = @Description" +
                            " , [familyId] = @FamilyId" +
                            " , UpdateDate = GETDATE() " +

                        " WHERE id = @Id";

        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand(strSQL, sqlConn.Connection);
        cmd.Parameters.Add(new SqlParameter("@ExternalId", SqlDbType.VarChar, -1)).Value = (object)extId ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1)).Value = (object)title ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Description", SqlDbType.VarChar, -1)).Value = (object)description ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@FamilyId", SqlDbType.Int)).Value = familyId ?? (Object)DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int)).Value = Id;
        // SqlCommand.ExecuteNonQuery returns rows affected, so 0 means no row has that id.
        // Exceptions propagate because there is no catch.
        int ret = cmd.ExecuteNonQuery();
        sqlConn.CloseConnection();

        return ret;
      }
    }

    #endregion Update
  }
}
