namespace PrineVan.Core.Configuration.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PrineVan.Platform.Configuration;
    using PrineVan.Platform.Configuration.Expressions;

    /// <summary>
    /// Dynamic Value Configuration Expression
    /// </summary>
    /// <typeparam name="TValue">The type of the T value.</typeparam>
    public sealed class DynamicValueConfigurationExpression<TValue> : ConfigurationExpressionBase
        , IConfigurationExpression<string>
        , IConfigurationExpression<bool>
        , IConfigurationExpression<int>
        , IConfigurationExpression<double>
        , IConfigurationExpression<decimal>
        , IConfigurationExpression<DateTime>
        , IConfigurationExpression<Guid>
        , IConfigurationExpression<bool?>
        , IConfigurationExpression<int?>
        , IConfigurationExpression<double?>
        , IConfigurationExpression<decimal?>
        , IConfigurationExpression<DateTime?>
        , IConfigurationExpression<Guid?>
    {
        /// <summary>
        /// The raw value
        /// </summary>
        private TValue value;

        /// <summary>The value converter</summary>
        private IConfigurationExpressionValueConverter valueConverter;

        /// <summary>Initializes a new instance of the <see cref="DynamicValueConfigurationExpression{TValue}" /> class.</summary>
        /// <param name="rawValue">The raw value.</param>
        public DynamicValueConfigurationExpression(TValue rawValue)
            : this (rawValue, null)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DynamicValueConfigurationExpression{TValue}" /> class.</summary>
        /// <param name="rawValue">The raw value.</param>
        /// <param name="converter">The converter.</param>
        public DynamicValueConfigurationExpression(TValue rawValue, IConfigurationExpressionValueConverter converter)
        {
            // The raw value is stored as given and may be null. An exact type match returns it
            // without any conversion.
            this.value = rawValue;
            this.valueConverter = converter;
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        protected override TResult Evaluate<TResult>(IConfigurationContext context)
        {
            // The non-generic path and the non-nullable interfaces throw on a failed conversion.
            return this.Evaluate<TResult>(context, true);
        }

        private TResult Evaluate<TResult>(IConfigurationContext context, bool exceptionOnFailedConversion)
        {
            // Requesting TValue itself returns the stored value unchanged, with no converter
            // needed.
            if (typeof(TResult) == typeof(TValue))
            {
                return (TResult)(object)this.value;
            }

            var converter = this.valueConverter;
            // When no converter was supplied, the context is used as the converter if it
            // implements the interface. Without either one, evaluation throws.
            if (converter == null)
            {
                converter = context as IConfigurationExpressionValueConverter;
                if (converter == null)
                {
                    throw new InvalidOperationException("A value converter is required to evaluate a dynamic value expression");
                }
            }

            TResult convertedValue;
            // Conversion runs again on every evaluation. The result is not cached.
            if (!converter.TryConvert(value, out convertedValue))
            {
                if (exceptionOnFailedConversion)
                {
                    throw new InvalidCastException(string.Format("Could not convert configuration type from {0} to {1}", typeof(TValue).Name, typeof(TResult).Name));
                }

                // Nullable targets reach this line, so a failed conversion yields null rather than
                // an exception.
                convertedValue = default(TResult);
            }

            return convertedValue;
        }

        /// <summary>
        /// Gets the variables in this expression.
        /// </summary>
        /// <returns>A collection of configuration variables referenced in this expression.</returns>
        protected override IEnumerable<IConfigurationVariable> GetVariables()
        {
            // A constant value refers to no configuration variables.
            return Enumerable.Empty<IConfigurationVariable>();
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        string IConfigurationExpression<string>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<string>(context);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        bool IConfigurationExpression<bool>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<bool>(context);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        int IConfigurationExpression<int>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<int>(context);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        double IConfigurationExpression<double>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<double>(context);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        decimal IConfigurationExpression<decimal>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<decimal>(context);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        DateTime IConfigurationExpression<DateTime>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<DateTime>(context);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        Guid IConfigurationExpression<Guid>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<Guid>(context);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        bool? IConfigurationExpression<bool?>.Evaluate(IConfigurationContext context)
        {
            // The nullable interfaces return null on a failed conversion. A missing converter
            // still throws.
            return this.Evaluate<bool?>(context, false);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        int? IConfigurationExpression<int?>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<int?>(context, false);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        double? IConfigurationExpression<double?>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<double?>(context, false);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        decimal? IConfigurationExpression<decimal?>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<decimal?>(context, false);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        DateTime? IConfigurationExpression<DateTime?>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<DateTime?>(context, false);
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        Guid? IConfigurationExpression<Guid?>.Evaluate(IConfigurationContext context)
        {
            return this.Evaluate<Guid?>(context, false);
        }
    }
}
