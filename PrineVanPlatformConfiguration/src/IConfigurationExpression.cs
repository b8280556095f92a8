/*
 * An expression lists the variables it reads, each with a name and binding, and is evaluated
 * against a context that supplies their values through GetVariableValue; the generic form fixes
 * the result type.
 */
using System.Collections;
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Attributes;

namespace PrineVan.Platform.Configuration
{
    public interface IConfigurationExpression
    {
        IEnumerable<IConfigurationVariable> Variables { get; }

        TResult Evaluate<TResult>(IConfigurationContext context);
    }
    public interface IConfigurationExpression<TResult> : IConfigurationExpression
    {
        TResult Evaluate(IConfigurationContext context);
    }
}
