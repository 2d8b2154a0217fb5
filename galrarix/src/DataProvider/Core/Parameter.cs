/*
 * Holds a parameter's settings as plain fields behind the DbParameter properties, with no
 * validation or conversion on set. Defaults are DbType.String, Input direction, an empty name and
 * source column, size 0, DataRowVersion.Default, and false for both IsNullable and
 * SourceColumnNullMapping.
 */
using System;
using System.Data.Common;
using System.Data;

namespace galrarix.DataProvider.Core
{

    public class Parameter : DbParameter
    {
        private DbType _dbType = DbType.String;
        private bool _IsNullable;
        private ParameterDirection _Direction = ParameterDirection.Input;
        private string _ParameterName = "";
        private string _SourceColumn = "";
        private int _Size;
        private bool _SourceColumnNullMapping;
        private DataRowVersion _SourceVersion = DataRowVersion.Default;
        /// <summary>
        /// Value starts as an empty string, so an unset parameter reads as "" rather than null or
        /// DBNull.Value.
        /// </summary>
        private object _Value = "";

        public Parameter()
        { }


        public override DbType DbType
        {
            // Setting DbType only stores it; nothing here reconciles it with Value.
            set { _dbType = value; }
            get { return _dbType; }
        }

        public override ParameterDirection Direction
        {
            set { _Direction = value; }
            get { return _Direction; }
        }

        public override bool IsNullable
        {
            set { _IsNullable = value; }
            get { return _IsNullable; }
        }

        public override string ParameterName
        {
            set { _ParameterName = value; }
            get { return _ParameterName; }
        }

        public override void ResetDbType()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override int Size
        {
            set { _Size = value; }
            get { return _Size; }
        }

        public override string SourceColumn
        {
            set { _SourceColumn = value; }
            get { return _SourceColumn; }

        }

        public override bool SourceColumnNullMapping
        {
            set { _SourceColumnNullMapping = value; }
            get { return _SourceColumnNullMapping; }
        }

        public override DataRowVersion SourceVersion
        {
            set { _SourceVersion = value; }
            get { return _SourceVersion; }
        }

        public override object Value
        {
            set { _Value = value; }
            get { return _Value; }
        }

    }
}
