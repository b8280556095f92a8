namespace PrineVan.Core.Configuration.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PrineVan.Core.Configuration.Expressions;

    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Contains Operator {X Contains Any of Y} - both operands being collections
    /// </summary>
    /// <typeparam name="TResult">The type of operand results</typeparam>
    public sealed class ContainsAnyOperatorConfigurationExpression<TResult>
        : BinaryOperatorConfigurationExpressionBase<bool, IEnumerable<TResult>, IEnumerable<TResult>>
    {

        /// <summary>
        /// The comparer
        /// </summary>
        private IEqualityComparer<TResult> comparer;

        /// <summary>Initializes a new instance of the <see cref="ContainsAnyOperatorConfigurationExpression{T}"/> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public ContainsAnyOperatorConfigurationExpression(
            IConfigurationExpression<IEnumerable<TResult>> left,
            IConfigurationExpression<IEnumerable<TResult>> right)
            : base(left, right)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ContainsAnyOperatorConfigurationExpression{TResult}"/> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="equalityComparer">The equality comparer.</param>
        public ContainsAnyOperatorConfigurationExpression(
            IConfigurationExpression<IEnumerable<TResult>> left,
            IConfigurationExpression<IEnumerable<TResult>> right,
            IEqualityComparer<TResult> equalityComparer)
            : base(left, right)
        {
            // A null comparer selects the default equality of TResult in Operate.
            this.comparer = equalityComparer;
        }

        /// <summary>Operators the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result.</returns>
        protected override bool Operate(
            IConfigurationContext context,
            IConfigurationExpression<IEnumerable<TResult>> left,
            IConfigurationExpression<IEnumerable<TResult>> right)
        {
            // Both collections are evaluated before any checks, so both operand expressions always
            // run, even when the result is false.
            var source = left.Evaluate(context);
            var values = right.Evaluate(context);

            // A null source means nothing can be contained, so the result is false.
            if (source != null)
            {
                // A null right-hand collection is treated as empty, so the result is false. It is
                // also false when the right-hand collection is empty.
                foreach (var value in values ?? Enumerable.Empty<TResult>())
                {
                    // The source is enumerated once for each value checked. For example, if the
                    // source is {1,2} and the values are {3,2}, the first match is at 2, which
                    // gives true, and the loop stops there.
                    if (this.comparer == null
                        ? source.Contains(value)
                        : source.Contains(value, this.comparer))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
