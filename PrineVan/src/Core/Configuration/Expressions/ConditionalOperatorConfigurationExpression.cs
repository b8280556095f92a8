namespace PrineVan.Core.Configuration.Expressions
{
    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Conditional Operator {X ? Y : Z}
    /// </summary>
    /// <typeparam name="TResult">The type returned by the result.</typeparam>
    public sealed class ConditionalOperatorConfigurationExpression<TResult>
        : TernaryOperatorConfigurationExpressionBase<TResult, bool, TResult, TResult>
    {
        /// <summary>Initializes a new instance of the <see cref="ConditionalOperatorConfigurationExpression{TResult}"/> class.</summary>
        /// <param name="condition">The condition.</param>
        /// <param name="met">The met.</param>
        /// <param name="unmet">The unmet.</param>
        public ConditionalOperatorConfigurationExpression(
            IConfigurationExpression<bool> condition,
            IConfigurationExpression<TResult> met,
            IConfigurationExpression<TResult> unmet)
            : base(condition, met, unmet)
        {
        }

        /// <summary>Operates the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <param name="third">The third.</param>
        /// <returns>The result.</returns>
        protected override TResult Operate(
            IConfigurationContext context,
            IConfigurationExpression<bool> first,
            IConfigurationExpression<TResult> second,
            IConfigurationExpression<TResult> third)
        {
            // Only one branch is evaluated. For example, a false condition runs only the unmet
            // expression, so errors or side effects in the other branch never happen.
            if (first.Evaluate(context) == false)
            {
                return third.Evaluate(context);
            }

            // Any condition result other than false selects the met branch.
            return second.Evaluate(context);
        }
    }
}
