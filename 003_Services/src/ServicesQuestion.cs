/*
 * Service for evaluation questions and the part that depends on their type: an opinion scale, a
 * multiple-choice block with choices, or a matrix with rows and columns, all stored through
 * DalQuestion. Every read runs through MapDelegates. MapDelegates loads the part that matches
 * Type, eagerly fills choices or rows and columns, and attaches GetProjectMemberAnswer as a
 * delegate. That delegate later fills the question's answer fields from a member's saved response,
 * using the question-, choice- and matrix-response services. Create, Update and Delete methods for
 * each part pass their fields to DalQuestion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dal;
using Entities;
using log4net;

namespace Services
{
    public static class ServicesQuestion
    {
        #region "public"
        /// <summary>
        /// Each question passes through MapDelegates. For example, a list with one Open, one Scale,
        /// one MultipleChoice and one Matrix question costs 1 + 0 + 1 + 2 + 3 = 7 DAL calls.
        /// </summary>
        public static List<EntityQuestion> GetByEvaluationId(int evaluationId)
        {
            Mapper<EntityQuestion> mapper = new Mapper<EntityQuestion>();

            DataSet dataSet = DalQuestion.GetByEvaluationId(evaluationId);

            return MapDelegates(mapper.MapList(dataSet));
        }

        public static EntityQuestion Get(int id)
        {
            Mapper<EntityQuestion> mapper = new Mapper<EntityQuestion>();
            DataSet dataSet = DalQuestion.Get(id);

            return MapDelegates(mapper.MapRow(dataSet));
        }

        public static EntityQuestion Create(EntityQuestion question)
        {
            // Type is cast to Int32 because the DAL takes the enum's numeric value. Only the base
            // question is written here; its type-specific part is created separately with the
            // matching Create method, using this question's id.
            return Get(DalQuestion.Create(question.EvaluationId, question.Title, question.Description, question.Order, (Int32)question.Type,question.IsRequired));
        }

        /// <summary>
        /// Takes the id of an existing question and stores its two selection flags.
        /// </summary>
        public static int CreateMultipleChoiceQuestion(int questionId, bool isMultipleSelection, bool isRandomize)
        {
            return DalQuestion.CreateMultipleChoiceQuestion(questionId, isMultipleSelection, isRandomize);
        }

        /// <summary>
        /// MapMultipleChoiceDelegates later reads choices back through GetMultipleChoices using the
        /// multiple-choice block's QuestionId.
        /// </summary>
        public static int CreateQuestionChoice(int questionMultipleId, string title, int order)
        {
            return DalQuestion.CreateQuestionChoice(questionMultipleId, title, order);
        }

        public static int CreateOpinionScaleQuestion(EntityOpinionScale opinionScale)
        {
            return DalQuestion.CreateOpinionScaleQuestion(opinionScale.QuestionId, opinionScale.FromValue, opinionScale.LastValue, opinionScale.LowScaleLabel, opinionScale.MediumScaleLabel, opinionScale.HeightScaleLabel);
        }

        public static int CreateMatrixQuestion(int questionId, bool isMultipleSelection)
        {
            return DalQuestion.CreateMatrixQuestion(questionId, isMultipleSelection);
        }

        /// <summary>
        /// MapMatrixDelegates later reads rows and columns back using the matrix's QuestionId.
        /// </summary>
        public static int CreateMatrixRow(int matrixId, string title, int order)
        {
            return DalQuestion.CreateMatrixRow(matrixId, title, order);
        }

        public static int CreateMatrixColumn(int matrixId, string title, int order)
        {
            return DalQuestion.CreateMatrixColumn(matrixId, title, order);
        }

        public static EntityMultipleChoice GetMultipleChoice(int id)
        {
            Mapper<EntityMultipleChoice> mapper = new Mapper<EntityMultipleChoice>();
            DataSet dataSet = DalQuestion.GetMultipleChoice(id);

            // MapMultipleChoiceDelegates also loads the choices, so the returned block already has
            // Choices filled.
            return MapMultipleChoiceDelegates(mapper.MapRow(dataSet));
        }

        public static List<EntityMultipleChoiceItem> GetMultipleChoices(int id)
        {
            Mapper<EntityMultipleChoiceItem> mapper = new Mapper<EntityMultipleChoiceItem>();
            DataSet dataSet = DalQuestion.GetMultipleChoices(id);

            return mapper.MapList(dataSet);
        }

        public static EntityMatrix GetMatrix(int id)
        {
            Mapper<EntityMatrix> mapper = new Mapper<EntityMatrix>();
            DataSet dataSet = DalQuestion.GetMatrix(id);

            // MapMatrixDelegates also loads columns and rows, so both are filled on return.
            return MapMatrixDelegates(mapper.MapRow(dataSet));
        }

        public static List<EntityMatrixRow> GetMatrixRow(int matrixId)
        {
            Mapper<EntityMatrixRow> mapper = new Mapper<EntityMatrixRow>();
            DataSet dataSet = DalQuestion.GetMatrixRow(matrixId);

            return mapper.MapList(dataSet);
        }

        public static List<EntityMatrixColumn> GetMatrixColumn(int matrixId)
        {
            Mapper<EntityMatrixColumn> mapper = new Mapper<EntityMatrixColumn>();
            DataSet dataSet = DalQuestion.GetMatrixColumn(matrixId);

            return mapper.MapList(dataSet);
        }

        public static EntityOpinionScale GetEntityOpinionScale(int id)
        {
            Mapper<EntityOpinionScale> mapper = new Mapper<EntityOpinionScale>();
            DataSet dataSet = DalQuestion.GetEntityOpinionScale(id);

            return mapper.MapRow(dataSet);
        }

        public static bool Delete(int id)
        {
            return DalQuestion.Delete(id);
        }

        public static int Update(EntityQuestion question)
        {
            // Like Create, this sends Type as its Int32 value. It changes only the base question;
            // the type-specific parts have their own Update and Delete methods.
            return DalQuestion.Update(question.Id, question.EvaluationId, question.Title, question.Description, question.Order, (Int32)question.Type, question.IsRequired);
        }

        public static int UpdateMatrixQuestion(EntityMatrix matrix)
        {
            return DalQuestion.UpdateMatrixQuestion(matrix.QuestionId, matrix.IsMultipleSelection);
        }

        public static int UpdateMatrixRow(EntityMatrixRow row)
        {
            return DalQuestion.UpdateMatrixRow(row.Id, row.Title, row.Order);
        }

        public static int UpdateMatrixColumn(EntityMatrixColumn column)
        {
            return DalQuestion.UpdateMatrixColumn(column.Id, column.Title, column.Order);
        }

        public static int UpdateMultipleChoiceQuestion(EntityMultipleChoice multipleChoice)
        {
            return DalQuestion.UpdateMultipleChoiceQuestion(multipleChoice.QuestionId, multipleChoice.IsRandomize, multipleChoice.IsMultipleSelection);
        }

        public static int UpdateChoice(EntityMultipleChoiceItem choice)
        {
            return DalQuestion.UpdateChoice(choice.Id, choice.Title, choice.Order);
        }

        public static int UpdateOpinionScale(EntityOpinionScale opinionScale)
        {
            return DalQuestion.UpdateOpinionScale(opinionScale.QuestionId, opinionScale.FromValue, opinionScale.LastValue, opinionScale.HeightScaleLabel, opinionScale.MediumScaleLabel, opinionScale.LowScaleLabel);
        }

        /// <summary>
        /// The three part deletes (opinion scale, multiple choice, matrix) take the question id.
        /// DeleteMatrixRow, DeleteMatrixColumn and DeleteChoice take the id of the row, column or
        /// choice itself.
        /// </summary>
        public static bool DeleteOpinionScaleQuestion(int questionId)
        {
            return DalQuestion.DeleteOpinionScaleQuestion(questionId);
        }

        public static bool DeleteMultipleChoiceQuestion(int questionId)
        {
            return DalQuestion.DeleteMultipleChoiceQuestion(questionId);
        }

        public static bool DeleteMatrixQuestion(int questionId)
        {
            return DalQuestion.DeleteMatrixQuestion(questionId);
        }

        public static bool DeleteMatrixRow(int id)
        {
            return DalQuestion.DeleteMatrixRow(id);
        }

        public static bool DeleteMatrixColumn(int id)
        {
            return DalQuestion.DeleteMatrixColumn(id);
        }

        public static bool DeleteChoice(int id)
        {
            return DalQuestion.DeleteChoice(id);
        }
        #endregion
        
        #region private
        /// <summary>
        /// Fills a question's answer fields from one project member's response identified by
        /// ProjectMemberResponseId. MapDelegates attaches it as GetProjectMemberAnswer. Open
        /// questions get TextAnswer and Scale questions get ValueAnswer; a missing response gives
        /// null through the ?. operator.
        /// </summary>
        private static EntityQuestion GetProjectMemberAnswer(EntityQuestion question, int ProjectMemberResponseId)
        {
            if (question.Type == kernel.Enums.QuestionType.Open)
            {
                question.TextAnswer = ServicesEvaluationQuestionResponse.GetByResponseIdAndQuestionId(ProjectMemberResponseId, question.Id)?.TextAnswer;
            }

            if (question.Type == kernel.Enums.QuestionType.Scale)
            {
                question.ValueAnswer = ServicesEvaluationQuestionResponse.GetByResponseIdAndQuestionId(ProjectMemberResponseId, question.Id)?.SelectedScal;
            }

            if (question.Type == kernel.Enums.QuestionType.MultipleChoice)
            {
                // For choice and matrix questions, only the question response's Id is needed, to
                // find the per-choice or per-cell records. A null Id means the question has no
                // saved answer.
                int? responseId = ServicesEvaluationQuestionResponse.GetByResponseIdAndQuestionId(ProjectMemberResponseId, question.Id)?.Id;

                // Relies on MultipleChoice and its Choices having been loaded, as MapDelegates
                // does for this type. ToList is what makes the Select lambda run on each choice.
                // Each choice gets Selected true when a choice record exists and false when none
                // does. With no response at all, Selected is left as it was.
                question.MultipleChoice.Choices.ToList().Select(r =>
                {
                    if (responseId != null)
                    {
                        if (ServicesEvaluationMultipleChoiceResponse.GetByResponseIdAndChoiceId(responseId.Value, r.Id) != null)
                        {
                            r.Selected = true;
                        }
                        else
                        {
                            r.Selected = false;
                        }
                    }

                    return r;
                }).ToList();

            }

            if (question.Type == kernel.Enums.QuestionType.Matrix)
            {
                int? responseId = ServicesEvaluationQuestionResponse.GetByResponseIdAndQuestionId(ProjectMemberResponseId, question.Id)?.Id;

                // Each stored cell adds its MatrixColumnId to the row's SelectedColumns. For
                // example, cells in columns 4 and 7 of row 2 give row 2 two entries, with Id 4 and
                // Id 7.
                question.Matrix.Rows.ToList().Select(r =>
                {
                    if(responseId != null)
                    {
                        var matrixResponses = ServicesEvaluationMatrixResponse.GetByResponseIdAndRowId(responseId.Value, r.Id);

                        if (matrixResponses != null)
                        {
                            foreach (var matrixResponse in matrixResponses)
                            {
                                r.SelectedColumns.Add(new EntitySelectedMatrixColumn() { Id = matrixResponse.MatrixColumnId });
                            }
                        }
                    }

                    return r;
                }).ToList();
            }

            return question;
        }

        #endregion

        #region Mapper

        /// <summary>
        /// Completes a question loaded from storage. For Scale, MultipleChoice and Matrix it
        /// fetches the matching part by question id; other types, such as Open, get none. It then
        /// attaches GetProjectMemberAnswer. A null question is returned as null. The entity is
        /// changed in place and also returned.
        /// </summary>
        public static EntityQuestion MapDelegates(EntityQuestion question)
        {
            if (question != null)
            {
                switch (question.Type)
                {
                    case kernel.Enums.QuestionType.Scale:
                        question.OpinionScale = GetEntityOpinionScale(question.Id);
                        break;

                    case kernel.Enums.QuestionType.MultipleChoice:
                        question.MultipleChoice = GetMultipleChoice(question.Id);
                        break;
                    case kernel.Enums.QuestionType.Matrix:
                        question.Matrix = GetMatrix(question.Id);
                        break;
                }

                question.GetProjectMemberAnswer = GetProjectMemberAnswer;
            }

            return question;
        }

        /// <summary>
        /// Runs the single-question MapDelegates on each element in place and returns the same
        /// list.
        /// </summary>
        public static List<EntityQuestion> MapDelegates(List<EntityQuestion> questionsList)
        {
            foreach (EntityQuestion question in questionsList)
            {
                MapDelegates(question);
            }

            return questionsList;
        }

        /// <summary>
        /// Attaches GetMultipleChoices as the GetChoices delegate and calls it at once with
        /// QuestionId, so Choices is loaded eagerly rather than on first use.
        /// </summary>
        public static EntityMultipleChoice MapMultipleChoiceDelegates(EntityMultipleChoice multipleChoiceQuestion)
        {
            if (multipleChoiceQuestion != null)
            {
                multipleChoiceQuestion.GetChoices = GetMultipleChoices;
                multipleChoiceQuestion.Choices = multipleChoiceQuestion.GetChoices(multipleChoiceQuestion.QuestionId);
            }

            return multipleChoiceQuestion;
        }

        /// <summary>
        /// Follows the same pattern for matrices: columns are loaded before rows, each by the
        /// matrix's QuestionId, and both delegates stay attached.
        /// </summary>
        public static EntityMatrix MapMatrixDelegates(EntityMatrix matrixQuestion)
        {
            if (matrixQuestion != null)
            {
                matrixQuestion.GetColumns = GetMatrixColumn;
                matrixQuestion.Columns = matrixQuestion.GetColumns(matrixQuestion.QuestionId);

                matrixQuestion.GetRows = GetMatrixRow;
                matrixQuestion.Rows = matrixQuestion.GetRows(matrixQuestion.QuestionId);
            }

            return matrixQuestion;
        }
        #endregion
    }
}
