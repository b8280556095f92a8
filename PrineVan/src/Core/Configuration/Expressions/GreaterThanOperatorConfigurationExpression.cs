namespace PrineVan.Core.Configuration.Expressions
{
    using System.Collections.Generic;

    using PrineVan.Core.Configuration.Expressions;
    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Greater Than Operator {X &gt; Y}
    /// </summary>
    /// <typeparam name="TOperandResult">The type of result of the operands.</typeparam>
    public sealed class GreaterThanOperatorConfigurationExpression<TOperandResult> :
        CompareOperatorConfigurationExpressionBase<TOperandResult>
    {
        /// <summary>Initializes a new instance of the <see cref="GreaterThanOperatorConfigurationExpression{TOperandResult}" /> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public GreaterThanOperatorConfigurationExpression(
            IConfigurationExpression<TOperandResult> left,
            IConfigurationExpression<TOperandResult> right)
            : base(left, right, null)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="GreaterThanOperatorConfigurationExpression{TOperandResult}" /> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="comparer">The comparer.</param>
        public GreaterThanOperatorConfigurationExpression(
            IConfigurationExpression<TOperandResult> left,
            IConfigurationExpression<TOperandResult> right,
            IComparer<TOperandResult> comparer)
            : base(left, right, comparer)
        {
        }

        #region Method: GetComparisonResult

        /// <summary>
        /// Gets the comparison result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>Returns true or false if the comparison was a match</returns>
        protected override bool GetComparisonResult(int result)
        {
            // Only a positive comparison result matches, so equal values give false.
            return result > 0;
        }

        #endregion
    }
}
