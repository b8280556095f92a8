using System;

namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    /// <summary>
    /// This class represents an operator token in an expression.
    /// </summary>
    internal sealed class OperatorToken : IExpressionToken
    {
        #region Private Members

        /// <summary>
        /// The numeric order of the enum value sets precedence in ToPostfix.
        /// </summary>
        private ExpressionOperator operation;

        #endregion // Private Members

        #region Public Properties

        /// <summary>
        /// Gets the operation.
        /// </summary>
        /// <value>The operation.</value>
        public ExpressionOperator Operator
        {
            get { return operation; }
        }        

        #endregion // Public Properties

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="OperatorToken"/> class.
        /// </summary>
        /// <param name="operation">The operation.</param>
        public OperatorToken(ExpressionOperator operation)
        {
            this.operation = operation;
        }

        #endregion // Constructors

        #region IExpressionToken Members

        /// <summary>
        /// Gets the type of the token.
        /// </summary>
        /// <value>The type of the token.</value>
        ExpressionTokenType IExpressionToken.Type
        {
            get { return ExpressionTokenType.Operator; }
        }

        /// <summary>
        /// Gets the text for the token.
        /// </summary>
        /// <value>The text for the token.</value>
        string IExpressionToken.Text
        {
            // Text is looked up from the operator mapping, so it may be any spelling of this
            // operator, such as "AND" or "&&", not necessarily the one in the source.
            get { return ExpressionUtilities.ToText(operation); }
        }

        #endregion // IExpressionToken Members
    }
}
