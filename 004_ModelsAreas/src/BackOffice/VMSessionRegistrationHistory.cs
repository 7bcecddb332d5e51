/*
 * Holds the filters for the request history: a title, a date range and an only-my-requests
 * checkbox, plus the rules for allowed actions.
 */
using System.Web;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice
{
    //Historique des demandes au RH
    public class VMSessionRegistrationHistory
    {
        public VMTitle Title { get; set; }
        public VMDatePickerFromTo DateRange { get; set; }
        public VMCheckbox OnlyMyRequest { get; set; }
        public VMSessionRegistrationHistoryRules Rules { get; set; }
    }

    /// <summary>
    /// Holds per-user permissions that apply to the history screen.
    /// </summary>
    public class VMSessionRegistrationHistoryRules
    {
        /// <summary>
        /// False by default until a caller sets it.
        /// </summary>
        public bool CanRequestCancellation { get; set; }
    }
}
