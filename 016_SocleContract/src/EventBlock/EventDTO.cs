/*
 * Full event contract: it adds registrations, a linked short resource and a map of extra
 * properties to the short event fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Collections.Specialized;
using Socle.Contract.ResourceBlock;

namespace Socle.Contract.EventBlock
{
    [DataContract]
    public class EventDTO : ShortEventDTO
    {
        [DataMember]
        public List<EventRegistrationDTO> Registrations { get; set; }

        [DataMember]
        public ShortResourceDTO Resource { get; set; }

        [DataMember]
        public ListDictionary ExtProps { get; set; }

        /// <summary>
        /// Both collections start empty here. The linked Resource stays null until it is set.
        /// </summary>
        public EventDTO() {
            Registrations = new List<EventRegistrationDTO>();
            ExtProps = new ListDictionary();
        }
    }
}
