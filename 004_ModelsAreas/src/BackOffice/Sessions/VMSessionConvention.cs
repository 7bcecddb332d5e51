/*
 * Holds the convention state of one resource in one session: whether it was sent and whether it
 * was signed.
 */
using Newtonsoft.Json;

namespace Models.Areas.BackOffice.Sessions
{
    public class VMSessionConvention
    {
        public int SessionId { get; set; }

        public int ResourceId { get; set; }

        public bool ConventionSent { get; set; }

        public bool ConventionSigned { get; set; }
        
    }
}
