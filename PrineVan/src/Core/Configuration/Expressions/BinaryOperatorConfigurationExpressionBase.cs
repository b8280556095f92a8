namespace PrineVan.Core.Configuration.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PrineVan.Platform.Configuration;

    /// <summary>Represents a base class for a binary expression that compares two values to produce a result.</summary>
    /// <typeparam name="TResult">The result type.</typeparam>
    /// <typeparam name="TFirstResult">The first operand result type.</typeparam>
    /// <typeparam name="TSecondResult">The second operand result type.</typeparam>
    public abstract class BinaryOperatorConfigurationExpressionBase<TResult, TFirstResult, TSecondResult> :
        ConfigurationExpressionBase<TResult>
    {
        /// <summary>
        /// The left operand
        /// </summary>
        private IConfigurationExpression<TFirstResult> left;

        /// <summary>
        /// The right operand
        /// </summary>
        private IConfigurationExpression<TSecondResult> right;

        /// <summary>Initializes a new instance of the <see cref="BinaryOperatorConfigurationExpressionBase{TResult, TFirstResult, TSecondResult}"/> class.</summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        public BinaryOperatorConfigurationExpressionBase(
            IConfigurationExpression<TFirstResult> left,
            IConfigurationExpression<TSecondResult> right)
        {
            // Both operands are checked here so every subclass can call Evaluate on left and right
            // in Operate without its own null checks.
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            // The operands are set only in this constructor, so every evaluation of this instance
            // sees the same pair of subexpressions.
            this.left = left;
            this.right = right;
        }

        #region Method: Evaluate

        /// <summary>
        /// Evaluates the expression in the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The value resulting from the evaluation of the expression.
        /// </returns>
        protected override TResult Evaluate(IConfigurationContext context)
        {
            // Subclasses receive the operand expressions, not their values. Each operator
            // therefore decides whether to evaluate an operand, and in which order, which is what
            // allows short-circuiting.
            return this.Operate(context, this.left, this.right);
        }

        #endregion

        #region Method: GetVariables

        /// <summary>Gets all of the variables from the left and right expressions.</summary>
        /// <returns>A collection of variables not recursive.</returns>
        protected override IEnumerable<IConfigurationVariable> GetVariables()
        {
            // Concat is lazy, so the left and right Variables are only read when the result is
            // enumerated. A variable used on both sides appears twice, because no duplicates are
            // removed.
            return this.left.Variables.Concat(this.right.Variables);
        }

        #endregion

        #region Method: Operate

        /// <summary>Operators the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="left">The left expression.</param>
        /// <param name="right">The right expression.</param>
        /// <returns>Result of the operation.</returns>
        protected abstract TResult Operate(
            IConfigurationContext context,
            IConfigurationExpression<TFirstResult> left,
            IConfigurationExpression<TSecondResult> right);

        #endregion
    }
}
