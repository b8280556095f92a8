/*
 * Turns configuration text into expression trees. Plain text becomes a literal converted to the
 * requested type through the shared converter. If no type is given, or the type is not one of the
 * listed ones, it becomes a dynamic value expression that holds the raw text. Text starting with
 * '$' is tokenized and reordered to postfix. CreateExpression then folds it with a stack: each
 * operator pops its operands, builds them as typed subexpressions and pushes the combined
 * expression back. Every Parse and TryParse overload goes through ParseExpression, and TryParse
 * reports any exception as false with a null expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Expressions;

namespace PrineVan.Core.Configuration.Expressions.Parsers
{
	public class ApplicationConfigurationExpressionParser : IConfigurationExpressionParser, IConfigurationExpressionParser<String>, IConfigurationExpressionParser<Boolean>, IConfigurationExpressionParser<Int32>, IConfigurationExpressionParser<Double>, IConfigurationExpressionParser<Decimal>, IConfigurationExpressionParser<DateTime>, IConfigurationExpressionParser<TimeSpan>, IConfigurationExpressionParser<Guid>, IConfigurationExpressionParser<Boolean?>, IConfigurationExpressionParser<Int32?>, IConfigurationExpressionParser<Double?>, IConfigurationExpressionParser<Decimal?>, IConfigurationExpressionParser<DateTime?>, IConfigurationExpressionParser<TimeSpan?>, IConfigurationExpressionParser<Guid?>
	{
		/// <summary>
		/// The converter for typed literals, for variable values at evaluation time, and for
		/// dynamic and dynamic-conversion expressions; the constructor requires it.
		/// </summary>
		public IConfigurationExpressionValueConverter converter;

		public ApplicationConfigurationExpressionParser(IConfigurationExpressionValueConverter converter)
		{
			if (converter == null)
				throw new ArgumentNullException("converter");

			this.converter = converter;
		}

		/// <summary>
		/// Gives null for blank text or a typed literal that fails to convert. A non-null result of
		/// another expression type throws InvalidCastException; for example, an or expression is
		/// Boolean, so asking for Int32 throws.
		/// </summary>
		public IConfigurationExpression<TResult> Parse<TResult>(String value)
		{
			IConfigurationExpression expression = ParseExpression(value, typeof(TResult));

			if (expression == null)
				return null;

			IConfigurationExpression<TResult> result = expression as IConfigurationExpression<TResult>;

			if (result == null)
				throw new InvalidCastException(String.Format("Parsed expression \"{0}\" is not of the expected type {1}", value, typeof(TResult).Name));

			return result;
		}

		public IConfigurationExpression Parse(String value, Type resultType)
		{
			return ParseExpression(value, resultType);
		}

		public IConfigurationExpression Parse(String value)
		{
			return ParseExpression(value, null);
		}

		private IConfigurationExpression ParseExpression(String text, Type resultType)
		{
			// Blank text gives null, except that non-null blank text requested as String becomes
			// an empty-string literal: "  " as String gives "", while null as String gives null.
			if (String.IsNullOrWhiteSpace(text))
				return (resultType == typeof(String) && text != null) ? new LiteralValueConfigurationExpression<String>(String.Empty) : default(IConfigurationExpression);

			if (text.StartsWith("$")) // expression text, tokenize and build the expression tree
			{
				// TrimStart removes every leading '$', so "$$a" is parsed like "$a", and Trim then
				// drops surrounding whitespace.
				text = text.TrimStart('$').Trim();

				IEnumerable<IExpressionToken> tokens = ExpressionUtilities.Tokenize(text);

				// When tokenizing yields nothing, the result is null, the same as for blank text.
				if (!tokens.Any())
					return null;

				// Postfix order lets CreateExpression build the tree in one stack pass without
				// handling precedence.
				tokens = ExpressionUtilities.ToPostfix(tokens);

				return CreateExpression(tokens, resultType);
			}
			else
			{
				// try to convert based on known and expected types
				if (resultType != null) // strictly typed conversions
				{
					// Each listed type, nullable or not, converts the whole text once. A failed
					// conversion returns null here and never falls through to the dynamic case
					// below.
					if (resultType == typeof(String))
						return new LiteralValueConfigurationExpression<String>(text);

					if (resultType == typeof(Boolean))
						return AsLiteralConfigurationExpression<Boolean>(text);

					if (resultType == typeof(Boolean?))
						return AsLiteralConfigurationExpression<Boolean?>(text);

					if (resultType == typeof(Int32))
						return AsLiteralConfigurationExpression<Int32>(text);

					if (resultType == typeof(Int32?))
						return AsLiteralConfigurationExpression<Int32?>(text);

					if (resultType == typeof(Double))
						return AsLiteralConfigurationExpression<Double>(text);

					if (resultType == typeof(Double?))
						return AsLiteralConfigurationExpression<Double?>(text);

					if (resultType == typeof(Decimal))
						return AsLiteralConfigurationExpression<Decimal>(text);

					if (resultType == typeof(Decimal?))
						return AsLiteralConfigurationExpression<Decimal?>(text);

					if (resultType == typeof(DateTime))
						return AsLiteralConfigurationExpression<DateTime>(text);

					if (resultType == typeof(DateTime?))
						return AsLiteralConfigurationExpression<DateTime?>(text);

					if (resultType == typeof(TimeSpan))
						return AsLiteralConfigurationExpression<TimeSpan>(text);

					if (resultType == typeof(TimeSpan?))
						return AsLiteralConfigurationExpression<TimeSpan?>(text);

					if (resultType == typeof(Guid))
						return AsLiteralConfigurationExpression<Guid>(text);

					if (resultType == typeof(Guid?))
						return AsLiteralConfigurationExpression<Guid?>(text);
				}

				// else a dynamic search needs to happen
				IConfigurationExpression expression = new DynamicValueConfigurationExpression<String>(text, converter);

				// Reached when no type was requested or the type is outside the listed set; the
				// raw text is returned as a String-typed dynamic expression.
				return expression;
			}
		}

		/// <summary>
		/// Variables, literals and collections are pushed as raw tokens and get a type only when an
		/// operator consumes them. The same token can therefore be built as Boolean under And but
		/// as Object under Equals.
		/// </summary>
		private IConfigurationExpression CreateExpression(IEnumerable<IExpressionToken> tokens, Type resultType)
		{
			Stack<Operand> operands = new Stack<Operand>();

			foreach (IExpressionToken item in tokens)
			{
				switch (item.Type)
				{
					case ExpressionTokenType.Operator:
						{
							switch (((OperatorToken)item).Operator)
							{
								case ExpressionOperator.Not:
									// Pops one operand, which must build as a Boolean expression;
									// an empty stack makes Pop throw InvalidOperationException,
									// which TryParse turns into false.
									operands.Push(new Operand() { Expression = new NotOperatorConfigurationExpression(CreateExpression<bool>(operands.Pop())) });
									break;
								case ExpressionOperator.And:
									{
										// Right is popped before left because it was pushed last:
										// for "a b And", b comes off first, then a.
										IConfigurationExpression<Boolean> right = CreateExpression<Boolean>(operands.Pop());
										IConfigurationExpression<Boolean> left = CreateExpression<Boolean>(operands.Pop());

										operands.Push(new Operand() { Expression = new AndOperatorConfigurationExpression(left, right) });

									}
									break;
								case ExpressionOperator.Or:
									{
										IConfigurationExpression<Boolean> right = CreateExpression<Boolean>(operands.Pop());
										IConfigurationExpression<Boolean> left = CreateExpression<Boolean>(operands.Pop());

										operands.Push(new Operand() { Expression = new OrOperatorConfigurationExpression(left, right) });
									}
									break;
								// The last branch is on top, so the pops run from the third
								// operand back to the condition. The Object-typed conditional is
								// then wrapped in a dynamic conversion that uses the converter.
								case ExpressionOperator.ConditionFirst:
									{
										IConfigurationExpression<Object> truth = CreateExpression<object>(operands.Pop());
										IConfigurationExpression<Object> met = CreateExpression<object>(operands.Pop());
										IConfigurationExpression<Boolean> condition = CreateExpression<Boolean>(operands.Pop());

										operands.Push(new Operand() { Expression = new DynamicConversionConfigurationExpression<Object>(new ConditionalOperatorConfigurationExpression<Object>(condition, met, truth), converter) });
									}
									break;
								case ExpressionOperator.Equals:
									{
										IConfigurationExpression<Object> right = CreateExpression<object>(operands.Pop());
										IConfigurationExpression<Object> left = CreateExpression<object>(operands.Pop());

										operands.Push(new Operand() { Expression = new EqualsOperatorConfigurationExpression<Object>(left, right) });
									}
									break;
								case ExpressionOperator.NotEquals:
									{
										IConfigurationExpression<Object> right = CreateExpression<object>(operands.Pop());
										IConfigurationExpression<Object> left = CreateExpression<object>(operands.Pop());

										// Not-equals is built as a negated equals, not as a
										// separate operator.
										operands.Push(new Operand() { Expression = new NotOperatorConfigurationExpression(new EqualsOperatorConfigurationExpression<Object>(left, right)) });
									}
									break;
								// In has the value on the left and the collection on the right, so
								// the collection is popped first; Contains below has the reverse
								// order.
								case ExpressionOperator.In:
									{
										IConfigurationExpression<IEnumerable<Object>> collection = CreateCollectionExpression<object>(operands.Pop());
										IConfigurationExpression<Object> value = CreateExpression<object>(operands.Pop());

										operands.Push(new Operand() { Expression = new InOperatorConfigurationExpression<Object>(value, collection) });
									}
									break;
								case ExpressionOperator.Contains:
									{
										IConfigurationExpression<Object> value = CreateExpression<object>(operands.Pop());
										IConfigurationExpression<IEnumerable<Object>> collection = CreateCollectionExpression<object>(operands.Pop());

										operands.Push(new Operand() { Expression = new ContainsOperatorConfigurationExpression<Object>(collection, value) });
									}
									break;
								// Both operands must be collections; the right one, popped first,
								// is passed as the container argument.
								case ExpressionOperator.ContainsAny:
									{
										IConfigurationExpression<IEnumerable<Object>> container = CreateCollectionExpression<object>(operands.Pop());
										IConfigurationExpression<IEnumerable<Object>> collection = CreateCollectionExpression<object>(operands.Pop());

										operands.Push(new Operand() { Expression = new ContainsAnyOperatorConfigurationExpression<Object>(collection, container) });
									}
									break;
							}
						}
						break;
					case ExpressionTokenType.Variable:
					case ExpressionTokenType.Literal:
					case ExpressionTokenType.Collection:
						// Operands stay as raw tokens here; their type is fixed only when an
						// operator or the final step builds them.
						operands.Push(new Operand() { Token = item });
						break;
					case ExpressionTokenType.Separator: /* invalid token in list, postfix exists without separators */
						throw new FormatException("Postfix expression may not contain separators");
				}
			}

			List<Operand> generateExpression = operands.ToList();

			// No operands left means no expression, so the result is null.
			if (generateExpression.Count == 0)
				return null;

			// More than one leftover operand means operators were missing: "a b" with no operator
			// leaves two.
			if (generateExpression.Count > 1)
				throw new FormatException(); // expression was invalid, check for parse issue

			// An expression built by an operator is returned as it is, whatever resultType asks
			// for.
			Operand operand = generateExpression.First();
			// A lone variable or literal with no operator is built as Object and, when a type is
			// requested, wrapped so that it can be converted to that type.
			IConfigurationExpression result = operand.Expression ?? (resultType == null ? CreateExpression<object>(operand) : new DynamicConversionConfigurationExpression<Object>(CreateExpression<object>(operand), converter));

			return result;
		}

		/// <summary>
		/// Reuses a built expression only when it already has type TValue; otherwise it builds
		/// variable and literal tokens fresh.
		/// </summary>
		private IConfigurationExpression<TValue> CreateExpression<TValue>(Operand operand)
		{
			if (operand == null)
				throw new ArgumentNullException("operand");

			if (operand.Expression != null)
			{
				if (operand.Expression is IConfigurationExpression<TValue>)
					return (IConfigurationExpression<TValue>)operand.Expression;
			}
			else
			{
				if (operand.Token == null)
					throw new InvalidOperationException("Token is required to generate an expression");

				switch (operand.Token.Type)
				{
					case ExpressionTokenType.Variable:
						String valueName, valueBinding, valueDetail;
						// Splits the token text into the name and binding that the variable
						// expression is given.
						valueName = ExpressionUtilities.GetVariableInformation(operand.Token.Text, out valueBinding, out valueDetail); // need to trim binding values out of expression

						// Variables are read as Object and converted to TValue at evaluation time,
						// so a failed conversion throws InvalidCastException then, not while
						// parsing.
						return new ConversionConfigurationExpression<TValue, Object>(new VariableValueConfigurationExpression<Object>(valueName, valueBinding), ConversionUsingConverter<Object, TValue>);

					case ExpressionTokenType.Literal:
						// A literal the converter cannot turn into TValue gives null here, which
						// constructors such as the unary base under Not reject with
						// ArgumentNullException.
						return AsLiteralConfigurationExpression<TValue>(operand.Token.Text);
				}
			}

			// Reached for a built expression of another type, or for a collection token used where
			// a single value is needed, such as an operand of And.
			throw new NotImplementedException();
		}

		/// <summary>
		/// A single literal becomes a one-item collection. A variable is read directly as
		/// IEnumerable&lt;TValue&gt;, with no conversion. A collection token builds each of its
		/// items with CreateExpression&lt;TValue&gt;.
		/// </summary>
		private IConfigurationExpression<IEnumerable<TValue>> CreateCollectionExpression<TValue>(Operand operand)
		{
			if (operand == null)
				throw new ArgumentNullException("operand");

			// An operator result has no token, so it cannot serve as a collection and throws here.
			if (operand.Token == null)
				throw new InvalidOperationException("Token is required to generate an expression");

			switch (operand.Token.Type)
			{
				case ExpressionTokenType.Literal:
					return new CollectionConfigurationExpression<TValue>(new IConfigurationExpression<TValue>[] { CreateExpression<TValue>(operand) });
				case ExpressionTokenType.Variable:
					String valueName, valueBinding, valueDetail;
					valueName = ExpressionUtilities.GetVariableInformation(operand.Token.Text, out valueBinding, out valueDetail); // need to trim binding values out of expression

					return new VariableValueConfigurationExpression<IEnumerable<TValue>>(valueName, valueBinding);

				case ExpressionTokenType.Collection:
					List<IConfigurationExpression<TValue>> expressions = new List<IConfigurationExpression<TValue>>();

					// Items are built one at a time as single values, so a collection token nested
					// inside a collection reaches NotImplementedException.
					foreach (IExpressionToken item in (CollectionToken)operand.Token)
					{
						Operand itemOperand = new Operand() { Token = item };

						expressions.Add(CreateExpression<TValue>(itemOperand));
					}

					return new CollectionConfigurationExpression<TValue>(expressions);
			}

			throw new NotImplementedException();
		}

		/// <summary>
		/// Gives null instead of throwing when the converter reports failure, as for "abc"
		/// requested as Int32.
		/// </summary>
		private IConfigurationExpression<TValue> AsLiteralConfigurationExpression<TValue>(String text)
		{
			TValue result;

			if (converter.TryConvert<String, TValue>(text, out result))
				return new LiteralValueConfigurationExpression<TValue>(result);

			return null;
		}

		/// <summary>
		/// Serves as the conversion callback for variable expressions; a failed TryConvert throws
		/// InvalidCastException with no message.
		/// </summary>
		private TTo ConversionUsingConverter<TFrom, TTo>(TFrom from)
		{
			TTo result;

			if (converter.TryConvert<TFrom, TTo>(from, out result))
				return result;

			throw new InvalidCastException();
		}

		#region Explicit Interface Definitions

		/// <summary>
		/// Any exception becomes false with a null expression. A null result from Parse, such as
		/// for blank text, still reports true.
		/// </summary>
		bool IConfigurationExpressionParser.TryParse(string value, out IConfigurationExpression expression)
		{
			try
			{
				expression = Parse(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		/// <summary>
		/// Each typed TryParse follows the same pattern, so a type mismatch raised by
		/// Parse&lt;T&gt; also reports false.
		/// </summary>
		bool IConfigurationExpressionParser<string>.TryParse(string value, out IConfigurationExpression<string> expression)
		{
			try
			{
				expression = Parse<string>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<bool>.TryParse(string value, out IConfigurationExpression<bool> expression)
		{
			try
			{
				expression = Parse<bool>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<int>.TryParse(string value, out IConfigurationExpression<int> expression)
		{
			try
			{
				expression = Parse<int>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<double>.TryParse(string value, out IConfigurationExpression<double> expression)
		{
			try
			{
				expression = Parse<double>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<decimal>.TryParse(string value, out IConfigurationExpression<decimal> expression)
		{
			try
			{
				expression = Parse<decimal>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<DateTime>.TryParse(string value, out IConfigurationExpression<DateTime> expression)
		{
			try
			{
				expression = Parse<DateTime>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<TimeSpan>.TryParse(string value, out IConfigurationExpression<TimeSpan> expression)
		{
			try
			{
				expression = Parse<TimeSpan>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<Guid>.TryParse(string value, out IConfigurationExpression<Guid> expression)
		{
			try
			{
				expression = Parse<Guid>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<bool?>.TryParse(string value, out IConfigurationExpression<bool?> expression)
		{
			try
			{
				expression = Parse<bool?>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<int?>.TryParse(string value, out IConfigurationExpression<int?> expression)
		{
			try
			{
				expression = Parse<int?>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<double?>.TryParse(string value, out IConfigurationExpression<double?> expression)
		{
			try
			{
				expression = Parse<double?>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<decimal?>.TryParse(string value, out IConfigurationExpression<decimal?> expression)
		{
			try
			{
				expression = Parse<decimal?>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<DateTime?>.TryParse(string value, out IConfigurationExpression<DateTime?> expression)
		{
			try
			{
				expression = Parse<DateTime?>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<TimeSpan?>.TryParse(string value, out IConfigurationExpression<TimeSpan?> expression)
		{
			try
			{
				expression = Parse<TimeSpan?>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		bool IConfigurationExpressionParser<Guid?>.TryParse(string value, out IConfigurationExpression<Guid?> expression)
		{
			try
			{
				expression = Parse<Guid?>(value);
				return true;
			}
			catch
			{
				expression = null;
				return false;
			}
		}

		#endregion

		/// <summary>
		/// Stack entry holding either a raw token still awaiting its type or an expression already
		/// built; the builders check Expression before Token.
		/// </summary>
		private class Operand
		{
			public IExpressionToken Token { get; set; }
			public IConfigurationExpression Expression { get; set; }
		}
	}
}
