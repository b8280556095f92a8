/*
 * Punctuation kinds in expressions: group brackets, collection brackets and the collection item
 * delimiter.
 */
namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    enum ExpressionSeparator
    {
        GroupStart,
        GroupEnd,
        CollectionStart,
        CollectionEnd,
        CollectionDelimiter,
    }
}
