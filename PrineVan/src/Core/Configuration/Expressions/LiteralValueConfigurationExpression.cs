/*
 * Wraps a fixed value as an expression that returns it unchanged for any context and reports no
 * variables, so evaluation needs no lookup.
 */
using System.Collections.Generic;
using System.Linq;
using PrineVan.Platform.Configuration;

namespace PrineVan.Core.Configuration.Expressions
{
	public sealed class LiteralValueConfigurationExpression<TValue> : ConfigurationExpressionBase<TValue>
	{
		private TValue value;

		public LiteralValueConfigurationExpression(TValue literalValue)
		{
			value = literalValue;
		}

		protected override TValue Evaluate(IConfigurationContext context)
		{
			return value;
		}

		protected override IEnumerable<IConfigurationVariable> GetVariables()
		{
			return Enumerable.Empty<IConfigurationVariable>();
		}

		/// <summary>
		/// Reads the stored field directly, so converting a null constant throws
		/// NullReferenceException.
		/// </summary>
		public static implicit operator TValue(LiteralValueConfigurationExpression<TValue> constant)
		{
			return constant.value;
		}
	}
}
