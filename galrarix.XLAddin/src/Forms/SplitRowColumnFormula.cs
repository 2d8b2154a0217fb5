/*
 * Holds the settings for a split-row or split-column worksheet formula and renders them as formula
 * text. Static helpers turn a selection into one entry per cell, each with the drilldown command
 * read from that cell. They then collect the named filter items of the first entry whose value is
 * a reference on that cell's row or column.
 */
using galrarix.Query.Command;
using System;
using System.Collections.Generic;

namespace galrarix.XLAddin.Forms
{
    public class SplitRowColumnFormula
    {
        public enum RowOrColumnEnum
        {
            Row
            , Column
        }
        public RowOrColumnEnum RowOrColumn { get; set; }
        public string Codes { get; set; }
        public string Descriptions { get; set; }
        public string CodeCellReference { get; set; }
        public string DescriptionCellReference { get; set; }

        public bool Before { get; set; }
        public bool Group { get; set; }
        public bool Collapse {get; set;}
        public string ResiduumDescription { get; set; }
        public string CopyRangeReference { get; set; }
        
        public bool ExcludeParent { get; set; }


        /// <summary>
        /// Every entry gets the same query name, read from shared static state rather than from the
        /// cell.
        /// </summary>
        internal static List<FormulaCell> GetFormulaCellDetails(Range Selection)
        {
            List<FormulaCell> options = new List<FormulaCell>();
            foreach (Range cell in Selection.Cells())
            {
                FormulaCell formulaCell = new FormulaCell();
                formulaCell.Command = Drilldown.GetCommandFromRange(cell);
                formulaCell.QueryName = QueryDialogueStatic.QueryName;
                formulaCell.Range = cell;
                options.Add(formulaCell);
            }
            return options;
        }

        internal class FormulaCell
        {
            public Range Range { get; set;}
            public Item Command { get; set; }
            public string QueryName { get; set; }
        }

        /// <summary>
        /// Needs at least one entry, a first command with a filter, and at least one child item per
        /// filter item. A name seen twice makes Dictionary.Add throw.
        /// </summary>
        internal static Dictionary<string,string> GetNamesAndAddresses(List<FormulaCell> formulas, Worksheet wks, RowOrColumnEnum RowOrColumn)
        {
            Dictionary<string, string> results = new Dictionary<string, string>();
            foreach (FilterItem formulacell in formulas[0].Command.filter.items)
            {
                if (formulacell.name != string.Empty && formulacell.items[0].value.StartsWith("="))
                {
                    Range rangeReference = wks.Range(formulacell.items[0].value);
                    // Since && binds tighter than ||, this reads as a row match in Row mode or a
                    // column match in Column mode. For example, in Row mode a first cell on row 5
                    // and a value "=B5" give a match.
                    if (RowOrColumn == RowOrColumnEnum.Row && ((formulas[0].Range.Row == rangeReference.Row)) || RowOrColumn == RowOrColumnEnum.Column && (formulas[0].Range.Column == rangeReference.Column))
                    {
                        results.Add(formulacell.name, wks.Range(formulacell.items[0].value)._Address);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// A false flag becomes an empty argument. For example, Row mode with only Before set gives
        /// =mdSplitRow(c,d,r1,r2,,True,,,copy,"desc").
        /// </summary>
        public override string ToString()
        {
            return String.Format((RowOrColumn == RowOrColumnEnum.Row ? "=mdSplitRow(" : "=mdSplitColumn(") + "{0},{1},{2},{3},{4},{5},{6},{7},{8},\"{9}\")"
            , Codes  // 1
            , Descriptions // 2
            , CodeCellReference // 3
            , DescriptionCellReference // 4
            , ExcludeParent ? ExcludeParent.ToString() : ""// 5
            , Before ? Before.ToString() : "" // 6
            , Group ? Group.ToString() : "" //7
            , Collapse ?  Collapse.ToString() : "" //8
            , CopyRangeReference  // 9
            , ResiduumDescription.ToString() //10
                 );
        }

    }
}
