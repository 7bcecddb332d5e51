/*
 * A connector row holding an Id, a ProjectId, a Domain and an AppCode flag, which is a bool.
 */
using kernel;

namespace Entities
{
    public class ScormConnector
    {
        [DataNames("Id")]
        public int Id { get; set; }

        [DataNames("ProjectId")]
        public int ProjectId { get; set; }

        [DataNames("Domain")]
        public string Domain { get; set; }

        [DataNames("AppCode")]
        public bool AppCode { get; set; }
    }
}
