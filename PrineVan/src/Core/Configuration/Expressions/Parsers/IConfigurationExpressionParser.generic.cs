/*
 * Typed counterpart of IConfigurationExpressionParser, producing an
 * IConfigurationExpression<TResult> through the same try pattern.
 */
namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    using PrineVan.Platform.Configuration;

    public interface IConfigurationExpressionParser<TResult>
    {
        bool TryParse(string value, out IConfigurationExpression<TResult> expression);
    }
}
