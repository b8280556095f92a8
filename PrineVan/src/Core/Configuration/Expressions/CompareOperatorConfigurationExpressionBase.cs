namespace PrineVan.Core.Configuration.Expressions
{
    using System.Collections.Generic;

    using PrineVan.Core.Configuration.Expressions;

    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Compare Operator Configuration Expression
    /// </summary>
    /// <typeparam name="TOperandResult">The type of operand results.</typeparam>
    public abstract class CompareOperatorConfigurationExpressionBase<TOperandResult> : 
        BinaryOperatorConfigurationExpressionBase<bool, TOperandResult, TOperandResult>
    {
        /// <summary>
        /// The comparer
        /// </summary>
        private IComparer<TOperandResult> comparer;
        
        /// <summary>Initializes a new instance of the <see cref="CompareOperatorConfigurationExpressionBase{TOperandResult}"/> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="comparer">The comparer.</param>
        public CompareOperatorConfigurationExpressionBase(IConfigurationExpression<TOperandResult> left, IConfigurationExpression<TOperandResult> right, IComparer<TOperandResult> comparer)
            : base(left, right)
        {
            // A null comparer is allowed here. Operate falls back to
            // Comparer<TOperandResult>.Default on every call.
            this.comparer = comparer;
        }


        #region Method: GetComparisonResult

        /// <summary>
        /// Gets the comparison result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>Returns true or false if the comparison was a match</returns>
        protected abstract bool GetComparisonResult(int result);

        #endregion

        #region Method : Operate

        /// <summary>Operators the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>Result of the operation.</returns>
        protected override bool Operate(IConfigurationContext context, IConfigurationExpression<TOperandResult> left, IConfigurationExpression<TOperandResult> right)
        {
            // The left operand is evaluated before the right. Subclasses only map the sign of
            // Compare to a bool. For example, comparing 3 with 5 gives a negative result, so
            // "greater than" is false and "less than or equal" is true.
            return this.GetComparisonResult((this.comparer ?? Comparer<TOperandResult>.Default).Compare(left.Evaluate(context), right.Evaluate(context)));
        }

        #endregion
    }
}
