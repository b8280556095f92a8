namespace PrineVan.Core.Configuration.Expressions
{
    using System.Collections.Generic;

    using PrineVan.Core.Configuration.Expressions;
    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Less Than Equals Operator {X &lt;= Y}
    /// </summary>
    /// <typeparam name="TOperandResult">The type of result of the operands.</typeparam>
    public sealed class LessThanEqualsOperatorConfigurationExpression<TOperandResult> :
        CompareOperatorConfigurationExpressionBase<TOperandResult>
    {
        /// <summary>Initializes a new instance of the <see cref="LessThanEqualsOperatorConfigurationExpression{TOperandResult}" /> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public LessThanEqualsOperatorConfigurationExpression(
            IConfigurationExpression<TOperandResult> left,
            IConfigurationExpression<TOperandResult> right)
            : base(left, right, null)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="LessThanEqualsOperatorConfigurationExpression{TOperandResult}" /> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="comparer">The comparer.</param>
        public LessThanEqualsOperatorConfigurationExpression(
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
            // A zero result means the two values are equal, which counts as a match. For example,
            // comparing 5 with 5 is true, and comparing 6 with 5 is false.
            return result <= 0;
        }

        #endregion
    }
}
