using PrineVan.Mobile.Core.Configuration;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Core
{
	/// <summary>
	/// Evaluates expressions that need no variables, such as titles, against an empty context.
	/// </summary>
	public static class ConfigurationExpressionExtensions
	{
		public static TResult Evaluate<TResult>(this IConfigurationExpression<TResult> expression)
		{
			return expression.Evaluate(new ApplicationConfigurationContext());
		}
	}
}
