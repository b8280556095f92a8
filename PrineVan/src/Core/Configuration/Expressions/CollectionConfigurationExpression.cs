namespace PrineVan.Core.Configuration.Expressions
{
    using System.Collections.Generic;
    using System.Linq;

    using PrineVan.Platform.Configuration;

    /// <summary>
    /// Collection Expression
    /// </summary>
    /// <typeparam name="TResult">The type of result of each expression.</typeparam>
    public sealed class CollectionConfigurationExpression<TResult> : ConfigurationExpressionBase<IEnumerable<TResult>>
    {
        /// <summary>
        /// The expressions
        /// </summary>
        private IEnumerable<IConfigurationExpression<TResult>> expressions;

        /// <summary>Initializes a new instance of the <see cref="CollectionConfigurationExpression{TResult}" /> class.</summary>
        /// <param name="expressions">The expressions.</param>
        public CollectionConfigurationExpression(IEnumerable<IConfigurationExpression<TResult>> expressions)
        {
            // The sequence is stored as given and not copied. It is enumerated again on every
            // Evaluate and GetVariables, so later changes to it show up in later evaluations. Null
            // is allowed and treated as an empty collection.
            this.expressions = expressions;
        }

        /// <summary>Initializes a new instance of the <see cref="CollectionConfigurationExpression{TResult}" /> class.</summary>
        /// <param name="expressions">The expressions.</param>
        public CollectionConfigurationExpression(params IConfigurationExpression<TResult>[] expressions)
        {
            // A params array can be null when the caller passes null explicitly, and the null
            // checks in Evaluate and GetVariables cover that case.
            this.expressions = expressions;
        }

        #region Method: Evaluate

        /// <summary>
        /// Evaluates the expression in the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// The value resulting from the evaluation of the expression.
        /// </returns>
        protected override IEnumerable<TResult> Evaluate(IConfigurationContext context)
        {
            // Evaluate is an iterator, so nothing is evaluated when it is called. Each element
            // expression runs again every time the result is enumerated.
            if (this.expressions != null)
            {
                foreach (var e in this.expressions)
                {
                    yield return e.Evaluate(context);
                }
            }

            yield break;
        }

        #endregion

        #region Method: GetVariables

        /// <summary>Gets all of the variables from each expression in the collection.</summary>
        /// <returns>A collection of variables not recursive.</returns>
        protected override IEnumerable<IConfigurationVariable> GetVariables()
        {
            if (this.expressions != null)
            {
                // SelectMany is deferred, so each element's Variables are read only during
                // enumeration. Duplicates across elements are kept.
                return this.expressions.SelectMany(e => e.Variables);
            }

            return Enumerable.Empty<IConfigurationVariable>();
        }

        #endregion
    }
}
