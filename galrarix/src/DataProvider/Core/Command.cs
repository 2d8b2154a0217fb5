/*
 * An ADO.NET DbCommand that turns its command text into a galrarix query item and runs it through
 * a query process, returning a DataReader over the results. The text is either a serialized query
 * item or the name of a published query, optionally written as "template.name", which is looked up
 * through the connection's core. Prepare resolves the text, copies bound parameter values into
 * matching filter items as strings, and switches on totals when a union asks for them.
 * ExecuteDbDataReader calls Prepare itself, and it needs a Connection to be set because it reads
 * the connection's core and session id. Cancel, ExecuteNonQuery, ExecuteScalar, the transaction
 * property, DesignTimeVisible and UpdatedRowSource all throw NotImplementedException.
 */
using System;
using System.Data;
using System.Data.Common;

namespace galrarix.DataProvider.Core
{
    public class Command : DbCommand
    {
		private Connection _conn = null;
		private Parameters _params = null;
		private CommandType _commandType;
		private int _CommentTimeout;
		private string _commandText = "";
		/// <summary>
		/// Holds the query item most recently built by Prepare or execution, and ToString
		/// serializes it.
		/// </summary>
		internal galrarix.Query.Command.Item _command = new Query.Command.Item();

		public Command() : base() {}
		public Command(Connection connection) : base()
		{
			_conn = connection;
		}

		#region Overrides
		public override void Cancel()
		{
			throw new NotImplementedException();
		}

		public override string CommandText 
		{
			get 
			{
				return _commandText;
		}
			set 
			{
				_commandText = value;
			}
		}

		public override int CommandTimeout 
		{
			get 
			{
				return _CommentTimeout;
			}
			set 
			{
				_CommentTimeout = value;
			}
		}

		public override CommandType CommandType 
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

		protected override DbParameter CreateDbParameter()
		{
			return new Parameter();
		}

		protected override DbConnection DbConnection 
		{
			get { return _conn;}
			// The `as` cast means that assigning a DbConnection of any other type stores null.
			set { _conn = value as Connection;}
		}

		protected override DbParameterCollection DbParameterCollection 
		{
			get 
			{
				// The collection is created on first access, so Prepare skips parameter binding
				// entirely while it is still null.
				if(_params == null)
				{
					_params = new Parameters();
				}
				return _params;
			}
		}

		protected override DbTransaction DbTransaction 
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public override bool DesignTimeVisible 
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// First tries to read the text as a serialized query item, and treats a parse exception
		/// the same as a null result. It then splits the text on '.': one part is a name with an
		/// empty template, and two parts are template and name, so "Sales.Monthly" gives template
		/// "Sales" and name "Monthly". Three or more parts leave both empty. A failed lookup throws
		/// an ApplicationException carrying Find's message.
		/// </summary>
		private galrarix.Query.Command.Item GetCommandObject(string query)
		{
			galrarix.Query.Command.Item qItem = new Query.Command.Item();
			try
			{
				qItem = qItem.SerializeStringRead(query);
			}
			catch
			{
				qItem = null;
			}
			if(qItem == null)
			{
				string texttemplate = "";
				string textname = "";
				string[] querysplitted = query.Split('.');
				if(querysplitted.Length == 1)
				{
					textname = querysplitted[0];
				}
				else if(querysplitted.Length == 2)
				{
					texttemplate = querysplitted[0];
					textname = querysplitted[1];
				}
				galrarix.Query.Publish.Item publish;
				string msg;
				if(!galrarix.Query.Library.Publish.Find(_conn._core, texttemplate, textname, out publish, out msg))
				{
					throw new ApplicationException(msg);
				}
				qItem = publish.queryItem;
			}
			return qItem;
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			galrarix.Query.Process query = new Query.Process(_conn._core);
			_command = GetCommandObject(this.CommandText);   
			// Prepare rebuilds the query item from the command text and binds the current
			// parameter values into it.
			this.Prepare();

			// With SchemaOnly the query is capped at one row, which is enough for the reader to
			// expose column information.
			if(behavior == CommandBehavior.SchemaOnly)
			{
				_command.filter.top = 1;
			}
			query._isDataProvider = true;
			galrarix.Query.Data.Results _results;
			// A failed execution surfaces as an ApplicationException with the query item's status
			// message.
			if(!query.Execute(_conn.UserSessionID, _command, true, out _results))
			{
				throw new ApplicationException(_command.status.message);
			}
			return new DataReader(query, _conn.UserSessionID, _command, true, _results);
		}

		public override int ExecuteNonQuery()
		{
			throw new NotImplementedException();
		}

