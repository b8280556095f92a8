/*
 * Groups parsed tokens into one collection token so a list of items moves through the token stream
 * as a single operand and can be enumerated item by item later.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrineVan.Core.Configuration.Expressions.Parsers
{
	internal sealed class CollectionToken : IExpressionToken, IEnumerable<IExpressionToken>
	{
		private List<IExpressionToken> tokens;

		public CollectionToken()
		{
			tokens = new List<IExpressionToken>();
		}

		public void Add(IExpressionToken token)
		{
			// Null tokens are dropped silently, so the count shown in Text covers only non-null
			// items.
			if (token != null)
				tokens.Add(token);
		}

		ExpressionTokenType IExpressionToken.Type { get { return ExpressionTokenType.Collection; } }
		String IExpressionToken.Text { get { return "[" + tokens.Count.ToString() + "]"; } }

		IEnumerator<IExpressionToken> IEnumerable<IExpressionToken>.GetEnumerator()
		{
			return tokens.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return tokens.GetEnumerator();
		}
	}
}
