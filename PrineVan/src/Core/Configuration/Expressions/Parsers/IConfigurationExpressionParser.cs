/*
 * Try-pattern parser from text to an untyped configuration expression; false means the text was
 * not parsed.
 */
namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    using PrineVan.Platform.Configuration;

    public interface IConfigurationExpressionParser
    {
        bool TryParse(string value, out IConfigurationExpression expression);
    }
}
