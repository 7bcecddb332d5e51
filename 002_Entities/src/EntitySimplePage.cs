/*
 * Simple page record with title, code, description, project, layout and two mode flags, each
 * tagged with a DataNames string. ExtendedProperties loads once through the GetExtProps delegate
 * field, keyed by the page id. The delegate must be assigned before the first read for the load to
 * happen.
 */
using kernel;
using kernel.Enums;
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntitySimplePage
    {
        /// <summary>
        /// Takes only the page id, with no culture argument, unlike the extended-property loader on
        /// EntityPMember.
        /// </summary>
        public Func<int, List<EntityExtentedProperty>> GetExtProps;

        private List<EntityExtentedProperty> _extentedProperties;

        #region Propreties
        [DataNames(new string[] { "Id" })]
        public int? Id { get; set; }
        [DataNames(new string[] { "Title" })]
        public string Title { get; set; }
        [DataNames(new string[] { "Code" })]
        public string Code { get; set; }
        [DataNames(new string[] { "Description" })]
        public string Description { get; set; }
        [DataNames(new string[] { "ProjectId" })]
        public int ProjectId { get; set; }
        [DataNames(new string[] { "GuestMode" })]
        public bool GuestMode { get; set; }
        [DataNames(new string[] { "Layout" })]
        public string Layout { get; set; }
        [DataNames(new string[] { "ConnectedMode" })]
        public bool ConnectedMode { get; set; }
        #endregion

        #region Computed properties
        public List<EntityExtentedProperty> ExtendedProperties
        {
            get
            {
                // Loads only when the cache is empty, Id has a value above 0 and a loader is
                // assigned; otherwise the current cache, possibly null, is returned. The int cast
                // follows the null check. A null result is not cached, so the next read calls the
                // loader again.
                if (this._extentedProperties == null && this.Id != null && this.Id > 0 && this.GetExtProps != null)
                {
                    this._extentedProperties = this.GetExtProps((int) this.Id);
                }

                return this._extentedProperties;
            }
        }
        #endregion
    }
}
