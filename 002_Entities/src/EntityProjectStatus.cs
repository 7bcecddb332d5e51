/*
 * A status row holding one label per language, with Label picking the one that fits a culture
 * code.
 */
using System;

namespace Entities
{
    public class EntityProjectStatus
    {
        [DataNames("status_id")]
        public string StatusId { get; set; }

        [DataNames("label_en")]
        public string Label_en { get; set; }

        [DataNames("label_fr")]
        public string Label_fr { get; set; }

        [DataNames("label_es")]
        public string Label_es { get; set; }

        [DataNames("label_nl")]
        public string Label_nl { get; set; }

        [DataNames("label_zh")]
        public string Label_zh { get; set; }

        /// <summary>
        /// Get the label according to the current culture.
        /// </summary>
        /// <returns></returns>
        public string Label(string currentCulture)
        {
            // currentCulture must not be null. Matching ignores case but needs the exact
            // two-letter code: "FR" gives Label_fr, while "fr-FR" or any other code falls back to
            // Label_en.
            switch (currentCulture.ToLower())
            {
                case "en":
                    return Label_en;

                case "fr":
                    return Label_fr;

                case "es":
                    return Label_es;

                case "nl":
                    return Label_nl;

                case "zh":
                    return Label_zh;

                default:
                    return Label_en;
            }
        }
    }
}
