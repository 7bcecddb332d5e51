using System;
using System.Linq.Expressions;

namespace Seedwork.DomainModel.Specifications
{
    /// <summary>
    /// Matches everything and holds the search's paging and sorting; the searches implement both
    /// options, so a single parameter serves the two.
    /// </summary>
    public class TrueSpecification<T> : Specification<T> where T : class
    {
        private readonly IPagingOption _options;

        public TrueSpecification(IPagingOption options)
        {
            _options = options;
        }

        public override Expression<Func<T, bool>> SatisfiedBy()
        {
            return x => true;
        }

        public override IPagingOption PaginedBy()
        {
            return _options;
        }

        public override ISortingOption SortedBy()
        {
            return _options as ISortingOption;
        }
    }
}
