using System;
using System.Linq.Expressions;

namespace Seedwork.DomainModel.Specifications
{
    public interface ISpecification<T> where T : class
    {
        /// <summary>
        /// The filter, as an expression the queries pass to Where so it runs in the database.
        /// </summary>
        Expression<Func<T, bool>> SatisfiedBy();

        IPagingOption PaginedBy();

        ISortingOption SortedBy();
    }
}
