/*
 * Base for expressions built from three typed subexpressions. The constructor rejects any null
 * operand, and Evaluate passes all three with the caller's context to the subclass's Operate.
 * GetVariables reports the operands' variables in first, second, third order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Platform.Configuration;

namespace PrineVan.Core.Configuration.Expressions
{
	public abstract class TernaryOperatorConfigurationExpressionBase<TResult, TFirstResult, TSecondResult, TThirdResult> : ConfigurationExpressionBase<TResult>
	{
		private IConfigurationExpression<TFirstResult> first;
		private IConfigurationExpression<TSecondResult> second;
		private IConfigurationExpression<TThirdResult> third;

		public TernaryOperatorConfigurationExpressionBase(IConfigurationExpression<TFirstResult> first, IConfigurationExpression<TSecondResult> second, IConfigurationExpression<TThirdResult> third)
		{
			if (first == null)
				throw new ArgumentNullException("first");

			if (second == null)
				throw new ArgumentNullException("second");

			if (third == null)
				throw new ArgumentNullException("third");

			this.first = first;
			this.second = second;
			this.third = third;
		}

		protected abstract TResult Operate(IConfigurationContext context, IConfigurationExpression<TFirstResult> first, IConfigurationExpression<TSecondResult> second, IConfigurationExpression<TThirdResult> third);

		protected override TResult Evaluate(IConfigurationContext context)
		{
			// Operands are passed unevaluated, so a subclass decides which of them to evaluate.
			return Operate(context, first, second, third);
		}

		protected override IEnumerable<IConfigurationVariable> GetVariables()
		{
			// Concat keeps duplicates, so a variable used in two operands is listed twice.
			return first.Variables.Concat(second.Variables).Concat(third.Variables);
		}
	}
}
