/*
 * Parses configuration expression strings with one shared parser and evaluates them against a
 * composite context built per test from a dictionary of field values and three registered
 * application variables. The Visible helper parses and evaluates a boolean expression in one step,
 * so each assertion runs one string through both stages. The tests cover comparisons, precedence,
 * collection operators, the conditional, literal text, #TODAY, and where bad or unresolvable
 * expressions fail.
 */
using System;
using System.Collections.Generic;
using PrineVan.Core.Configuration.Expressions.Parsers;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Configuration.Expressions.Converters;
using PrineVan.Mobile.Core.Configuration.Variables;
using PrineVan.Platform.Configuration;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// Configuration expressions as the form configuration writes them, parsed by the app's parser
    /// with its converter and evaluated against contexts joined as the checklist answer screen
    /// joins them (field values first, then the application variables).
    /// </summary>
    public class ExpressionTests
    {
        /// <summary>
        /// Built once with the converter singleton and used by every helper and test in the class.
        /// </summary>
        private readonly ApplicationConfigurationExpressionParser parser = new ApplicationConfigurationExpressionParser(ApplicationConfigurationExpressionValueConverter.Instance);

        /// <summary>
        /// Field values by name, with ":binding" appended when the expression asks for one.
        /// </summary>
        private sealed class FieldValues : Dictionary<string, object>, IConfigurationContext
        {
            public bool GetVariableValue<TValue>(string name, string binding, out TValue result)
            {
                object value;
                var found = TryGetValue(binding == null ? name : name + ":" + binding, out value);
                result = found ? (TValue)value : default(TValue);
                return found;
            }
        }

        /// <summary>
        /// Both flags default to false and feed the #REQUIREFINDING and #REQUIREACTION providers.
        /// #TODAY is registered every time, so each context built here resolves all three
        /// variables.
        /// </summary>
        private static IConfigurationContext Context(FieldValues fields, bool requireFinding = false, bool requireAction = false)
        {
            var application = new ApplicationConfigurationContext();
            application.RegisterVariable("#TODAY", new TodayApplicationVariableProvider());
            application.RegisterVariable("#REQUIREFINDING", new RequireDetailedAnswerVariableProvider(requireFinding));
            application.RegisterVariable("#REQUIREACTION", new RequireDetailedAnswerVariableProvider(requireAction));
            return new CompositeConfigurationContext(fields, application);
        }

        /// <summary>
        /// A malformed string surfaces here as the parser's exception, not as a false result.
        /// </summary>
        private bool Visible(string text, IConfigurationContext context)
        {
            return parser.Parse<bool>(text).Evaluate(context);
        }

        [Fact]
        public void ComparisonsMatchFieldValuesAgainstQuotedText()
        {
            var closed = Context(new FieldValues { { "@Status", "Closed" }, { "@Reporter", "John Doe" } });

            // The leading "$" marks the text as an expression. The quoted text on the right is
            // compared with the field's value.
            Assert.True(Visible("$@Status == 'Closed'", closed));
            // EQUALS and double quotes are accepted in place of == and single quotes, as <> is for
            // != below.
            Assert.True(Visible("$@Status EQUALS \"Closed\"", closed));
            Assert.False(Visible("$@Status != 'Closed'", closed));
            Assert.True(Visible("$@Status <> 'Open'", closed));
            Assert.True(Visible("$@Reporter == 'John Doe'", closed));
            Assert.False(Visible("$@Status == 'Open'", closed));
        }

        [Fact]
        public void AndBindsTighterThanOrAndNotNegatesItsOperand()
        {
            var closed = Context(new FieldValues { { "@Status", "Closed" } }, requireFinding: true);
            var open = Context(new FieldValues { { "@Status", "Open" } }, requireFinding: false, requireAction: true);

            Assert.True(Visible("$#REQUIREFINDING AND NOT #REQUIREACTION", closed));
            Assert.False(Visible("$#REQUIREFINDING AND NOT #REQUIREACTION", open));
            // This proves precedence. With AND first it is true || (false && false) = true.
            // Left-to-right grouping would give (true || false) && false = false.
            Assert.True(Visible("$@Status == 'Closed' || @Status == 'Open' && #REQUIREACTION", closed));
            // NOT takes only #REQUIREFINDING: (NOT true) OR true = true. NOT over the whole OR
            // would give false.
            Assert.True(Visible("$NOT #REQUIREFINDING OR @Status == 'Closed'", closed));
            // Parentheses force the OR first. For the open context this is (false || true) && NOT
            // true = false. For the closed one it is true && NOT false = true.
            Assert.False(Visible("$(@Status == 'Closed' || @Status == 'Open') && NOT #REQUIREACTION", open));
            Assert.True(Visible("$(@Status == 'Closed' || @Status == 'Open') && NOT #REQUIREACTION", closed));
        }

        [Fact]
        public void InAndContainsTestMembershipOfCollections()
        {
            // The ":Code" key is what FieldValues reads for the expression's binding. @Tags holds
            // an object array for the collection operators.
            var fields = new FieldValues { { "@IncidentType:Code", "SPILL" }, { "@Tags", new object[] { "Injury", "Vehicle" } } };
            var context = Context(fields);

            Assert.True(Visible("$@IncidentType:Code IN ['FIRE','SPILL']", context));
            Assert.False(Visible("$@IncidentType:Code IN ['FIRE', 'FLOOD']", context));
            Assert.True(Visible("$@Tags CONTAINS 'Injury'", context));
            Assert.False(Visible("$@Tags CONTAINS 'Fire'", context));
            // CONTAINSANY holds when at least one listed item is in the collection. "Vehicle"
            // matches here, and neither item matches on the next line.
            Assert.True(Visible("$@Tags CONTAINSANY ['Fire','Vehicle']", context));
            Assert.False(Visible("$@Tags CONTAINSANY ['Fire','Flood']", context));
            // NOT applies only to the IN test. NOT ("SPILL" in ['FIRE']) is true and the CONTAINS
            // test is true, so the AND holds.
            Assert.True(Visible("$NOT @IncidentType:Code IN ['FIRE'] AND @Tags CONTAINS 'Vehicle'", context));
        }

        [Fact]
        public void ConditionalPicksItsBranchAndPlainTextIsALiteral()
        {
            // Parsed once and evaluated against two contexts, where the flag alone picks 1 or 0.
            var minimum = parser.Parse<int?>("$#REQUIREFINDING ? 1 : 0");

            Assert.Equal(1, minimum.Evaluate(Context(new FieldValues(), requireFinding: true)));
            Assert.Equal(0, minimum.Evaluate(Context(new FieldValues(), requireFinding: false)));
            // Text without "$" is converted to the requested type as a literal. A null context is
            // enough because nothing is looked up.
            Assert.Equal(5, parser.Parse<int?>("5").Evaluate(null));
            Assert.True(parser.Parse<bool>("true").Evaluate(null));
            Assert.Equal("Incident", parser.Parse<string>("Incident").Evaluate(null));
        }

        [Fact]
        public void TodayVariableGivesTheLocalDateAtMidnight()
        {
            var yesterday = DateTime.Today.AddDays(-1);
            var context = Context(new FieldValues { { "@IncidentDate", yesterday } });
            // Read before evaluating so that the later check accepts either side of a midnight
            // crossing during the test.
            var before = DateTime.Today;

            // A DateTime field's DefaultValue is parsed with the field's runtime type and read as object.
            var value = (DateTime)parser.Parse("$#TODAY", typeof(DateTime)).Evaluate<object>(context);

            Assert.True(value == before || value == DateTime.Today);
            Assert.Equal(TimeSpan.Zero, value.TimeOfDay);
            Assert.True(Visible("$@IncidentDate != #TODAY", context));
            Assert.False(Visible("$@IncidentDate == #TODAY", context));
        }

        [Fact]
        public void MalformedExpressionsAreRejectedAtParseTime()
        {
            var typed = (IConfigurationExpressionParser<bool>)parser;

            Assert.Throws<FormatException>(() => parser.Parse<bool>("$@Status == 'Closed"));
            // The cases in order: unclosed quote, unclosed parenthesis, missing operator, missing
            // right operand, and nested list.
            foreach (var text in new[] { "$@Status == 'Closed", "$(@Status == 'Closed'", "$@Status 'Closed'", "$@Status ==", "$[['A']]" })
            {
                IConfigurationExpression<bool> expression;
                // TryParse reports failure with false and a null expression instead of throwing.
                // The text is the assertion message, so a failure names its case.
                Assert.False(typed.TryParse(text, out expression), text);
                Assert.Null(expression);
            }

            // Well formed but naming a variable the context lacks: evaluation fails instead.
            var missing = parser.Parse<bool>("$@Missing == 'x'");
            Assert.Throws<InvalidOperationException>(() => missing.Evaluate(Context(new FieldValues())));
        }
    }
}
