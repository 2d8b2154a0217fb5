/*
 * Names the ways values can be aggregated, alongside None and Auto.
 */
using System;
using System.Data.Common;
using galrarix.Query.Command;
using galrarix.Library;
using galrarix.Query.Data;
using System.Collections.Generic;
using galrarix.DataProvider;

namespace galrarix.Cube.DataProvider
{
	public class Command : DbCommand
	{
		/// <summary>
		/// Working query item that parameter values are written into; Prepare replaces this initial
		/// instance with the item taken from the deserialized passthrough.
		/// </summary>
		internal Item _command = new Item();
		private string _commandText;
		private int	_commandTimeOut;
		private bool _designTimeVisible;
        private System.Data.CommandType _commandType=System.Data.CommandType.Text;
        private System.Data.UpdateRowSource _UpdateRowSource;
		
		private Connection		    _conn;
        private Transaction	        _trans;
        /// <summary>
        /// Besides holding the passthrough, this initial instance supplies the type that Prepare
        /// deserializes CommandText into.
        /// </summary>
        internal galrarix.Query.PassThrough _QueryPassthrough = new galrarix.Query.PassThrough();

        public Command() : base()
		{
		}

        public Command(System.Data.Common.DbConnection Conn) : base()
        {
            // The cast throws InvalidCastException when given a connection of any other
            // DbConnection type; a null connection is accepted.
            _conn = (Connection)Conn;
        }

        /// <summary>
        /// Does nothing; a running query cannot be interrupted through this command.
        /// </summary>
        public override void Cancel()
		{
		}

        public override string CommandText
        {
            get { return _commandText; }
            set { _commandText = value; }
        }

        public override int CommandTimeout
        {
            get { return _commandTimeOut; }
            set { _commandTimeOut = value; }
        }

        public override System.Data.CommandType CommandType
        {
            get { return _commandType; }
            set { _commandType = value; }
        }

        protected override System.Data.Common.DbParameter CreateDbParameter()
        {
            return new Parameter();
        }

        protected override System.Data.Common.DbConnection DbConnection
        {
            get { return _conn; }
            set { _conn = (Connection)value; }
        }

		/// <summary>
		/// Created lazily on first access to DbParameterCollection, so Prepare skips parameter
		/// copying while it is still null.
		/// </summary>
		private Parameters _params;
        protected override System.Data.Common.DbParameterCollection DbParameterCollection
        {
            get 
            {
                if (_params == null)
                    _params = new Parameters();
                return _params;
            }
        }

        protected override System.Data.Common.DbTransaction DbTransaction
        {
            get { return _trans; }
            set { _trans = (Transaction)value; }
        }

        public override bool DesignTimeVisible
        {
            get { return _designTimeVisible; }
            set { _designTimeVisible = value; }
        }


        /// <summary>
        /// Prepare must run before execution so that parameter values reach the filters. For
        /// SchemaOnly, the filter's top is set to 1 so that only a single row comes back for schema
        /// discovery. When ExecuteQuery returns false, the failure surfaces as
        /// InvalidOperationException.
        /// </summary>
        protected override System.Data.Common.DbDataReader ExecuteDbDataReader(System.Data.CommandBehavior behavior)
        {
            Prepare();
            if (behavior == System.Data.CommandBehavior.SchemaOnly)
                _command.filter.top = 1;
            Results dataResults = null;
            List<Dimension> dimensionCollection = null;

            if (galrarix.Cube.Server.CubeServer.ExecuteQuery(_QueryPassthrough, out dimensionCollection, out dataResults))
                return new DataReader(dimensionCollection, dataResults);

            throw new InvalidOperationException("Failed to Execute Query");
        }
        

