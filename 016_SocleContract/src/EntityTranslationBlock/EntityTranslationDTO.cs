/*
 * Carries one translation of an entity: a label and a description for a culture string, identified
 * by a nullable Id.
 */
using System;
using System.Runtime.Serialization;


namespace Socle.Contract.EntityTranslationBlock
{
    public class EntityTranslationDTO
    {
        #region public attributes
        [DataMember]
        public Nullable<int> Id { get; set; }
		[DataMember]
        public string Culture { get; set; }
		[DataMember]
        public string Label { get; set; }
		[DataMember]
        public string Description { get; set; }
        #endregion
    }
}
