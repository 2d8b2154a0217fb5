namespace galrarix.XLAddin
{
    /// <summary>
    /// A worksheet function whose calls can be turned into mdParseFormula calls: its formula type
    /// and the lower-case text a call starts with, such as "mdtable(".
    /// </summary>
    internal class ParseableFormula
    {
        internal FormulaBuilder.FormulaType FormulaType { get; }
        internal string FormulaStart { get; }

        internal ParseableFormula(FormulaBuilder.FormulaType formulaType, string formulaStart)
        {
            FormulaType = formulaType;
            FormulaStart = formulaStart;
        }
    }
}
