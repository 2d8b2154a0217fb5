/*
 * Holds the settings for one output column: where it sits in the data, its expression, column
 * type, code path, display name, data type and total setting. ToString joins code path, display
 * name, column type and data type with colons, so the values A, B, C and D give "A:B:C:D".
 */
using System;

namespace galrarix.XLAddin
{
    class ColumnBinding
    {
        internal int DataColumnIndex;
        internal string Expression;
        internal ColumnType ColumnType;
        internal string CodePath;
        internal string DisplayName;
        internal galrarix.Schema.Field.CalDataType DataType;
        internal galrarix.Schema.Field.OutputShowTotal ShowTotal;
        public string alignment { get; set; }
        internal bool newColumn;

        /// <summary>
        /// The alignment and newColumn fields are not set here, so they stay null and false until
        /// assigned.
        /// </summary>
        internal ColumnBinding(int pDataColumnIndex, string pCodePath, string pDisplayName, string pExpression, ColumnType pType
            , galrarix.Schema.Field.OutputShowTotal pShowTotal, galrarix.Schema.Field.CalDataType pDataType)
        {
            CodePath = pCodePath;
            DisplayName = pDisplayName;
            DataColumnIndex = pDataColumnIndex;
            Expression = pExpression;
            ColumnType = pType;
            ShowTotal = pShowTotal;
            DataType = pDataType;
        }

        public override string ToString()
        {
            return String.Format("{0}:{1}:{2}:{3}", CodePath, DisplayName, ColumnType, DataType);
        }
    }
}
