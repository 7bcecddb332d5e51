/*
 * Defines chart data for evaluation results, one class per question kind: scale, choices, long
 * text and matrix. Each carries the response total, member count, order, id and title, then the
 * shape its chart needs: parallel Labels and Data arrays, a list of text answers, or matrix cells.
 */
using System.Collections.Generic;

namespace Models.Areas.BackOffice.Evaluation
{
    /// <summary>
    /// Scale chart; Average is a double kept apart from the decimal Data values.
    /// </summary>
    public class VMEvaluationsScalChart
    {
        /// <summary>
        /// TotalResponses is a decimal while MemberCount is an int.
        /// </summary>
        public decimal TotalResponses { get; set; }
        public int MemberCount { get; set; }
        public double Average { get; set; }
        public int Order { get; set; }
        /// <summary>
        /// MinYValue and MaxYValue give the y-axis range.
        /// </summary>
        public int MinYValue { get; set; }
        public int MaxYValue { get; set; }
        public int Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Labels and Data are parallel arrays: Labels[i] names the bar whose value is Data[i], so
        /// both must have the same length.
        /// </summary>
        public string[] Labels { get; set; }
        public decimal[] Data { get; set; }
    }

    public class VMEvaluationsChoicesChart
    {
        public decimal TotalResponses { get; set; }
        public int MemberCount { get; set; }
        public int Order { get; set; }
        public int MinYValue { get; set; }
        public int MaxYValue { get; set; }
        public int Id { get; set; }
        public string Title { get; set; }
        public string[] Labels { get; set; }
        /// <summary>
        /// Colors follows the same index as Labels and Data, one color per bar.
        /// </summary>
        public string[] Colors { get; set; }
        public decimal[] Data { get; set; }
        /// <summary>
        /// Held as a string, not a bool, so it is passed on as text.
        /// </summary>
        public string IsMultipleSelection { get; set; }
    }

    public class VMEvaluationsLongTextChart
    {
        
        public decimal TotalResponses { get; set; }
        public int MemberCount { get; set; }
        public int Order { get; set; }
        public int Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Free-text answers listed one by one instead of counted.
        /// </summary>
        public List<VMAnswer> Answers { get; set; }
    }

    public class VMEvaluationsMatrixChart
    {
        public decimal TotalResponses { get; set; }
        public int MemberCount { get; set; }
        public int Order { get; set; }
        public int Id { get; set; }
        public string Title { get; set; }
        public string[] Columns { get; set; }
        public string[] Rows { get; set; }
        /// <summary>
        /// One VMMatrixAnswer per cell, located by its column and row values.
        /// </summary>
        public VMMatrixAnswer[] Answers { get; set; }
    }  

    public class VMAnswer
    {
        public string Text { get; set; }
        public string AnswerDate { get; set; }

    }
    
    /// <summary>
    /// One matrix cell: x and y are its column and row names, v its value.
    /// </summary>
    public class VMMatrixAnswer
    {
        public string x { get; set; }
        public string y { get; set; }
        public decimal v { get; set; }

    }
}
