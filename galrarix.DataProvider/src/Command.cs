/*
 * Adapts a serialized query command to the ADO.NET DbCommand model. CommandText holds the
 * serialized text. Prepare parses that text into the internal command item and writes parameter
 * values, as text, into the filter slots whose names they match. ExecuteDbDataReader always
 * prepares first, then runs the item through the gateway and user session held by StaticCore. It
 * wraps the returned result block in a DataReader that shares the same item, and keeps the block
 * here so Cancel can close its transfer.
 */
using System;
using System.Data;
using System.Data.Common;

namespace galrarix.DataProvider
    {
    public class Command : DbCommand
        {
        #region data members

        /// <summary>
        /// Serialized command as last set. It is parsed again on every execute, so a change takes
        /// effect at the next execute.
        /// </summary>
        string _commandText;
        System.Data.CommandType _commandType = System.Data.CommandType.Text;
        int _commandTimeOut = 0;
        bool _designTimeVisible = false;
        System.Data.UpdateRowSource _UpdateRowSource;
        Connection _conn = null;
        Transaction _trans = null;
        Parameters _params = null;
        /// <summary>
        /// Result block from the latest execute. It is filled through the out argument of the
        /// gateway call, and Cancel closes its transfer.
        /// </summary>
        private galrarix.Query.Data.Results _dataResults;
        /// <summary>
        /// Parsed command item. Prepare replaces it from _commandText, and the DataReader returned
        /// by an execute holds the same item.
        /// </summary>
        internal galrarix.Query.Command.Item _command = new galrarix.Query.Command.Item();

        #endregion

        #region constructors

        public Command()
            { }
        
        /// <summary>
        /// The connection must be this provider's Connection. Any other DbConnection makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public Command(System.Data.Common.DbConnection Conn)
            { _conn = (Connection)Conn; }
        #endregion
        #region public methods
        /// <summary>
        /// Closes the transfer of the latest execute through the gateway. Before any execute there
        /// is no result block, and nothing happens.
        /// </summary>
        public override void Cancel()
            {
            if (_dataResults != null)
                StaticCore.Gateway.query.TransferClose(StaticCore.UserSessionID, _command, _dataResults);
            }

        /// <summary>
        /// Returns the parsed command serialized again. If serialization throws, the type name from
        /// object.ToString is returned instead.
        /// </summary>
        public override string ToString()
            {
            try
                {
                return _command.SerializeStringWrite();
                }
            catch (Exception)
                { return base.ToString(); }
            }


        #endregion
        #region public property definition
        public override string CommandText
            {
            get
                {
                return _commandText;
                }
            set
                {
                // Text starting with 'select' (in any case, after trimming) is cut down to the
                // span from '<querycommanditem' through '</querycommanditem>'. The -1 on the start
                // and the Substring from index 1 cancel out. For 'select
                // x<querycommanditem>y</querycommanditem>z', iStart is 7 and iEnd is 46. c becomes
                // characters 1 to 45, and Substring(7) then begins at the opening tag. Without the
                // opening tag, iStart is -2 and Substring throws. A null value throws at Trim.
                if (value.Trim().ToLower().StartsWith("select"))
                    {
                    string c = value;
                    int iStart = c.ToLower().IndexOf("<querycommanditem")-1;
                    int iEnd = c.ToLower().IndexOf("</querycommanditem>")+"</querycommanditem>".Length;
                    c = c.Substring(1,iEnd-1);
                    _commandText = c.Substring(iStart);
                    }
                else
                    { _commandText = value;}
              
                }
            }

        public override int CommandTimeout
        {
            get
            {
                return _commandTimeOut;
            }
            set
            {
           
                 _commandTimeOut= value;
            }
        }

        public override System.Data.CommandType CommandType
        {
            get
            {
                return _commandType;
            }
            set
            {
                _commandType = value;
            }
        }

        protected override System.Data.Common.DbParameter  CreateDbParameter()
        {
            return new Parameter();
        }

        protected override System.Data.Common.DbConnection  DbConnection
        {
            get
            {
                return _conn;
            }
            set
            {
                _conn = (Connection)value;
            }
        }

        protected override System.Data.Common.DbParameterCollection DbParameterCollection
        {
            get
            {
                    // The collection is created on first access, so Prepare can treat a null
                    // _params as having no parameters.
                    if (_params == null)
                    {
                        _params = new Parameters();
                    }
                    return _params;
            }
        }

        protected override System.Data.Common.DbTransaction  DbTransaction
        {
            get
            {
                return _trans;
            }
            set
            {
                _trans = (Transaction)value;
            }
        }

        public override bool DesignTimeVisible
        {
            get
            {
                return _designTimeVisible;
            }
            set
            {
                _designTimeVisible = value;
            }
        }


        /// <summary>
        /// SchemaOnly and SingleRow both set the filter's top to 1 before the query runs. Other
        /// behaviours leave top as Prepare produced it. A false return from the gateway becomes an
        /// ApplicationException carrying the command's status message. The reader is built with
        /// schemaOnly true, so it validates the command and builds its schema table before it is
        /// returned.
        /// </summary>
        protected override System.Data.Common.DbDataReader ExecuteDbDataReader(System.Data.CommandBehavior behavior)
        {

            // A user log entry with a fresh Guid is written before the execute, but only when the
            // application ID is one of these two.
            if (App.ID == App.AppID.ReportingServices || App.ID == App.AppID.DataProvider)
                {
                StaticCore.Gateway.server.user.LogEntry(StaticCore.UserSessionID, galrarix.Server.UserLog.Item.Category.Other, Guid.NewGuid());
                }
            Prepare();
            if (behavior == CommandBehavior.SchemaOnly || behavior == CommandBehavior.SingleRow)
                { _command.filter.top = 1; }

            if (StaticCore.Gateway.query.Execute(StaticCore.UserSessionID, _command, false, out _dataResults)==false)
                {
                throw new ApplicationException(_command.status.message);
                }
            return new galrarix.DataProvider.DataReader(StaticCore.Gateway, StaticCore.UserSessionID, _command,  true, _dataResults);
            }

        public override int ExecuteNonQuery()
            {
            throw new Exception("The method or operation is not implemented.");
            }

        public override object ExecuteScalar()
            {
            throw new Exception("The method or operation is not implemented.");
            }

        #region ExecuteReader

        /// <summary>
        /// Turns a parameter value into the text stored in a filter slot. Null and DBNull both
        /// become '&lt;null&gt;'. Types not listed, such as Int64, fall through to ToString.
        /// </summary>
        String FormatObject(object value)
            {
            if (value == null)
                return "<null>";
            if (value == DBNull.Value)
                return "<null>";
            if (value is string)
                {
                return value.ToString();
                }
            if (value is System.DateTime)
                {
                System.DateTime dt = (System.DateTime)value;
                // A value whose hour, minute and second are all zero is written as a date only.
                // Any other time adds HH:mm:ss, and fractions of a second are dropped.
                if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
                    return String.Format("{0:yyyy-MM-dd}", value);
                return String.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
                }
            if (value is System.DateTimeOffset)
                {
                System.DateTimeOffset dt = (System.DateTimeOffset)value;
                if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
                    return String.Format("{0:yyyy-MM-dd}", value);
                return String.Format("{0:yyyy-MM-dd HH:mm:ss}", dt);
                }
            if (value is int
                || value is Int16
                || value is Int32
                )
                { return value.ToString(); }

            if (value is double
                || value is Decimal
                || value is float
                || value is Single
                || value is decimal
                || value is Decimal
                )
                {
                // ToString follows the current culture, so a comma decimal separator is turned
                // into a dot: 3.5 printed as '3,5' becomes '3.5'.
                String str = value.ToString();
                if (str.Contains(","))
                    str = str.Replace(",",".");
                return str;
                }
            if (value is bool
                || value is Boolean
                )
                {
                // Booleans become '1' or '0', not 'True' or 'False'.
                if ((bool)value)
                    return "1";
                else
                    return "0";
                }
            return value.ToString();
            }
        /// <summary>
        /// Rebuilds the command item from CommandText and clears resolve, then copies parameter
        /// values into filter slots. A parameter matches a filter when its name equals the filter
        /// name, ignoring case, with an optional '@' prefix and an optional '2' suffix. A parameter
        /// that matches no filter is ignored, and one parameter can feed several filters.
        /// </summary>
        public override void Prepare()
            {
            _command = _command.SerializeStringRead(_commandText);
            _command.resolve = false;

            if (_params != null)
                {
                foreach (System.Data.IDataParameter item in _params)
                    {
                    foreach (galrarix.Query.Command.FilterItem f in _command.filter.items)
                        {
                        if (item.ParameterName.ToLower().Equals(f.name.ToLower())
                               || item.ParameterName.ToLower().Equals(f.name.ToLower() + "2")
                               || item.ParameterName.ToLower().Equals("@" + f.name.ToLower())
                               || item.ParameterName.ToLower().Equals("@" + f.name.ToLower() + "2")
                               )
                            {

                            // For In and NotIn, an object array is spread one element per slot,
                            // and a single value fills slot 0. For example, values {1, 2, 3} on a
                            // filter with one slot first gain two empty slots, then become '1',
                            // '2' and '3'. Slots beyond the array keep their earlier text.
                            if (f.op == galrarix.Query.Command.FilterOperator.In || f.op == galrarix.Query.Command.FilterOperator.NotIn)
                                {
                                object[] values = null;
                                if (item.Value is object[])
                                    {
                                    values = item.Value as object[];
                                    }
                                else
                                    { values = new object[] { item.Value }; }

                                //Need to add the filter item count to make sure all the lvalues match
                                for (int i = f.items.Count; i < values.Length; i++)
                                    {
                                    f.items.Add(new galrarix.Query.Command.FilterValue(""));
                                    }
                                for (int i = 0; i < values.Length; i++)
                                    {
                                    f.items[i].value = FormatObject(values[i]);
                                    }
                                }
                            else
                                {
                                // For other operators, 'name' or '@name' writes slot 0. That slot
                                // is written only if the filter already has one; it is never
                                // added.
                                if (item.ParameterName.ToLower() == f.name.ToLower() || item.ParameterName.ToLower() == "@" + f.name.ToLower())
                                    {
                                    if (f.items.Count>=1)
                                        f.items[0].value = FormatObject(item.Value);
                                    }
                                // 'name2' or '@name2' writes slot 1 instead.
                                if (item.ParameterName.ToLower() == string.Format("{0}2", f.name.ToLower()) || item.ParameterName.ToLower() == string.Format("@{0}2", f.name.ToLower()))
                                    {
                                    // Slots are added until a second one exists, so the index
                                    // below is always present.
                                    while (f.items.Count < 2)
                                        f.items.Add(new galrarix.Query.Command.FilterValue(""));
                                    f.items[1].value = FormatObject(item.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            
            }
        #endregion



        public override System.Data.UpdateRowSource UpdatedRowSource
            {
            get
                {
                return _UpdateRowSource;
                }
            set
                {
                _UpdateRowSource = value;
                }
            }

        #endregion
        }
    }
