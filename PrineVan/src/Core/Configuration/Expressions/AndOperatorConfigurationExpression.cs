namespace PrineVan.Core.Configuration.Expressions
{
    using PrineVan.Platform.Configuration;

    /// <summary>
    /// And Operator {X AND Y}
    /// </summary>
    public sealed class AndOperatorConfigurationExpression
        : BinaryOperatorConfigurationExpressionBase<bool, bool, bool>
    {
        /// <summary>Initializes a new instance of the <see cref="AndOperatorConfigurationExpression"/> class.</summary>
        /// <param name="left">The left configuration expression.</param>
        /// <param name="right">The right configuration expression.</param>
        public AndOperatorConfigurationExpression(
            IConfigurationExpression<bool> left,
            IConfigurationExpression<bool> right)
            : base(left, right)
        {
        }

        /// <summary>Evaluates the context against the left and right configuration expressions to produce an boolean result</summary>
        /// <param name="context">The context.</param>
        /// <param name="left">Left configuration expression.</param>
        /// <param name="right">Right configuration expression.</param>
        /// <returns>Evaluated result</returns>
        protected override bool Operate(IConfigurationContext context, IConfigurationExpression<bool> left, IConfigurationExpression<bool> right)
        {
            // The C# && operator short-circuits, so when the left operand evaluates to false the
            // right operand is never evaluated. Any failure or side effect in the right expression
            // only happens when the left is true. Swapping the operands changes which expression
            // guards the other.
            return left.Evaluate(context) && right.Evaluate(context);
        }
    }
}
