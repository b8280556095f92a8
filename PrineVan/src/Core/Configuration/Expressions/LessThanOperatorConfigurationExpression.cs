/*
 * Defines the less-than comparison: the comparison base supplies an Int32 ordering result for the
 * two operands, and this class reports true only when that result is negative.
 */
using System;
using System.Collections.Generic;

namespace PrineVan.Core.Configuration.Expressions
{
	using Platform = PrineVan.Platform;

	public sealed class LessThanOperatorConfigurationExpression<TOperandResult> : CompareOperatorConfigurationExpressionBase<TOperandResult>
	{
		public LessThanOperatorConfigurationExpression(Platform.Configuration.IConfigurationExpression<TOperandResult> left, Platform.Configuration.IConfigurationExpression<TOperandResult> right) : base(left, right, null)
		{
			// do nothing
		}

		public LessThanOperatorConfigurationExpression(Platform.Configuration.IConfigurationExpression<TOperandResult> left, Platform.Configuration.IConfigurationExpression<TOperandResult> right, IComparer<TOperandResult> comparer) : base(left, right, comparer)
		{
			// do nothing
		}

		protected override Boolean GetComparisonResult(Int32 result)
		{
			// Only the sign counts, so -5 yields true while 0 or 3 yields false.
			return result < 0;
		}
	}
}
