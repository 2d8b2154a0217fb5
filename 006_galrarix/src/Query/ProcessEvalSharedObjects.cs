using System;
using System.Collections.Generic;

namespace galrarix.Query
{
    /// <summary>
    /// The state a query run shares with its expressions. Process hands one instance to its
    /// evaluator (AddEnvironmentFunctions), fills it row by row while reading, and reads back what
    /// the expressions left in it (skipped rows, an extra row, stored values, the result).
    /// </summary>
    public class ProcessEvalSharedObjects
    {
        public galrarix.Core core;
        public Command.Item queryItem;
        public Data.Results dataResults;
        // details of the query a union part belongs to
        public Command.Objects.MainDetails _unionQueryDetails;
        public string _restUsid = "";
        public bool testMode;

        // the value an expression hands back to the caller
        public object result;

        // column being evaluated: zero-based output index and one-based column number
        public int outputIndex;
        public int outputCurrentIndex;
        public int columnIndex;

        // rows around the one being evaluated
        public Data.RowItem CurrentRow;
        public Data.RowItem PreviousRow;
        public List<Data.RowItem> CurrentRowSubQuery = new List<Data.RowItem>();
        public List<Data.RowItem> PreviousRowSubQuery = new List<Data.RowItem>();
        public bool StartOfReport;
        public bool EndOfReport;
        public int _dataRowCount;

        // row control set by expressions
        public bool _rowSkip;
        public int _rowSkipExceptForTotals;
        public int _rowSkipWhereSubTotalsOverOneRow;
        public Data.RowItem _newRowAfter;
        public bool _includeTotalRowsPresent;
        public int transposeDataFromColumnIndex;

        // report rows section to hide (-1 when none is marked)
        public int reportRowsRowStartIndex = -1;
        public int reportRowsRowFinishIndex = -1;
        public bool reportRowsHideSection;

        public Command.Objects.RowTotalsWeightAverageWorkList _weightAverageList;
        public List<Data.Results> _subDataResultsCacheList;
        public Schema.GeneralList.List _valueStoreList;
        public Client.Settings.Email.Item emailSettings;
        public galrarix.Library.JintExtend.IO_MqttClient mqttClient;
        public string mqttClientHandle = "";

        /// <summary>
        /// Expression function: when the condition holds, the current row is left out of the
        /// results (Process reads _rowSkip after the row's expressions).
        /// </summary>
        public bool RowSkip(bool condition)
        {
            if (condition)
            {
                _rowSkip = true;
            }
            return condition;
        }

        /// <summary>
        /// Expression function: the value stored under the code (ExpressStore blocks and
        /// ValueStoreSet), or an empty string when nothing is stored under it.
        /// </summary>
        public string ValueStoreGet(string code)
        {
            Schema.GeneralList.Item item;
            if (_valueStoreList != null && _valueStoreList.FindCode(code, out item))
            {
                return item.other;
            }
            return "";
        }

        /// <summary>
        /// Stores a value under a code, replacing the value already stored under that code.
        /// </summary>
        public void ValueStoreSet(string code, string value)
        {
            if (_valueStoreList == null)
            {
                _valueStoreList = new Schema.GeneralList.List();
            }
            Schema.GeneralList.Item item;
            if (_valueStoreList.FindCode(code, out item))
            {
                item.other = value;
            }
            else
            {
                _valueStoreList.Add(new Schema.GeneralList.Item(code, value));
            }
        }
    }
}
