/*
 * An objective row linked by UserStatId, with its name, status and score all held as strings, plus
 * creation and update dates.
 */
using System;

namespace Entities
{
    public class ScormObjective
    {
        [DataNames("Id")]
        public Nullable<int> Id { get; set; }
        [DataNames("UserStatId")]
        public Nullable<int> UserStatId { get; set; }
        [DataNames("Status")]
        public string Status { get; set; }
        [DataNames("Name")]
        public string Name { get; set; }
        [DataNames("Score")]
        public string Score { get; set; }
        [DataNames("CreationDate")]
        public DateTime CreationDate { get; set; }
        [DataNames("UpdateDate")]
        public DateTime UpdateDate { get; set; }

        public ScormObjective() { }
        /// <summary>
        /// Leaves Id null and both dates at DateTime.MinValue, because this constructor does not
        /// set them.
        /// </summary>
        public ScormObjective(int _userStatId, string _status, string _score, string _name)
        {
            UserStatId = _userStatId;
            Status = _status;
            Score = _score;
            Name = _name;
        }
    }
}
