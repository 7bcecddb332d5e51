/*
 * Resource search filters with paging and sorting options, read by
 * ResourceSpecification.SearchResource.
 */
using System;
using System.Collections.Generic;

using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Content.ResourceBlock
{
    public class ResourceSearch : IPagingOption, ISortingOption
    {
        public Int32? ProjectId { set; get; }
        public String ExternalId { set; get; }
        public List<Int32> Match { set; get; }

        public Int32? PageIndex { set; get; }
        public Int32? PageSize { set; get; }

        public String SortingPropertyName { set; get; }
        public Boolean? Ascending { set; get; }

        public ResourceSearch()
        {
            this.Match = new List<Int32>();
        }

        /// <summary>
        /// Sets the sort property to "idea_id" when none is given and returns this instance for
        /// inline use; an empty Match list means no id filter.
        /// </summary>
        public ResourceSearch CheckProperties()
        {
            this.SortingPropertyName = this.SortingPropertyName ?? "idea_id";
            return this;
        }
    }
}
