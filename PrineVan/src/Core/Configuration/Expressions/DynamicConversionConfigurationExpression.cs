namespace PrineVan.Core.Configuration.Expressions
{
    using System;
    using System.Collections.Generic;

    using PrineVan.Platform.Configuration;
    using PrineVan.Platform.Configuration.Expressions;

    /// <summary>
    /// Dynamic Conversion Configuration Expression
    /// </summary>
    /// <typeparam name="TValue">The type of the T value.</typeparam>
    public sealed class DynamicConversionConfigurationExpression<TValue> : ConfigurationExpressionBase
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
        /// The expression to convert
        /// </summary>
        private IConfigurationExpression<TValue> expression;

        /// <summary>The value converter</summary>
        private IConfigurationExpressionValueConverter valueConverter;

        /// <summary>Initializes a new instance of the <see cref="DynamicConversionConfigurationExpression{TValue}" /> class.</summary>
        /// <param name="expression">The original expression.</param>
        public DynamicConversionConfigurationExpression(IConfigurationExpression<TValue> expression)
            : this(expression, null)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DynamicConversionConfigurationExpression{TValue}" /> class.</summary>
        /// <param name="expression">The original expression.</param>
        /// <param name="converter">The converter responsible for converting the value.</param>
        public DynamicConversionConfigurationExpression(
            IConfigurationExpression<TValue> expression,
            IConfigurationExpressionValueConverter converter)
        {
            // The expression is mandatory. A null converter is allowed and is resolved at
            // evaluation time instead.
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            this.expression = expression;
            this.valueConverter = converter;
        }

        /// <summary>Evaluates the expression in the specified context.</summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="context">The context.</param>
        /// <returns>The value resulting from the evaluation of the expression.</returns>
        protected override TResult Evaluate<TResult>(IConfigurationContext context)
        {
            // The non-generic path and the non-nullable interfaces throw when conversion fails.
            // The nullable interfaces pass false to this method and get null instead.
            return this.Evaluate<TResult>(context, true);
        }

        private TResult Evaluate<TResult>(IConfigurationContext context, bool exceptionOnFailedConversion)
        {
            // The wrapped expression is always evaluated, even when conversion later fails.
            var value = this.expression.Evaluate(context);
            // An exact type match returns the value unchanged and never needs a converter.
            if (typeof(TResult) == typeof(TValue))
            {
                return (TResult)(object)value;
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
            // The converter's success flag decides the outcome, not the converted value.
            if (!converter.TryConvert(value, out convertedValue))
            {
                if (exceptionOnFailedConversion)
                {
                    throw new InvalidCastException(string.Format("Could not convert configuration type from {0} to {1}", typeof(TValue).Name, typeof(TResult).Name));
                }

                // Nullable targets reach this line, so their default is null. For example, a
                // failed int? conversion yields null rather than 0.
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
            // The variables come only from the wrapped expression. The conversion itself adds
            // none.
            return this.expression.Variables;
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
            // The nullable interfaces do not throw on a failed conversion and return null instead.
            // They still throw when no converter is available.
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
