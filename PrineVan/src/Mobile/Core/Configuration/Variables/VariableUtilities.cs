/*
 * Strips every leading character found in the parser's variable indicator set; null or empty names
 * come back unchanged.
 */
using PrineVan.Core.Configuration.Expressions.Parsers;

namespace PrineVan.Mobile.Core.Configuration.Variables
{
	public static class VariableUtilities
	{
		public static string RemoveVariableIndicator(this string name)
		{
			if (!string.IsNullOrEmpty(name))
			{
				return name.TrimStart(ExpressionUtilities.VARIABLE_INDICATORS);
			}

			return name;
		}
	}
}
