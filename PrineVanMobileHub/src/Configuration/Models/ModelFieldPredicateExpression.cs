/*
 * An immutable filter condition that compares a model field, given by path, against a
 * configuration expression using a platform operator, optionally negated. Both constructors funnel
 * into the four-argument one. That constructor rejects a null field or expression and stores the
 * operator as given.
 */
using System;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Expressions;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    public class ModelFieldPredicateExpression : IModelFieldPredicateExpression
    {
        public IModelPath<IModelField> Subject { get; private set; }

        public PredicateOperator Operator { get; private set; }

        public bool Negate { get; private set; }

        public IConfigurationExpression Expression { get; private set; }

        /// <summary>
        /// Shorthand for a predicate with Negate set to false.
        /// </summary>
        public ModelFieldPredicateExpression(IModelPath<IModelField> field, PredicateOperator operation, IConfigurationExpression expression)
            : this(field, false, operation, expression)
        {
        }

        public ModelFieldPredicateExpression(IModelPath<IModelField> field, bool negate, PredicateOperator operation, IConfigurationExpression expression)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            if (expression == null)
                throw new ArgumentNullException("expression");

            this.Subject = field;
            this.Negate = negate;
            this.Operator = operation;
            this.Expression = expression;
        }
    }
}
