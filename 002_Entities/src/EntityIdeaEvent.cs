/*
 * Carries one record that joins an idea with the event it belongs to and a member's registration
 * and tag data, filled from the source names given in each DataNames tag. Everything is a settable
 * property except DateTitle, which is recomputed on every read from the two dates.
 */
using System;

namespace Entities
{
    public class EntityIdeaEvent
    {
        [DataNames("idea_id")]
        public int IdeaId { get; set; }

        [DataNames("title")]
        public string IdeaTitle { get; set; }

        [DataNames("illustration")]
        public string Illustration { get; set; }

        [DataNames("descr")]
        public string Description { get; set; }

        /// <summary>
        /// Lists two source names, status and regStatus; the property starts as NOT DEFINED until
        /// something assigns it.
        /// </summary>
        [DataNames("status", "regStatus")]
        public string Status { get; set; } = "NOT DEFINED";


        [DataNames("vote")]
        public int Evaluation { get; set; }

        [DataNames("message_id")]
        public int EventId { get; set; }

        [DataNames("messageTitle")]
        public string EventTitle { get; set; }

        [DataNames("startdate")]
        public DateTime StartDate { get; set; }

        [DataNames("enddate")]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Joins the current culture's short-date forms of StartDate and EndDate with " - "; an
        /// unset date shows as DateTime.MinValue.
        /// </summary>
        public string DateTitle { get { return StartDate.ToShortDateString() + " - " + EndDate.ToShortDateString(); } }

        [DataNames("location")]
        public string Location { get; set; }

        [DataNames("event_type")]
        public string Type { get; set; }

        [DataNames("event_capacity")]
        public int Capacity { get; set; }

        [DataNames("isUpcoming")]
        public bool IsUpcoming { get; set; }

        [DataNames("remaining_places")]
        public int RemainingPlaces { get; set; }

        [DataNames("ParentId")]
        public int ParentId { get; set; }

        [DataNames("registration_id")]
        public int RegistrationId { get; set; }

        [DataNames("regStatusSort")]
        public int StatusNumber { get; set; }

        [DataNames("regStatusDate")]
        public DateTime RegistrationDate { get; set; }

        [DataNames("tag_id")]
        public int TagId { get; set; }

        [DataNames("label")]
        public string TagLabel { get; set; }

        [DataNames("CommunityEnabled")]
        public bool? CommunityEnabled { get; set; }
    }
}
