namespace PrineVan.Core.Configuration.Expressions
{
    using System;

    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Conversion Expression {T = TResult}
    /// </summary>
    /// <typeparam name="TResult">The type of result of the operation.</typeparam>
    /// <typeparam name="TOperandResult">The type of result of the operand of the operation.</typeparam>
    public sealed class ConversionConfigurationExpression<TResult, TOperandResult>
        : UnaryOperatorConfigurationExpressionBase<TResult, TOperandResult>
    {
        /// <summary>
        /// The converter
        /// </summary>
        private Func<TOperandResult, TResult> converter;

        /// <summary>Initializes a new instance of the <see cref="ConversionConfigurationExpression{TResult, TOperandResult}"/> class.</summary>
        /// <param name="expression">The expression.</param>
        /// <param name="converter">The converter.</param>
        public ConversionConfigurationExpression(
            IConfigurationExpression<TOperandResult> expression,
            Func<TOperandResult, TResult> converter)
            : base(expression)
        {
            // The converter is required because Operate calls it unconditionally on every
            // evaluation.
            if (converter == null)
            {
                throw new ArgumentNullException(
                    "A method of converting between expression result types is required",
                    "converter");
            }

            this.converter = converter;
        }

        #region Override: Operate

        /// <summary>Operators the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <param name="expression">The expression.</param>
        /// <returns>The result.</returns>
        protected override TResult Operate(
            IConfigurationContext context,
            IConfigurationExpression<TOperandResult> expression)
        {
            // Whatever the converter returns, or throws, is passed straight through with no
            // further checking.
            return this.converter(expression.Evaluate(context));
        }

        #endregion
    }
}
