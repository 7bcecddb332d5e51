/*
 * Carries a competency over WCF. Its translated properties pick the entry in Translations whose
 * culture equals Culture, and fall back to the untranslated Label or Description when none
 * matches.
 */
using Socle.Contract.EntityTranslationBlock;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Socle.Contract.CompetencyBlock
{
    [DataContract]
    public class CompetencyDTO
    {
        [DataMember]
        public int? Id { get; set; }

        [DataMember]
        public string Label { get; set; }

        [DataMember]
        public DateTime? CreationDate { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }
        /// <summary>
        /// Translations and Culture have no DataMember attribute, so they are not serialized and
        /// must be set locally before the translated properties are read.
        /// </summary>
        public IEnumerable<EntityTranslationDTO> Translations { get; set; }
        public string Culture { get; set; }
        public string TranslatedLabel
        {
            get
            {
                // Falls back to Label when Translations is null or no entry's culture equals
                // Culture. For example, an "fr" Culture with only an "en" entry, or a null
                // Culture, returns Label.
                if (Translations == null || Translations.Where(x => x.Culture.Equals(Culture)).FirstOrDefault() == null)
                    return Label;

                // The first match wins, so a duplicate entry for the same culture is ignored.
                return Translations.Where(x => x.Culture.Equals(Culture)).First().Label;
            }
        }

        public string TranslatedDescription
        {
            get
            {
                // The test matches TranslatedLabel's, so a matching entry's Description is
                // returned even when it is null.
                if (Translations == null || Translations.Where(x => x.Culture.Equals(Culture)).FirstOrDefault() == null)
                    return Description;

                return Translations.Where(x => x.Culture.Equals(Culture)).First().Description;
            }
        }
    }
}
