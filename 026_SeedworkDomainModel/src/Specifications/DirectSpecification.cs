/*
 * A specification built around a single filter expression, stored at construction and returned as
 * the same instance on every SatisfiedBy call.
 */
using System;
using System.Linq.Expressions;

namespace Seedwork.DomainModel.Specifications
{
    public class DirectSpecification<T> : Specification<T> where T : class
    {
        private readonly Expression<Func<T, bool>> _criteria;

        public DirectSpecification(Expression<Func<T, bool>> criteria)
        {
            _criteria = criteria;
        }

        public override Expression<Func<T, bool>> SatisfiedBy()
        {
            return _criteria;
        }
    }
}
