namespace PrineVan.Core.Configuration.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PrineVan.Core.Configuration.Expressions;

    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Contains Operator {X Contains Y}
    /// </summary>
    /// <typeparam name="TResult">The type of operand results</typeparam>
    public sealed class ContainsOperatorConfigurationExpression<TResult> :
        BinaryOperatorConfigurationExpressionBase<bool, IEnumerable<TResult>, TResult>
    {
        /// <summary>
        /// The comparer
        /// </summary>
        private IEqualityComparer<TResult> comparer;

        /// <summary>Initializes a new instance of the <see cref="ContainsOperatorConfigurationExpression{T}"/> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public ContainsOperatorConfigurationExpression(
            IConfigurationExpression<IEnumerable<TResult>> left,
            IConfigurationExpression<TResult> right)
            : base(left, right)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ContainsOperatorConfigurationExpression{T}"/> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="equalityComparer">The equality comparer.</param>
        public ContainsOperatorConfigurationExpression(
            IConfigurationExpression<IEnumerable<TResult>> left,
            IConfigurationExpression<TResult> right,
            IEqualityComparer<TResult> equalityComparer)
            : base(left, right)
        {
            // A null comparer selects the default equality of TResult in Operate.
            this.comparer = equalityComparer;
        }

        #region Method: Operate

        /// <summary>Operators the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result.</returns>
        protected override bool Operate(
            IConfigurationContext context,
            IConfigurationExpression<IEnumerable<TResult>> left,
            IConfigurationExpression<TResult> right)
        {
            // Both operands are evaluated before the null check, so the right operand runs even
            // when the source is null.
            var source = left.Evaluate(context);
            var value = right.Evaluate(context);
            var contains = false;

            // A null source collection yields false rather than throwing.
            if (source != null)
            {
                // Without a comparer, Enumerable.Contains uses ICollection<T>.Contains when the
                // source implements it, otherwise default equality.
                if (this.comparer == null)
                {
                    contains = source.Contains(value);
                }
                else
                {
                    contains = source.Contains(value, this.comparer);
                }
            }

            return contains;
        }

        #endregion
    }
}
