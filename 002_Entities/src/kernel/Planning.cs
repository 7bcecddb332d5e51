/*
 * Groups planning events, place and instructor resources and unavailabilities as four lists. None
 * is created here, so each stays null until assigned.
 */
using System.Collections.Generic;

namespace kernel
{
    public class Planning
    {
        public List<Entities.Planning.PlanningElement> planningEvents { get; set; }
        public List<Entities.Planning.PlanningResource> placeResources { get; set; }
        public List<Entities.Planning.PlanningResource> instructorResources { get; set; }
        public List<Entities.Planning.PlanningElement> unavailibilities { get; set; }


    }
}
