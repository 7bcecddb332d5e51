/*
 * Carries the filters, paging, row limit and sort order for querying ResourceTraining records.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Seedwork.DomainModel.Specifications;
using Socle.CrossCutting.Enums;

namespace Socle.DomainModel.Course.ResourceTrainingBlock
{
    public class ResourceTrainingSearch : IPagingOption, ISortingOption
    {
        public int? ProjectMemberId { get; set; }
        public int? ResourceId { get; set; }
        public bool? IsExcluded { get; set; }
        public string Status { get; set; }
        public int? EventId { get; set; }
        public List<int> Match { get; set; }
        public List<string> MatchStatus { get; set; }

        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }

        public int? RowLimit { get; set; }

        public string SortingPropertyName { get; set; }
        public bool? Ascending { get; set; }


        /// <summary>
        /// Match and MatchStatus start as empty lists, so callers can add to them and test them
        /// without null checks.
        /// </summary>
        public ResourceTrainingSearch()
        {
            Match = new List<int>();
            MatchStatus = new List<string>();
        }


        /// <summary>
        /// Defaults the sort column to "ideaAsgn_id" only when none is given, and returns the same
        /// instance for chaining.
        /// </summary>
        public ResourceTrainingSearch CheckProperties()
        {
            SortingPropertyName = SortingPropertyName ?? "ideaAsgn_id";
            return this;
        }
    }
}
