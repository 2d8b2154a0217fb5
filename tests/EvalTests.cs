/*
 * Exercises the expression evaluator the way the resolver drives it: each case builds a fresh
 * Evaluator, registers an optional environment object whose members expressions may call, parses
 * the text and reads the value. The cases cover operator precedence and division, text joining,
 * comparisons in several spellings, environment calls with IIF choosing one branch, and malformed
 * input surfacing as an exception from Parse.
 */
using System;
using System.Collections.Generic;
using galrarix.Eval;
using Xunit;

namespace galrarix.Tests
{
    public class EvaluatorTests
    {
        /// <summary>Environment object in the shape of 006's EvalRoot: a state lookup that throws for an unknown code.</summary>
        public class StateValues
        {
            public Dictionary<string, object> values = new Dictionary<string, object>();
            public Row CurrentRow = new Row();

            /// <summary>
            /// Throws instead of returning null, so an expression naming an unknown state code
            /// fails; the IIF test relies on this to show the untaken branch never runs.
            /// </summary>
            public object FindValueState(string code)
            {
                object v;
                if (values.TryGetValue(code, out v))
                {
                    return v;
                }
                throw new Exception("State Value {=" + code + "} was not found");
            }
        }

        public class Row
        {
            public List<Cell> cell = new List<Cell>();
        }

        public class Cell
        {
            public object value;
        }

        // As Resolver.ParseIfBlock builds it: new Evaluator(), environment added, Parse(text).value.
        private static object Eval(string text, object environment = null)
        {
            Evaluator e = new Evaluator();
            e.AddEnvironmentFunctions(environment);
            return e.Parse(text).value;
        }

        [Fact]
        public void ArithmeticFollowsPrecedenceAndDividesExactly()
        {
            Assert.Equal(14, Eval("2+3*4"));
            // Slash division keeps the fraction, so 1030 / 100 gives 10.3, while the backslash
            // below divides whole numbers, 7 \ 2 giving 3.
            Assert.Equal(10.3, Eval("(1000+30)/100"));
            Assert.Equal(-6, Eval("-(1+2)*2"));
            Assert.Equal(3, Eval("7 \\ 2"));
        }

        [Fact]
        public void TextJoinsWithPlusAndAmpersand()
        {
            // Both + and & join once one side is text: "Valid from " + 7 gives "Valid from 7",
            // then & appends the single-quoted ' days'.
            Assert.Equal("Valid from 7 days", Eval("\"Valid from \" + 7 & ' days'"));
            // A doubled quote inside a literal of the same quote kind stands for one quote
            // character, in both quote styles.
            Assert.Equal("say \"hi\" it's", Eval("\"say \"\"hi\"\" \" + 'it''s'"));
        }

        [Fact]
        public void ComparisonsAcceptVbCAndSqlSpellings()
        {
            Assert.Equal(true, Eval("12=12 AND 1=1"));
            Assert.Equal(true, Eval("1 == 1 AND (2==2 OR 3==4)"));
            // || and ! are read as OR and NOT; the text comparison is false and !(2 >= 2) is
            // false, so the result is false.
            Assert.Equal(false, Eval("\"<ALL>\"='Writeback' || !(2 >= 2)"));
            // All three parts must hold: '10' > 9 shows text compared as a number, and not 'B' !=
            // 'b' being true shows != ignores case.
            Assert.Equal(true, Eval("'10' > 9 and 'abc' <> 'abd' and not 'B' != 'b'"));
        }

        [Fact]
        public void EnvironmentFunctionsAreCalledByNameAndIifTakesOneBranch()
        {
            StateValues env = new StateValues();
            env.values["QAVal0"] = "A";
            // Function names match without regard to case, and single- and double-quoted arguments
            // give the same string.
            Assert.Equal(true, Eval("FindValueState(\"QAVal0\") == findvaluestate('QAVal0')", env));
            // The false branch asks for an unknown code, which would throw, so a pass shows IIF
            // evaluates only the branch its condition selects.
            Assert.Equal("yes", Eval("IIF(FindValueState(\"QAVal0\")=\"A\", \"yes\", FindValueState(\"missing\"))", env));
            // Output expressions index row fields VB-style: "CurrentRow.cell(" + i + ").value".
            env.CurrentRow.cell.Add(new Cell { value = 5m });
            env.CurrentRow.cell.Add(new Cell { value = 2.5m });
            // Call-style indexing on the environment's field: cell(0) is 5m and cell(1) is 2.5m,
            // so (5 + 2.5) * 2 gives 15m, kept as decimal.
            Assert.Equal(15m, Eval("(CurrentRow.cell(0).value+CurrentRow.cell(1).value)*2", env));
            // An exception thrown inside an environment method comes out of Parse with its message
            // intact.
            Exception ex = Assert.Throws<Exception>(() => Eval("FindValueState(\"missing\")", env));
            Assert.Contains("{=missing}", ex.Message);
        }

        [Fact]
        public void MalformedExpressionIsReportedByParse()
        {
            // Parse reports errors by throwing; the missing closing parenthesis is placed at
            // position 5, just past the four-character input.
            Evaluator e = new Evaluator(eParserSyntax.VB, false);
            Assert.Contains("position 5", Assert.Throws<Exception>(() => e.Parse("(1+2")).Message);
            Assert.Throws<Exception>(() => e.Parse("1 + * 2"));
            Assert.Throws<Exception>(() => e.Parse("'open text"));
            // A name not registered on the evaluator is rejected with a message containing
            // "Unknown".
            Assert.Contains("Unknown", Assert.Throws<Exception>(() => e.Parse("NoSuchFunction(1)")).Message, StringComparison.OrdinalIgnoreCase);
        }
    }
}
