/*
 * Negates one Boolean subexpression: the unary base holds the operand and its variables, and
 * Operate evaluates it in the caller's context and inverts the result.
 */
using System;

namespace PrineVan.Core.Configuration.Expressions
{
	using Platform = PrineVan.Platform;

	public sealed class NotOperatorConfigurationExpression : UnaryOperatorConfigurationExpressionBase<Boolean, Boolean>
	{
		public NotOperatorConfigurationExpression(Platform.Configuration.IConfigurationExpression<Boolean> expression) : base(expression)
		{
			// do nothing
		}

		protected override Boolean Operate(Platform.Configuration.IConfigurationContext context, Platform.Configuration.IConfigurationExpression<Boolean> expression)
		{
			return !expression.Evaluate(context);
		}
	}
}
