using System;

namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    /// <summary>
    /// This class represents a literal token in an expression.
    /// </summary>
    internal sealed class LiteralToken : IExpressionToken
    {
        #region Private Members

        /// <summary>
        /// Quoted literals keep their inner text exactly, while unquoted ones are trimmed by the
        /// tokenizer.
        /// </summary>
        private string text;
        /// <summary>
        /// Stored but never read by this class.
        /// </summary>
        private bool quoted;

        #endregion // Private Members

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="LiteralToken"/> class.
        /// </summary>
        /// <param name="text">The literal text.</param>
        /// <param name="quoted">if set to <c>true</c> [quoted].</param>
        public LiteralToken(string text, bool quoted)
        {
            // Text is stored as given; for a quoted literal the surrounding quotes have already
            // been stripped.
            this.text = text;
            this.quoted = quoted;
        }

        #endregion // Constructors

        #region IExpressionToken Members

        /// <summary>
        /// Gets the type of the token.
        /// </summary>
        /// <value>The type of the token.</value>
        ExpressionTokenType IExpressionToken.Type
        {
            get { return ExpressionTokenType.Literal; }
        }

        /// <summary>
        /// Gets the text of the token.
        /// </summary>
        /// <value>The text of the token.</value>
        string IExpressionToken.Text
        {
            get { return text; }
        }

        #endregion // IExpressionToken Members
    }
}
