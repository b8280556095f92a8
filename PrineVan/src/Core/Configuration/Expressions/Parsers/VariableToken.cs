using System;

namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    /// <summary>
    /// This class represents a variable token in an expression.
    /// </summary>
    internal sealed class VariableToken : IExpressionToken
    {
        #region Private Members

        /// <summary>
        /// Includes the indicator character and any ":binding" or ";type" suffix;
        /// GetVariableInformation splits these out.
        /// </summary>
        private string text;

        #endregion // Private Members

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="VariableToken"/> class.
        /// </summary>
        /// <param name="text">The variable text.</param>
        public VariableToken(string text)
        {
            // Stored as given and not validated or split here.
            this.text = text;
        }

        #endregion // Constructors

        #region IExpressionToken Members

        /// <summary>
        /// Gets the type of the token.
        /// </summary>
        /// <value>The type of the token.</value>
        ExpressionTokenType IExpressionToken.Type
        {
            get { return ExpressionTokenType.Variable; }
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
