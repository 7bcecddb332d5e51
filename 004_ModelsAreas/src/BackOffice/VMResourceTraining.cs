/*
 * Holds a title and a date range for resource training.
 */
using Models.Areas.Shared;
using System.Web;

namespace Models.Areas.BackOffice
{
    public class VMResourceTraining
    {
        public VMTitle Title { get; set; }
        public VMDatePickerFromTo DateRange { get; set; }    
    }
}
