/*
 * Summary organisation record with identity, label, sort order, description, disabled state and
 * date, address, a linked destination, and its place in the tree through AncestorId and RootId.
 * The KnownType entry lets a member typed ShortOrganisationDTO carry a full OrganisationDTO. An
 * accompanying comparer treats two records as the same organisation when their Ids match.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Socle.Contract.OrganisationBlock
{
    [DataContract]
    [KnownType(typeof(OrganisationDTO))]
    public class ShortOrganisationDTO
    {
        #region public attributes
        [DataMember]
        public Nullable<int> Id { get; set; }
        [DataMember]
        public Nullable<int> ProjectId { get; set; }
        [DataMember]
        public string Label { get; set; }
        [DataMember]
        public Nullable<DateTime> CreationDate { get; set; }
        [DataMember]
        public Nullable<int> Sort { get; set; }
        [DataMember]
        public string ExternalId { get; set; }
        [DataMember]
        public string Illustration { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public Nullable<bool> Disabled { get; set; }
        [DataMember]
        public Nullable<DateTime> DisabledDate { get; set; }
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public Nullable<int> DestinationId { get; set; }
        /// <summary>
        /// The tree position is given by ids rather than nested objects: AncestorId points one
        /// level up and RootId points to the top.
        /// </summary>
        [DataMember]
        public Nullable<int> AncestorId { get; set; }
        [DataMember]
        public Nullable<int> RootId { get; set; }
        #endregion
    }

    /// <summary>
    /// Compares organisations only by Id and ignores every other field, for use with Distinct,
    /// HashSet or dictionaries. For example, Distinct over Ids 1, 1, null and null yields two
    /// items. Two null Ids compare equal under Nullable's ==, and both hash to 0.
    /// </summary>
    public class ShortOrganisationDTOEqualityComparer : IEqualityComparer<ShortOrganisationDTO>
    {
        #region Methods
        public bool Equals(ShortOrganisationDTO x, ShortOrganisationDTO y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(ShortOrganisationDTO obj)
        {
            return obj.Id.GetHashCode();
        }
        #endregion
    }
}
