/*
 * Categories an expression token can fall into, read from IExpressionToken.Type.
 */
namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    enum ExpressionTokenType
    {
        Operator,
        Variable,
        Literal,
        Separator,
        Collection,
    }
}
