namespace PrineVan.Core.Configuration.Expressions
{
    using System.Collections.Generic;

    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Abstract Configuration Expression
    /// </summary>
    public abstract class ConfigurationExpressionBase : IConfigurationExpression
    {
        #region Method: GetVariables

        /// <summary>
        /// Gets the variables in this expression.
        /// </summary>
        /// <returns>A list of configuration variables referenced by the expression </returns>
        protected abstract IEnumerable<IConfigurationVariable> GetVariables();

        #endregion

        #region Implementation of IConfigurationExpression

        /// <summary>Gets the variables.</summary>
        /// <value>The variables.</value>
        IEnumerable<IConfigurationVariable> IConfigurationExpression.Variables
        {
            // This is an explicit interface implementation, so the variables are reachable only
            // through IConfigurationExpression. Each read calls GetVariables again, with no
            // caching.
            get { return this.GetVariables(); }
        }

        #endregion

        #region Method: Evaluate

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <typeparam name="TValue">The type of the T value.</typeparam>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        protected abstract TValue Evaluate<TValue>(IConfigurationContext context);

        #endregion

        #region Implementation of IConfigurationExpression

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        TResult IConfigurationExpression.Evaluate<TResult>(IConfigurationContext context)
        {
            // The generic interface call forwards to the protected Evaluate<TValue>, which lets
            // subclasses choose how the requested result type is produced.
            return this.Evaluate<TResult>(context);
        }

        #endregion
    }
}
