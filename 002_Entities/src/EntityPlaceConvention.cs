/*
 * Plain holder of a start date, an end date and an address.
 */
using System;

namespace Entities
{
    public class EntityPlaceConvention
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Adresse { get; set; }
    }
}
