/*
 * Stores evaluation questions and their type-specific details: multiple choice settings and their
 * options, opinion scales, and matrices with rows and columns. Each method opens its own SQLConn
 * in a using block, runs one stored procedure or SQL statement, and closes it, so calls share no
 * state. Create inserts the base question and returns its id. The detail creators take a
 * questionId, such as that id, and hand it back on success. Options, rows and columns are added
 * one at a time, each returning its own new id. Reads return DataSets, updates return row counts
 * and deletes return a bool.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using galrovex;

namespace Dal
{
  public static class DalQuestion
  {
    #region Get

    public static DataSet GetByEvaluationId(int evaluationId)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        // The int is formatted into the command text, so evaluationId 5 gives EXEC
        // EvaluationQuestionGetByEvaluationId @evaluationId = 5.
        string strSQL = "EXEC EvaluationQuestionGetByEvaluationId @evaluationId = " + evaluationId.ToString();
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
        // This looks up a single question by its own id, not by evaluation.
        string strSQL = "EXEC EvaluationQuestionGetById @Id=" + id.ToString();
        DataSet dtSource = sqlConn.FillDataSet(strSQL);
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    #endregion Get

    public static bool Delete(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();

        string strSQL = "EXEC EvaluationQuestionDelete @Id=" + id.ToString();
        int ret = sqlConn.ExecuteNonQuery(strSQL);

        sqlConn.CloseConnection();

        // This returns true whenever SQLConn.ExecuteNonQuery reports zero or more, so only a
        // negative count yields false.
        return (ret >= 0);
      }
    }

    public static int Create(int evaluationId, string title, string description, int order, int type, bool isRequired)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand("EvaluationQuestionCreate", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;

        //entrada de parámetros
        cmd.Parameters.Add(new SqlParameter("@EvaluationId", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1));
        cmd.Parameters.Add(new SqlParameter("@Description", SqlDbType.VarChar, -1));
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@Type", SqlDbType.Int));
        // @IsRequired is typed as bit, so true is stored as 1 and false as 0.
        cmd.Parameters.Add(new SqlParameter("@IsRequired", SqlDbType.Bit));


        //salida de parámetros
        SqlParameter paramOut = new SqlParameter("@Id", SqlDbType.Int);
        paramOut.Direction = ParameterDirection.Output;
        cmd.Parameters.Add(paramOut);



        cmd.Parameters["@EvaluationId"].Value = evaluationId;
        cmd.Parameters["@Title"].Value = title;
        // title and description are assigned as given, with no null-to-DBNull mapping as in
        // Update.
        cmd.Parameters["@Description"].Value = description;
        cmd.Parameters["@Order"].Value = order;
        cmd.Parameters["@Type"].Value = type;
        cmd.Parameters["@IsRequired"].Value = isRequired;

        try
        {
          cmd.ExecuteNonQuery();
          // A NULL output arrives as DBNull, whose empty string makes int.Parse throw, so the
          // catch returns -1.
          id = int.Parse(cmd.Parameters["@Id"].Value.ToString());
        }
        catch (Exception)
        {
          // Failure and the starting value are both -1, so callers should treat -1 as a failed
          // insert.
          id = -1;
        }

        sqlConn.CloseConnection();

      
        return id;

      }
    }

    //creo la pregunta de tipo multiple choice.
    public static int CreateMultipleChoiceQuestion(int questionId, bool isMultipleSelection, bool isRandomize)
    {
      // Adds the multiple choice settings for an existing question. This procedure call declares
      // no output parameter.
      using (SQLConn sqlConn = new SQLConn())
      {
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand("EvaluationQuestionMultipleChoiceCreate", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;

        //entrada de parámetros
        cmd.Parameters.Add(new SqlParameter("@QuestionId", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@IsMultipleSelection", SqlDbType.Bit));
        cmd.Parameters.Add(new SqlParameter("@IsRandomize", SqlDbType.Bit));

        cmd.Parameters["@QuestionId"].Value = questionId;
        cmd.Parameters["@IsMultipleSelection"].Value = isMultipleSelection;
        cmd.Parameters["@IsRandomize"].Value = isRandomize;

        try
        {
          cmd.ExecuteNonQuery();
          // @QuestionId is an input parameter, so this reads back the value set above: success
          // returns questionId itself, so passing 12 returns 12, and any exception returns -1.
          id = int.Parse(cmd.Parameters["@QuestionId"].Value.ToString());
        }
        catch (Exception)
        {
          id = -1;
        }

        sqlConn.CloseConnection();


        return id;

      }
    }

    //CreateQuestionChoice
    public static int CreateQuestionChoice(int questionMultipleId, string title, int order)
    {
      // Adds one option under questionMultipleId. The new option's own id comes back through the
      // @Id output parameter.
      using (SQLConn sqlConn = new SQLConn())
      {
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand("EvaluationQuestionChoicesCreate", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;


        cmd.Parameters.Add(new SqlParameter("@QuestionMultipleId", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1));
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int));

        //salida de parámetros
        SqlParameter paramOut = new SqlParameter("@Id", SqlDbType.Int);
        paramOut.Direction = ParameterDirection.Output;
        cmd.Parameters.Add(paramOut);

        cmd.Parameters["@QuestionMultipleId"].Value = questionMultipleId;
        cmd.Parameters["@Title"].Value = title;
        // order is stored as given; nothing here compares it with other options' orders.
        cmd.Parameters["@Order"].Value = order;



        try
        {
          cmd.ExecuteNonQuery();
          id = int.Parse(cmd.Parameters["@Id"].Value.ToString());
        }
        catch (Exception ex)
        {
          // Failure returns -11 here, not the -1 used by Create and the detail creators, so a
          // caller checking this result must test for -11.
          id = -11;
        }

        sqlConn.CloseConnection();


        return id;

      }
    }

    /// <summary>
    /// Adds the opinion scale for an existing question: the range fromValue to lastValue, for
    /// example 1 to 5, plus lowScaleLabel, mediumScaleLabel and heightScaleLabel.
    /// </summary>
    public static int CreateOpinionScaleQuestion(int questionId, int fromValue, int lastValue, string lowScaleLabel, string mediumScaleLabel, string heightScaleLabel)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand("EvaluationQuestionOpinionScaleCreate", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;

        //entrada de parámetros
        cmd.Parameters.Add(new SqlParameter("@QuestionId", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@FromValue", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@LastValue", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@LowScaleLabel", SqlDbType.VarChar, 24));
        cmd.Parameters.Add(new SqlParameter("@MediumScaleLabel", SqlDbType.VarChar, 24));
        // The labels are declared varchar(24), so longer strings are truncated when sent.
        // UpdateOpinionScale declares them varchar(max) instead.
        cmd.Parameters.Add(new SqlParameter("@HeightScaleLabel", SqlDbType.VarChar, 24));


        cmd.Parameters["@QuestionId"].Value = questionId;
        cmd.Parameters["@FromValue"].Value = fromValue;
        cmd.Parameters["@LastValue"].Value = lastValue;
        cmd.Parameters["@LowScaleLabel"].Value = lowScaleLabel;
        cmd.Parameters["@MediumScaleLabel"].Value = mediumScaleLabel;
        // Labels are assigned as given, so a null label is not mapped to DBNull.Value here.
        cmd.Parameters["@HeightScaleLabel"].Value = heightScaleLabel;

        try
        {
          cmd.ExecuteNonQuery();
          // Reading the input @QuestionId back means success returns questionId unchanged and any
          // exception returns -1.
          id = int.Parse(cmd.Parameters["@QuestionId"].Value.ToString());
        }
        catch (Exception ex)
        {
          id = -1;
        }

        sqlConn.CloseConnection();


        return id;

      }
    }

    /// <summary>
    /// Adds the matrix settings for an existing question; the only value stored besides the
    /// question id is the multiple-selection flag.
    /// </summary>
    public static int CreateMatrixQuestion(int questionId, bool isMultipleSelection)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand("EvaluationQuestionMatrixCreate", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;

        //entrada de parámetros
        cmd.Parameters.Add(new SqlParameter("@QuestionId", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@IsMultipleSelection", SqlDbType.Bit));

        cmd.Parameters["@QuestionId"].Value = questionId;
        cmd.Parameters["@IsMultipleSelection"].Value = isMultipleSelection;

        try
        {
          cmd.ExecuteNonQuery();
          // Like the other detail creators, success echoes questionId and failure returns -1.
          id = int.Parse(cmd.Parameters["@QuestionId"].Value.ToString());
        }
        catch (Exception ex)
        {
          id = -1;
        }

        sqlConn.CloseConnection();


        return id;

      }
    }
    public static int CreateMatrixRow(int matrixId, string title, int order)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand("EvaluationQuestionMatrixRowCreate", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;


        cmd.Parameters.Add(new SqlParameter("@MatrixId", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1));
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int));
        SqlParameter paramOut = new SqlParameter("@Id", SqlDbType.Int);
        paramOut.Direction = ParameterDirection.Output;
        cmd.Parameters.Add(paramOut);

        cmd.Parameters["@MatrixId"].Value = matrixId;
        cmd.Parameters["@Title"].Value = title;
        cmd.Parameters["@Order"].Value = order;
        try
        {
          cmd.ExecuteNonQuery();
          id = int.Parse(cmd.Parameters["@Id"].Value.ToString());
        }
        catch (Exception ex)
        {
          id = -11;
        }

        sqlConn.CloseConnection();


        return id;

      }
    }

    public static int CreateMatrixColumn(int matrixId, string title, int order)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        int id = -1;

        sqlConn.OpenConnection();

        SqlCommand cmd = new SqlCommand("EvaluationQuestionMatrixColumnCreate", sqlConn.Connection);
        cmd.CommandType = CommandType.StoredProcedure;


        cmd.Parameters.Add(new SqlParameter("@MatrixId", SqlDbType.Int));
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1));
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int));
        SqlParameter paramOut = new SqlParameter("@Id", SqlDbType.Int);
        paramOut.Direction = ParameterDirection.Output;
        cmd.Parameters.Add(paramOut);

        cmd.Parameters["@MatrixId"].Value = matrixId;
        cmd.Parameters["@Title"].Value = title;
        cmd.Parameters["@Order"].Value = order;
        try
        {
          cmd.ExecuteNonQuery();
          id = int.Parse(cmd.Parameters["@Id"].Value.ToString());
        }
        catch (Exception ex)
        {
          id = -11;
        }

        sqlConn.CloseConnection();


        return id;

      }
    }

    #region Read

    //Get
    public static DataSet GetMultipleChoice(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        // id is the question id, formatted into the text as @questionId, so 12 gives @questionId =
        // 12.
        string strSQL = "EXEC EvaluationGetMultipleChoiceByQuestionId @questionId = " + id.ToString();
        DataSet dtSource = sqlConn.FillDataSet(strSQL);
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    public static DataSet GetMultipleChoices(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        // This takes the same question id as GetMultipleChoice but calls the
        // EvaluationGetMultipleChoicesByQuestionId procedure.
        string strSQL = "EXEC EvaluationGetMultipleChoicesByQuestionId @questionId = " + id.ToString();
        DataSet dtSource = sqlConn.FillDataSet(strSQL);
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    public static DataSet GetMatrix(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        string strSQL = "EXEC EvaluationGetMatrixByQuestionId @questionId = " + id.ToString();
        DataSet dtSource = sqlConn.FillDataSet(strSQL);
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    public static DataSet GetMatrixRow(int matrixId)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        // The value is passed as @matrixId, so the caller supplies the matrix id that
        // CreateMatrixRow was given, whatever the procedure is called.
        string strSQL = "EXEC EvaluationGetMatrixRowsByQuestionId @matrixId = " + matrixId.ToString();
        DataSet dtSource = sqlConn.FillDataSet(strSQL);
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    public static DataSet GetMatrixColumn(int matrixId)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        // As with rows, the argument goes to @matrixId rather than to a question id.
        string strSQL = "EXEC EvaluationGetMatrixColumnsByQuestionId @matrixId = " + matrixId.ToString();
        DataSet dtSource = sqlConn.FillDataSet(strSQL);
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    public static DataSet GetEntityOpinionScale(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();
        // The opinion scale is looked up by question id, matching how CreateOpinionScaleQuestion
        // keys it.
        string strSQL = "EXEC EvaluationGetEntityOpinionScaleByQuestionId @questionId = " + id.ToString();
        DataSet dtSource = sqlConn.FillDataSet(strSQL);
        sqlConn.CloseConnection();

        return dtSource;
      }
    }

    #endregion Read

    #region Update

    public static int Update(int id, int evaluationId, string title, string description, int order, int type, bool isRequired)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // Every column of the question row is rewritten, but unlike the evaluation updates no
        // UpdateDate is set. [Order] needs brackets because ORDER is reserved in T-SQL.
        string strSQL = "UPDATE dbo.EvaluationQuestion SET   " +
                                "EvaluationId = @EvaluationId" +
                            " , Title = @Title" +
                            " , [Description] = @Description" +
                            " , [IsRequired] = @IsRequired" +
                            " , [Order] =  @Order" +
                            " , [Type] =  @Type" +

                        " WHERE Id = @Id";

        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand(strSQL, sqlConn.Connection);
        cmd.Parameters.Add(new SqlParameter("@EvaluationId", SqlDbType.Int)).Value = evaluationId;
        // A null title or description is stored as SQL NULL through DBNull.Value.
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1)).Value = (object)title ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Description", SqlDbType.VarChar, -1)).Value = (object)description ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@IsRequired", SqlDbType.Bit)).Value = isRequired;
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int)).Value = order;
        cmd.Parameters.Add(new SqlParameter("@Type", SqlDbType.Int)).Value = type;
        cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int)).Value = id;
        // Returns rows affected, where 0 means no question has that id. Exceptions propagate to
        // the caller, and the using block still disposes sqlConn.
        int ret = cmd.ExecuteNonQuery();
        sqlConn.CloseConnection();

        return ret;
      }
    }

    public static int UpdateMatrixQuestion(int questionId, bool isMultipleSelection)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // The values are written into the SQL text, and Convert.ToByte turns true into 1. For
        // questionId 7 and true the statement ends in [IsMultipleSelection] = 1 WHERE QuestionId =
        // 7.
        string strSQL = "UPDATE dbo.EvaluationQuestionMatrix SET   " +
                            "[IsMultipleSelection] = " + Convert.ToByte(isMultipleSelection).ToString() +
                        " WHERE QuestionId = " + questionId.ToString();

        sqlConn.OpenConnection();
        // The statement runs through SQLConn.ExecuteNonQuery, and whatever count it reports is
        // returned unchanged.
        int ret = sqlConn.ExecuteNonQuery(strSQL);
        sqlConn.CloseConnection();

        return ret;
      }
    }

    public static int UpdateMatrixRow(int id, string title, int order)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // Only the title and order of one row change, matched by the row's own Id.
        string strSQL = "UPDATE dbo.EvaluationQuestionMatrixRow SET   " +
                                "Title = @Title" +
                            " , [Order] =  @Order" +
                        " WHERE Id = @Id";

        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand(strSQL, sqlConn.Connection);
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1)).Value = (object)title ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int)).Value = order;
        cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int)).Value = id;
        int ret = cmd.ExecuteNonQuery();
        sqlConn.CloseConnection();

        return ret;
      }
    }

    public static int UpdateMatrixColumn(int id, string title, int order)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // Columns are updated the same way as rows, by their own Id, with a null title stored as
        // NULL.
        string strSQL = "UPDATE dbo.EvaluationQuestionMatrixColumn SET   " +
                                "Title = @Title" +
                            " , [Order] =  @Order" +
                        " WHERE Id = @Id";

        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand(strSQL, sqlConn.Connection);
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1)).Value = (object)title ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int)).Value = order;
        cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int)).Value = id;
        int ret = cmd.ExecuteNonQuery();
        sqlConn.CloseConnection();

        return ret;
      }
    }


    /// <summary>
    /// The parameter order is isRandomize then isMultipleSelection, the reverse of
    /// CreateMultipleChoiceQuestion, so callers must follow this signature.
    /// </summary>
    public static int UpdateMultipleChoiceQuestion(int questionId, bool isRandomize, bool isMultipleSelection)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // With isMultipleSelection false and isRandomize true, the text reads
        // [IsMultipleSelection] = 0 , [IsRandomize] = 1.
        string strSQL = "UPDATE dbo.EvaluationQuestionMultipleChoice SET   " +
                            "[IsMultipleSelection] = " + Convert.ToByte(isMultipleSelection).ToString() +
                            " , [IsRandomize] =  " + Convert.ToByte(isRandomize).ToString() +
                        " WHERE QuestionId = " + questionId.ToString();

        sqlConn.OpenConnection();
        int ret = sqlConn.ExecuteNonQuery(strSQL);
        sqlConn.CloseConnection();

        return ret;
      }
    }

    public static int UpdateChoice(int id, string title, int order)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        // Updates one option by its own Id, such as the value CreateQuestionChoice returned.
        string strSQL = "UPDATE dbo.EvaluationQuestionMultipleChoiceChoices SET   " +
                                "Title = @Title" +
                            " , [Order] =  @Order" +
                        " WHERE Id = @Id";

        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand(strSQL, sqlConn.Connection);
        cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.VarChar, -1)).Value = (object)title ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@Order", SqlDbType.Int)).Value = order;
        cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int)).Value = id;
        int ret = cmd.ExecuteNonQuery();
        sqlConn.CloseConnection();

        return ret;
      }
    }

    /// <summary>
    /// heightScaleLabel comes first and lowScaleLabel last here, the reverse of
    /// CreateOpinionScaleQuestion. Each is bound by name below, so only the caller's argument order
    /// matters.
    /// </summary>
    public static int UpdateOpinionScale(int questionId, int fromValue, int lastValue, string heightScaleLabel, string mediumScaleLabel, string lowScaleLabel)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        string strSQL = "UPDATE dbo.EvaluationQuestionOpinionScale SET   " +
                                "[FromValue] = @FromValue" +
                            " , [LastValue] =  @LastValue" +
                            " , [LowScaleLabel] =  @LowScaleLabel" +
                            " , [MediumScaleLabel] =  @MediumScaleLabel" +
                            " , [HeightScaleLabel] =  @HeightScaleLabel" +


                        " WHERE QuestionId = @QuestionId";

        sqlConn.OpenConnection();
        SqlCommand cmd = new SqlCommand(strSQL, sqlConn.Connection);
        cmd.Parameters.Add(new SqlParameter("@FromValue", SqlDbType.Int)).Value = fromValue;
        cmd.Parameters.Add(new SqlParameter("@LastValue", SqlDbType.Int)).Value = lastValue;
        // Labels are varchar(max) here and a null maps to NULL, so the 24-character limit from
        // creation does not apply.
        cmd.Parameters.Add(new SqlParameter("@LowScaleLabel", SqlDbType.VarChar, -1)).Value = (object)lowScaleLabel ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@MediumScaleLabel", SqlDbType.VarChar, -1)).Value = (object)mediumScaleLabel ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@HeightScaleLabel", SqlDbType.VarChar, -1)).Value = (object)heightScaleLabel ?? DBNull.Value;
        cmd.Parameters.Add(new SqlParameter("@QuestionId", SqlDbType.Int)).Value = questionId;
        // The match is on QuestionId, so 0 means that question has no opinion scale row.
        int ret = cmd.ExecuteNonQuery();
        sqlConn.CloseConnection();

        return ret;
      }
    }



    #endregion Update

    #region Delete


    //delete opinion scale question
    public static bool DeleteOpinionScaleQuestion(int questionId)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();

        // This deletes by question id, the same key used to create and update the scale.
        string strSQL = "EXEC EvaluationQuestionOpinionScaleDelete @QuestionId=" + questionId.ToString();
        int ret = sqlConn.ExecuteNonQuery(strSQL);

        sqlConn.CloseConnection();

        return (ret >= 0);
      }
    }

    //delete multiple choise question
    public static bool DeleteMultipleChoiceQuestion(int questionId)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();

        // The multiple choice settings are removed by question id. Individual options are deleted
        // separately through DeleteChoice.
        string strSQL = "EXEC EvaluationQuestionMultipleChoiceDelete @QuestionId=" + questionId.ToString();
        int ret = sqlConn.ExecuteNonQuery(strSQL);

        sqlConn.CloseConnection();

        return (ret >= 0);
      }
    }

    public static bool DeleteMatrixQuestion(int questionId)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();

        string strSQL = "EXEC EvaluationQuestionMatrixDelete @QuestionId=" + questionId.ToString();
        int ret = sqlConn.ExecuteNonQuery(strSQL);

        sqlConn.CloseConnection();

        // This is true for any count of zero or more from SQLConn.ExecuteNonQuery.
        return (ret >= 0);
      }
    }

    public static bool DeleteMatrixRow(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();

        // Rows and columns are deleted by their own id, whereas DeleteMatrixQuestion takes the
        // question id.
        string strSQL = "EXEC EvaluationQuestionMatrixRowDelete @Id=" + id.ToString();
        int ret = sqlConn.ExecuteNonQuery(strSQL);

        sqlConn.CloseConnection();

        return (ret >= 0);
      }
    }

    public static bool DeleteMatrixColumn(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();

        // The column's own id is formatted in, so id 9 gives EXEC
        // EvaluationQuestionMatrixColumnDelete @Id=9.
        string strSQL = "EXEC EvaluationQuestionMatrixColumnDelete @Id=" + id.ToString();
        int ret = sqlConn.ExecuteNonQuery(strSQL);

        sqlConn.CloseConnection();

        return (ret >= 0);
      }
    }

    //delete multiple choice option
    public static bool DeleteChoice(int id)
    {
      using (SQLConn sqlConn = new SQLConn())
      {
        sqlConn.OpenConnection();

        // Removes one option by its own id, as returned by CreateQuestionChoice.
        string strSQL = "EXEC EvaluationQuestionChoiceDelete @Id=" + id.ToString();
        int ret = sqlConn.ExecuteNonQuery(strSQL);

        sqlConn.CloseConnection();

        // An id with no matching option still yields true if the reported count is 0.
        return (ret >= 0);
      }
    }


    #endregion Delete
  }
}
