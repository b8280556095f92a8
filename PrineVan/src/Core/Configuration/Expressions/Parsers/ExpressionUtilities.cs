using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PrineVan.Core.Configuration.Expressions.Parsers
{
    /// <summary>
    /// This class provides the logic for parsing logic expressions into tokens.
    /// </summary>
    internal static class ExpressionUtilities
    {
        #region Private Members

        /// <summary>
        /// Keys are compared with CurrentCultureIgnoreCase, so "and", "And" and "AND" all map to
        /// the same operator.
        /// </summary>
        private static readonly IDictionary<string, ExpressionOperator> OPERATOR_MAPPING;
        /// <summary>
        /// A token counts as a variable only when its first character is one of these and it
        /// contains no space.
        /// </summary>
        internal static readonly char[] VARIABLE_INDICATORS;
        private static readonly char[] QUOTE_CHARACTERS;

        #endregion // Private Members

        #region Constructors

        /// <summary>
        /// Initializes the operator mapping and the special characters used while parsing.
        /// </summary>
        static ExpressionUtilities()
        {
            // Operator text is matched without regard to case
            var mapping = new Dictionary<string, ExpressionOperator>(StringComparer.CurrentCultureIgnoreCase);
            // Several spellings map to one operator, so the reverse lookup in ToText returns
            // whichever spelling LINQ enumerates first for a value, and that order is not
            // guaranteed by the dictionary.
            mapping.Add("NOT", ExpressionOperator.Not);
            mapping.Add("AND", ExpressionOperator.And);
            mapping.Add("&&", ExpressionOperator.And);
            mapping.Add("OR", ExpressionOperator.Or);
            mapping.Add("||", ExpressionOperator.Or);
            // "?" and ":" are listed here for ToText, but the tokenizer emits them directly from
            // the separator switch before any text lookup.
            mapping.Add("?", ExpressionOperator.ConditionFirst);
            mapping.Add(":", ExpressionOperator.ConditionSecond);
            mapping.Add("EQUALS", ExpressionOperator.Equals);
            mapping.Add("==", ExpressionOperator.Equals);
            mapping.Add("<>", ExpressionOperator.NotEquals);
            mapping.Add("!=", ExpressionOperator.NotEquals);
            mapping.Add("IN", ExpressionOperator.In);
            mapping.Add("CONTAINS", ExpressionOperator.Contains);
            mapping.Add("CONTAINSANY", ExpressionOperator.ContainsAny);
            mapping.Add("CONTAINSALL", ExpressionOperator.ContainsAll);
            OPERATOR_MAPPING = mapping;

            VARIABLE_INDICATORS = new char[] { '@', '#', '!' };
            QUOTE_CHARACTERS = new char[] { '"', '\'' };
        }

        #endregion // Constructors

        #region Static Methods

        /// <summary>
        /// Parses the specified expression and returns the corresponding tokens.
        /// </summary>
        /// <param name="expression">The expression to parses.</param>
        /// <returns>The corresponding tokens.</returns>
        public static IEnumerable<IExpressionToken> Tokenize(string expression)
        {
            // Note that most of the code to parse collection tokens is included in this method because they 
            // go hand in hand.

            // Create a new list to receive the tokens from the expression
            var retVal = new List<IExpressionToken>();

            // Create a string builder to receive the token text as we parse the expression
            var accumulator = new StringBuilder();

            // Create flags to track the parsing state, that being whether or not the current token is a quoted value
            // or a variable token
            var quoted = false;
            // Set only when the matching closing quote is reached, so an empty literal such as ''
            // still yields a LiteralToken with empty text.
            var quotedMarker = false;
            // Remembers which quote opened the literal, so the other quote character can appear
            // inside it as plain text, e.g. "it's" keeps the apostrophe.
            var quoteCharacter = '\0';
            var variable = false;

            // Indicates that the token is ready to be added to the list of tokens and should be processed
            var processToken = false;

            // Create a reference to the special tokens (grouping, collection, and conditions)
            IExpressionToken specialToken = null;

            // Initialize the counters for the special symbols to make sure they are balanced/correct
            var groupStartCount = 0;
            var groupEndCount = 0;
            var collectionStartCount = 0;
            var collectionEndCount = 0;
            var conditionalStartCount = 0;
            var conditionalEndCount = 0;

            // Handle the parsing logic for the expression
            char c;
            // Holds the prior character so an escaped closing quote (\" or \') can be recognised
            // and kept as a literal quote.
            var previous = '\0';
            // Throws NullReferenceException on a null expression; an empty expression returns an
            // empty list without any balance errors.
            for (var i = 0; i < expression.Length; i++)
            {
                // Determine current character in expression
                c = expression[i];

                // Check to see if the character is a quote character
                if (QUOTE_CHARACTERS.Contains(c))
                {
                    // Check to see if the character is an opening quote
                    if (!quoted)
                    {
                        // Set the flag to indicate the token is a quoted value
                        quoted = true;

                        // Set a flag to indicate the type of quote character that will need to be matched to indicate
                        // the end of the quoted value
                        quoteCharacter = c;

                        // Set a flag to indicate that the token is ready to be processed when an opening quote character 
                        // is encountered that is preceeded by literal text.  This is to support constructs such as 'text'@10
                        // where a variable token immediately precedes a quoted string
                        processToken = accumulator.Length > 0;
                    }
                    else if (c == quoteCharacter)
                    {
                        // Check to see if the matching closing quote character is escaped and if so, remove the escape 
                        // character
                        if (previous == '\\')
                        {
                            // Remove the last character since it is supposed to be the escape character
                            if (accumulator.Length > 0)
                                accumulator.Replace('\\', c, accumulator.Length - 1, 1);
                        }
                        else
                        {
                            // Set a flag to indicate that the token is ready to be processed
                            processToken = true;

                            // Set a flag to indicate that the matching quote character was found and the token
                            // is a literal quote
                            quotedMarker = true;
                        }
                    }
                    else
                        accumulator.Append(c); // Append the character to the current token being built
                }
                else if (quoted)
                {
                    // Append the current character to the token being built since the current 
                    // token is a quoted value
                    accumulator.Append(c);
                }
                else if (variable && c == ':')
                {
                    // Append the current character to the token being built to account for variable tokens with a binding (e.g. @10:someLabel)
                    accumulator.Append(c);
                }
                else
                {
                    // Determine if the character is a parsing symbol
                    switch (c)
                    {
                        // Each separator ends the pending token first, then the separator itself
                        // is appended after it, so "a(b" yields a, (, b in that order.
                        case '(':
                            processToken = true;
                            specialToken = new SeparatorToken(ExpressionSeparator.GroupStart);
                            groupStartCount++;
                            break;
                        case ')':
                            processToken = true;
                            specialToken = new SeparatorToken(ExpressionSeparator.GroupEnd);
                            groupEndCount++;
                            break;
                        case '[':
                            processToken = true;
                            specialToken = new SeparatorToken(ExpressionSeparator.CollectionStart);
                            collectionStartCount++;
                            break;
                        // Commas are not counted, so stray delimiters outside a collection pass
                        // the balance checks here.
                        case ',':
                            processToken = true;
                            specialToken = new SeparatorToken(ExpressionSeparator.CollectionDelimiter);
                            break;
                        case ']':
                            processToken = true;
                            specialToken = new SeparatorToken(ExpressionSeparator.CollectionEnd);
                            collectionEndCount++;
                            break;
                        case '?':
                            processToken = true;
                            specialToken = new OperatorToken(ExpressionOperator.ConditionFirst);
                            conditionalStartCount++;
                            break;
                        // A colon reaches this case only outside a variable token, because
                        // "@10:label" is kept whole by the branch above.
                        case ':':
                            processToken = true;
                            specialToken = new OperatorToken(ExpressionOperator.ConditionSecond);
                            conditionalEndCount++;
                            break;
                        default:
                            // Check if the character is whitespace
                            if (Char.IsWhiteSpace(c))
                            {
                                // Check to see if the accumulator has any text in it
                                if (accumulator.Length > 0)
                                    processToken = true;
                            }
                            else
                            {
                                // Check to see if the variable flag has been set, and if the accumulator is empty and if so, check
                                // to see if the current character matches the starting character for a variable.
                                if (!variable && accumulator.Length == 0 && VARIABLE_INDICATORS.Contains(c))
                                    variable = true;

                                // Add the character to the accumulator - the accumulated token is processed when the next space,
                                // separator or the end of the expression is reached
                                accumulator.Append(c);
                            }

                            // Non-whitespace characters are accumulated even when they follow a
                            // variable start, so "@10abc" becomes one variable token.
                            break;
                    }

                    // Check to see if parsing has reached the end of the expression, and the current accumulator
                    // has a value to process
                    if (i == expression.Length - 1)
                        processToken = true;
                }

                // Check to see if the token needs to be processed
                if (processToken)
                {
                    // Reset the flags for processing the expression
                    processToken = false;
                    // Clearing the variable flag here means a colon after any processed token is
                    // read as the second half of a conditional.
                    variable = false;

                    // Clone the accumulated expression text - the string will be used to evaluate the token type and new
                    // strings will be created to hold the token instance
                    var expanded = accumulator.ToString();

                    // Reset the accumulator
                    accumulator.Length = 0;

                    // Check to see if the token is a quoted literal
                    if (quotedMarker)
                    {
                        // Reset the quoted flags
                        quoted = false;
                        // Quoted literals skip operator and variable detection, so 'AND' stays
                        // literal text rather than becoming an operator.
                        quotedMarker = false;

                        // Literals are always added directly to the tokens - it is assumed that literals are not
                        // intended to take on the special characters and meaning of other token types and as such, they
                        // do not need to be extracted from the literal string
                        retVal.Add(new LiteralToken(expanded, true));
                    }
                    else
                    {
                        // Cache a trimmed instance of the accumulated expression
                        var token = expanded.Trim();

                        // Parse the token's operator if it has one
                        ExpressionOperator? op;
                        // Runs on the trimmed text; an empty string is not a key in the mapping,
                        // so whitespace-only runs fall through and are dropped below.
                        if (TryParseOperator(token, out op))
                        {
                            // Set the operators, if they are used
                            retVal.Add(new OperatorToken(op.Value));
                        }
                        else if (IsVariableToken(token))
                        {
                            // We don't track the variable type here since it's not currently needed and it will be
                            // extracted when the variables are evaluated.
                            retVal.Add(new VariableToken(token));
                        }
                        else
                        {
                            // Check to see if the token contains text, and if so, add it to the list - the try-operation 
                            // operator check above basically accounts for empty string tokens
                            if (!String.IsNullOrEmpty(token))
                                retVal.Add(new LiteralToken(token, false));
                        }
                    }

                    // Check to see if the list of tokens should have a grouping or collection token added
                    if (specialToken != null)
                    {
                        // Add the token to the list
                        retVal.Add(specialToken);

                        // Reset the token to remove the reference from the collection/group token
                        specialToken = null;
                    }
                }

                // Store the last character that was processed in this token
                previous = c;
            }

            // Check to see if the grouping separators are balanced
            if (groupStartCount != groupEndCount)
                throw new FormatException("Grouping separator imbalance");

            // Check to see if the collection separators are balanced
            if (collectionStartCount != collectionEndCount)
                throw new FormatException("Collection separator imbalance");

            // Check to see if the conditional operators are balanced
            if (conditionalStartCount != conditionalEndCount)
                throw new FormatException("Operands invalid for a conditional operation");

            // Check to see if the current token is a quoted value
            if (quoted)
                throw new FormatException("Quoted text not properly terminated");

            // Check to see if there are any characters remaining in the accumulator - leftover characters indicate
            // improperly formatted expression
            if (accumulator.Length > 0)
                throw new FormatException();

            // Counts are checked only as totals, so ")(" passes here and is rejected later by
            // ToPostfix.
            return retVal;
        }

        /// <summary>
        /// Converts the specified infix expression to post-fix format.
        /// </summary>
        /// <param name="tokens">The tokens representing the infix expression.</param>
        /// <returns>The post-fix representation of the specified tokens.</returns>
        public static IEnumerable<IExpressionToken> ToPostfix(IEnumerable<IExpressionToken> tokens)
        {
            // Create a queue to receive the parsed tokens
            var queue = new List<IExpressionToken>();

            // Create a stack to use to arrange the post-fix tokens
            var stack = new Stack<IExpressionToken>();

            // Create a new collection token placeholder
            CollectionToken collection = null;

            // Iterate the tokens to process the postfix
            foreach (var token in tokens)
            {
                // Determine the tokens specific type
                switch (token.Type)
                {
                    // Inside brackets, operands are gathered into the open collection instead of
                    // the output, so "[1,2]" becomes one CollectionToken.
                    case ExpressionTokenType.Literal:
                    case ExpressionTokenType.Variable:
                        // Check to see if the current token is part of a collection
                        if (collection == null)
                            queue.Add(token); // Add the token directly to the queue
                        else
                            collection.Add(token); // Add the token to the current collection

                        break;
                    case ExpressionTokenType.Separator:
                        // Determine the specific separator type
                        switch (((SeparatorToken)token).Separator)
                        {
                            // Group starts stay on the stack as a barrier that operator popping
                            // stops at.
                            case ExpressionSeparator.GroupStart:
                                stack.Push(token);
                                break;
                            case ExpressionSeparator.GroupEnd:
                                {
                                    // Create a flag to track whether or not the group start token was found
                                    var found = false;

                                    // Unwind the stack to the last group token
                                    while (stack.Count > 0)
                                    {
                                        // Pop the current token
                                        var t = stack.Pop();

                                        // Check to see if the token is the starting boundary for the grouping - if it is
                                        // then we are finished folding the content into the queue
                                        if (t.Type == ExpressionTokenType.Separator && ((SeparatorToken)t).Separator == ExpressionSeparator.GroupStart)
                                        {
                                            // Set the flag to indicate the token was found
                                            found = true;

                                            // Leave the loop
                                            break;
                                        }

                                        // Add the token to the output queue
                                        queue.Add(t);
                                    }

                                    // Check to see if the group start token is missing
                                    if (!found)
                                        throw new FormatException("Grouping separator imbalance");

                                    break;
                                }
                            // Only one collection may be open at a time; a second "[" before "]"
                            // is rejected.
                            case ExpressionSeparator.CollectionStart:
                                {
                                    // Check to see if we are already building a token - can't have nested collection tokens
                                    if (collection != null)
                                        throw new FormatException("Collections cannot be nested");

                                    // Create a new collection token
                                    collection = new CollectionToken();
                                    break;
                                }
                            case ExpressionSeparator.CollectionEnd:
                                {
                                    // Check to see if a collection token is being processed and if not throw an error
                                    if (collection == null)
                                        throw new FormatException("Collection separator imbalance");

                                    // Add the collection to the queue
                                    queue.Add(collection);

                                    // Reset the collection token
                                    collection = null;
                                    break;
                                }
                            // CollectionDelimiter is ignored here because values are already
                            // separated into individual tokens.
                            default: break;
                        }
                        break;
                    // Operator handling follows the shunting-yard rule, using the enum's numeric
                    // order as precedence.
                    case ExpressionTokenType.Operator:
                        // Check to see if a collection is being built and if so throw an error
                        if (collection != null)
                            throw new FormatException("Collections cannot contain operators");

                        // Determine the specific operator
                        var newOperator = ((OperatorToken)token).Operator;

                        // Remove tokens from the stack (if any) and add them to the queue until an operator is encountered
                        // that the new operator does not exceed or a boundary is encountered
                        while (stack.Count > 0)
                        {
                            // Peek at the next token in the stack to determine if it should be moved to the queue
                            var previous = stack.Peek();

                            // Check to see if the current token is a grouping or collection boundary
                            if (previous.Type == ExpressionTokenType.Separator)
                            {
                                // Check for the start of a group
                                if (((SeparatorToken)previous).Separator != ExpressionSeparator.GroupStart)
                                    // Break out of the operator comparison logic and continue the loop
                                    continue;

                                // Found a starting boundary - leave the loop
                                break;
                            }

                            // Check to see if the next token comparison is an operator
                            if (previous.Type == ExpressionTokenType.Operator)
                            {
                                // Determine the specific operator on the stack
                                var previousOperator = ((OperatorToken)previous).Operator;

                                // Stop when the new operator does not exceed the operator on the stack - otherwise remove
                                // the stacked operator and add it to the queue
                                if (newOperator <= previousOperator)
                                    break;

                                // Stacked operators whose enum value is lower than the new one are
                                // emitted first; an equal or higher value stops the unwinding.
                                queue.Add(stack.Pop());
                            }
                        }

                        // Add the operator to the stack
                        if (newOperator != ExpressionOperator.ConditionSecond)
                            stack.Push(token);

                        // ConditionSecond is never stacked, so only ConditionFirst represents a
                        // conditional in the output, after the operators that the ":" flushed.
                        break;
                    default: break;
                }
            }

            // Remove the remaining tokens from the stack and add to the queue
            while (stack.Count > 0)
            {
                // Pop the token
                var token = stack.Pop();

                // Check to see if the token is a group marker and if so, check to see whether or not the closing marker exists
                // as this indicates a syntax error
                if (token.Type == ExpressionTokenType.Separator)
                {
                    // Check the separator type
                    var separator = (SeparatorToken)token;
                    // A GroupStart left over at this point means a "(" had no matching ")".
                    if (separator.Separator == ExpressionSeparator.GroupStart || separator.Separator == ExpressionSeparator.GroupEnd)
                        throw new FormatException("Grouping separator imbalance");
                }

                // Add the token to the queue
                queue.Add(token);
            }

            // Return the queue
            return queue;
        }

        #endregion // Static Methods

        #region Private Methods

        /// <summary>
        /// Attempts to parse the operator.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="result">The result.</param>
        /// <returns>True/false indicating whether or not the operator was parsed.</returns>
        private static bool TryParseOperator(string text, out ExpressionOperator? result)
        {
            // Returns false for any text not in the mapping, including an empty string.
            ExpressionOperator found;
            if (OPERATOR_MAPPING.TryGetValue(text, out found))
            {
                // Store the found value
                result = found;
                return true;
            }

            // Set the result to nothing
            result = null;
            return false;
        }

        internal static string GetVariableInformation(string text, out string binding, out string type)
        {
            var variable = text;
            binding = null;
            type = null;

            // Uses the last colon and last semicolon, so "@a:b:c" gives variable "@a:b" and
            // binding "c".
            var colon = text.LastIndexOf(':');
            var semiColon = text.LastIndexOf(';');

            if (colon != -1 || semiColon != -1)
            {
                // Determine the earlist text portion - used to extract the normal variable text data
                var earliest = colon == -1 ? semiColon : (semiColon == -1 ? colon : Math.Min(colon, semiColon));

                variable = variable.Substring(0, earliest);
            }

            if (colon != -1)
            {
                // When the semicolon comes before the colon, the length here is negative and
                // Substring throws ArgumentOutOfRangeException.
                binding = semiColon == -1 ? text.Substring(colon + 1) : text.Substring(colon + 1, semiColon - colon - 1);
            }

            if (semiColon != -1)
            {
                type = text.Substring(semiColon + 1);
            }

            return variable;
        }

        /// <summary>
        /// Returns null when no spelling maps to the operator.
        /// </summary>
        internal static string ToText(ExpressionOperator target)
        {
            return OPERATOR_MAPPING.FirstOrDefault(e => e.Value == target).Key;
        }

        /// <summary>
        /// Determines whether the specified token is a variable token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>
        /// <c>true</c> if the specified token is variable token; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsVariableToken(string token)
        {
            // A token with a space is not a variable even if it starts with "@", "#" or "!".
            return !String.IsNullOrEmpty(token) && VARIABLE_INDICATORS.Contains(token[0]) && token.IndexOf(' ') == -1;
        }

        #endregion // Private Methods
    }
}
