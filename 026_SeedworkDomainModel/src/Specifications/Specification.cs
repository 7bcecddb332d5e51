/*
 * Specifications describe a query as a filter lambda, plus optional paging and sorting options
 * that a caller reads through PaginedBy and SortedBy. The & operator wraps two specifications in
 * an AndSpecification. Its filter merges both lambdas into one that shares the left lambda's
 * parameter, using ParameterRebinder to rewrite the right body.
 */
using System;
using System.Linq.Expressions;

namespace Seedwork.DomainModel.Specifications
{
    public abstract class Specification<T> : ISpecification<T> where T : class
    {
        public abstract Expression<Func<T, bool>> SatisfiedBy();

        /// <summary>
        /// Null is the default for both paging and sorting and means the specification sets no
        /// option, so callers must handle null.
        /// </summary>
        public virtual IPagingOption PaginedBy()
        {
            return null;
        }

        public virtual ISortingOption SortedBy()
        {
            return null;
        }

        /// <summary>
        /// Both filters must hold; paging and sorting come from the left operand, which is the
        /// TrueSpecification the searches start from.
        /// </summary>
        public static Specification<T> operator &(Specification<T> left, Specification<T> right)
        {
            return new AndSpecification<T>(left, right);
        }
    }

    internal class AndSpecification<T> : Specification<T> where T : class
    {
        private readonly Specification<T> _left;
        private readonly Specification<T> _right;

        public AndSpecification(Specification<T> left, Specification<T> right)
        {
            _left = left;
            _right = right;
        }

        /// <summary>
        /// The right body is rebound to the left parameter instead of being invoked, because
        /// Entity Framework cannot translate Expression.Invoke.
        /// </summary>
        public override Expression<Func<T, bool>> SatisfiedBy()
        {
            var left = _left.SatisfiedBy();
            var right = _right.SatisfiedBy();
            // With left x => x.Active and right y => y.Price > 0, the visitor swaps y for x,
            // giving x => x.Active && x.Price > 0. Without this step the merged body would still
            // refer to y, a parameter the new lambda does not declare.
            var rightBody = new ParameterRebinder(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(left.Body, rightBody), left.Parameters);
        }

        public override IPagingOption PaginedBy()
        {
            return _left.PaginedBy();
        }

        public override ISortingOption SortedBy()
        {
            return _left.SortedBy();
        }
    }

    internal class ParameterRebinder : ExpressionVisitor
    {
        private readonly ParameterExpression _from;
        private readonly ParameterExpression _to;

        public ParameterRebinder(ParameterExpression from, ParameterExpression to)
        {
            _from = from;
            _to = to;
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // Parameters are matched by reference, so only the right lambda's own parameter is
            // replaced and any other parameter node is kept as it is.
            return node == _from ? _to : base.VisitParameter(node);
        }
    }
}
