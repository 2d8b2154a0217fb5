/*
 * Runs a sequence of smoke checks against a gateway. It starts the server, opens a guest session,
 * checks products, tables, fields and a basic query, then closes the session and shuts the server
 * down. All drives the order: each check returns false on an empty result or a caught exception,
 * and All joins the names of the failed steps into one error shown once. The silent flag set in
 * All decides whether logon and the lookups go through dialogs. The service code picked in the
 * product dialog feeds the later table and query checks, so Products must run before Tables and
 * QueryBasic.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Windows
{
	public class Tester
	{
		/// <summary>
		/// Set by All on each call; when true no dialogs are shown and only the data-level checks
		/// run.
		/// </summary>
		private bool _silentRunning = true;
		/// <summary>
		/// Stays empty until the product dialog returns OK, so in silent runs Tables and QueryBasic
		/// pass an empty service code.
		/// </summary>
		private string _serviceCode = "";

		/// <summary>
		/// Returns true only when every step succeeds. Later checks still run after an earlier one
		/// fails, so one call can report several failures, e.g. ",Tables,QueryBasic".
		/// </summary>
		public bool All(bool silentRunning)
		{
			_silentRunning = silentRunning;

			try
			{
				Guid userSessionID;
				string problem = "";


				galrarix.Gateway.Main gateway;
				// If the server never starts, no logon, checks or shutdown are attempted.
				if(StartService(out gateway) == false)
				{
					problem = problem + ",StartService";
				}
				else
				{
					// Shutdown below still runs when logon fails, but no session is closed since
					// none was opened.
					if(UserLogon(gateway, out userSessionID) == false)
					{
						problem = problem + ",UserLogon failed";
					}
					else
					{
						if(Products(gateway, userSessionID) == false)
						{
							problem = problem + ",Products";
						}

						if(Tables(gateway, userSessionID) == false)
						{
							problem = problem + ",Tables";
						}

						if(Fields(gateway, userSessionID) == false)
						{
							problem = problem + ",Fields";
						}

						if(QueryBasic(gateway, userSessionID) == false)
						{
							problem = problem + ",QueryBasic";
						}


						// Closed after the checks whatever their results were.
						if (gateway.server.user.SessionClose(userSessionID) == false)
						{
							problem = problem + ",SessionClose";
						}
					}
					if(gateway.server.Shutdown() == false)
					{
						problem = problem + ",ServerShutdown";
					}
				}

				// Each failure appends a comma-led name, so any non-empty string means at least
				// one step failed.
				if(problem.Length > 0)
				{
					galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, problem);
					return false;
				}

				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
				return false;
			}

		}


		/// <summary>
		/// The gateway is assigned before Startup, so it is set even when Startup reports failure;
		/// only an exception leaves it null. The problem text from Startup is not passed on.
		/// </summary>
		public bool StartService(out galrarix.Gateway.Main gateway)
		{
			try
			{
				gateway = new galrarix.Gateway.Main();

				string problem;
				if(gateway.server.Startup(out problem) == false)
				{
					return false;
				}

				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
				gateway = null;
				return false;
			}

		}

		/// <summary>
		/// In silent mode a guest session is created directly with an empty string and 0 as
		/// arguments; otherwise the logon dialog is shown prefilled with guest.
		/// </summary>
		public bool UserLogon(galrarix.Gateway.Main gateway, out Guid userSessionID)
		{
			// Assigned before the try so the out parameter has a value on every path, including
			// exceptions.
			userSessionID = Guid.Empty;
			try
			{
				if(_silentRunning == true)
				{
					if(gateway.server.user.SessionCreate("guest", "", 0, out userSessionID) == false)
					{
						return false;
					}
				}
				else
				{
					UserLogon displayLogon = new UserLogon(gateway);
					if(displayLogon.Display("", "guest", false, out userSessionID) == false)
					{
						return false;
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
				return false;
			}

		}


		/// <summary>
		/// Passes when the first service holds at least one product with a non-empty code. In
		/// interactive mode a cancelled dialog still passes; OK with an empty code fails.
		/// </summary>
		public bool Products(galrarix.Gateway.Main gateway, Guid userSessionID)
		{
			try
			{
				
				galrarix.Types.Service.List serviceTypeList;
				gateway.schema.product.GetList(userSessionID, out serviceTypeList, true);
				if(serviceTypeList.items.Count < 1)
				{
					return false;
				}

				if(serviceTypeList.items[0].product.items.Count < 1)
				{
					return false;
				}

				if(serviceTypeList.items[0].product.items[0].code.Length < 1)
				{
					return false;
				}

				if(_silentRunning == false)
				{
					galrarix.Windows.Lookup.Product display = new Lookup.Product(gateway, userSessionID);
					if(display.ShowDialog() == DialogResult.OK)
					{
						galrarix.Types.Product.Item productType = display.productTypeItem;
						if(productType.code.Length < 1)
						{
							return false;
						}
						// Kept for Tables and QueryBasic, which run after this in All.
						_serviceCode = productType.serviceCode;
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
				return false;
			}

		}

		/// <summary>
		/// Needs at least one node in the table hierarchy for the current service code. The dialog
		/// only causes failure when it returns OK with an empty table code.
		/// </summary>
		public bool Tables(galrarix.Gateway.Main gateway, Guid userSessionID)
		{
			try
			{
				galrarix.Types.Table.Hierarchy tree;
				gateway.schema.table.GetHierarchy(userSessionID, _serviceCode, "ADVW", out tree, true);
				if(tree.nodes.Count < 1)
				{
					return false;
				}

				if(_silentRunning == false)
				{
					galrarix.Windows.Lookup.Table display = new Lookup.Table(gateway, userSessionID, null, _serviceCode, "ADVW", "ProTraHis");
					if(display.ShowDialog() == DialogResult.OK)
					{
						if(display.tableTypeItem.code.Length < 1)
						{
							return false;
						}
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
				return false;
			}

		}

		/// <summary>
		/// Checks both the flat field list and the field hierarchy for the same reference query.
		/// The list's first item needs a code, and the hierarchy's first node needs a field item.
		/// </summary>
		public bool Fields(galrarix.Gateway.Main gateway, Guid userSessionID)
		{
			try
			{
				galrarix.Types.Field.List list;
				// This Item overload takes no service code, unlike the ones built in QueryBasic.
				galrarix.Query.Command.Item queryItem = new global::galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Reference, "ADVW", "ProTraHis");

				gateway.schema.table.field.GetList(userSessionID, queryItem, out list, false, false, true);
				if(list.items.Count < 1)
				{
					return false;
				}

				if(list.items[0].code.Length < 1)
				{
					return false;
				}

				// hierarchy
				galrarix.Types.Field.Hierarchy fieldTree;
				gateway.schema.table.field.GetHierarchy(userSessionID, queryItem, out fieldTree, false, true);
				if(fieldTree.nodes.Count < 1)
				{
					return false;
				}

				if(fieldTree.nodes[0].fieldItem == null)
				{
					return false;
				}

				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
				return false;
			}

		}

		/// <summary>
		/// Runs two detail queries with the same three filters. The first outputs date, type, two
		/// sums and a calculated column into a full result set. The second has only the two sums
		/// and uses an Execute overload that fills a single row. Each query must succeed, report OK
		/// status and return at least one cell.
		/// </summary>
		public bool QueryBasic(galrarix.Gateway.Main gateway, Guid userSessionID)
		{
			try
			{
				DateTime startTime = DateTime.Now;

				galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Detail, _serviceCode, "ADVW", "ProTraHis");

				queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/TraId", global::galrarix.Query.Command.FilterOperator.Equal, 1));
				queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/TraDat", global::galrarix.Query.Command.FilterOperator.Equal, new DateTime(2003, 12, 15)));
				queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/TraTyp", global::galrarix.Query.Command.FilterOperator.IsLike, "P","W"));

				queryItem.output.Add(new galrarix.Query.Command.OutputItem("/TraDat", global::galrarix.Query.Command.OutputFunction.None, 1));
				queryItem.output.Add(new galrarix.Query.Command.OutputItem("/TraTyp", global::galrarix.Query.Command.OutputFunction.None));
				queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Quantity", global::galrarix.Query.Command.OutputFunction.Sum, 0, "", "Qty"));
				queryItem.output.Add(new galrarix.Query.Command.OutputItem("/ActCos", global::galrarix.Query.Command.OutputFunction.Sum));
				// The expression refers to the summed Quantity output in braces; e.g. a sum of 5
				// gives ((2 * 5) / 2) * 10 = 50.
				queryItem.output.Add(new galrarix.Query.Command.OutputItem("C1", galrarix.Schema.Field.CalDataType.Decimal, "((2 * {Quantity:Sum}) / 2)*10", "", "TestCal"));

				galrarix.Query.Data.Results queryData = null;
				// On failure the query's status message is shown only in interactive mode.
				if(gateway.query.Execute(userSessionID, queryItem, out queryData) == false)
				{
					if(_silentRunning == false)
					{
						galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, queryItem.status.message);
					}
					return false;
				}

				// Execute returning true is not enough; the status category must also be OK.
				if(queryItem.status.category != global::galrarix.Query.Status.Category.OK)
				{
					return false;
				}

				if(queryData == null)
				{
					return false;
				}

				if(queryData.column.items.Count < 1)
				{
					return false;
				}

				if(queryData.row.items.Count < 1)
				{
					return false;
				}

				if(queryData.row.items[0].cell.Count < 1)
				{
					return false;
				}


				queryItem = new galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Detail, _serviceCode, "ADVW", "ProTraHis");

				queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/TraId", global::galrarix.Query.Command.FilterOperator.Equal, 1));
				queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/TraDat", global::galrarix.Query.Command.FilterOperator.Equal, new DateTime(2003, 12, 15)));
				queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/TraTyp", global::galrarix.Query.Command.FilterOperator.IsLike, "P","W"));

				queryItem.output.Add(new galrarix.Query.Command.OutputItem("/Quantity", global::galrarix.Query.Command.OutputFunction.Sum, 0, "", "Qty"));
				queryItem.output.Add(new galrarix.Query.Command.OutputItem("/ActCos", global::galrarix.Query.Command.OutputFunction.Sum));

				galrarix.Query.Data.RowItem finalData = null;
				// This overload fills one RowItem rather than a Results set, so only its cells are
				// checked.
				if(gateway.query.Execute(userSessionID, queryItem, out finalData) == false)
				{
					if(_silentRunning == false)
					{
						galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, queryItem.status.message);
					}
					return false;
				}

				if(queryItem.status.category != global::galrarix.Query.Status.Category.OK)
				{
					return false;
				}

				if(finalData == null)
				{
					return false;
				}

				if(finalData.cell.Count < 1)
				{
					return false;
				}


				TimeSpan totalTimeForExecution = (DateTime.Now).Subtract(startTime);

				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
				return false;
			}

		}
	}
}
