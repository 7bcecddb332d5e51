/*
 * Represents an organization with its mapped fields and an on-demand list of extended properties.
 * That list is loaded through the GetExtProps delegate, which the creating code assigns, only when
 * OrganizationId is positive, and it is kept once non-null. The Import classes carry organization
 * and membership data as plain strings keyed by external ids.
 */
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntityOrganization
    {
        #region Methods
        // GÈRE LE RETOUR DE LA LISTE DES EXTENDED PROPERTIES
        public Func<int, List<EntityExtentedProperty>> GetExtProps;
        #endregion

        #region Fields

        private List<EntityExtentedProperty> _extentedProperties;
        #endregion

        #region Proprietes
        /// <summary>
        /// Either org_id or organization_id can supply the id; it also drives ExtendedProperties
        /// loading and EntityOrganizationItemComparer equality.
        /// </summary>
        [DataNames("org_id", "organization_id")]
        public int OrganizationId { get; set; }

        [DataNames("project_id")]
        public int ProjectId { get; set; }

        [DataNames("label")]
        public string Label { get; set; }

        [DataNames("translatedlabel")]
        public string TranslatedLabel { get; set; }

        [DataNames("descr")]
        public string Description { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("parent_org")]
        public int ParentOrganisationId { get; set; }

        [DataNames("sortorg")]
        public int SortOrg { get; set; }

        [DataNames("ext_id")]
        public string ExtId { get; set; }

        [DataNames("illustration")]
        public string Illustration { get; set; }

        [DataNames("disabled")]
        public bool IsDisabled { get; set; }

        [DataNames("ddate")]
        public DateTime DisabledDate { get; set; }
        #endregion

        [DataNames("address")]
        public string Address { get; set; }

        [DataNames("ListId")]
        public int? ListId { get; set; }

        /// <summary>
        /// Appends the ExtId in parentheses whenever it is not null: Label North with ExtId 12
        /// gives North (12), while an empty ExtId still gives North ().
        /// </summary>
        public string LabelAndExtId => ExtId == null ? Label : Label + " (" + ExtId + ")";

        [DataNames("isthelowest")]
        public bool IsTheLowest { get; set; }

        public bool IsExternal
        {
            // Same internal prefix rule as messages: "JALTAREL_" ids are not external.
            get { return this != null && !string.IsNullOrWhiteSpace(ExtId) && !ExtId.StartsWith("JALTAREL_"); }
        }

        // Récupère la liste des propriétés étendues de l'organisation
        public List<EntityExtentedProperty> ExtendedProperties
        {
            get
            {
                // A null result from GetExtProps is not cached, so the delegate is called again on
                // each read until it returns a list.
                return _extentedProperties ?? (_extentedProperties =
                           OrganizationId > 0 && GetExtProps != null ? GetExtProps(OrganizationId) : null);
            }
        }
    }

    public class EntityOrganizationMemberImport
    {
        public string MemberExternalId { get; set; }
    }

    public class EntityOrganizationImport
    {
        public string ExternalId { get; set; }
        public string ParentExternalId { get; set; }
        public string Culture { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }

    }
}
