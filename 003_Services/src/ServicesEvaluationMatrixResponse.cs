/*
 * Records and reads matrix answers, each tying one question response to one matrix row and one
 * column. Create writes through DalEvaluationMatrixResponse. All three reads go through
 * DalEvaluationQuestionResponse and map the rows into EntityMatrixResponse lists.
 */
using System.Collections.Generic;
using Entities;
using Dal;
using log4net;

namespace Services
{
    public static class ServicesEvaluationMatrixResponse
    {
        public static int Create(EntityMatrixResponse matrixResponse)
        {
            return DalEvaluationMatrixResponse.Create(matrixResponse.EvaluationQuestionResponseId, matrixResponse.MatrixColumnId, matrixResponse.MatrixRowId);
        }

        /// <summary>
        /// Returns the cells picked in one row of one response. ServicesQuestion uses this to fill
        /// a row's selected columns.
        /// </summary>
        public static List<EntityMatrixResponse> GetByResponseIdAndRowId(int responseId, int rowId)
        {
            Mapper<EntityMatrixResponse> mapper = new Mapper<EntityMatrixResponse>();
            var dataSet = DalEvaluationQuestionResponse.GetByResponseIdAndRowId(responseId, rowId);

            return mapper.MapList(dataSet);
        }

        /// <summary>
        /// This is the column-wise counterpart of the row lookup, returning every cell of the
        /// response that lies in the given column.
        /// </summary>
        public static List<EntityMatrixResponse> GetByResponseIdAndColumnId(int responseId, int ColumnId)
        {
            Mapper<EntityMatrixResponse> mapper = new Mapper<EntityMatrixResponse>();
            var dataSet = DalEvaluationQuestionResponse.GetByResponseIdAndColumnId(responseId, ColumnId);

            return mapper.MapList(dataSet);
        }


        /// <summary>
        /// Returns every matrix cell saved for the response, across all of its rows and columns.
        /// </summary>
        public static List<EntityMatrixResponse> GetByResponseId(int responseId)
        {
            Mapper<EntityMatrixResponse> mapper = new Mapper<EntityMatrixResponse>();
            var dataSet = DalEvaluationQuestionResponse.EvaluationMatrixQuestionResponseGetByResponseId(responseId);

            return mapper.MapList(dataSet);
        }

    }
}
