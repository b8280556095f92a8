/*
 * Base for expressions with one typed operand. The operand is required at construction, Evaluate
 * passes it unevaluated with the context to the subclass's Operate, and the operand's variables
 * are reported as this expression's own.
 */
using System;
using System.Collections.Generic;
using PrineVan.Platform.Configuration;

namespace PrineVan.Core.Configuration.Expressions
{
	public abstract class UnaryOperatorConfigurationExpressionBase<TResult, TOperandResult> : ConfigurationExpressionBase<TResult>
	{
		private IConfigurationExpression<TOperandResult> target;

		public UnaryOperatorConfigurationExpressionBase(IConfigurationExpression<TOperandResult> expression)
		{
			if (expression == null)
				throw new ArgumentNullException("expression");

			target = expression;
		}

		protected abstract TResult Operate(IConfigurationContext context, IConfigurationExpression<TOperandResult> expression);

		protected override TResult Evaluate(IConfigurationContext context)
		{
			return Operate(context, target);
		}

		protected override IEnumerable<IConfigurationVariable> GetVariables()
		{
			return target.Variables;
		}
	}
}
