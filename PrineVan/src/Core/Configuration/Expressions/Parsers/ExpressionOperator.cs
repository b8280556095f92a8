/*
 * Operators for configuration expressions; related ones share a numeric band, from conditions and
 * Or/And down to Equals.
 */
namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    enum ExpressionOperator
    {
        ConditionFirst = 221,
        ConditionSecond = 220,
        Or = 210,
        And = 200,

        Not = 190,

        ContainsAll = 123,
        ContainsAny = 122,
        Contains = 121,
        In = 120,

        NotEquals = 101,
        Equals = 100,
    }
}
