using kernel;
using galrovex;

namespace Entities
{
    /// <summary>
    /// Opinion-scale settings of a question. The scale runs from FromValue to LastValue, so 1 and 5
    /// give five steps. There are three labels for the low, middle and high end of the scale.
    /// </summary>
    public class EntityOpinionScale
    {
        /// <summary>
        /// Identifiant 
        /// </summary>
        [DataNames("QuestionId")]
        public int QuestionId { get; set; }

        /// <summary>
        /// Valeur de départ de l'échelle
        /// </summary>
        [DataNames("FromValue")]
        public int FromValue { get; set; }
        
        /// <summary>
        /// Dernière valeur de l'échelle
        /// </summary>
        [DataNames("LastValue")]
        public int LastValue { get; set; }
        
        /// <summary>
        /// Libellé du bas de l'échelle
        /// </summary>
        [DataNames("LowScaleLabel")]
        public string LowScaleLabel { get; set; }
        
        /// <summary>
        /// Libellé du milieu de l'échelle
        /// </summary>
        [DataNames("MediumScaleLabel")]
        public string MediumScaleLabel { get; set; }
        
        /// <summary>
        /// Libellé du haut de l'échelle
        /// </summary>
        [DataNames("HeightScaleLabel")]
        public string HeightScaleLabel { get; set; }
    }
}
