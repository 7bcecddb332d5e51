using System;

namespace Entities
{
    /// <summary>
    /// Period when an instructor cannot be scheduled; it spans from StartDate to EndDate, both full
    /// date-time values.
    /// </summary>
    public class EntityInstructorUnavailability
    {
        /// <summary>
        /// Instructor unavailability unique identifier
        /// </summary>

        [DataNames("Id")]
        public int ID { get; set; }

        /// <summary>
        /// Project member unique identifier
        /// </summary>

        [DataNames("Pm_id")]
        public int PMemberID { get; set; }

        /// <summary>
        /// Unavailability start date
        /// </summary>

        [DataNames("StartDate")]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Unavailability end date
        /// </summary>

        [DataNames("EndDate")]
        public DateTime EndDate { get; set; }

    }
}
