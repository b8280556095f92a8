/*
 * Represents a named variable whose value is read from the evaluation context. The expression is
 * also its own IConfigurationVariable, so GetVariables yields only itself and callers can collect
 * the names and bindings a tree needs.
 */
using System;
using System.Collections.Generic;
using PrineVan.Platform.Configuration;

namespace PrineVan.Core.Configuration.Expressions
{
	public sealed class VariableValueConfigurationExpression<TValue> : ConfigurationExpressionBase<TValue>, IConfigurationVariable
	{
		private String name;
		private String binding;

		public VariableValueConfigurationExpression(String name)
			: this(name, null)
		{
			// do nothing
		}

		public VariableValueConfigurationExpression(String valueName, String valueBinding)
		{
			// A null or empty name is rejected, but the binding may be null, as the one-argument
			// constructor passes.
			if (String.IsNullOrEmpty(valueName))
				throw new ArgumentException("A name identifying the target configuration variable is required", "valueName");

			name = valueName;
			binding = valueBinding;
		}

		String IConfigurationVariable.Name { get { return name; } }
		Type IConfigurationVariable.ValueType { get { return typeof(TValue); } }
		String IConfigurationVariable.Binding { get { return binding; } }

		protected override TValue Evaluate(IConfigurationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context", "A context is required to provide a value for variable expressions");

			TValue result;

			// If the context cannot supply a value for this name and binding, evaluation throws
			// instead of returning a default.
			if (!context.GetVariableValue<TValue>(name, binding, out result))
				throw new InvalidOperationException(String.Format("Variable {0} does not exist in the current context", name));

			return result;
		}

		protected override IEnumerable<IConfigurationVariable> GetVariables()
		{
			yield return this;
		}
	}
}
