using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Extended property value attached to a capsule. It is keyed by IdeaId and the definition key.
    /// </summary>
    public class EntityIdeaExtProp
    {
        /// <summary>
        /// Identifiant de la propriété étendue dans la table extended_property
        /// </summary>
        [DataNames("ep_id")]
        public int IdeaExtPropId { get; set; }

        /// <summary>
        /// Identifiant de l'idée
        /// </summary>
        [DataNames("idea_id")]
        public int IdeaId { get; set; }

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
