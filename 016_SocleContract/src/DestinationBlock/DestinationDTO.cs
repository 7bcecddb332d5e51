/*
 * Abstract base for every destination contract, holding the id, project, author, text fields,
 * external id and creation date shared by the Sys and Aud variants.
 */
using System;
using System.Runtime.Serialization;

namespace Socle.Contract.DestinationBlock
{
    /// <summary>
    /// The KnownType list names all four subclasses, so a member or operation typed as
    /// DestinationDTO can carry any of them through DataContractSerializer. A subclass left out of
    /// this list would not be accepted in that position.
    /// </summary>
    [DataContract]
    [KnownType(typeof(SysDestinationDTO))]
    [KnownType(typeof(ShortSysDestinationDTO))]
    [KnownType(typeof(AudDestinationDTO))]
    [KnownType(typeof(ShortAudDestinationDTO))]
    public abstract class DestinationDTO
    {
        #region public attributes
        [DataMember]
        public Nullable<int> Id { get; set; }
        [DataMember]
        public Nullable<int> ProjectId { get; set; }
        [DataMember]
        public Nullable<int> AuthorId { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string ExternalId { get; set; }
        [DataMember]
        public Nullable<DateTime> CreationDate { get; set; }
        #endregion

    }
}
