/*
 * Logical or over two Boolean subexpressions held by the binary base.
 */
using System;
using PrineVan.Platform.Configuration;

namespace PrineVan.Core.Configuration.Expressions
{
	public sealed class OrOperatorConfigurationExpression : BinaryOperatorConfigurationExpressionBase<Boolean, Boolean, Boolean>
	{
		public OrOperatorConfigurationExpression(IConfigurationExpression<Boolean> left, IConfigurationExpression<Boolean> right) : base(left, right)
		{
			// do nothing
		}

		protected override Boolean Operate(IConfigurationContext context, IConfigurationExpression<Boolean> left, IConfigurationExpression<Boolean> right)
		{
			// This short-circuits: when the left side is true, the right side is never evaluated
			// and its variables are never looked up.
			return left.Evaluate(context) || right.Evaluate(context);
		}
	}
}
