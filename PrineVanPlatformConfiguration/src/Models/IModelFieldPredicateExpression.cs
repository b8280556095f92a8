/*
 * A filter on a model field: an operator, the compared expression, and a negation flag.
 */
using PrineVan.Platform.Configuration.Expressions;

namespace PrineVan.Platform.Configuration.Models
{
    public interface IModelFieldPredicateExpression : IModelExpression<IModelField>
    {
        PredicateOperator Operator { get; }
        bool Negate { get; }
    }
}
