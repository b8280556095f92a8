namespace PrineVan.Core.Configuration.Expressions
{
    using System;

    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Represents a configuration expression that can be evaluated
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    public abstract class ConfigurationExpressionBase<TResult> : ConfigurationExpressionBase
        , IConfigurationExpression<TResult>
    {

        #region Method: Evaluate

        /// <summary>
        /// Evaluates the expression in the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The value resulting from the evaluation of the expression.
        /// </returns>
        protected abstract TResult Evaluate(IConfigurationContext context);

        #endregion

        #region Override: Evaluate

        /// <summary>
        /// Evaluates the expression in the specified context.
        /// </summary>
        /// <typeparam name="TValue">The type of the T value.</typeparam>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The value resulting from the evaluation of the expression.
        /// </returns>
        protected override TValue Evaluate<TValue>(IConfigurationContext context)
        {
            // The typed Evaluate runs first. Its value is then returned as-is or converted to the
            // requested type.
            var value = this.Evaluate(context);
            var valueType = typeof(TResult);
            var resultType = typeof(TValue);

            // When the types match, the double cast passes the value through unchanged, without
            // calling Convert. Any other type goes through Convert.ChangeType, which throws when
            // no conversion exists. For example, an int of 5 requested as a string becomes "5".
            return valueType == resultType
                       ? (TValue)(object)value
                       : (TValue)Convert.ChangeType(value, resultType);
        }

        #endregion

        #region Implementation of IConfigurationExpression<TResult>

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        TResult IConfigurationExpression<TResult>.Evaluate(IConfigurationContext context)
        {
            // This interface call bypasses conversion and returns the subclass result directly.
            return this.Evaluate(context);
        }

        #endregion
    }
}
