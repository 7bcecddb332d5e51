/*
 * Keeps evaluation family rows in SQL Server through the same pattern as the evaluation methods:
 * one SQLConn per call in a using block, opened, used once and closed. Reads fill DataSets from
 * stored procedures, Create reads the new id from an @Id output parameter, Update rewrites the row
 * with a parameterized statement, and Delete reports success as a bool.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using log4net;

using galrovex;

namespace Dal
{
  public static class DalEvaluationFamily
  {
    #region Get

    public static DataSet GetAll()
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        string strSQL = "EXEC dbo.EvaluationFamilyGetAll";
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
        // The id is built into the EXEC text, so id 3 gives EXEC EvaluationFamilyGetById @Id=3.
        string strSQL = "EXEC EvaluationFamilyGetById @Id=" + id.ToString();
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
        SqlCommand cmd = new SqlCommand("EvaluationFamilyGetByExternalId", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;
        // A null extId becomes SQL NULL, and varchar(max) keeps the value from being truncated.
        cmd.Parameters.Add(new SqlParameter("@ExternalId", SqlDbType.VarChar, -1)).Value = (object)extId ?? DBNull.Value;
        DataSet dtSource = new DataSet();
        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
        {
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

        string strSQL = "EXEC EvaluationFamilyDelete @Id=" + id.ToString();
        int ret = sqlConn.ExecuteNonQuery(strSQL);

        sqlConn.CloseConnection();

        // This returns true for any count of zero or more from SQLConn.ExecuteNonQuery, including
        // 0.
        return (ret >= 0);
      }
    }

    #endregion Delete

    #region Create

    public static int Create(string extId, string title, string description, int order)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // The initial -1 never survives the try block: success yields the output id and any
        // exception yields -11.
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand("EvaluationFamilyCreate", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;

        //entrada de parámetros
        cmd.Parameters.Add(new SqlParameter("@ExternalId", SqlDbType.VarChar, 50));
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1));
        cmd.Parameters.Add(new SqlParameter("@Description", SqlDbType.VarChar, -1));
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int));


        //salida de parámetros
        SqlParameter paramOut = new SqlParameter("@Id", SqlDbType.Int);
        paramOut.Direction = ParameterDirection.Output;
        cmd.Parameters.Add(paramOut);


        // @ExternalId is sized 50, so longer strings are truncated on send; title and description
        // are varchar(max).
        cmd.Parameters["@ExternalId"].Value = extId;
        cmd.Parameters["@Title"].Value = title;
        // order is a plain int here, so it is always sent as a value and never as NULL.
        cmd.Parameters["@Order"].Value = order;
        cmd.Parameters["@Description"].Value = description;


        try
        {
          cmd.ExecuteNonQuery();
          // A NULL output value turns into an empty string, which int.Parse rejects, and the
          // method then returns -11.
          id = int.Parse(cmd.Parameters["@Id"].Value.ToString());
        }
        catch (Exception)
        {
          // All exceptions, database errors included, end up as the return value -11.
          id = -11;
        }

        sqlConn.CloseConnection();


        return id;

      }
    }


    #endregion Create

    #region Update

    public static int Update(int Id, string extId, string title, string description, int order)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // [order] needs brackets because ORDER is a reserved word in T-SQL. UpdateDate is stamped
        // by the server with GETDATE().
        string strSQL = "UPDATE dbo.EvaluationFamily SET   " +
                                "externalId = @ExternalId" +
                            " , title = @Title" +
                            " , description = @Description" +
                            " , [order] = @Order" +
                            " , UpdateDate = GETDATE()" +

                        " WHERE id = @Id";

        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand(strSQL, sqlConn.Connection);
        cmd.Parameters.Add(new SqlParameter("@ExternalId", SqlDbType.VarChar, -1)).Value = (object)extId ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1)).Value = (object)title ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Description", SqlDbType.VarChar, -1)).Value = (object)description ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int)).Value = order;
        cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int)).Value = Id;
        // The result is the number of rows affected, and 0 means no family has that id. Errors are
        // thrown to the caller.
        int ret = cmd.ExecuteNonQuery();
        sqlConn.CloseConnection();

        return ret;
      }
    }

    #endregion Update
  }
}
