/*
 * Finds which add-in function a cell's formula calls and recovers the query command behind it.
 * ParseableFormulas lists every public method of Functions that carries
 * ExtendedExcelCommandControlAttributes, each as a lowercase "name(" prefix paired with its
 * formula type. GetCommandFromRange rewrites those calls into mdParseFormula calls, evaluates the
 * result on the cell's sheet, and returns the command that QueryDialogueStatic then holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExcelDna.Integration;
using galrarix.Engine;
using galrarix.Library;
using galrarix.Query;


namespace galrarix.XLAddin
{
    class Drilldown
    {
        internal static List<ParseableFormula> _parseableFormulas;

        internal static List<ParseableFormula> ParseableFormulas
        {
            get
            {
                // Built on first read and cached in the static field; setting the field to null
                // makes the next read rebuild it.
                if (_parseableFormulas == null)
                {
                    _parseableFormulas = new List<ParseableFormula>();
                    MethodInfo[] methods = typeof(Functions).GetMethods();
                    foreach (MethodInfo mi in methods)
                    {

                        Object[] attrs1 = mi.GetCustomAttributes(typeof(ExtendedExcelCommandControlAttributes), false);
                        if (attrs1.Length > 0)
                        {
                            // Method is tagged as the start of a sheetlink formula

                            FormulaBuilder.FormulaType formType = (attrs1[0] as ExtendedExcelCommandControlAttributes).FormulaType;

                            _parseableFormulas.Add(new ParseableFormula(formType,(mi.Name.ToLower() + "(")));
                        }
                    }
                }

                return _parseableFormulas;
            }
        }
        internal static galrarix.Query.Command.Item GetCommandFromRange(Range range)
        {
            string formula = range.Formula.ToString();
            // Only the first formula type found in the text is rewritten, because the method
            // returns inside this loop. Example: with start "foo(" and type 2, "=Foo(A1)" becomes
            // "=mdParseFormula(false,\"2\",A1)", and every occurrence is replaced in turn.
            foreach (ParseableFormula pformula in ParseableFormulas)
            {
                if (formula.ToLower().Contains(pformula.FormulaStart))
                {
                    //formatting Formula for parsing query
                    int idxa = formula.IndexOf(pformula.FormulaStart, StringComparison.OrdinalIgnoreCase);
                    while (idxa > -1 && formula.Length >0)
                    {
                        idxa = formula.IndexOf(pformula.FormulaStart, StringComparison.OrdinalIgnoreCase);

                        if (idxa != -1)
                            formula = formula.Substring(0, idxa) + "mdParseFormula(false,\"" + ((int)pformula.FormulaType).ToString() + "\"," + formula.Substring(idxa + pformula.FormulaStart.Length);
                    }

                    // QueryName is cleared before the evaluation and the command is read
                    // afterwards; an empty formula skips the evaluation but still returns whatever
                    // command is held.
                    QueryDialogueStatic.QueryName = null;
                    if (!formula.Equals(string.Empty))
                    {
                        range.Parent.Evaluate(formula);
                    }
                    return QueryDialogueStatic.Command;

                }
            }
            // Returns null when the formula calls none of the listed functions.
            return null;
        }
    }
}