        public override int ExecuteNonQuery()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override object ExecuteScalar()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Deserializes CommandText again on every call, so filter values written by an earlier
        /// call are not carried over. A parameter matches a filter when its name equals the filter
        /// name, or the filter name plus "2", ignoring case; for example, "REGION" and "region2"
        /// both match the filter "Region".
        /// </summary>
        public override void Prepare()
        {
            // This should have been done at an earlier step
            // in this life cycle, but just in case deserialize
            // the XML string here and store it in the _command
            _QueryPassthrough = (galrarix.Query.PassThrough)Serialize.XmlStringRead(this._commandText, _QueryPassthrough.GetType());
            this._command = _QueryPassthrough.queryItem;
            // For each parameter matching a filter, copy its
            // value into the filter values
            if (_params != null)
            {
                foreach (System.Data.IDataParameter p in this._params)
                {
                    foreach (FilterItem f in this._command.filter.items)
                    {
                        if ((p.ParameterName.ToLower().Equals(f.name.ToLower())) || (p.ParameterName.ToLower().Equals(f.name.ToLower() + "2")))
                        {
                            // For Equal and In filters, an array value is spread over the filter's
                            // items and a single value is treated as a one-element array. Items
                            // beyond the array's length keep their existing values.
                            if (f.op == FilterOperator.Equal || f.op == FilterOperator.In) // ie MULTIPLE VALUES
                            {
                                //split our array
                                object[] ps = null;
                                if (p.Value is object[])
                                {
                                    ps = (p.Value as object[]);
                                }
                                else
                                {
                                    ps = new object[] { p.Value };
                                }

                                //add required filter items
                                for (int i = f.items.Count; i < ps.Length; i++)
                                    f.items.Add(new FilterValue(""));

                                // Example: a filter with one item and a three-element array first
                                // gets two empty FilterValues appended, then items 0 to 2 are
                                // overwritten. DateTime values are stored as OLE Automation date
                                // numbers converted with the current culture. A null element
                                // throws on ToString.
                                for (int i = 0; i < ps.Length; i++)
                                {
                                    if (ps[i] is DateTime)
                                    {
                                        DateTime date = (DateTime)ps[i];
                                        f.items[i].value = date.ToOADate().ToString();
                                    }
                                    else if (ps[i] is DateTimeOffset)
                                    {
                                        DateTime date = Data.ValDateTime(ps[i]);
                                        f.items[i].value = date.ToOADate().ToString();
                                    }
                                    else
                                        f.items[i].value = ps[i].ToString();
                                }
                            }
                            else
                            {
                                // Unlike the outer case-insensitive test, this test and the one
                                // for the "2" suffix compare names exactly, so a parameter that
                                // differs only in case changes nothing here. The base name writes
                                // the first item, but only if the filter already has one; dates
                                // use the sortable "s" format, such as 2000-01-31T13:45:00.
                                if ((p.ParameterName == f.name) && (f.items.Count >= 1))
                                {
                                    if (p.Value is DateTime)
                                    {
                                        DateTime date = (DateTime)p.Value;
                                        f.items[0].value = date.ToString("s");
                                    }
                                    else if (p.Value is DateTimeOffset)
                                    {
                                        DateTime date = Data.ValDateTime(p.Value);
                                        f.items[0].value = date.ToString("s");
                                    }
                                    else
                                        f.items[0].value = p.Value.ToString();
                                }

                                // same as above, just where value contains a secondary value
                                if ((p.ParameterName == f.name + "2") && (f.items.Count >= 2))
                                {
                                    // Reached only for the name with suffix "2" when the filter
                                    // already holds at least two items; the value goes into the
                                    // second item, formatted like the first.
                                    if (p.Value is DateTime)
                                    {
                                        DateTime date = (DateTime)p.Value;
                                        f.items[1].value = date.ToString("s");
                                    }
                                    else if (p.Value is DateTimeOffset)
                                    {
                                        DateTime date = Data.ValDateTime(p.Value);
                                        f.items[1].value = date.ToString("s");
                                    }
                                    else
                                        f.items[1].value = p.Value.ToString();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stored only; no code here reads it.
        /// </summary>
        public override System.Data.UpdateRowSource UpdatedRowSource
        {
            get { return _UpdateRowSource; }
            set { _UpdateRowSource = value; }
        }
    }
}
