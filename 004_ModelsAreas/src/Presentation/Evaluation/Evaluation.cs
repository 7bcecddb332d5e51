/*
 * Carries one member's answers to an evaluation placed in a resource, plus the details needed to
 * show that evaluation; answers are split into four lists by question kind, and each item points
 * back to its question by QuestionId.
 */
using Entities;
using kernel.Enums;
using System.Collections.Generic;

namespace Models.Areas.Presentation.Evaluation
{
    /// <summary>
    /// Holds every answer of one submission; EvaluationInResourceId and ProjectMemberId together
    /// say which evaluation was answered and by whom.
    /// </summary>
    public class VMEvaluationResponse
    {
        public int EvaluationInResourceId { get; set; }
        public int ProjectMemberId { get; set; }
        public List<VMEvaluationChoiceResponse> ChoiceResponses { get; set; }
        public List<VMEvaluationMatrixResponse> MatrixResponses { get; set; }
        public List<VMEvaluationScalResponse> ScalResponses { get; set; }
        public List<VMEvaluationTextResponse> TextResponses { get; set; }
        public int Duration { get; set; }
    }

    public class VMEvaluationDetails
    {
        public int ResourceId { get; set; }
        public int EvaluationInResourceId { get; set; }
        public int ProjectMemberId { get; set; }
        public string ResourceTitle { get; set; }
        public string EvaluationText { get; set; }
        public string UserName { get; set; }
        public List<EntityQuestion> Questions { get; set; }
    }

    public class VMEvaluationChoiceResponse
    {
        public int QuestionId { get; set; }
        public int ChoiceId { get; set; }
    }

    public class VMEvaluationMatrixResponse
    {
        /// <summary>
        /// Names one cell of a matrix question by its column and row ids.
        /// </summary>
        public int QuestionId { get; set; }
        public int ColumnId { get; set; }
        public int RowId { get; set; }
    }

    public class VMEvaluationScalResponse
    {
        public int QuestionId { get; set; }
        public int Value { get; set; }
    }

    public class VMEvaluationTextResponse
    {
        public int QuestionId { get; set; }
        public string Text { get; set; }
    }
}
