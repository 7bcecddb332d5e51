/*
 * Per-session progress for a SCORM user: location, status, suspend data, score, time spent,
 * completion and success, mostly as strings, plus the member, course, user name and agent. The two
 * filling constructors set different subsets of these.
 */
using System;

namespace Entities
{
    public class ScormUserStat
    {
        [DataNames("Id")]
        public Nullable<int> Id { get; set; }
        [DataNames("SessionId")]
        public int SessionId { get; set; }
        [DataNames("Location")]
        public string Location { get; set; }
        [DataNames("Status")]
        public string Status { get; set; }
        [DataNames("Suspend")]
        public string Suspend { get; set; }
        /// <summary>
        /// Score, TimeSpent, Completion and Success are strings, so no parsing or range check
        /// happens here.
        /// </summary>
        [DataNames("Score")]
        public string Score { get; set; }
        [DataNames("TimeSpent")]
        public string TimeSpent { get; set; }
        [DataNames("Data")]
        public string Data { get; set; }
        [DataNames("StartDate")]
        public DateTime StartDate { get; set; }
        [DataNames("Completion")]
        public string Completion { get; set; }
        [DataNames("Success")]
        public string Success { get; set; }
        [DataNames("PMemberId")]
        public int PMemberId { get; set; }
        [DataNames("CourseId")]
        public int CourseId { get; set; }
        /// <summary>
        /// DataNames is given two names here, "UserName" and "Name", unlike every other property in
        /// this class.
        /// </summary>
        [DataNames("UserName", "Name")]
        public string UserName { get; set; }
        /// <summary>
        /// No constructor sets EndDate, so it stays null unless assigned.
        /// </summary>
        [DataNames("EndDate")]
        public DateTime? EndDate { get; set; }
        [DataNames("UserAgent")]
        public string UserAgent { get; set; }

        public ScormUserStat()
        {
        }

        /// <summary>
        /// Fills the session fields and UserAgent; PMemberId and CourseId stay 0, and UserName
        /// stays null.
        /// </summary>
        public ScormUserStat(Nullable<int> _id, int _sessionId, string _location, string _status, string _suspend, string _score, string _timespent, string _data, DateTime _startDate, string _completion, string _success, string _userAgent)
        {
            Id = _id;
            SessionId = _sessionId;
            Location = _location;
            Status = _status;
            Suspend = _suspend;
            Score = _score;
            TimeSpent = _timespent;
            Data = _data;
            StartDate = _startDate;
            Completion = _completion;
            Success = _success;
            UserAgent = _userAgent;
        }

        /// <summary>
        /// Fills the session fields plus PMemberId, CourseId and UserName, but not UserAgent, which
        /// stays null.
        /// </summary>
        public ScormUserStat(Nullable<int> _id, int _sessionId, string _location, string _status, string _suspend, string _score, string _timespent, string _data, DateTime _startDate, string _completion, string _success, int _pMemberId, int _courseId, string _userName)
        {
            Id = _id;
            SessionId = _sessionId;
            Location = _location;
            Status = _status;
            Suspend = _suspend;
            Score = _score;
            TimeSpent = _timespent;
            Data = _data;
            StartDate = _startDate;
            Completion = _completion;
            Success = _success;
            PMemberId = _pMemberId;
            CourseId = _courseId;
            UserName = _userName;
        }
    }
}