		public override object ExecuteScalar()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Renders parameter values as the strings stored in filter slots. Null and DBNull become
		/// "&lt;null&gt;", dates at exactly midnight drop the time part, and booleans become "1" or
		/// "0". Floating and decimal values have any comma replaced by a dot, so 3.5 printed as
		/// "3,5" under a comma culture becomes "3.5".
		/// </summary>
		string FormatObject(object value)
		{
			if (value == null || value == DBNull.Value)
				return "<null>";
			else if (value is string)
				return (string)value;
			else if (value is DateTime)
			{
				DateTime date = (DateTime)value;
				return (date.Hour == 0 && date.Minute == 0 && date.Second == 0) ? String.Format("{0:yyyy-MM-dd}", value) : String.Format("{0:yyyy-MM-dd HH:mm:ss}", date);
			}
			else if (value is DateTimeOffset)
			{
				DateTimeOffset date = (DateTimeOffset)value;
				return (date.Hour == 0 && date.Minute == 0 && date.Second == 0) ? String.Format("{0:yyyy-MM-dd}", value) : String.Format("{0:yyyy-MM-dd HH:mm:ss}", date);
			}
			else if (value is System.Int16 || value is System.Int32)
				return value.ToString();
			else if (value is System.Double || value is System.Single || value is System.Single || value is System.Decimal || value is System.Decimal)
			{
				string s = value.ToString();
				if(s.Contains(","))
					s = s.Replace(",", ".");
				return s;
			}
			else if (value is Boolean || value is System.Boolean)
				return ((System.Boolean)value) ? "1" : "0";
			else
				return value.ToString();
		}

		public override void Prepare()
		{
			_command = GetCommandObject(_commandText);
			// resolve is set to false on every prepared item before any values are bound.
			_command.resolve = false;

			if(_params != null)
			{
				foreach(IDataParameter p in _params)
				{
					foreach(galrarix.Query.Command.FilterItem fi in _command.filter.items)
					{
						// Names match case-insensitively, with an optional "@" prefix and an
						// optional "2" suffix, so "@Price2" matches a filter named "price".
						if (p.ParameterName.ToLower().Equals(fi.name.ToLower()) || p.ParameterName.ToLower().Equals(fi.name.ToLower() + "2") || p.ParameterName.ToLower().Equals("@" + fi.name.ToLower()) || p.ParameterName.ToLower().Equals("@" + fi.name.ToLower() + "2"))
						{
							// For In and NotIn, a single value counts as a one-element list. With
							// one existing slot and a three-element array, two empty slots are
							// added and then all three are filled. Slots beyond the array's length
							// keep their earlier values.
							if (fi.op == Query.Command.FilterOperator.In || fi.op == Query.Command.FilterOperator.NotIn)
							{
								object[] values = null;
								if (p.Value is object[])
								{
									values = (object[])p.Value;
								}
								else
								{
									values = new object[] { p.Value };
								}

								for (int i = fi.items.Count; i < values.Length; i++)
								{
									fi.items.Add(new galrarix.Query.Command.FilterValue(""));
								}
								for (int i = 0; i < values.Length; i++)
								{
									fi.items[i].value = FormatObject(values[i]);
								}
							}
							else
							{
								if (p.ParameterName.ToLower() == fi.name.ToLower() || p.ParameterName.ToLower() == ("@" + fi.name.ToLower()))
								{
									// The first slot is written only if it already exists, and
									// none is added here.
									if (fi.items.Count >= 1)
									{
										fi.items[0].value = this.FormatObject(p.Value);
									}
								}
								if (p.ParameterName.ToLower() == String.Format("{0}2", fi.name.ToLower()) || p.ParameterName.ToLower() == String.Format("@{0}2", fi.name.ToLower()))
								{
									// Value slots are added until a second one exists, so
									// items[1] is always present.
									while (fi.items.Count < 2)
									{
										fi.items.Add(new galrarix.Query.Command.FilterValue(""));
									}
									fi.items[1].value = this.FormatObject(p.Value);
								}
							}
						}
					}
				}
			}

			//check if any union includes total
			if (_command != null && _command.union != null && _command.union.Active())
			{
				bool include = false;
				foreach(galrarix.Query.Command.UnionItem union in _command.union.items)
				{
					if (union.totalMode.Contains("[_ShowTotalInclude]"))
					{
						include = true;
						break;
					}
				}
				// A single union whose totalMode contains the marker is enough to create options
				// if needed and turn on total calculation.
				if (include)
				{
					if (_command.options == null)
					{
						_command.options = new galrarix.Query.Command.Options();
					}
					_command.options.calcTotals = true;
				}
			}
		}

		public override UpdateRowSource UpdatedRowSource 
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Falls back to the base description when serializing the query item throws.
		/// </summary>
		public override string ToString()
		{
			try
			{
				return _command.SerializeStringWrite();
			}
			catch(Exception)
			{
				return base.ToString();
			}
		}
		#endregion
	}
}
