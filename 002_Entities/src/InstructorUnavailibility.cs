/*
 * Period during which a project member is unavailable, given by an id, a project member id and
 * start and end dates. It can be built empty or from all four values at once.
 */
using kernel;
using kernel.Enums;
using galrovex;
using System;

namespace Entities
{
    public class InstructorUnavailibility
    {

        #region Public property
        public int Id { get; set; }
        public int PmId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Leaves both dates at DateTime.MinValue and both ids at 0.
        /// </summary>
        public InstructorUnavailibility() { }

        /// <summary>
        /// Stores the four values exactly as passed; the order of start and end is not compared.
        /// </summary>
        public InstructorUnavailibility(int _id, int _pmId, DateTime _startDate, DateTime _endDate)
        {
            this.Id = _id;
            this.PmId = _pmId;
            this.StartDate = _startDate;
            this.EndDate = _endDate;
        }
        #endregion
    }
}
