/*
 * Pairs a resource id with a VMEntityList of lists and a table of the lists already assigned.
 */
using Entities;
using Models.Areas.Shared;

namespace Models.Areas.BackOffice
{
    public class VMAssignList
    {
        public int ResourceId { get; set; }
        public VMEntityList Lists { get; set; }
        public VMBootstrapDataTable AssignedList { get; set; }
    }
}
