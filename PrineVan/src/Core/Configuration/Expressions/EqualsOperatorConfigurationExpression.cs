namespace PrineVan.Core.Configuration.Expressions
{
    using System;
    using System.Collections.Generic;

    using PrineVan.Core.Configuration.Expressions;
    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Equals Operator {X == Y}
    /// </summary>
    /// <typeparam name="TOperandResult">The type of result of the operands</typeparam>
    public sealed class EqualsOperatorConfigurationExpression<TOperandResult>
        : BinaryOperatorConfigurationExpressionBase<bool, TOperandResult, TOperandResult>
    {
        /// <summary>
        /// The comparer
        /// </summary>
        private IEqualityComparer<TOperandResult> comparer;

        /// <summary>Initializes a new instance of the <see cref="EqualsOperatorConfigurationExpression{TOperandResult}" /> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public EqualsOperatorConfigurationExpression(
            IConfigurationExpression<TOperandResult> left,
            IConfigurationExpression<TOperandResult> right)
            : base(left, right)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="EqualsOperatorConfigurationExpression{TOperandResult}" /> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="equalityComparer">The equality comparer.</param>
        public EqualsOperatorConfigurationExpression(
            IConfigurationExpression<TOperandResult> left,
            IConfigurationExpression<TOperandResult> right,
            IEqualityComparer<TOperandResult> equalityComparer)
            : base(left, right)
        {
            // A null comparer selects EqualityComparer<TOperandResult>.Default on each evaluation.
            this.comparer = equalityComparer;
        }

        #region Method: Operate

        /// <summary>Operators the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>Result of the operation.</returns>
        protected override bool Operate(IConfigurationContext context, IConfigurationExpression<TOperandResult> left, IConfigurationExpression<TOperandResult> right)
        {
            // Both operands are always evaluated, left first. With the default comparer, two nulls
            // are equal, and null compared with a non-null value is not equal.
            return (this.comparer ?? EqualityComparer<TOperandResult>.Default).Equals(left.Evaluate(context), right.Evaluate(context));
        }

        #endregion
    }
}
