/*
 * Holds each standard parameter setting in its own field. Every property getter and setter stores
 * and returns the value unchanged, with no conversion between DbType and Value and no validation.
 * Callers set what they need after construction, and anything left unset keeps its declared
 * default.
 */
using System.Data;
using System.Data.Common;

namespace galrarix.DataProvider
{
    /// <summary>
    /// Parameter with plain backing fields. The defaults are a String type, Input direction, and an
    /// empty-string value instead of null.
    /// </summary>
    public class Parameter : System.Data.Common.DbParameter
    {
        private System.Data.DbType _dbType = System.Data.DbType.String;
        private System.Data.ParameterDirection _Direction = System.Data.ParameterDirection.Input;
        /// <summary>
        /// With no initialiser, IsNullable starts false and Size starts at zero, the defaults for
        /// bool and int.
        /// </summary>
        private bool _IsNullable;
        private string _ParameterName = "";
        private int _Size;
        private string _SourceColumn = "";
        private bool _SourceColumnNullMapping;
        /// <summary>
        /// Default row version, used when the parameter is bound to a source column.
        /// </summary>
        private System.Data.DataRowVersion _SourceVersion = System.Data.DataRowVersion.Default;
        /// <summary>
        /// The empty-string default keeps Prepare's ToString call from meeting null when no value
        /// is set.
        /// </summary>
        private object _Value = "";

        public Parameter()
        {
        }

        public override System.Data.DbType DbType
        {
            get { return _dbType; }
            set { _dbType = value; }
        }

        public override System.Data.ParameterDirection Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }

        public override bool IsNullable
        {
            get { return _IsNullable; }
            set { _IsNullable = value; }
        }

        public override string ParameterName
        {
            get { return _ParameterName; }
            // A null name is accepted and stored as is; the empty-string default only holds until
            // the first assignment.
            set { _ParameterName = value; }
        }

        public override void ResetDbType()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override int Size
        {
            get { return _Size; }
            set { _Size = value; }
        }

        public override string SourceColumn
        {
            get { return _SourceColumn; }
            set { _SourceColumn = value; }
        }

        public override bool SourceColumnNullMapping
        {
            get { return _SourceColumnNullMapping; }
            set { _SourceColumnNullMapping = value; }
        }

        public override System.Data.DataRowVersion SourceVersion
        {
            get { return _SourceVersion; }
            set { _SourceVersion = value; }
        }

        public override object Value
        {
            // The stored object is returned as is, so after a caller assigns null the getter
            // returns null.
            get { return _Value; }
            set { _Value = value; }
        }
    }
}
