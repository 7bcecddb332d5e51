using System;
using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Allowed value of an extended property definition. Disabled hides a value without removing
    /// it, and AncestorId is kept as stored.
    /// </summary>
    public class EntityExtPropDefValue
    {
        #region [Properties]

        /// <summary>
        /// Identifiant de la valeur
        /// </summary>
        [DataNames("epd_value_id")]
        public int ExtPropDefValueId { get; set; }

        /// <summary>
        /// Clé de la propriété
        /// </summary>
        [DataNames("epdv_key")]
        public string Key { get; set; }

        /// <summary>
        /// Identifiant de la propriété
        /// </summary>
        [DataNames("epd_id")]
        public int ExtPropDefId { get; set; }

        /// <summary>
        /// Valeur
        /// </summary>
        [DataNames("epd_value")]
        public string Value { get; set; }

        /// <summary>
        /// Date de création
        /// </summary>
        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Traduction
        /// </summary>
        public string TranslatedLabel { get; set; }

        /// <summary>
        /// Valeur désactivée
        /// </summary>
        [DataNames("disabled")]
        public bool Disabled { get; set; }

        /// <summary>
        /// AncestorId
        /// </summary>
        [DataNames("AncestorId")]
        public int AncestorId { get; set; }
        #endregion
    }

    /// <summary>
    /// Shape of an allowed value read from an import file, given once per language through Culture.
    /// </summary>
    public class EntityExtPropDefValueImport
    {
        /// <summary>
        /// Valeur de la propriété étendue
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Langue de la valeur de la propriété étendue
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Nom de la langue rattachée
        /// </summary>
        public string Label { get; set; }
    }
}
