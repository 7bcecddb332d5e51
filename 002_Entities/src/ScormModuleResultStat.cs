/*
 * Aggregate results over modules and users: counts, attempt, time and score figures, and a list of
 * per-user ScormUserStat rows.
 */
using System.Collections.Generic;
using kernel;

namespace Entities
{
    public class ScormModuleResultStat
    {
        /// <summary>
        /// Modules and UserName start empty; Statistics stays null until it is assigned.
        /// </summary>
        public Dictionary<int, string> Modules { get; set; } = new Dictionary<int, string>();
        public int NumberModule { get; set; }
        public int NumberUser { get; set; }
        public List<string> UserName { get; set; } = new List<string>();
        public double SumAttemps { get; set; }
        public double AverageAttemps { get; set; }
        /// <summary>
        /// Times are held as strings, while attempts and scores are doubles.
        /// </summary>
        public string AverageTime { get; set; }
        public string SumTime { get; set; }
        public double BestScore { get; set; }
        public double AverageScore { get; set; }
        public double AverageUserSucceed { get; set; }
        public List<ScormUserStat> Statistics { get; set; }
    }
}
