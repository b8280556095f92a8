using System;

namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    /// <summary>
    /// This class represents a grouping token.
    /// </summary>
    internal sealed class SeparatorToken : IExpressionToken
    {
        #region Private Members

        /// <summary>
        /// Separator tokens carry no text of their own; their text is rebuilt from this value.
        /// </summary>
        private ExpressionSeparator separator;

        #endregion // Private Members

        #region Public Properties

        /// <summary>
        /// Gets the separator.
        /// </summary>
        /// <value>The separator.</value>
        public ExpressionSeparator Separator
        {
            get { return separator; }
        }

        #endregion // Public Properties

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="SeparatorToken"/> class.
        /// </summary>
        public SeparatorToken(ExpressionSeparator separator)
        {
            this.separator = separator;
        }

        #endregion // Constructors

        #region IExpressionToken Members

        /// <summary>
        /// Gets the type of the token.
        /// </summary>
        /// <value>The type of the token.</value>
        ExpressionTokenType IExpressionToken.Type
        {
            get { return ExpressionTokenType.Separator; }
        }

        /// <summary>
        /// Gets the token text.
        /// </summary>
        /// <value>The token text.</value>
        string IExpressionToken.Text
        {
            // Each supported separator maps back to its single source character, so tokens can be
            // printed back as text.
            get
            {
                // Determine the appropriate text for the specific token
                switch (separator)
                {
                    case ExpressionSeparator.GroupStart:
                        return "(";
                    case ExpressionSeparator.GroupEnd:
                        return ")";
                    case ExpressionSeparator.CollectionStart:
                        return "[";
                    case ExpressionSeparator.CollectionDelimiter:
                        return ",";
                    case ExpressionSeparator.CollectionEnd:
                        return "]";
                    // Throws for any separator value not listed above.
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        #endregion // IExpressionToken Members
    }
}
