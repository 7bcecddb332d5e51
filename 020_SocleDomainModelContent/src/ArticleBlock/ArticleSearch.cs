/*
 * Article search filters plus paging and sorting options, consumed by
 * ArticleSpecification.SearchArticle.
 */
using System;
using System.Collections.Generic;

using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Content.ArticleBlock
{
    public class ArticleSearch : IPagingOption, ISortingOption
    {
        public Int32? ProjectId { set; get; }
        public String ExternalId { set; get; }
        public Int32? NotificationProjectMemberId { set; get; }
        public Int32? NotificationDestinationId { set; get; }
        public List<Int32> Match { set; get; }

        public Int32? PageIndex { set; get; }
        public Int32? PageSize { set; get; }

        public String SortingPropertyName { set; get; }
        public Boolean? Ascending { set; get; }

        public ArticleSearch()
        {
            // Match starts empty, which the specification reads as no id filter.
            this.Match = new List<Int32>();
        }

        /// <summary>
        /// Defaults the sort property to "message_id" only when none was given, and returns the
        /// same instance so it can be passed on inline.
        /// </summary>
        public ArticleSearch CheckProperties()
        {
            this.SortingPropertyName = this.SortingPropertyName ?? "message_id";
            return this;
        }
    }
}
