using System;
using kernel;
using kernel.Enums;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Definition of an extended property for a project. Key is its identifier, Kind and the
    /// Is*Public flags say where it may be used, and FamilyId groups it with other definitions.
    /// </summary>
    public class EntityExtPropDef
    {
        #region [Properties]

        /// <summary>
        /// Identifiant de la propriété
        /// </summary>
        [DataNames("epd_id")]
        public int ExtPropDefId { get; set; } = 0;

        /// <summary>
        /// Identifiant du projet
        /// </summary>
        [DataNames("project_id")]
        public int ProjectId { get; set; }

        /// <summary>
        /// Identifiant de la propriété étendue
        /// </summary>
        [DataNames("epd_key", "ep_key")]
        public string Key { get; set; }

        /// <summary>
        /// Type (string, float, int)
        /// </summary>
        [DataNames("epd_type")]
        public string Type { get; set; }

        /// <summary>
        /// Valeur (nom)
        /// </summary>
        [DataNames("epd_label", "ep_value")]
        public string Label { get; set; }

        /// <summary>
        /// traduction
        /// </summary>
        [DataNames("translatedlabel")]
        public string TranslatedLabel { get; set; }

        /// <summary>
        /// Date de création de la propriété
        /// </summary>
        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Peut utiliser en listing public
        /// </summary>
        [DataNames("isIdeaPublic")]
        public bool IsIdeaPublic { get; set; }

        /// <summary>
        /// Peut utiliser en listing public
        /// </summary>
        [DataNames("isArticlePublic")]
        public bool IsArticlePublic { get; set; }

        /// <summary>
        /// Peut utiliser sur les événements
        /// </summary>
        [DataNames("isEventPublic")]
        public bool IsEventPublic { get; set; }

        /// <summary>
        /// Peut utiliser sur les membres du projet
        /// </summary>
        [DataNames("isPMPublic")]
        public bool IsPMPublic { get; set; }

        /// <summary>
        /// Mandatory
        /// </summary>
        [DataNames("Mandatory")]
        public bool Mandatory { get; set; }

        /// <summary>
        /// Forcé en apprentissage
        /// </summary>
        [DataNames("ForcedInLearn")]
        public bool ForcedInLearn { get; set; }

        /// <summary>
        /// Genre de la propriété
        /// </summary>
        [DataNames("Kind")]
        public ExtPropDefKind Kind { get; set; }

        /// <summary>
        /// AncestorId
        /// </summary>
        [DataNames("AncestorId")]
        public int AncestorId { get; set; }

        /// <summary>
        /// Filtre de recherche
        /// </summary>
        [DataNames("IsSearchFilter")]
        public bool IsSearchFilter { get; set; }

        /// <summary>
        /// Filtre de recherche pour les participants
        /// </summary>
        [DataNames("IsSearchFilterGuest")]
        public bool IsSearchFilterGuest { get; set; }

        /// <summary>
        /// Modifiable ou non par le pilote
        /// </summary>
        [DataNames("Editable")]
        public bool Editable { get; set; }

        /// <summary>
        /// Identifiant externe
        /// </summary>
        [DataNames("ext_id")]
        public string ExtId { get; set; }

        /// <summary>
        /// Clé sans accent des champs dans la base de données
        /// </summary>
        public string KeyWithoutDiacritics => string.IsNullOrWhiteSpace(Key) ? Key : Utils.removeDiacritics(Key).Replace(" ", "_").Replace("/", "");

        /// <summary>
        /// Identifiant de la famille dans laquelle la définition est
        /// </summary>
        [DataNames("family_id")]
        public int? FamilyId { get; set; }

        /// <summary>
        /// Affichée dans les rapports
        /// </summary>
        [DataNames("DisplayInReport")]
        public bool DisplayInReport { get; set; }

        /// <summary>
        /// True only when Key begins with "SYS_". The match is culture-sensitive and
        /// case-sensitive, and a null Key gives false.
        /// </summary>
        public bool IsSystem => Key?.StartsWith("SYS_") ?? false;
        /// <summary>
        /// DefaultValue and Value have no DataNames attribute, so they are set by code rather than
        /// mapped from a row.
        /// </summary>
        public string DefaultValue { get; set; }
        public string Value{ get; set; }

        /// <summary>
        /// Ordre de tri
        /// </summary>
        [DataNames("SortOrder")]
        public int SortOrder { get; set; } = 0;
        #endregion

        /// <summary>
        /// Shallow copy. Every field is a value type, an enum or a string, so setting a property on
        /// the copy does not change the original. A reference-type field added later would be
        /// shared between both.
        /// </summary>
        public EntityExtPropDef ExtPropDefCopy()
        {
            return (EntityExtPropDef)MemberwiseClone();
        }
    }

    /// <summary>
    /// Shape of a definition read from an import file. The flag fields hold text such as true or
    /// false and must be parsed. FamilyExternalId points to a family by its external id, not by its
    /// numeric id.
    /// </summary>
    public class EntityExtPropDefImport
    {
        /// <summary>
        /// Identifiant externe de la définition
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Langue de la définition
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Nom de la définition
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Clé de la définition utilisé dans les fichiers de config
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Type de la définition
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Vrai si obligatoire sur la définition, chaîne
        /// </summary>
        public string Mandatory { get; set; }

        /// <summary>
        /// Vrai si la propriété étendue est défini par l'administrateur et peut être modifiée
        /// </summary>
        public string Editable { get; set; }

        /// <summary>
        /// Titre de la section dans laquelle la définition se retrouve
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Destination de la définition (message, idea)
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// Affichée en dehors du formulaire, chaîne
        /// </summary>
        public string DisplayOutsideForm { get; set; }

        /// <summary>
        /// Peut être utilisé dans le filtre de recherche, chaîne
        /// </summary>
        public string EnableForSearch { get; set; }

        /// <summary>
        /// Forcé en apprentissage, chaîne
        /// </summary>
        public string ForcedInLearn { get; set; }

        /// <summary>
        /// Identifiant externe de la famille à laquelle la définition est rattachée
        /// </summary>
        public string FamilyExternalId { get; set; }

        /// <summary>
        /// Affiché dans les rapports, chaîne
        /// </summary>
        public string DisplayedInReport { get; set; }
    }
}
