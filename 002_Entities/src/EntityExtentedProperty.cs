using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Extended property key and value as read from a query. The second name in each DataNames
    /// attribute lets the same class map result sets that use shorter column names.
    /// </summary>
    public class EntityExtentedProperty
    {
        /// <summary>
        /// Identifiant
        /// </summary>
        [DataNames("ep_key", "key")]
        public string Key { get; set; }

        /// <summary>
        /// Valeur
        /// </summary>
        [DataNames("ep_value", "value")]
        public string Value { get; set; }

        /// <summary>
        /// Valeur traduite
        /// </summary>
        [DataNames("TranslatedValue")]
        public string TranslatedValue { get; set; }

        /// <summary>
        /// Traduction
        /// </summary>
        [DataNames("translatedlabel")]
        public string TranslatedLabel { get; set; }

        /// <summary>
        /// Identifiant de la propriété dans la table extended_property_definition
        /// </summary>
        [DataNames("epd_id", "id")]
        public int? ExtPropDefId { get; set; }

        /// <summary>
        /// Id de la famille
        /// </summary>
        [DataNames("FamilyId")]
        public int? FamilyId { get; set; }

        /// <summary>
        /// Titre de la famille
        /// </summary>
        [DataNames("FamilyTitle")]
        public string FamilyTitle { get; set; }
    }
}
