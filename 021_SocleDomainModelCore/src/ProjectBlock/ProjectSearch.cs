/*
 * Carries a project search, with optional filters on domain, owner and a list of ids, plus the
 * paging and sorting options the built specification takes over.
 */
using System.Collections.Generic;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Core.ProjectBlock
{
    public class ProjectSearch : IPagingOption, ISortingOption
    {
        public string Domain { get; set; }
        public int? OwnerId { get; set; }
        /// <summary>
        /// Project ids to keep; ProjectSpecification ignores it when it is null or empty instead of
        /// matching nothing.
        /// </summary>
        public List<int> Match { get; set; }

        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        public string SortingPropertyName { get; set; }
        public bool? Ascending { get; set; }

        public ProjectSearch()
            : base()
        {
            
        }

        public ProjectSearch CheckProperties()
        {
            // A null sort name becomes "project_id", while an empty string is kept as it is; the
            // same instance is returned so it can be passed inline.
            SortingPropertyName = SortingPropertyName ?? "project_id";
            return this;
        }
    }
}
