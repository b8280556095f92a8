namespace PrineVan.Core.Configuration.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PrineVan.Platform.Configuration;

    /// <summary>
    /// IN Operator {X IN (Y..N)}
    /// </summary>
    /// <typeparam name="TResult">The type of operand results.</typeparam>
    public sealed class InOperatorConfigurationExpression<TResult> :
        BinaryOperatorConfigurationExpressionBase<bool, TResult, IEnumerable<TResult>>
    {
        /// <summary>
        /// The comparer
        /// </summary>
        private IEqualityComparer<TResult> comparer;

        /// <summary>Initializes a new instance of the <see cref="InOperatorConfigurationExpression{TResult}" /> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public InOperatorConfigurationExpression(
            IConfigurationExpression<TResult> left,
            IConfigurationExpression<IEnumerable<TResult>> right)
            : base(left, right)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="InOperatorConfigurationExpression{TResult}" /> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="equalityComparer">The equality comparer.</param>
        public InOperatorConfigurationExpression(
            IConfigurationExpression<TResult> left,
            IConfigurationExpression<IEnumerable<TResult>> right,
            IEqualityComparer<TResult> equalityComparer)
            : base(left, right)
        {
            // A null comparer selects default equality in Operate.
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
            IConfigurationExpression<TResult> left,
            IConfigurationExpression<IEnumerable<TResult>> right)
        {
            // Both operands are evaluated before the null check, so the left operand always runs.
            var value = left.Evaluate(context);
            var values = right.Evaluate(context);
            var contains = false;

            // A null list yields false rather than throwing. An empty list also gives false.
            if (values != null)
            {
                if (this.comparer == null)
                {
                    contains = values.Contains(value);
                }
                else
                {
                    contains = values.Contains(value, this.comparer);
                }
            }

            return contains;
        }

        #endregion
    }
}
