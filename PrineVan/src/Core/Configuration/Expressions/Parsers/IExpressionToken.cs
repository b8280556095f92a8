/*
 * A piece of expression text paired with its ExpressionTokenType.
 */
namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    using System;

    interface IExpressionToken
    {
        ExpressionTokenType Type { get; }
        string Text { get; }
    }
}
