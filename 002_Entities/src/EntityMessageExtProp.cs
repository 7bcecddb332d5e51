using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Extended property value attached to a message. It is keyed by MessageId and the definition
    /// key.
    /// </summary>
    public class EntityMessageExtProp
    {
        /// <summary>
        /// Identifiant de la propriété étendue dans la table extended_property
        /// </summary>
        [DataNames("ep_id")]
        public int MessageExtPropId { get; set; }

        /// <summary>
        /// Identifiant du message
        /// </summary>
        [DataNames("message_id")]
        public int MessageId { get; set; }

        /// <summary>
        /// Identifiant de la propriété étendue dans la table extended_property_definition
        /// </summary>
        [DataNames("ep_key")]
        public string Key { get; set; }
        
        /// <summary>
        /// Valeur de la propriété
        /// </summary>
        [DataNames("ep_value")]
        public string Value { get; set; }
    }
}
