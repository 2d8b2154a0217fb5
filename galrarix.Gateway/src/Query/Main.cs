/*
 * Sends query, SQL, expression, validation and CRUD requests either to the in-process core or to a
 * remote service proxy, choosing per call with _gateway.getTarget: -1 runs locally against
 * _gateway.coreLocal, -99 means the service or product could not be resolved, and any other value
 * indexes _gateway.coreRemote.items. Remote branches normally call ProxyAliveCheck on the chosen
 * item, serialize request objects to byte arrays with Library.Serialize, and deserialize the
 * reply. Long remote work starts an async job whose ID is polled through ResponsePole on a growing
 * sleep schedule, with a fallback to the synchronous proxy method when the async path throws.
 * Shared state includes the lazily created _queryProcess used for local block reads, the local
 * cache list, the cached company details and the cached service root URL. Most methods catch
 * exceptions and report failure through a bool plus errorMessage or the query's status item rather
 * than throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Data;
using galrarix.Types.Channel;
using galrarix.Gateway.Query.Lookup;
using galrarix.Gateway.Query.LocalCache;
using System.Threading;
using galrarix.Types;


namespace galrarix.Gateway.Query
{
	public class Main
	{

		#region "Vars"

		/// <summary>
		/// Gateway whose getTarget, coreLocal, coreRemote, server and activity flags drive every
		/// routing decision here; set once in the constructor.
		/// </summary>
		private galrarix.Gateway.Main _gateway;
		/// <summary>
		/// Local query processor created by the first non-preloaded local _Execute and then reused,
		/// so TransferNextBlock and TransferClose keep reading from or close the same processor
		/// that started the block transfer.
		/// </summary>
		private galrarix.Query.Process _queryProcess;

		/// <summary>
		/// When true, the finally blocks of both _Execute overloads overwrite the first cell of a
		/// single-row Aggregation result with the elapsed seconds of the call.
		/// </summary>
		public bool _queryReturnTimeTaken;
		/// <summary>
		/// Together with a product code starting with "MQ", makes Execute go through
		/// ExecuteLocalCache instead of _Execute.
		/// </summary>
		public bool _queryLocalCacheMode;
        /// <summary>
        /// When true, every Execute call goes through ExecuteLocalCache regardless of product code.
        /// </summary>
        public bool _queryLocalCacheDatasetMode;
		/// <summary>
		/// Batch code handed unchanged to the local cache dataset sync, registered-query and MQ
		/// execution calls.
		/// </summary>
		public string _queryLocalCacheBatchCode="";
		public Lookup.Main lookup;
		/// <summary>
		/// Created in ExecuteLocalCache with the session of the first caller that reaches it, then
		/// shared by later calls.
		/// </summary>
		public LocalCache.List _localCache;
        /// <summary>
        /// Filled by the first CompanyDetailsGet in UserTitleResolvedItem; while that yields
        /// nothing it stays null and is requested again on the next Company tag.
        /// </summary>
        private galrarix.Schema.Company.Item _companyDetails;

		/// <summary>
		/// Once non-empty, ServiceRootURLGet returns this value for any service code without
		/// resolving a target again.
		/// </summary>
		private string _serviceRootUrl="";

		#endregion


		#region "Constructors"


		/// <summary>
		/// Keeps the gateway and builds the lookup helper from it; _queryProcess and _localCache
		/// stay null until first use.
		/// </summary>
		public Main( galrarix.Gateway.Main gateway )
		{
			_gateway = gateway;

			this.lookup = new galrarix.Gateway.Query.Lookup.Main(gateway);
		}

		#endregion


		#region "Queries"


		/// <summary>
		/// Runs a SQL script without returning rows, locally through AccessAsync on the product's
		/// primary connection or remotely through QuerySqlExecuteAsync, with overrideTimeout passed
		/// through to both.
		/// </summary>
		public bool SqlExecuteAsync(Guid userSessionID,string serviceCode, string productCode, string sqlCmd,string sqlGoSep,int overrideTimeout,out string errorMessage)
		{

			errorMessage="";

            // A null or empty command counts as success, so callers can pass optional scripts
            // without checking them first.
            if ( sqlCmd==null || sqlCmd.Length==0 )
            {
                return true;
            }

			// getTarget maps the pair to -99 for an unresolved service, -1 for the local core, or
			// an index into coreRemote.items.
			int target = _gateway.getTarget(serviceCode, productCode);
			
			if (target==-99)
			{
				errorMessage="Invalid Service Code";
				return false;
			}

			try
			{
                if ( target==-1 )
                {

                    galrarix.Schema.Product.Item productItem;
                    // The product must exist in the local product list; FindCode outputs the item
                    // whose connection template is used below.
                    if ( !_gateway.coreLocal.product.FindCode(productCode, out productItem ) )
                    {
                        errorMessage = "Invalid Product Code " + productCode;
                        return false;
                    }


                    // The allow-list is enforced only when allowSqlAccessToProducts is non-empty
                    // and the running app is not the scheduler; a command containing the marker
                    // comment skips it entirely.
                    if (App.allowSqlAccessToProducts.Length > 0 && App.ID != App.AppID.Scheduler)
                    {
                        if (!sqlCmd.Contains("/*_Jalranex_Process_*/"))
                        {
                            // Wrapping both the list and the code in commas gives a whole-entry,
                            // case-insensitive match: with the list "Sales,HR" the test text is
                            // ",sales,hr,", which contains ",hr," but not ",h,".
                            if (!("," + App.allowSqlAccessToProducts.ToLower() + ",").Contains("," + productCode.ToLower() + ",")) 
                            {
                                errorMessage = "SQL access denied to Product " + productCode + ". Permissions to Products are set in Site Setup / Product settings / System / Allow Scheduler Access to Products";
                                return false;
                            }
                        }

                    }

                    // A fresh connection instance is created from the template for every call and
                    // is closed on both the success and the error path below.
                    galrarix.Connection.Template.Item connection = productItem.connectionTemplate.GetPrimaryConnection();
                    galrarix.Connection.ItemInstance connectionInstance = new galrarix.Connection.ItemDetails(connection).CreateInstance();
                    

					// Counts sections reached so far so the error text can name the failing one;
					// it stays 0 without a separator, which selects the plain "SQL Error" wording.
					int batchSectionNo = 0;

					try
					{

                        galrarix.AccessAsync accessAsync = new galrarix.AccessAsync();


						// A non-empty separator splits the script with SqlSplit and sends the
						// sections one at a time in order; otherwise the whole script goes in one
						// command.
						if ( sqlGoSep.Length>0 )
						{
							foreach( string bufferSectionn in galrarix.Library.Strings.SqlSplit(sqlCmd,sqlGoSep) )
                            {

								// The counter moves before the blank check, so blank sections
								// still count: with sections "A", "", "B" and a failure in "B",
								// the message reports section 3.
								batchSectionNo += 1;

                                // Sections that are empty after GroomWhiteSpace are skipped rather
                                // than sent to the server.
                                if (galrarix.Library.Strings.GroomWhiteSpace(bufferSectionn).Length > 0)
                                {
                                    accessAsync.ExecuteCommandAsync(connectionInstance, bufferSectionn, overrideTimeout);                                    
                                }
								
							}
						} 
						else 
						{
                            accessAsync.ExecuteCommandAsync(connectionInstance, sqlCmd, overrideTimeout);                   							
						}

                        // Closed here on success; the catch closes it on failure, so each path
                        // releases the instance once.
                        galrarix.Access.ConnectionClose(connectionInstance);
					} 
					catch ( Exception exSql) 
					{
                        // The first exception stops the remaining sections; earlier sections have
                        // already been sent.
                        if (batchSectionNo > 0)
                        {
                            errorMessage = "SQL Batch Section " + batchSectionNo.ToString() + " Error: " + exSql.Message;
                        }
                        else
                        {
                            errorMessage = "SQL Error: " + exSql.Message;
                        }

                        galrarix.Access.ConnectionClose(connectionInstance);
                        return false;
                    }



                }
                else
                {

                    // Remote target: the proxy is checked before use, and the remote result and
                    // error message are returned as they come.
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    try
                    {
                        return _gateway.coreRemote.items[target].proxy.QuerySqlExecuteAsync(out errorMessage, userSessionID, productCode, sqlCmd, sqlGoSep,overrideTimeout);                    
                    }
					catch( Exception ex )
					{
                        // Any exception from the remote call is reported as the server lacking
                        // this method, with the exception text appended.
                        errorMessage = "The Server version is too old as it does not support this method " + ex.Message;
                        return false;
					}
                }

			}
			catch( Exception ex )
			{
                errorMessage = ex.Message;
				return false;
			}

            // Reached only when the local branch finishes all sections without an exception.
            return true;         


		}

		/// <summary>
		/// Synchronous counterpart of SqlExecuteAsync with the same routing, allow-list,
		/// blank-section and section-numbering rules, using Access.ExecuteCommand with no timeout
		/// override and QuerySqlExecute on the remote side.
		/// </summary>
		public bool SqlExecute(Guid userSessionID,string serviceCode, string productCode, string sqlCmd,string sqlGoSep,out string errorMessage)
		{

			errorMessage="";

            if ( sqlCmd==null || sqlCmd.Length==0 )
            {
                return true;
            }

			int target = _gateway.getTarget(serviceCode, productCode);
			
			if (target==-99)
			{
				errorMessage="Invalid Service Code";
				return false;
			}

			try
			{
                if ( target==-1 )
                {

                    galrarix.Schema.Product.Item productItem;
                    if (!_gateway.coreLocal.product.FindCode(productCode, out productItem))
                    {
                        errorMessage = "Invalid Product Code " + productCode;
                        return false;
                    }

					// Same allow-list rule as the async variant: skipped for the scheduler app and
					// for commands carrying the marker comment.
					if ( App.allowSqlAccessToProducts.Length>0 && App.ID!=App.AppID.Scheduler )
					{
						if ( ! sqlCmd.Contains( "/*_Jalranex_Process_*/" ) )
						{
							if ( ! ("," + App.allowSqlAccessToProducts.ToLower() + "," ).Contains( "," + productCode.ToLower() + "," ) )
							{
                                errorMessage = "SQL access denied to Product " + productCode + ". Permissions to Products are set in Site Setup / Product settings / System / Allow Scheduler Access to Products";
                                return false;
							}
						}

					}

                    Connection.Template.Item connection = productItem.connectionTemplate.GetPrimaryConnection();
                    Connection.ItemInstance connectionInstance = new galrarix.Connection.ItemDetails(connection).CreateInstance();

					int batchSectionNo = 0;

					try
					{
						// A null separator is accepted here and runs the whole script as one
						// command.
						if ( sqlGoSep!=null && sqlGoSep.Length>0 )
						{
							foreach( string bufferSectionn in Library.Strings.SqlSplit(sqlCmd,sqlGoSep) )
							{
								// Counted before the blank test, so the reported number is the
								// position in the split list, blanks included.
								batchSectionNo += 1;
                                if (Library.Strings.GroomWhiteSpace(bufferSectionn).Length > 0)
                                {
                                    galrarix.Access.ExecuteCommand(connectionInstance, bufferSectionn);
                                
                                }
							}
						} 
						else 
						{
                            galrarix.Access.ExecuteCommand(connectionInstance, sqlCmd);							
						}

                        // Closed on success; the catch below closes it on failure.
                        galrarix.Access.ConnectionClose(connectionInstance);
					} 
					catch ( Exception exSql) 
					{
                        if (batchSectionNo > 0)
                        {
                            errorMessage = "SQL Batch Section " + batchSectionNo.ToString() + " Error: " + exSql.Message;
                        }
                        else
                        {
                            errorMessage = "SQL Error: " + exSql.Message;
                        }

                        galrarix.Access.ConnectionClose(connectionInstance);
                        return false;
                    }



                }
                else
                {

                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    try
                    {
                        return _gateway.coreRemote.items[target].proxy.QuerySqlExecute(out errorMessage, userSessionID, productCode, sqlCmd, sqlGoSep);
					}
					catch( Exception ex )
					{
                        errorMessage = "The Server version is too old as it does not support this method " + ex.Message;
                        return false;
					}
                }

			}
			catch( Exception ex )
			{
				// The marker comment is removed from the exception text before it reaches the
				// caller.
				errorMessage=ex.Message.Replace("/*_Jalranex_Process_*/","");
				return false;
			}

            return true;


		}

        /// <summary>
        /// Runs a query and returns its rows in ds as an array of object arrays, one inner array
        /// per row with one entry per column, locally through a data reader or remotely through
        /// QuerySqlQueryToArray.
        /// </summary>
        public bool SqlQueryToArray(Guid userSessionID, string serviceCode, string productCode, string sqlCmd, out string errorMessage, out object[] ds)
        {

            errorMessage = "";
			// ds stays null on every early return, including the successful return for an empty
			// command.
			ds=null;

			if ( sqlCmd==null || sqlCmd.Length==0 )
            {
                return true;
            }

            int target = _gateway.getTarget(serviceCode, productCode);
            if (target == -99)
            {
                errorMessage = "Invalid Service Code";
                return false;
            }

            try
            {
                if ( target == -1)
                {

                    galrarix.Schema.Product.Item productItem;
                    if (!_gateway.coreLocal.product.FindCode(productCode, out productItem))
                    {
                        errorMessage = "Invalid Product Code " + productCode;
                        return false;
                    }


                    // Unlike the two execute methods, this allow-list check has no scheduler
                    // exemption; only the marker comment skips it.
                    if ( App.allowSqlAccessToProducts.Length > 0 )
                    {
                        if (!sqlCmd.Contains("/*_Jalranex_Process_*/"))
                        {
                            if (!("," + App.allowSqlAccessToProducts.ToLower() + ",").Contains("," + productCode.ToLower() + ","))
                            {
                                errorMessage = "SQL access denied to Product " + productCode + ". Permissions to Products are set in Site Setup / Product settings / System / Allow Scheduler Access to Products";
                                return false;
                            }
                        }

                    }

                    Connection.Template.Item connection = productItem.connectionTemplate.GetPrimaryConnection();
                    Connection.ItemInstance connectionInstance = new galrarix.Connection.ItemDetails(connection).CreateInstance();

                    // Rows collect here and become ds only after the reader finishes, so a failure
                    // part-way leaves ds null.
                    ArrayList dsA = new ArrayList();
                    try
                    {

                        ArrayList row = null;

                        // The using block disposes the reader; the connection instance is closed
                        // separately afterwards and in the catch.
                        using (var reader = galrarix.Access.DataReaderOpen(connectionInstance, sqlCmd))
                        {

                            while (reader.Read())
                            {
                                row = new ArrayList();
                                for (int fld = 0; fld < reader.FieldCount; fld++)
                                {
                                    // DBNull.Value and null both become plain null, so callers
                                    // never see DBNull in the array.
                                    if ( reader.GetValue(fld) == null || reader.GetValue(fld)==DBNull.Value )
                                    {
                                        row.Add(null);
                                    }
                                    else
                                    {
                                        row.Add(reader.GetValue(fld) );
                                    }
                                }
                                // Each row is stored as object[]; two rows of (1, NULL) give an
                                // outer array holding {1, null} twice.
                                dsA.Add(row.ToArray());
                            }
						}

                        galrarix.Access.ConnectionClose(connectionInstance);
                        // ds is set only after the connection is closed, right before the
                        // successful return.
                        ds = dsA.ToArray();

                        return true;
                    }
                    catch (Exception exSql)
                    {
                        errorMessage = exSql.Message;
                        galrarix.Access.ConnectionClose(connectionInstance);
                        return false;
                    }
                }
                else
                {

                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    try
                    {
                        // The remote call also carries serviceCode, which the local path does not
                        // need.
                        return _gateway.coreRemote.items[target].proxy.QuerySqlQueryToArray(out errorMessage, out ds, userSessionID, serviceCode, productCode, sqlCmd);
                    }
                    catch (Exception ex)
                    {
                        errorMessage = "The Server version is too old as it does not support this method " + ex.Message;
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
				// The marker comment is removed from the error text, as in SqlExecute.
				errorMessage = ex.Message.Replace("/*_Jalranex_Process_*/","");
                return false;
            }


        }


		/// <summary>
		/// Overload without a query item; the target is then resolved with an empty product code.
		/// </summary>
		public object ExpressionExecute( Guid userSessionID, string serviceCode, string buffer )
		{
			return this.ExpressionExecute(userSessionID, serviceCode, buffer, null);
		}

		/// <summary>
		/// Evaluates an expression text and returns its value, null for null or empty input, or the
		/// text "Invalid Service Code" when the target cannot be resolved.
		/// </summary>
		public object ExpressionExecute( Guid userSessionID, string serviceCode, string buffer, galrarix.Query.Command.Item qi )
		{

			if (buffer==null)
			{
				return null;
			}

			if (buffer.ToString().Length==0)
			{
				return null;

			}

			string productCode = "";
			// Without a query item the product code stays empty for getTarget.
			if (qi != null)
			{
				productCode = qi.productCode;

			}

			int target = _gateway.getTarget( serviceCode, productCode );

			if (target==-99)
			{
				// Returned as the result value rather than thrown, so callers get a string they
				// must tell apart from a real value.
				return "Invalid Service Code";
				
			}

			// A "_Expression(...)" wrapper is removed: the text after the first "(" is kept, then
			// the trimmed text loses its final character, so "_Expression(1+2)" is evaluated as
			// "1+2".
			if (buffer.Trim().StartsWith("_Expression("))
			{
                buffer = Library.Strings.MidZ(buffer, buffer.IndexOf("(")+1,buffer.Length);
                buffer = Library.Strings.MidZ(buffer.Trim(),0,buffer.Trim().Length-1);
            }

			if (target==-1)
			{
				// Local evaluation uses query syntax; the core's environment functions are added
				// only while local is active, then the shared object carrying the query item.
				galrarix.Eval.Evaluator eval = new galrarix.Eval.Evaluator( galrarix.Eval.eParserSyntax._QUERY,false);
				
				galrarix.Query.ProcessEvalSharedObjects x = new galrarix.Query.ProcessEvalSharedObjects();
				x.queryItem = qi;


				if ( _gateway.localIsActive )
				{
					x.core = _gateway.coreLocal;
					eval.AddEnvironmentFunctions(_gateway.coreLocal);
				}

				// Added after the core functions, so both sets are available to the parsed
				// expression.
				eval.AddEnvironmentFunctions(x);

				return eval.Parse(buffer).value;

			}
			else
			{
				try
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();
				
					// The remote call serializes a query item, so a blank one is made when none
					// was supplied.
					if ( qi==null )
					{
						qi = new galrarix.Query.Command.Item();
					}

					byte[] byteCode = Library.Serialize.XmlBinaryWrite( qi, true);

					// The final empty argument is passed as given to the remote ExpressionExecute.
					return _gateway.coreRemote.items[target].proxy.ExpressionExecute( userSessionID, buffer, byteCode, "" );
				}
				catch
				{


					// Any failure in the remote branch, including the proxy check or
					// serialization, falls back to evaluating locally with the same setup as the
					// local branch.
					galrarix.Eval.Evaluator eval = new galrarix.Eval.Evaluator( galrarix.Eval.eParserSyntax._QUERY,false);
					
					galrarix.Query.ProcessEvalSharedObjects x = new galrarix.Query.ProcessEvalSharedObjects();
					x.queryItem = qi;

                    if (_gateway.localIsActive)
					{
						x.core = _gateway.coreLocal;
						eval.AddEnvironmentFunctions(_gateway.coreLocal);
					}

					eval.AddEnvironmentFunctions(x);

					return eval.Parse(buffer).value;
					
				}

			}	
		}




		#endregion




		#region "Split"

		/// <summary>
		/// Builds a split list for a query and drill item, locally through Split.Process.GetList or
		/// remotely through QuerySplitListGet; failures come back as a list carrying errorMessage
		/// rather than as an exception.
		/// </summary>
		public galrarix.Query.Split.List SplitListGet( Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.DrillItem drillItem, string resolvedTitle, string options )
		{

			// Default result returned for an unresolved target, a null remote reply or an
			// exception.
			galrarix.Query.Split.List splitList = new galrarix.Query.Split.List();

			try
			{

				// Any exception from here on, including a null queryItem, ends in the catch that
				// logs and fills splitList.errorMessage.
				int target = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
			
				if (target==-99)
				{
					splitList.errorMessage= "Invalid Service Code";
					return splitList;
				}


				if ( target==-1 )
				{

					return galrarix.Query.Split.Process.GetList( _gateway.coreLocal, userSessionID, queryItem, drillItem, resolvedTitle, options );

				}
				else
				{



					// Both the query and the drill item are serialized for the proxy; the reply is
					// read back as a Split.List.
					byte[] serialCode = Library.Serialize.XmlBinaryWrite( queryItem, true);
					byte[] serialDrill = Library.Serialize.XmlBinaryWrite( drillItem, true);


					_gateway.coreRemote.items[target].ProxyAliveCheck();
					byte[] byteBuffer;
					_gateway.coreRemote.items[target].proxy.QuerySplitListGet( out byteBuffer,   userSessionID, serialCode, serialDrill, resolvedTitle, options );


					galrarix.Query.Split.List ret = (galrarix.Query.Split.List) Library.Serialize.XmlBinaryRead( byteBuffer, typeof(galrarix.Query.Split.List), true );


					// A null deserialized reply yields the empty default list with no error
					// message set.
					if ( ret!=null )
					{
						return ret;
					}
					else
					{
						return splitList;
					}
				}

			}
			catch(Exception ex)
			{

				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,ex.Message);
				splitList.errorMessage=ex.Message;
				return splitList;
			}

			


            

		}

		#endregion




		#region "Files"


		/// <summary>
		/// Checks that a file exists, locally with File.Exists or on the remote service, optionally
		/// refusing paths that lie under the current user's profile folders first.
		/// </summary>
		public bool ValidateFilePath(Guid userSessionID, string serviceCode, string path, bool applyFolderLocationCheck, out string errorMessage)
		{
			errorMessage = "";

			// A null or empty path returns false with an empty errorMessage.
			if ( string.IsNullOrEmpty( path ) )
            {
				return false;
            }

			try
			{


				// Each prefix check compares against a folder of the user running this process,
				// ignoring case; a match returns false with an empty errorMessage, so callers
				// cannot tell a refused path from a missing file.
				if ( applyFolderLocationCheck )
				{


					if ( path.StartsWith( Environment.GetFolderPath( Environment.SpecialFolder.Desktop ), StringComparison.OrdinalIgnoreCase ) )
					{
						return false;
					}

					if ( path.StartsWith( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), StringComparison.OrdinalIgnoreCase ) )
					{
						return false;
					}

					if ( path.StartsWith( Environment.GetFolderPath( Environment.SpecialFolder.MyPictures ), StringComparison.OrdinalIgnoreCase ) )
					{
						return false;
					}

					if ( path.StartsWith( Environment.GetFolderPath( Environment.SpecialFolder.MyVideos ), StringComparison.OrdinalIgnoreCase ) )
					{
						return false;
					}


					if ( path.StartsWith( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), StringComparison.OrdinalIgnoreCase ) )
					{
						return false;
					}


					if ( path.StartsWith( Environment.GetFolderPath( Environment.SpecialFolder.UserProfile ), StringComparison.OrdinalIgnoreCase ) )
					{
						return false;
					}



				}

				// The target is resolved with the product code "System" rather than a
				// caller-supplied product.
				int target = _gateway.getTarget(serviceCode, "System");


				if ( target == -99 )
				{
					errorMessage = "Invalid Service Code";
					return false;
				}


				if ( target == -1 )
				{

					return System.IO.File.Exists( path );


				}
				else
				{


					_gateway.coreRemote.items[target].ProxyAliveCheck();

					// The remote call always passes true for the folder check flag, whatever
					// applyFolderLocationCheck was.
					return _gateway.coreRemote.items[target].proxy.ValidateFilePath( out errorMessage, userSessionID, path, true);
				}

			}
			catch( Exception ex )
			{

				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,ex.Message);

				errorMessage =ex.Message;
				return false;
			}




		}


		#endregion


		#region "Validate"

		/// <summary>
		/// Full validation (ValidLevel.All), as the 002 windows call it.
		/// </summary>
		public bool Validate( Guid userSessionID, ref galrarix.Query.Command.Item queryItem )
		{
			// Full validation with every other option at its default.
			return Validate(userSessionID, ref queryItem, galrarix.Query.ValidLevel.All);
		}

		/// <summary>
		/// All public overloads forward to _Validate; when not given, upToIndex is -99,
		/// validDetails is None, the resolver is null and editQueryMode is false.
		/// </summary>
		public bool Validate( Guid userSessionID, ref galrarix.Query.Command.Item queryItem, galrarix.Query.ValidLevel validLevel )
		{
            return _Validate(userSessionID, ref queryItem, validLevel, -99, galrarix.Query.ValidDetails.None, null, false);
		}

		public bool Validate( Guid userSessionID, ref galrarix.Query.Command.Item queryItem, galrarix.Query.ValidLevel validLevel, galrarix.Types.Query.Resolver.Delegate resolveDelegate )
		{
			return _Validate(userSessionID, ref queryItem, validLevel, -99, galrarix.Query.ValidDetails.None, resolveDelegate, false);
		}

		public bool Validate( Guid userSessionID, ref galrarix.Query.Command.Item queryItem, galrarix.Query.ValidLevel validLevel, galrarix.Query.ValidDetails validDetails )
		{
			return _Validate(userSessionID, ref queryItem, validLevel, -99, validDetails, null, false);
		}

		/// <summary>
		/// The only overload that can turn editQueryMode on.
		/// </summary>
		public  bool Validate( Guid userSessionID, ref galrarix.Query.Command.Item queryItem, galrarix.Query.ValidLevel validLevel, galrarix.Query.ValidDetails validDetails, bool editQueryMode )
		{
			return _Validate(userSessionID, ref queryItem, validLevel, -99, validDetails, null, editQueryMode);
		}

		public  bool Validate( Guid userSessionID, ref galrarix.Query.Command.Item queryItem, galrarix.Query.ValidLevel validLevel, galrarix.Query.ValidDetails validDetails,  galrarix.Types.Query.Resolver.Delegate resolveDelegate )
		{
			return _Validate(userSessionID, ref queryItem, validLevel, -99, validDetails, resolveDelegate, false);
		}

		/// <summary>
		/// Overloads with upToIndex pass it through unchanged to the local or remote validator.
		/// </summary>
		public bool Validate( Guid userSessionID, ref galrarix.Query.Command.Item queryItem, galrarix.Query.ValidLevel validLevel, int upToIndex, galrarix.Query.ValidDetails validDetails )
		{
			return _Validate(userSessionID, ref queryItem, validLevel, upToIndex, validDetails, null, false);
		}

		public bool Validate( Guid userSessionID, ref galrarix.Query.Command.Item queryItem, galrarix.Query.ValidLevel validLevel, int upToIndex, galrarix.Query.ValidDetails validDetails, galrarix.Types.Query.Resolver.Delegate resolveDelegate )
        {
			return _Validate(userSessionID, ref queryItem, validLevel, upToIndex, validDetails, resolveDelegate, false);
		}

		/// <summary>
		/// Validates a query item locally or remotely after an optional resolver pass that rewrites
		/// tagged filter values and output texts in place; the outcome is returned as a bool and
		/// written to queryItem.status, and a remote SetTypeDetails call replaces queryItem through
		/// the ref.
		/// </summary>
		private bool _Validate( Guid userSessionID, ref galrarix.Query.Command.Item queryItem, galrarix.Query.ValidLevel validLevel, int upToIndex, galrarix.Query.ValidDetails validDetails, galrarix.Types.Query.Resolver.Delegate resolveDelegate, bool editQueryMode )
		{


			try
			{

				// A null query is replaced through the ref with a new item carrying an error
				// status, so the caller can read the message.
				if ( queryItem==null )
				{
					queryItem = new galrarix.Query.Command.Item();
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,MethodInfo.GetCurrentMethod().Name,"Query Object is null!","");
					return false;
				}


				// The query itself is passed to getTarget as a third argument.
				int target = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode, queryItem );

				if (target==-99)
				{

					// The error text depends on what is missing: a blank product code, a service
					// filter at /__sysFldService naming an unknown service, or neither.
					if (queryItem.productCode.Length==0)
					{
						queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,MethodInfo.GetCurrentMethod().Name,"Product code is blank!","");
					}
					else if ( queryItem.filter.FindCodePath("/__sysFldService") )
					{
						queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,MethodInfo.GetCurrentMethod().Name,"Invalid Service code " + queryItem.filter.FindCodePathValue("/__sysFldService",0,0,""),"");
					}
					else
					{
						queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,MethodInfo.GetCurrentMethod().Name,"Invalid Service Product code","");
					}
                    return false;
				}


				// The resolver pass runs before routing, so both the local and the remote
				// validator see the rewritten values.
				if ( resolveDelegate!=null )
				{
					galrarix.Types.Query.Resolver.Sender sender = null;
					bool tryResolve = false;
					// iFi counts every filter item, including skipped ones, so sender.index is the
					// filter's position in the full list.
					int iFi = -1;
					foreach( galrarix.Query.Command.FilterItem item in queryItem.filter.items )
					{
						iFi +=1;

						// Filters with no operator or no values are skipped.
						if ( item.op == galrarix.Query.Command.FilterOperator.None  || item.items.Count==0 )
						{
							continue;
						}

						for( int ii = 0;ii<item.items.Count;ii++ )
						{

							tryResolve = false;

							// The three prefix tests run in this order, so a literal-prefix match
							// wins; such a value is trimmed with MidZ and not passed to the
							// delegate.
							if ( resolveDelegate.tagfilterLiteralPrefix.Length>0 && item.items[ii].value.StartsWith(resolveDelegate.tagfilterLiteralPrefix) )
							{

								item.items[ii].value = galrarix.Library.Strings.MidZ(item.items[ii].value, resolveDelegate.tagfilterLiteralPrefix.Length-1, item.items[0].value.Length );


							}
							else if ( resolveDelegate.tagfilterPrefix.Length>0 && item.items[ii].value.StartsWith(resolveDelegate.tagfilterPrefix) )
							{
								// A value starting with tagfilterPrefix is sent to the delegate;
								// the embedded prefix below matches anywhere in the value.
								tryResolve = true;
							}
							else if ( resolveDelegate.tagEmbededPrefix.Length>0 && item.items[ii].value.Contains(resolveDelegate.tagEmbededPrefix) )
							{
								tryResolve = true;
							}


							if ( tryResolve )
							{
								// One sender object is created on first need and reused; its path
								// and indexes are overwritten before every call, so a delegate
								// should copy what it needs rather than keep the object.
								if ( sender==null )
								{
									sender = new galrarix.Types.Query.Resolver.Sender(galrarix.Types.Query.Resolver.Sender.Category.Filter);
								}

								sender.codePath = item.codePath;
								sender.index =iFi;
								sender.subIndex = ii;
								// The delegate receives the value by ref and may replace it
								// directly in the filter item.
								resolveDelegate.valueDelegate( sender, ref item.items[ii].value );
							}

						}

					}


					// Output items are scanned only when an embedded prefix is set; expression
					// buffers of Expression outputs, headers and captions that contain it each get
					// their own delegate call with a matching category.
					if ( resolveDelegate.tagEmbededPrefix.Length>0 )
					{
						int iO = -1;

						foreach( galrarix.Query.Command.OutputItem outputItem in queryItem.output.items )
						{
							iO +=1;

							if ( outputItem.function == galrarix.Query.Command.OutputFunction.Expression && outputItem.expression.buffer.Contains(resolveDelegate.tagEmbededPrefix) )
							{
								if ( sender==null )
								{
									// Created without a category here, since the category is set
									// before each call below.
									sender = new galrarix.Types.Query.Resolver.Sender();
								}

								sender.category = galrarix.Types.Query.Resolver.Sender.Category.OutputExpression;
								sender.codePath = outputItem.codePath;
								sender.index =iO;
								sender.subIndex = 0;
								resolveDelegate.valueDelegate( sender, ref outputItem.expression.buffer );

							}

							if ( outputItem.attributes.header.Length>0 && outputItem.attributes.header.Contains(resolveDelegate.tagEmbededPrefix) )
							{
								if ( sender==null )
								{
									sender = new galrarix.Types.Query.Resolver.Sender();
								}

								sender.category = galrarix.Types.Query.Resolver.Sender.Category.OutputHeader;
								sender.codePath = outputItem.codePath;
								sender.index =iO;
								sender.subIndex = 0;
								resolveDelegate.valueDelegate( sender, ref outputItem.attributes.header );

							}

							if ( outputItem.attributes.caption.Length>0 && outputItem.attributes.caption.Contains(resolveDelegate.tagEmbededPrefix) )
							{

								if ( sender==null )
								{
									sender = new galrarix.Types.Query.Resolver.Sender();
								}

								sender.category = galrarix.Types.Query.Resolver.Sender.Category.OutputCaption;
								sender.codePath = outputItem.codePath;
								sender.index =iO;
								sender.subIndex = 0;
								resolveDelegate.valueDelegate( sender, ref outputItem.attributes.caption );

							}
						}
					}

				}

				// if service is local
				if ( target == -1 )
				{
					// Local validation uses a new Process per call, with editQueryMode set through
					// the initializer.
					return new galrarix.Query.Process( _gateway.coreLocal ) { editQueryMode = editQueryMode }.Validate( userSessionID, queryItem, validLevel, upToIndex, validDetails ) ;
				}
				else
				{
					
					// The whole query is serialized once and reused by whichever remote validate
					// call runs.
					byte[] byteCode = Library.Serialize.XmlBinaryWrite( queryItem, true);

				

					bool ok;

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					// SetTypeDetails needs the query with its details back, so it uses the
					// byte-returning validate; other detail levels use the status-only call below.
					if ( validDetails==galrarix.Query.ValidDetails.SetTypeDetails )
					{
						byte[] ret;
						bool ok2 = false;
						// try new instance
						if ( editQueryMode )
						{
							// In edit mode QueryValidateEditMode is tried first; any exception
							// falls back to QueryValidate, which has no edit mode parameter.
							try
							{
								ok2 = _gateway.coreRemote.items[target].proxy.QueryValidateEditMode( out ret, userSessionID, byteCode, validLevel, upToIndex, validDetails, editQueryMode );								
							}
							catch
							{
								ok2 = _gateway.coreRemote.items[target].proxy.QueryValidate( out ret, userSessionID, byteCode, validLevel, upToIndex, validDetails );							
							}
						}
						else
						{
							ok2 = _gateway.coreRemote.items[target].proxy.QueryValidate( out ret, userSessionID, byteCode, validLevel, upToIndex, validDetails );							
						}


						  
						// The reply is read as a SerialWrapper; a null result marks the existing
						// query as failed and returns false.
						galrarix.Query.Editor.SerialWrapper serialWrapper = Library.Serialize.XmlBinaryRead( ret, typeof(galrarix.Query.Editor.SerialWrapper), true ) as galrarix.Query.Editor.SerialWrapper;

						if ( serialWrapper==null )
						{

							queryItem.status.category = galrarix.Query.Status.Category.Error;
							queryItem.status.message = "Remote call failed to validate query (null)";
							return false;
						}

							
						// The caller's query is replaced by the one rebuilt from the reply,
						// details included.
						queryItem = serialWrapper.GetQueryWithDetails();

						// The product details take the query's service code.
						if ( queryItem.details!=null && ((galrarix.Query.Editor.MainDetails)queryItem.details).product!=null )
						{
							((galrarix.Query.Editor.MainDetails)queryItem.details).product.serviceCode = queryItem.serviceCode;
						}

						// The wrapper's status is copied only when validation failed and that
						// status is not OK; on success the rebuilt query keeps its own status.
						if ( !ok2 && serialWrapper.status!=null && serialWrapper.status.category != galrarix.Query.Status.Category.OK )
						{
							queryItem.status = serialWrapper.status;
						}

						return ok2;
					} 
                    else
                    { 
						// options

						galrarix.Query.Status.Item itemStatus;
						
						// For other detail levels only a status comes back, and it replaces
						// queryItem.status.
						ok= _gateway.coreRemote.items[target].proxy.QueryValidateByStreamWithStatus( out itemStatus, userSessionID, byteCode, validLevel, upToIndex, validDetails );  
							
						queryItem.status = itemStatus;

						return ok;

					}

				}
			}
			catch(Exception ex)
			{

                string message = ex.Message;

                // The longer wording about a non-responding service is used only for remoting
                // errors while remote is active; both paths log.
                if (galrarix.Debug.Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    message ="The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + ex.Message;
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,message);
                }


				// An existing non-OK status is kept; only an OK status is replaced by the
				// exception message.
				if ( queryItem.status.category ==  galrarix.Query.Status.Category.OK )
				{
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,MethodInfo.GetCurrentMethod().Name,message,"");
				}

				return false;
			}

		}


		#endregion


		#region "Query Execution"


		/// <summary>
		/// Fetches the next block of rows for a query already running in blocking mode and replaces
		/// dataResults.row with it; returns true only when the new block has rows.
		/// </summary>
		public bool TransferNextBlock(Guid userSessionID,  galrarix.Query.Command.Item queryItem, ref galrarix.Query.Data.Results dataResults )
		{


			try
			{

				// Nothing is fetched when blocking is inactive or the last block was already at
				// end of file.
				if ( !dataResults.row.BlockingIsActive() )
                {
                    return false;
                }

                if (dataResults.row.BlockingEof())
                {
                    return false;
                }

                int target = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);

				// local 
				if (target==-1)
				{

                    // The block ID and page number are saved before ReadRowsBlockGet replaces
                    // dataResults.row, then written into a new Block with the page moved on:
                    // reading after page 3 gives page 4, with eof taken from the read.
                    Guid ID = dataResults.row.block.ID;
                    int pageNo = dataResults.row.block.pageNo; 

					bool eof;

                    // Reads up to 200 rows through the shared _queryProcess created by the earlier
                    // _Execute.
                    if ( !_queryProcess.ReadRowsBlockGet( queryItem, 200, false, out eof, ref  dataResults.row) )
                    {
                        return false;
                    }

                    dataResults.row.block = new galrarix.Query.Data.Block();
                    dataResults.row.block.ID = ID;
                    dataResults.row.block.pageNo = pageNo+1;
                    dataResults.row.block.eof = eof;

                    return dataResults.row.items.Count>0;


				}
				else
				{

					Guid ID = dataResults.row.block.ID;
					// The remote side is asked for the page after the current one.
					int pageNo = dataResults.row.block.pageNo+1;
					byte[] byteRows=null;
					bool ok;
					int totalDivs =0;

					_gateway.coreRemote.items[target].ProxyAliveCheck();

				
					// Up to 99 rounds; a round where the call succeeds but no bytes arrive means
					// the page is not ready yet, and the code sleeps before the next round.
					for( int ii = 1; ii<100 ;ii++ )
					{

						try
						{
							ok = _gateway.coreRemote.items[target].proxy.QueryExecuteBlockNextPage( out byteRows, ID, pageNo);

                            // A false result is retried up to five more times, the first at once
                            // and then after 100, 150, 200 and 250 ms (jj times 50 for jj 2 to 5),
                            // with a proxy check before each.
                            if ( !ok ) 
                            {

                                bool allFail=true;
                                for( int jj = 1 ;jj<6;jj++ )
                                {
									_gateway.coreRemote.items[target].ProxyAliveCheck();

									int pauseFail = jj * 50;
                                    if ( jj > 1 )
                                    {
                                        Thread.Sleep( pauseFail );
                                    }

                                    ok = _gateway.coreRemote.items[target].proxy.QueryExecuteBlockNextPage( out byteRows, ID, pageNo);

									if ( ok )
									{
										allFail=false;
										break;
									} 
								}


                                if ( allFail )
                                {

                                    // When all retries fail, the server is asked for a stored
                                    // error; one that is found goes into queryItem.status as an
                                    // Error, and the block is closed either way.
                                    bool finishedDOkg=false;
                                    try
                                    {
                                        string dataIntegrityMessage;
                                        if ( _gateway.coreRemote.items[target].proxy.QueryExecuteBlockGetError(out dataIntegrityMessage, ID ) )
                                        {
                                            if ( queryItem.status ==null )
                                            {
                                                queryItem.status = new galrarix.Query.Status.Item();
                                            }

                                            queryItem.status.category = galrarix.Query.Status.Category.Error;

                                            if ( dataIntegrityMessage.ToLower().Contains(" quota ") )
                                            {
                                                queryItem.status.category = galrarix.Query.Status.Category.Error ;
                                            }
                                            else if ( dataIntegrityMessage.ToLower().Contains(" sub query ") )
                                            {
                                                queryItem.status.category = galrarix.Query.Status.Category.Error ;
                                            }

                                            queryItem.status.message = dataIntegrityMessage;

                                            finishedDOkg=true;
                                        } 
                                    } 
                                    catch
                                    {
                                    }

                                    // Logged only when no server error message was obtained, so a
                                    // found message is not reported twice.
                                    if ( !finishedDOkg )
                                    {
										galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,"Failed to get next query block at page no " + pageNo.ToString() );
									}


									// then close it
									_gateway.coreRemote.items[target].proxy.QueryExecuteBlockClose( ID );

									return false;
                                }



                            }
                        }
						catch( Exception ex )
						{
							// A channel timeout gets the same five-step retry; any other exception
							// is rethrown to the outer catch, which logs it and calls
							// TransferClose.
							if ( ex.Message.Contains( "channel timed out" ) )
                            {


                                bool allFail=true;
                                for( int jj = 1 ;jj<6;jj++ )
                                {

									_gateway.coreRemote.items[target].ProxyAliveCheck();

									int pauseFail = jj * 50;
                                    if ( jj > 1 )
                                    {
                                        Thread.Sleep( pauseFail );
                                    }

                                    ok = _gateway.coreRemote.items[target].proxy.QueryExecuteBlockNextPage( out byteRows, ID, pageNo);

									if ( ok )
									{
										allFail=false;
										break;
									} 
								}

								if ( allFail )
								{
									galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,"Failed to get next query block at page no " + pageNo.ToString() );
                                    // then close it
                                    _gateway.coreRemote.items[target].proxy.QueryExecuteBlockClose( ID );

									return false;
								}
							}
							else
							{
								throw ex;
							}

						}

						// No bytes yet: the pause is ii times 50 ms, 100 ms for the first two
						// rounds, capped at 1000 ms with a proxy check; round 3 waits 150 ms,
						// round 20 waits 1000 ms without a check, round 21 is capped and checks.
						if ( byteRows==null ) 
						{
							int pausing = ii * 50;
							if ( ii <= 2 )
							{
								pausing=100;
							}

                            if ( pausing > 1000 )
                            {
                                pausing = 1000;

								_gateway.coreRemote.items[target].ProxyAliveCheck();
							}

							totalDivs += pausing;

							Thread.Sleep( pausing );
							
						} 
						else 
						{

							// The received row list, with the block data it carries, fully
							// replaces dataResults.row.
							galrarix.Query.Library.SerializeFastDataRowList packageBuffer = (galrarix.Query.Library.SerializeFastDataRowList)  Library.Serialize.BinaryArrayRead( byteRows, true, true);
                            dataResults.row = packageBuffer.rowList;

                            return dataResults.row.items.Count>0;

						}
                    }


                    // max was reached so close
                    
					_gateway.coreRemote.items[target].ProxyAliveCheck();
                    // All 99 rounds passed without data, so the server block is closed and false
                    // returned.
                    _gateway.coreRemote.items[target].proxy.QueryExecuteBlockClose( ID );


                    return false;


				}

			} 
			catch( Exception ex )
			{

				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,ex.Message);
				// Any unexpected exception also closes the transfer, so the block is not left open
				// on either side.
				this.TransferClose( userSessionID, queryItem, dataResults );
				return false;
			}


		}

		/// <summary>
		/// Releases a block transfer: locally it closes the query on _queryProcess, remotely it
		/// closes the server block while one is still open; errors are only logged.
		/// </summary>
		public void TransferClose(Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Data.Results dataResults)
		{
			try
			{


			
				// Without a query there is no target to resolve, so nothing is closed.
				if ( queryItem == null )
                {
                    return;
                }

                int target = _gateway.getTarget( queryItem.serviceCode, queryItem.productCode );
				
			

				if (target==-1)
				{
					// Local close needs the shared processor; if no block read was ever started it
					// is null and nothing is done.
					if ( _queryProcess != null )
					{
						_queryProcess.Close( queryItem );
					}
				}
				else
				{
                    
                    // Remote close happens only while blocking is active and not at end of file,
                    // that is while the server still holds the block.
                    if ( dataResults==null )
                    {
                        return;
                    }

                    if ( !dataResults.row.BlockingIsActive() )
                    {
                        return;
                    }

                    if (dataResults.row.BlockingEof())
                    {
                        return;
                    }

					_gateway.coreRemote.items[target].ProxyAliveCheck();
                    _gateway.coreRemote.items[target].proxy.QueryExecuteBlockClose( dataResults.row.block.ID );

				}
				
			} 
			catch( Exception ex )
			{

				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,ex.Message);
			}

		}



		/// <summary>
		/// Runs a list of queries and fills batchList with one BatchItem per query; queries run
		/// locally one by one, go to a single remote target as one batch, or are grouped per target
		/// and put back in their original order.
		/// </summary>
		public bool ExecuteBatch(Guid userSessionID, galrarix.Query.Command.List queryList, out galrarix.Query.Data.BatchList batchList)
		{

			batchList= new galrarix.Query.Data.BatchList();
            galrarix.Query.Data.Results dataResults = null;

            // A null list or item collection returns false with an empty batchList.
            if (queryList == null || queryList.items == null)
            {
                return false;
            }


			// -1 also serves as "no target chosen yet" while scanning in the remote-only branch.
			int target = -1; // hub
			
			List<galrarix.Query.Command.List> queryListTarget;

			// single target
			if ( this._gateway.localIsActive && !this._gateway.remoteIsActive )
			{
				// Local-only mode: queries run in order and each gets an entry even on failure,
				// with fresh Results and an "Unknown" error status when none was set; the method
				// returns true even if every query failed.
				for (int ii=0;ii<queryList.items.Count;ii++)
				{

					galrarix.Query.Command.Item queryItem = queryList.items[ii];

					dataResults = new galrarix.Query.Data.Results();

					if (queryItem == null)
					{

						// A null query still takes a slot, so entries stay aligned with the input
						// list.
						batchList.items.Add( new galrarix.Query.Data.BatchItem(dataResults,new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","Query is null","") ) );
						continue;

					}
					
				
                    if ( !Execute( userSessionID, queryItem, true, out dataResults) )
                    {

                        if ( dataResults == null )
                        {
                            dataResults = new galrarix.Query.Data.Results();
                        }

                        if (queryItem.status == null)
                        {
                            queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Unknown", "");
                        }

                        batchList.items.Add(new galrarix.Query.Data.BatchItem(dataResults, queryItem.status ));
                        continue;

                    }

                    batchList.items.Add(new galrarix.Query.Data.BatchItem(dataResults, queryItem.status ));




				}

				return true;
			} 
			else if ( !this._gateway.localIsActive && this._gateway.remoteIsActive  ) 
			{
				// Remote-only mode: with one remote item the first non-null query fixes the target
				// and the scan stops; with several, the scan stops with doIt false at the first
				// query whose target differs from the first one found.
				bool doIt=true;
				for (int ii=0;ii<queryList.items.Count ;ii++)
				{

					galrarix.Query.Command.Item queryItem = queryList.items[ii];
					
					if ( queryItem==null )
					{
						continue;
					}

					if ( (_gateway.coreRemote.items.Count==1) )
					{

						if ( target !=-1 )
						{
							continue;
						}
						target= _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
						doIt = true;
						break;
					}
					else
					{
						if ( target == -1 )
						{
							target= _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
						} 
                        else if ( target!= _gateway.getTarget( queryItem.serviceCode, queryItem.productCode ))
						{
							doIt=false;
							break;
						}
					}
				

				}

				// Diverging targets or an unresolved target skip this branch and fall through to
				// the per-target grouping below.
				if (doIt && target != -99)
				{




					byte[] byteQuery = Library.Serialize.XmlBinaryWrite( queryList, true);

					byte[] byteReturn=null;


					_gateway.coreRemote.items[target].ProxyAliveCheck();


                    // The async job path is used unless the channel's keep-alive level is High;
                    // otherwise the synchronous batch call below runs directly.
                    if (_gateway.coreRemote.items[target].channel.keepAliveLevel != galrarix.Types.Channel.KeepAliveLevel.High)
                    {

                        Guid jobID = Guid.Empty;

                        try
                        {
                            jobID = _gateway.coreRemote.items[target].proxy.QueryExecuteBatchAsync(userSessionID, byteQuery  );

                            // An empty job ID is read as the server session having ended.
                            if (jobID == Guid.Empty)
                            {
                                batchList.items.Add(new galrarix.Query.Data.BatchItem(new galrarix.Query.Data.Results(), new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Server user session has been terminated. Try signing in again" , "")));
                                return false;
                            }

							bool wasStateExpiredWhileWaiting=false;
                        
							// Polls up to threadPoolWaitMaxSeconds minus one times, sleeping 100
							// ms for polls 1 to 5, 500 ms for 6 to 10, 1 s to 30, 3 s to 60, 10 s
							// to 300, 5 s to 500 and 20 s beyond; the first ten polls wait 3 s in
							// total.
							for( int ii=1 ;ii<App.threadPoolWaitMaxSeconds ;ii++ )
							{

								_gateway.coreRemote.items[target].ProxyAliveCheck();

								// Bytes in the reply end polling whatever poleActive says;
								// poleActive false without bytes means the job's state is gone.
								bool poleActive = _gateway.coreRemote.items[target].proxy.ResponsePole(out wasStateExpiredWhileWaiting,out byteReturn, jobID);

                                if ( byteReturn!=null)
                                {
                                    try
                                    {
                                        galrarix.Query.Library.SerializeFastDataBatchList serialItem = (galrarix.Query.Library.SerializeFastDataBatchList)  Library.Serialize.BinaryArrayRead( byteReturn, true, true);

                                        batchList = serialItem.batchList;
                                        return true; 

                                    }
                                    catch(Exception ex)
                                    { 
                                        // A reply that fails to deserialize becomes a single error
                                        // entry and false, not one entry per query.
                                        batchList.items.Add(new galrarix.Query.Data.BatchItem(new galrarix.Query.Data.Results(), new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "package struct error " + ex.Message, "")));
                                        return false;
                                    }
                                }

								if ( !poleActive )
								{
									batchList.items.Add( new galrarix.Query.Data.BatchItem(new galrarix.Query.Data.Results(),new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","state expired","") ) );
									return false;
								}


								// wait
								if ( ii <= 5 )
								{
									Thread.Sleep(100);
								}
								else if ( ii <= 10 )
								{
									Thread.Sleep(500);
								}
								else if ( ii <= 30 )
								{
									Thread.Sleep(1000);
								}
								else if ( ii <= 60 )
								{
									Thread.Sleep(3000);
								}
								else if (ii <= 300)
								{
									Thread.Sleep(10000);
								}
								else if (ii > 500)
								{
									Thread.Sleep(20000);
								}
								else
								{
									Thread.Sleep(5000);
								}
							}


							// The poll budget ran out: one error entry is added and the server job
							// is killed.
							batchList.items.Add( new galrarix.Query.Data.BatchItem(new galrarix.Query.Data.Results(),new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","pole timeout","") ) );

							_gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
							return false;
                        }
                        catch
                        {
							// Any exception in the async path kills the job, ignoring failures of
							// that call, and falls through to the synchronous batch call.
							try
							{
								_gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
							}
							catch
							{ }
                        }

                    }


                    // oldWay

                    try
					{
						// A false synchronous result returns false with batchList as it stands.
						if ( !_gateway.coreRemote.items[target].proxy.QueryExecuteBatch( out byteReturn, userSessionID, byteQuery ) )
						{
							return false;
						}

						galrarix.Query.Library.SerializeFastDataBatchList serialItem = (galrarix.Query.Library.SerializeFastDataBatchList)  Library.Serialize.BinaryArrayRead( byteReturn, true, true);

						batchList = serialItem.batchList;

					}
					catch
					{
						// If the synchronous call throws, each query runs on its own through
						// Execute, which again picks the route per query.
						for (int ii=0;ii<queryList.items.Count;ii++)
						{

                            galrarix.Query.Command.Item queryItem = queryList.items[ii];

                            dataResults = new galrarix.Query.Data.Results();

                            if (queryItem == null)
                            {

                                batchList.items.Add(new galrarix.Query.Data.BatchItem(dataResults, new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Query is null", "")));
                                continue;

                            }


                            if ( !Execute( userSessionID, queryItem, true, out dataResults) )
                            {

                                if ( dataResults == null )
                                {
                                    dataResults = new galrarix.Query.Data.Results();
                                }

                                if ( queryItem.status == null )
                                {
                                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Unknown", "");
                                }

                                batchList.items.Add(new galrarix.Query.Data.BatchItem(dataResults, queryItem.status ));
                                continue;

                            }

                            batchList.items.Add(new galrarix.Query.Data.BatchItem(dataResults, queryItem.status ));


                        }


					}

					return true;

				}

			}

			// need to batch it according to targets
			queryListTarget = new List<galrarix.Query.Command.List>();

			// Grouping: one query list per remote item, in the same index order as
			// coreRemote.items.
			for (int ii=0;ii<this._gateway.coreRemote.items.Count ;ii++)
			{
				queryListTarget.Add( new galrarix.Query.Command.List() );
			} 

			// When local is active, one more list for in-process queries is added at the end and
			// its index kept in targetHub; otherwise targetHub stays -1 and matches no list.
			int targetHub=-1;
			if ( this._gateway.localIsActive )
			{
				queryListTarget.Add( new galrarix.Query.Command.List() );
				targetHub=queryListTarget.Count-1;
			}



			for (int ii=0;ii<queryList.items.Count ;ii++)
			{

				// A null placeholder for each input query lets results be stored later by original
				// position.
				batchList.items.Add(null);

				galrarix.Query.Command.Item queryItem = queryList.items[ii];

				if ( queryItem.options == null )
                {
                    queryItem.options = new galrarix.Query.Command.Options();
                }
                

				string buffer;
				string bufferTag;    	
				// Any existing "Qb[...]" tag is removed from the hints before a fresh one is
				// appended.
				if ( queryItem.options.hints.Contains( "Qb[" ) && galrarix.Library.Strings.FindBlock("Qb[","]" , ref queryItem.options.hints, out bufferTag, out buffer) )
				{
					queryItem.options.hints = queryItem.options.hints.Replace( bufferTag,"");
				}

				// The appended tag records the original index, so the fourth query carries
				// "Qb[3]"; this is how grouped results find their slot again.
				queryItem.options.hints +="Qb[" + ii.ToString() + "]";



				target = this._gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
			

				if (target==-1)
				{
					queryListTarget[targetHub].Add( queryItem );
				} 
				else  if (target==-99)
				{
					// Unresolved queries go to the first list, whose server reports the error for
					// them.
					queryListTarget[0].Add( queryItem );
				}
				else
				{
					queryListTarget[target].Add( queryItem );
				}
			}


			// Each group is handled in turn: the hub group runs locally, every other group is one
			// remote batch call.
			for (int target2=0;target2<queryListTarget.Count ;target2++)
			{
				if ( target2 == targetHub )
				{
					for (int ii=0;ii<queryListTarget[target2].items.Count;ii++)
					{

						galrarix.Query.Command.Item queryItem = queryListTarget[target2].items[ii];

						// The original index is read from up to 10 characters after "Qb[" with "]"
						// removed: hints ending "Qb[12]" give "12]", then "12", then 12.
						int pos1 = queryItem.options.hints.IndexOf( "Qb[" );
						int ii2  = galrarix.Library.Data.ValInt( galrarix.Library.Strings.MidZ(queryItem.options.hints,pos1 +"Qb[".Length, 10 ).Replace("]","") );

						dataResults = new galrarix.Query.Data.Results();

						if (queryItem == null)
						{

							batchList.items[ii2] = new galrarix.Query.Data.BatchItem( dataResults, new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","Query is null","") ) ;
							continue;

						}
						
					
						// Local queries of the hub group run individually through Execute,
						// following the same failure rules as local-only mode.
						if ( !Execute( userSessionID, queryItem, true, out dataResults) )
						{

							if ( dataResults == null )
                            {
                                dataResults = new galrarix.Query.Data.Results();
                            }

							if ( queryItem.status == null )
                            {
                                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Unknown", "");
                            }

							batchList.items[ii2] = new galrarix.Query.Data.BatchItem( dataResults, queryItem.status ) ;
							continue;

						}

						batchList.items[ii2] = new galrarix.Query.Data.BatchItem( dataResults, queryItem.status ) ;

					}

				} 
				else  
				{


					// Only the queries of this group are serialized and sent.
					byte[] byteQuery = Library.Serialize.XmlBinaryWrite( queryListTarget[target2] , true);

					byte[] byteReturn;


					// Non-hub list indexes equal coreRemote.items indexes, since the hub list is
					// appended after them.
					target = target2;

					_gateway.coreRemote.items[target].ProxyAliveCheck();


					try
					{

						bool ok = _gateway.coreRemote.items[target].proxy.QueryExecuteBatch( out byteReturn, userSessionID, byteQuery );

						// A false batch result marks every query of this group with "Query Execute
						// Batch error".
						if (!ok)
						{
							
							for (int ii=0;ii<queryListTarget[target2].items.Count;ii++)
							{


								galrarix.Query.Command.Item queryItem = queryListTarget[target2].items[ii];
								int pos1 = queryItem.options.hints.IndexOf( "Qb[" );
								int ii2  = galrarix.Library.Data.ValInt( galrarix.Library.Strings.MidZ(queryItem.options.hints,pos1 +"Qb[".Length, 10 ).Replace("]","") );

								batchList.items[ii2] = new galrarix.Query.Data.BatchItem( new galrarix.Query.Data.Results(), new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","Query Execute Batch error","") ) ;

							}


						} 
						else
						{

							galrarix.Query.Library.SerializeFastDataBatchList serialItem = (galrarix.Query.Library.SerializeFastDataBatchList)  Library.Serialize.BinaryArrayRead( byteReturn, true, true);

							for (int ii=0;ii<queryListTarget[target2].items.Count;ii++)
							{


								galrarix.Query.Command.Item queryItem = queryListTarget[target2].items[ii];

								int pos1 = queryItem.options.hints.IndexOf( "Qb[" );
								int ii2  = galrarix.Library.Data.ValInt( galrarix.Library.Strings.MidZ(queryItem.options.hints,pos1 +"Qb[".Length, 10 ).Replace("]","") );

								// Reply entries are placed by position: the ii-th entry of the
								// reply goes to the slot of the ii-th query sent.
								batchList.items[ii2] = serialItem.batchList.items[ii];

							}
						}

					}
					catch( Exception ex )
					{

						// If the remote batch throws, this group's queries run one by one through
						// Execute and land in their original slots.
						for (int ii=0;ii<queryListTarget[target2].items.Count;ii++)
						{
							galrarix.Query.Command.Item queryItem = queryListTarget[target2].items[ii];

							int pos1 = queryItem.options.hints.IndexOf( "Qb[" );
							int ii2  = galrarix.Library.Data.ValInt( galrarix.Library.Strings.MidZ(queryItem.options.hints, pos1 + "Qb[".Length, 10).Replace("]", "") );

							dataResults = new galrarix.Query.Data.Results();

							if (queryItem == null)
							{

								batchList.items[ii2] = new galrarix.Query.Data.BatchItem(dataResults, new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Query is null", ""));
								continue;

							}


							if ( !Execute( userSessionID, queryItem, true, out dataResults) )
							{
								
								if ( dataResults == null )
                                {
                                    dataResults = new galrarix.Query.Data.Results();
                                }

								if ( queryItem.status == null )
                                {
                                    queryItem.status = new galrarix.Query.Status.Item( galrarix.Query.Status.Category.Error, "", "Unknown", "");
                                }

                                batchList.items[ii2] = new galrarix.Query.Data.BatchItem(dataResults, queryItem.status ) ;
								continue;

							}

							batchList.items[ii2] = new galrarix.Query.Data.BatchItem( dataResults, queryItem.status ) ;

						}


					}

				}

			}



			// Always true once grouping starts; per-query failures live in the batch entries.
			return true;

		}






		/// <summary>
		/// Shorthand that always preloads every result row.
		/// </summary>
		public bool Execute(Guid userSessionID, galrarix.Query.Command.Item queryItem,out galrarix.Query.Data.Results dataResults )
		{
			return Execute(userSessionID, queryItem, true, out dataResults);
		}

		/// <summary>
		/// Routes to the local cache when dataset mode is on, or when cache mode is on and the
		/// product code starts with "MQ"; otherwise to _Execute.
		/// </summary>
		public bool Execute(Guid userSessionID, galrarix.Query.Command.Item queryItem, bool preloadResults, out galrarix.Query.Data.Results dataResults )
		{
            if (this._queryLocalCacheDatasetMode || ( this._queryLocalCacheMode && queryItem.productCode.StartsWith("MQ")))
            {
                return this.ExecuteLocalCache(userSessionID, queryItem, preloadResults, out dataResults);
            }
            else
            {
                return this._Execute(userSessionID, queryItem, preloadResults, out dataResults);
            }
		}

        /// <summary>
        /// Tries to answer a query from the local cache and falls back to _Execute in most failure
        /// cases; it returns false without a fallback when dataset Setup or ProductAdd fails, or
        /// when an exception is swallowed by the catch.
        /// </summary>
        public bool ExecuteLocalCache(Guid userSessionID, galrarix.Query.Command.Item queryItem, bool preloadResults, out galrarix.Query.Data.Results dataResults)
        {
            dataResults = null;

            // Same condition as in Execute, so a direct call with neither mode active is a plain
            // pass-through to _Execute.
            if (this._queryLocalCacheDatasetMode || (this._queryLocalCacheMode && queryItem.productCode.StartsWith("MQ")))
            {
                try
                {


					// Created once for the first session to arrive and reused for later calls.
					if ( this._localCache == null )
					{
						this._localCache = new LocalCache.List(userSessionID, _gateway );
					}

                    int target = this._gateway.getTarget(queryItem.serviceCode, queryItem.productCode, queryItem);


					// serviceCode is rewritten on the caller's query: empty for the local core, or
					// the remote item's code, so cache lookups use a concrete code.
					if ( target == -1 )
					{
						queryItem.serviceCode = "";
					}
					else
					{

						// An unresolved target goes straight to _Execute, which records the error
						// status.
						if (target == -99)
                        {
							return this._Execute(userSessionID, queryItem, preloadResults, out dataResults);					                        
                        }

						queryItem.serviceCode = this._gateway.coreRemote.items[target].code ;
					}


					// Using Restful DataSets
					if ( this._queryLocalCacheDatasetMode )
					{

						// The dataset sync path runs only for Detail queries whose hints contain
						// "<LqDsName:"; "<LqDsPreview/>" sends the query to _Execute instead.
						bool useRestfulDataSet=false;

						if ( queryItem.mode==galrarix.Query.QueryMode.Detail ||
							 queryItem.mode==galrarix.Query.QueryMode.Detail )
						{

							if ( queryItem.options != null)
							{

								if ( queryItem.options.hints.Contains( @"<LqDs" ) )
								{

									if ( queryItem.options.hints.Contains( @"<LqDsPreview/>" ) )
									{
										return this._Execute(userSessionID, queryItem, preloadResults, out dataResults);					
									}


									if ( queryItem.options.hints.Contains( @"<LqDsName:" ) )
									{
										useRestfulDataSet=true;
									}

								}
							}


						}

						// After a dataset sync the result is not query data but a single row with
						// one decimal column, the seconds taken by setup and sync.
						if ( useRestfulDataSet )
						{

							DateTime dateTimeStart = DateTime.Now;

							// A failed Setup returns false here, with no fallback to _Execute.
							if ( ! this._localCache.Setup( userSessionID, queryItem ) )
							{
								return false;
							}


							galrarix.Gateway.Query.LocalCache.Item localCache = this._localCache.Find( queryItem.serviceCode, userSessionID );


							// With no cache entry for this service and session, the query runs
							// normally.
							if ( localCache == null )
							{
                   			    return this._Execute(userSessionID, queryItem, preloadResults, out dataResults);                        
							} 

							
							// A product missing from the cache's core is added first; failure to
							// add returns false.
							if ( !localCache._core.product.FindCode( queryItem.productCode ) )
							{

								if ( ! localCache.ProductAdd( queryItem.productCode ) )
								{
									return false;
								}
							}

							// A failed sync falls back to running the query normally.
							if ( ! this._localCache.TableDataSyncDataset( localCache, userSessionID, this._queryLocalCacheBatchCode, queryItem ) )
							{
                   			    return this._Execute(userSessionID, queryItem, preloadResults, out dataResults);                        
							} 


							DateTime dateTimeEnd = DateTime.Now;
							TimeSpan tsTimeTaken = dateTimeEnd.Subtract(dateTimeStart);

							dataResults = new galrarix.Query.Data.Results();
							dataResults.column.Add( new galrarix.Query.Data.ColumnItem("","Time Taken (sec)",galrarix.Schema.Field.CalDataType.Decimal,galrarix.Schema.Field.CalDataTypeBase.Number,"TimeTakenSec") );
							galrarix.Query.Data.RowItem dataRow = new galrarix.Query.Data.RowItem();
							dataResults.row = new galrarix.Query.Data.RowList();
							dataRow.Add( tsTimeTaken.TotalSeconds );
							dataResults.row.Add( dataRow );

							return true;
						}

						// Try fast way with pre-reg queries
						galrarix.Gateway.Query.LocalCache.RegisteredQueryItem regQueryItem;
						// A query registered in the cache runs as a dataset query; if that fails
						// it runs normally.
						if ( this._localCache.registeredQueries.Find(queryItem, false, out regQueryItem) )
						{

							if ( !this._localCache.ExecuteRegQueryDataset(userSessionID, regQueryItem, this._queryLocalCacheBatchCode, queryItem, out dataResults ) )
                            {
                                return this._Execute(userSessionID, queryItem, preloadResults, out dataResults);                        
                            }

							return true;
						} 
						else
						{
                            // Without a registered match, queries outside MQ cache mode run
                            // normally; MQ queries go on to the row-based cache path.
                            if (!_queryLocalCacheMode || !queryItem.productCode.StartsWith("MQ"))
                            {
                                return _Execute(userSessionID, queryItem, preloadResults, out dataResults);
                            }
                        }


						
					}

					// A failed Setup falls back to running the query normally.
					if ( !this._localCache.Setup( userSessionID, queryItem ) )
					{
                        return this._Execute(userSessionID, queryItem, preloadResults, out dataResults);
					}


					// rows method 

                    if (!this._localCache.ExecuteMqQuery(userSessionID, this._queryLocalCacheBatchCode, queryItem, out dataResults))
                    {
                        // A failed MQ cache run falls back to running the query normally.
                        return this._Execute(userSessionID, queryItem, preloadResults, out dataResults);

                    }

					return true;


                }
                catch
                {
                }
            }
            else
            {
                return this._Execute(userSessionID, queryItem, preloadResults, out dataResults);
            }

            // Reached only when the catch above swallowed an exception; dataResults may then be
            // null.
            return false;
        } 

		/// <summary>
		/// Executes a query without the cache: locally through a Process, or remotely through an
		/// async job or a synchronous block call, then, when preloading, pages through every
		/// remaining server block; the outcome goes to queryItem.status and the returned bool.
		/// </summary>
		public bool _Execute(Guid userSessionID, galrarix.Query.Command.Item queryItem, bool preloadResults, out galrarix.Query.Data.Results dataResults )
		{

			dataResults = null;
			

			DateTime dateTimeStart = DateTime.Now;


			try
			{

				// A null query returns false; the status is set on a new local item.
				if ( queryItem==null )
				{
					queryItem = new galrarix.Query.Command.Item();
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","query object is null!","");
					return false;
				}


				int target = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode, queryItem);


				// An active union forces preloading even when the caller asked for block reads.
				if ( !preloadResults )
				{
					if ( queryItem.union != null && queryItem.union.Active() )
					{
						preloadResults = true;
					}
				}

				
				// The "<PublisherAppList>" hint is appended on every call for the System DataSet
				// table, so reusing the same query item adds it again.
				if ( ( queryItem.productCode.Equals( "System", StringComparison.OrdinalIgnoreCase ) &&  queryItem.tableCode.Equals("DataSet") ) )
				{
					if ( queryItem.options == null )
					{
						queryItem.options = new galrarix.Query.Command.Options();
					}

					queryItem.options.hints+= "<PublisherAppList>";
				}

					
				// if service is local
				if (target==-1)
				{
					if ( preloadResults )
					{
						// Preloading locally uses a new Process, leaving the shared _queryProcess
						// and any open block transfer untouched.
						return new galrarix.Query.Process(_gateway.coreLocal).Execute( userSessionID, queryItem, true, out dataResults );
					} 
                    else
                    {
					
						// Block reads share one processor so TransferNextBlock can continue from
						// the rows read here.
						if (_queryProcess == null )
						{
							_queryProcess = new galrarix.Query.Process(_gateway.coreLocal);
						}


						if ( !_queryProcess.Execute( userSessionID, queryItem, false , out dataResults) )
                        {
                            return false;
                        }


						
                        bool noMoreData;

						// Only the first block of up to 1000 rows is read; later blocks come
						// through TransferNextBlock in steps of 200.
						return _queryProcess.ReadRowsBlockGet( queryItem, 1000, true, out noMoreData, ref  dataResults.row);


					}
				}
				else if (target==-99)
				{

                    // Same error wording as in _Validate, except that a missing product uses the
                    // InvalidProduct category.
                    if (queryItem.productCode.Length == 0)
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, MethodInfo.GetCurrentMethod().Name, "Product code is blank!", "");

                    }
                    else if (queryItem.filter.FindCodePath("/__sysFldService"))
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, MethodInfo.GetCurrentMethod().Name, "Invalid Service code " + queryItem.filter.FindCodePathValue("/__sysFldService", 0, 0, ""), "");

                    }
                    else
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidProduct, MethodInfo.GetCurrentMethod().Name, "Cannot find Product " + queryItem.productCode + ". Please check it been installed and the connection enabled.", "");
                    }

					return false;
				}
				else
				{

					galrarix.Query.Status.Item statusItem =null;

					// The remote packet wraps the session ID together with the query.
					byte[] byteData = Library.Serialize.XmlBinaryWrite( new galrarix.Query.Command.Packet(userSessionID,queryItem), true);

					byte[] byteReturn=null;


					_gateway.coreRemote.items[target].ProxyAliveCheck();

					bool ok = false;

					Guid jobID = Guid.Empty;

                    // The async job is used only while the item's endpoint check allows it and the
                    // keep-alive level is not High.
                    if (_gateway.coreRemote.items[target].endpointCheck.queryExecutAsyncOk && _gateway.coreRemote.items[target].channel.keepAliveLevel != galrarix.Types.Channel.KeepAliveLevel.High)
                    {

						try
                        {
                            jobID = _gateway.coreRemote.items[target].proxy.QueryExecuteByBlockAsync(byteData);


                            // An empty job ID is read as the server session having ended.
                            if ( jobID == Guid.Empty )
							{
                                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"", "Server user session has been terminated. Try signing in again", "");
								return false;	
							}

                            // Polls up to threadPoolWaitMaxSeconds minus one times, sleeping 100
                            // ms for polls 1 to 5, 300 ms to 10, 1 s to 20, 2 s to 30, 3 s to 60,
                            // 10 s to 300, 5 s to 500 and 20 s beyond; the first 30 polls wait 32
                            // s in total.
                            for( int ii=1 ;ii<App.threadPoolWaitMaxSeconds ;ii++ )
                            {
                                
								_gateway.coreRemote.items[target].ProxyAliveCheck();	

                                // The first out parameter of ResponsePole supplies the ok flag
                                // that decides how the reply is read below.
                                bool poleActive = _gateway.coreRemote.items[target].proxy.ResponsePole(out ok,out byteReturn, jobID);

                                if (byteReturn != null)
                                {
                                    break;
                                }

								if ( !poleActive )
								{
                                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"", "pole state expired", "");
									return false;	
								}

                                // wait
                                if ( ii <= 5 )
                                {
                                    Thread.Sleep(100);
								}
								else if ( ii <= 10 )
								{
                                    Thread.Sleep(300);
								}
								else if ( ii <= 20 )
								{
                                    Thread.Sleep(1000);
								}
								else if ( ii <= 30 )
                                {
                                    Thread.Sleep(2000);
                                }
								else if ( ii <= 60 )
								{
									Thread.Sleep(3000);
								}
								else if ( ii <= 300 )
								{
                                    Thread.Sleep(10000);
                                }
								else if ( ii > 500 )
								{
									Thread.Sleep(20000);
								}
								else
								{
									Thread.Sleep(5000);
								}    
							}



                            // Still no bytes after the loop: timeout status, the job is killed and
                            // false returned.
                            if ( byteReturn==null )
							{
                                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"", "pole timeout", "");
								_gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
								return false;	
							}

						}
                        catch
						{
                            // After any failure the async flag is cleared for this remote item, so
                            // later calls go straight to the synchronous method; this call retries
                            // synchronously now.
                            _gateway.coreRemote.items[target].endpointCheck.queryExecutAsyncOk = false;
							try
							{
                                _gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
							}
							catch
							{ }
                            ok =  _gateway.coreRemote.items[target].proxy.QueryExecuteByBlock( out byteReturn, byteData);
						}
					}
					else
					{
						ok =  _gateway.coreRemote.items[target].proxy.QueryExecuteByBlock( out byteReturn, byteData);
					}


					// On success the packet supplies both the status and the first results.
					if ( ok)
					{

						if ( byteReturn!=null )
						{

							galrarix.Query.Data.Packet package = ((galrarix.Query.Library.SerializeFastDataPacket)  Library.Serialize.BinaryArrayRead( byteReturn, true )).packet;
							statusItem =package.queryStatus;
							dataResults = package.dataResults;

							// want all data
							if ( preloadResults && dataResults.row.BlockingIsActive() )
							{

								// Preloading with a server-side block still open: pages are
								// fetched, starting after the current one, until a block reports
								// end of file.
								Guid ID = dataResults.row.block.ID;
								int pageNo = dataResults.row.block.pageNo+1;
								byte[] byteRows;
								bool gotRows = false;
							
							
								// The outer bound allows up to ten million rounds; each round
								// polls up to 499 times.
								for(int qn=1;qn<=10000000;qn++)
								{
									gotRows = false;

									for( int ii=1 ;ii < 500 ;ii++ )
									{


										// A false page call ends with an error status naming the
										// block ID.
										if ( !_gateway.coreRemote.items[target].proxy.QueryExecuteBlockNextPage( out byteRows, ID, pageNo ) )
										{
											queryItem.status = new galrarix.Query.Status.Item( galrarix.Query.Status.Category.Error, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "query get next block failed " + ID.ToString(), "" );
											return false;						
										}
					
										if ( byteRows == null ) 
										{

											// No bytes yet: the pause is ii times 50 ms, capped at
											// 1000 ms with a proxy check, so poll 4 waits 200 ms
											// and poll 25 waits 1000 ms.
											int pausing = ii * 50;
                                            if (pausing <= 0)
                                            {
                                                pausing = 10;
                                            }

                                            if (pausing > 1000)
                                            {
                                                pausing = 1000;
                                                _gateway.coreRemote.items[target].ProxyAliveCheck();
                                            }

                                            Thread.Sleep(pausing);
										} 
										else 
										{
											galrarix.Query.Data.RowList dataRowList = ((galrarix.Query.Library.SerializeFastDataRowList)  Library.Serialize.BinaryArrayRead( byteRows, true, true)).rowList;

											// Rows of each page are appended to the first results,
											// so the caller ends up with one combined row list.
											foreach ( galrarix.Query.Data.RowItem rI in dataRowList.items )
											{
												dataResults.row.Add( rI );
											}

											gotRows = true;

											// At end of file the status from the first packet
											// becomes the query status and the result is whether
											// it is OK.
											if ( dataRowList.block.eof)
											{
												queryItem.status = statusItem;
                                                return queryItem.status.category == galrarix.Query.Status.Category.OK;						
											}

											// The page number moves on and the inner loop keeps
											// polling in the same round, so one round can collect
											// many pages; only a round that gets no rows at all
											// counts as a timeout.
											pageNo++;

										}
									}

									// A round without rows closes the block; if closing throws,
									// TransferClose is tried instead, and the call fails with a
									// timeout status.
									if ( !gotRows )
									{
										try
										{
											_gateway.coreRemote.items[target].ProxyAliveCheck();
											_gateway.coreRemote.items[target].proxy.QueryExecuteBlockClose( ID );
										}
										catch
										{
											TransferClose( userSessionID, queryItem, dataResults );
										}

										queryItem.status = new galrarix.Query.Status.Item( galrarix.Query.Status.Category.Error, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "query get next block timed out " + ID.ToString(), "" );
										return false;
									}
								}

							}


						}

					} 
					else
					{
						// On a false result the reply may still carry a status and partial
						// results, which are taken when present.
						if ( byteReturn != null )
						{

							galrarix.Query.Data.Packet package = ((galrarix.Query.Library.SerializeFastDataPacket)  Library.Serialize.BinaryArrayRead( byteReturn ,true )).packet;
							statusItem = package.queryStatus;
							dataResults = package.dataResults;
						}

						if ( statusItem == null )
						{
							statusItem = new galrarix.Query.Status.Item( galrarix.Query.Status.Category.Error, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "query status is null", "" );
						}


						// An OK status is turned into Error so a failed call can never report
						// success.
						if ( statusItem.category == galrarix.Query.Status.Category.OK )
						{
							statusItem.category = galrarix.Query.Status.Category.Error;


						}
					}

					queryItem.status = statusItem;

					return queryItem.status.category == galrarix.Query.Status.Category.OK;


				}


			}
			catch(Exception ex)
			{

                string message = ex.Message;

                // The long timeout advice is used only for remoting errors while remote is active;
                // both paths log.
                if (galrarix.Debug.Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    message = "The Remote Service you are connected to is no longer responding or did not respond within the connection Timeout period.\r\n\r\nTry increasing the 'Connection Timeout' on the 'Client Setup\\Remote Connection in Client Setup so something like 1800 seconds for 30 mins or 3600 for 1 hour\r\nNote: the 'Connection Timeout' will also have to be set on the App Server in 'Client Setup\\Services' to a matching value and the Service restarted\r\nIt is also possible that the Service is down in which case try restarting the Application and connecting again\r\n\r\n" + ex.Message;
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,message);
                }


				// An OK status is replaced by the message; an existing error status gets the
				// exception text appended on a new line.
				if ( queryItem.status.category ==  galrarix.Query.Status.Category.OK )
				{

					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,MethodInfo.GetCurrentMethod().Name,message, "");


				}
				else 
				{

                    queryItem.status.message = queryItem.status.message + "\r\n" + ex.Message;
				}


				// Any open block transfer for this query is closed after a failure.
				TransferClose(userSessionID, queryItem, dataResults);


                return false;

			}
			finally
			{


				// Elapsed time replaces the first cell only for an Aggregation query with exactly
				// one row and at least one cell; a call taking 2.5 s writes 2.5 there.
				if ( this._queryReturnTimeTaken ) 
				{
					DateTime dateTimeEnd = DateTime.Now;
					TimeSpan tsTimeTaken = dateTimeEnd.Subtract(dateTimeStart);

					if (queryItem != null && queryItem.mode == galrarix.Query.QueryMode.Aggregation && dataResults != null && dataResults.row != null && dataResults.row.items.Count == 1 && dataResults.row.items[0].cell.Count >= 1)
					{
						dataResults.row.items[0].cell[0].value = tsTimeTaken.TotalSeconds;

					}
				}


			}




		}


		/// <summary>
		/// Returns the first row of a query: through the local cache with full preloading when a
		/// cache mode applies, otherwise through the single-row _Execute.
		/// </summary>
		public bool Execute(Guid userSessionID, galrarix.Query.Command.Item queryItem,out galrarix.Query.Data.RowItem dataRow )
		{
            if (this._queryLocalCacheDatasetMode || (this._queryLocalCacheMode && queryItem.productCode.StartsWith("MQ")))
            {
                galrarix.Query.Data.Results dataResults;
                if (!this.ExecuteLocalCache(userSessionID, queryItem, true, out dataResults))
                {
                    dataRow = null;
                    return false;
                }

                // A cached result with no rows counts as failure and leaves dataRow null.
                if ( dataResults.row.items.Count < 1 )
                {
                    dataRow = null;
                    return false;
                }

                dataRow = dataResults.row.items[0];
                return true;
            }
            else
            {
                return this._Execute(userSessionID, queryItem, out dataRow);
            }
		}


		/// <summary>
		/// Single-row execution: Reference queries return false at once, and Detail queries are
		/// accepted only with top 1; other modes pass through.
		/// </summary>
		public bool _Execute(Guid userSessionID, galrarix.Query.Command.Item queryItem,out galrarix.Query.Data.RowItem dataRow )
		{

			dataRow= null;
			DateTime dateTimeStart = DateTime.Now;

			try
			{

				if ( queryItem==null )
				{
					queryItem = new galrarix.Query.Command.Item();
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","query object is null!","");
					return false;
				}


				switch( queryItem.mode )
				{
					
					case galrarix.Query.QueryMode.Reference :
					{
						return  false;
					}

					case galrarix.Query.QueryMode.Detail :


						// Detail queries must limit the result to one row; any other top value
						// fails with an error status.
						if ( queryItem.filter.top !=1 )
						{
							queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,MethodInfo.GetCurrentMethod().Name,"This method can not be used in this query mode unless top 1 is used","");
							return false;
						}
						break;
				
				}


				int target = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);


				// if service is local
				if (target==-1)
				{
					// Locally the query runs fully preloaded and only its first row is kept; no
					// rows gives false.
					galrarix.Query.Data.Results results;
					if ( !new galrarix.Query.Process(_gateway.coreLocal).Execute( userSessionID, queryItem, true, out results ) )
                        return false;
                    

					if ( results.row.items.Count<1 )
					{
						return false;
					}

					dataRow=results.row.items[0];
					return true;

				} 
				else
				{
				
					galrarix.Query.Status.Item status=null;;

					// This path serializes the query itself rather than a Packet with the session,
					// which goes as a separate argument.
					byte[] byteData = Library.Serialize.XmlBinaryWrite(queryItem, true);

					byte[] byteReturn=null;


					_gateway.coreRemote.items[target].ProxyAliveCheck();

					bool ok;
				
					// This async path requires the endpoint flag and a keep-alive level of High.
					if ( _gateway.coreRemote.items[target].endpointCheck.queryExecutSingleRowAsyncOk && _gateway.coreRemote.items[target].channel.keepAliveLevel == galrarix.Types.Channel.KeepAliveLevel.High )
					{

						Guid jobID = Guid.Empty;

						try
						{
							// Starting the job may already return the row in byteReturn, in which
							// case no polling is needed.
							jobID = _gateway.coreRemote.items[target].proxy.QueryExecuteSingleRowByStreamAsync(out byteReturn, userSessionID, byteData);

                            // An empty job ID is read as the server session having ended.
                            if (jobID == Guid.Empty)
                            {
                                status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Server user session has been terminated. Try signing in again", "");
                                return false;
                            }


                            if (byteReturn != null)
                            {
                                try
                                {
                                    galrarix.Query.Library.SerializeFastDataPacketSingleRow serialItem = (galrarix.Query.Library.SerializeFastDataPacketSingleRow)Library.Serialize.BinaryArrayRead(byteReturn, true);
                                    dataRow = serialItem.packet.rowResults;

                                    status = serialItem.packet.queryStatus;

                                    if (status == null)
                                    {
                                        status = new galrarix.Query.Status.Item();
                                    }

                                    return true;

                                }
                                catch (Exception ex)
                                {
                                    status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "package struct error " + ex.Message, "");
                                    return false;
                                }

                            }


                            // Polls up to threadPoolWaitMaxSeconds minus one times, with proxy
                            // checks only after poll 60, sleeping 50 ms for polls 1 to 5, 100 ms
                            // to 10, 1 s to 20, 2 s to 30, 3 s to 60, 10 s to 300, 5 s to 500 and
                            // 20 s beyond.
                            for( int ii=1 ;ii<App.threadPoolWaitMaxSeconds ;ii++ )
                            {

								if ( ii>60 )
								{
									_gateway.coreRemote.items[target].ProxyAliveCheck();	
								}


                                bool poleActive = _gateway.coreRemote.items[target].proxy.ResponsePole( out ok, out byteReturn, jobID);


                                if (byteReturn != null)
                                {
                                    try
                                    {
                                        galrarix.Query.Library.SerializeFastDataPacketSingleRow serialItem = (galrarix.Query.Library.SerializeFastDataPacketSingleRow)  Library.Serialize.BinaryArrayRead( byteReturn, true);
                                        dataRow = serialItem.packet.rowResults;

										status = serialItem.packet.queryStatus;
										
										if ( status == null )
                                        {
                                            status = new galrarix.Query.Status.Item();
										}

										return true; 

                                    }
                                    catch( Exception ex )
                                    { 
										status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","package struct error " + ex.Message,"");
                                        return false;
                                    }

                                }

								if ( !poleActive )
								{
									status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","state expired","");
									return false;			
								}

                                // wait
                                if ( ii <= 5 )
                                {
                                    Thread.Sleep(50);
								}
								else if ( ii <= 10 )
								{
                                    Thread.Sleep(100);
								}
								else if ( ii <= 20 )
								{
                                    Thread.Sleep(1000);
								}
								else if ( ii <= 30 )
                                {
                                    Thread.Sleep(2000);
                                }
								else if ( ii <= 60 )
								{
									Thread.Sleep(3000);
								}
								else if ( ii <= 300 )
								{
                                    Thread.Sleep(10000);
                                }
								else if ( ii > 500 )
								{
									Thread.Sleep(20000);
								}
								else
								{
									Thread.Sleep(5000);
								}    
							}


							// timeout do dead job
							 status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,"","pole timeout","");
							// The poll budget ran out, so the server job is killed and false
							// returned.
							_gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
							return false;
						
						}
						catch
						{
							// Any failure clears the single-row async flag for this remote item,
							// kills the job and falls through to the synchronous call below.
							_gateway.coreRemote.items[target].endpointCheck.queryExecutSingleRowAsyncOk = false;
							try
							{
								_gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
							}
							catch
							{ }
						}

					}


					galrarix.Query.Library.SerializeFastDataRowItem buffer = null;
					// The synchronous call returns the row bytes and the status separately.
					ok =  _gateway.coreRemote.items[target].proxy.QueryExecuteSingleRowByStream( out byteReturn, out status, userSessionID, byteData);

					if ( byteReturn!=null)
					{
						buffer = (galrarix.Query.Library.SerializeFastDataRowItem)  Library.Serialize.BinaryArrayRead( byteReturn, true );
						dataRow = buffer.rowItem;

					}

					// The remote status is copied to the query only when one was returned.
					if ( status != null )
						queryItem.status = status;

					return ok;


				}
			} 
			catch( Exception ex )
			{

                string message = ex.Message;

                if (galrarix.Debug.Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    message ="The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + ex.Message;
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,message);
                }
                else
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,message);
                }


				// An existing non-OK status is kept; only an OK status is replaced by the message.
				if ( queryItem.status.category ==  galrarix.Query.Status.Category.OK )
				{
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error,MethodInfo.GetCurrentMethod().Name,message,"");
				}

                return false;
				
			}
			finally
			{

				if ( this._queryReturnTimeTaken ) 
				{

					DateTime dateTimeEnd = DateTime.Now;
					TimeSpan tsTimeTaken = dateTimeEnd.Subtract(dateTimeStart);

					// Elapsed seconds replace the first cell for Aggregation queries whose row has
					// at least one cell.
					if (queryItem != null && queryItem.mode == galrarix.Query.QueryMode.Aggregation && dataRow != null && dataRow.cell != null && dataRow.cell.Count >= 1)
					{
						dataRow.cell[0].value = tsTimeTaken.TotalSeconds;

					}
				}
			}

	

		}

		#endregion


		#region "Dash Page CRUD"


		/// <summary>
		/// Loads a dashboard page by group and code through the local DashPage library when the
		/// target is -1, otherwise from the remote item's proxy; any local error text is dropped
		/// and only the bool remains.
		/// </summary>
		public bool DashPageFind(Guid userSessionID, string serviceCode, string group, string code, out galrarix.Schema.Dash.PageItem dashPageItem)
		{
			// A new empty page is the result on remote failure or exception.
			dashPageItem = new galrarix.Schema.Dash.PageItem();
            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
					string errorMessage="";
                    if (!galrarix.Query.Library.DashPage.Find( _gateway.coreLocal, group, code, out dashPageItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();



                    byte[] byteBuffer;

					// A true proxy result is followed by deserializing the bytes into the page
					// item.
					if ( _gateway.coreRemote.items[target].proxy.DashPageGet( out byteBuffer, userSessionID, group, code ) )
					{

						dashPageItem = (galrarix.Schema.Dash.PageItem) Library.Serialize.XmlBinaryRead( byteBuffer, typeof(galrarix.Schema.Dash.PageItem), true );
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
                // Errors are logged and reported only as false.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,  ex.Message );
				return false;
			}
		}

		/// <summary>
		/// Saves a dashboard page locally or sends it serialized to the remote item; a false remote
		/// result gives the fixed text "failed to commit".
		/// </summary>
		public bool DashPageCommit(Guid userSessionID, string serviceCode, galrarix.Schema.Dash.PageItem dashPageItem, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.DashPage.Update( _gateway.coreLocal, dashPageItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();


					byte[] byteData = galrarix.Library.Serialize.XmlBinaryWrite( dashPageItem, true);

					if ( _gateway.coreRemote.items[target].proxy.DashPageCommit( userSessionID, byteData ) )
					{
						return true;
					}

					errorMessage ="failed to commit";
					return false;
				}
			}
			catch ( Exception ex )
			{
				// The error text starts with the type and method name, then the exception message
				// on a new line.
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Deletes a dashboard page by group and code, locally or remotely, with the same error
		/// conventions as DashPageCommit.
		/// </summary>
		public bool DashPageDelete(Guid userSessionID, string serviceCode, string group, string code, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.DashPage.Delete( _gateway.coreLocal, group, code, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					if ( _gateway.coreRemote.items[target].proxy.DashPageDelete( userSessionID, group, code ) )
					{
						return true;
					}

					errorMessage ="failed to delete";
					return false;

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Lists dashboard pages; the list starts empty and is replaced only by a successful local
		/// or remote read.
		/// </summary>
		public bool DashPageListGet(Guid userSessionID, string serviceCode, out galrarix.Schema.Dash.PageList pageList, out string errorMessage )
		{
			errorMessage="";
			pageList = new galrarix.Schema.Dash.PageList();
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.DashPage.ListGet( _gateway.coreLocal, out pageList, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData;
					if ( _gateway.coreRemote.items[target].proxy.DashPageListGet( out byteData, userSessionID  ) )
					{

						pageList = (galrarix.Schema.Dash.PageList) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Schema.Dash.PageList), true );
						return true;
					}

					errorMessage ="failed on ListGet";
					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		#endregion




		#region "Report CRUD"


		/// <summary>
		/// Deletes report rows by code locally or remotely; a false remote result gives "failed to
		/// delete".
		/// </summary>
		public bool ReportRowsDelete(Guid userSessionID, string serviceCode, string code, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.ReportRows.Delete( _gateway.coreLocal, code, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					if ( _gateway.coreRemote.items[target].proxy.ReportRowsDelete( userSessionID, code ) )
					{
						return true;
					}

					errorMessage ="failed to delete";
					return false;

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Saves a report rows header; the local Update is called with its flag set to false, and
		/// the remote side receives the item serialized.
		/// </summary>
		public bool ReportRowsCommit(Guid userSessionID, string serviceCode, galrarix.Query.ReportRows.HeaderItem reportRowsHeaderItem, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.ReportRows.Update( _gateway.coreLocal, reportRowsHeaderItem, false, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData = galrarix.Library.Serialize.XmlBinaryWrite( reportRowsHeaderItem, true);

					if ( _gateway.coreRemote.items[target].proxy.ReportRowsCommit( userSessionID, byteData ) )
					{
						return true;
					}

					errorMessage ="failed to commit";
					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Loads report rows by code; the local error text is discarded, and failures return false
		/// with an empty header item.
		/// </summary>
		public bool ReportRowsFind(Guid userSessionID, string serviceCode, string code, out galrarix.Query.ReportRows.HeaderItem reportRowsItem)
		{
			reportRowsItem = new galrarix.Query.ReportRows.HeaderItem();
            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
					string errorMessage="";
                    if (!galrarix.Query.Library.ReportRows.Find( _gateway.coreLocal, code, out reportRowsItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();



                    byte[] byteBuffer;

					if ( _gateway.coreRemote.items[target].proxy.ReportRowsGet( out byteBuffer, userSessionID, code ) )
					{

						reportRowsItem = (galrarix.Query.ReportRows.HeaderItem) Library.Serialize.XmlBinaryRead( byteBuffer, typeof(galrarix.Query.ReportRows.HeaderItem), true );
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,  ex.Message );
				return false;
			}
		}

		/// <summary>
		/// Lists report rows, with getDetailLines passed to both the local and the remote call.
		/// </summary>
		public bool ReportRowsListGet(Guid userSessionID, string serviceCode, bool getDetailLines, out galrarix.Query.ReportRows.List reportRowsList, out string errorMessage)
        {
			errorMessage="";
			reportRowsList = new galrarix.Query.ReportRows.List();
			bool couldBeOldServer=false;

            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.ReportRows.ListGet( _gateway.coreLocal, getDetailLines, out reportRowsList, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					// Set before any remote call, so an exception from the remote path gets the
					// server advice text appended by
					// ErrorMessageOlderVersionOrWhiteListingReqired.
					couldBeOldServer=true;

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData;
					if ( _gateway.coreRemote.items[target].proxy.ReportRowsListGet( out byteData, getDetailLines, userSessionID ) )
					{

						reportRowsList = (galrarix.Query.ReportRows.List) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.ReportRows.List), true );
						return true;
					}

					errorMessage ="failed on ListGet";
					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				if ( couldBeOldServer)
				{
					errorMessage = this.ErrorMessageOlderVersionOrWhiteListingReqired(errorMessage);
				}
				return false;
			}
		}


		#endregion


		#region "Periods"


		/// <summary>
		/// Deletes a period definition by unique code through the local Periods library when the
		/// target is -1.
		/// </summary>
		public bool PeriodsDelete(Guid userSessionID, string serviceCode, string uniqueCode, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.Periods.Delete( _gateway.coreLocal, uniqueCode, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else
                {

					_gateway.coreRemote.items[target].ProxyAliveCheck();
					return false;

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Saves a period definition through the local Periods library when the target is -1.
		/// </summary>
		public bool PeriodsCommit(Guid userSessionID, string serviceCode, galrarix.Query.Periods.Item periodsItem, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.Periods.Update( _gateway.coreLocal, periodsItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData = galrarix.Library.Serialize.XmlBinaryWrite( periodsItem, true);

					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Loads a period definition by unique code from the local library; the local error text is
		/// discarded.
		/// </summary>
		public bool PeriodsFind(Guid userSessionID, string serviceCode, string uniqueCode, out galrarix.Query.Periods.Item periodsItem )
		{
			periodsItem = new galrarix.Query.Periods.Item();
            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {

					string errorMessage="";
                    if (!galrarix.Query.Library.Periods.Find( _gateway.coreLocal, uniqueCode, out periodsItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{

					return false;
				}
			}

			catch ( Exception ex )
			{
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,  ex.Message );
				return false;
			}


		}

		/// <summary>
		/// Lists period definitions locally, passing an empty filter argument to ListGet.
		/// </summary>
		public bool PeriodsListGet(Guid userSessionID, string serviceCode, out galrarix.Query.Periods.List periodsList, out string errorMessage)
		{
			errorMessage="";
			periodsList = new galrarix.Query.Periods.List();
			bool couldBeOldServer=false;

			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {

                    if (!galrarix.Query.Library.Periods.ListGet( _gateway.coreLocal, "", out periodsList, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					couldBeOldServer=true;

				
					_gateway.coreRemote.items[target].ProxyAliveCheck();
					
					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				if ( couldBeOldServer)
				{
					errorMessage = this.ErrorMessageOlderVersionOrWhiteListingReqired(errorMessage);
				}
				return false;
			}

		}


		#endregion



		#region "Publish Template"

		/// <summary>
		/// Loads a publish template by code locally or from the remote item; failures return false
		/// with an empty template and the local error text is discarded.
		/// </summary>
		public bool PublishTemplatesFind(Guid userSessionID, string serviceCode, string code, out galrarix.Query.Publish.TemplateItem templateItem)
		{
			templateItem = new galrarix.Query.Publish.TemplateItem();
            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
					string errorMessage="";
                    if (!galrarix.Query.Library.PublishTemplates.Find( _gateway.coreLocal, code, out templateItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();



                    byte[] byteBuffer;

					if ( _gateway.coreRemote.items[target].proxy.PublishTemplateGet( out byteBuffer, userSessionID, code ) )
					{

						templateItem = (galrarix.Query.Publish.TemplateItem) Library.Serialize.XmlBinaryRead( byteBuffer, typeof(galrarix.Query.Publish.TemplateItem), true );
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,  ex.Message );
				return false;
			}
		}

		/// <summary>
		/// Lists publish templates; the remote call passes false as its flag, and remote exceptions
		/// get the server advice text appended.
		/// </summary>
		public bool PublishTemplatesListGet(Guid userSessionID, string serviceCode, out galrarix.Query.Publish.TemplateList templatesList, out string errorMessage)
        {
			errorMessage="";
			templatesList = new galrarix.Query.Publish.TemplateList();
			bool couldBeOldServer=false;

            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.PublishTemplates.ListGet(_gateway.coreLocal, out templatesList, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					couldBeOldServer=true;

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData;
					if ( _gateway.coreRemote.items[target].proxy.PublishTemplateListGet( out byteData, false, userSessionID ) )
					{

						templatesList = (galrarix.Query.Publish.TemplateList) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.Publish.TemplateList), true );
						return true;
					}

					errorMessage ="failed on ListGet";
					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				if ( couldBeOldServer)
				{
					errorMessage = this.ErrorMessageOlderVersionOrWhiteListingReqired(errorMessage);
				}
				return false;
			}
		}


		/// <summary>
		/// Saves a publish template locally or sends it serialized; a false remote result gives
		/// "failed to commit".
		/// </summary>
		public bool PublishTemplateCommit(Guid userSessionID, string serviceCode, galrarix.Query.Publish.TemplateItem templateItem, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.PublishTemplates.Update( _gateway.coreLocal, templateItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData = galrarix.Library.Serialize.XmlBinaryWrite( templateItem, true);

					if ( _gateway.coreRemote.items[target].proxy.PublishTemplateCommit( userSessionID, byteData ) )
					{
						return true;
					}

					errorMessage ="failed to commit";
					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Deletes a publish template by code locally or remotely; a false remote result gives
		/// "failed to delete".
		/// </summary>
		public bool PublishTemplateDelete(Guid userSessionID, string serviceCode, string  code, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.PublishTemplates.Delete( _gateway.coreLocal, code, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					if ( _gateway.coreRemote.items[target].proxy.PublishTemplateDelete( userSessionID, code ) )
					{
						return true;
					}

					errorMessage ="failed to delete";
					return false;

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}


		#endregion


		#region "Filter Tree"

		/// <summary>
		/// Deletes a filter map entry; the remote call fills errorMessage itself and takes an extra
		/// empty string argument.
		/// </summary>
		public bool FilterMapDelete( Guid userSessionID, string serviceCode, string uniqueCode, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.FilterMap.Delete( _gateway.coreLocal, uniqueCode, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else
                {

					_gateway.coreRemote.items[target].ProxyAliveCheck();
					if ( _gateway.coreRemote.items[target].proxy.FilterMapDelete( out errorMessage, userSessionID, uniqueCode, "" ) )
					{
						return true;
					}

					return false;

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Saves a filter map item locally or sends it serialized; errorMessage comes from the
		/// local library or the remote call.
		/// </summary>
		public bool FilterMapCommit(Guid userSessionID, string serviceCode, galrarix.Query.FilterMap.Item item, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.FilterMap.Update( _gateway.coreLocal, item, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData = galrarix.Library.Serialize.XmlBinaryWrite(item, true);

					if ( _gateway.coreRemote.items[target].proxy.FilterMapCommit( out errorMessage, userSessionID, byteData, "" ) )
					{
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Loads a filter map item; the error text from either side is kept only in a local
		/// variable, so callers see only the bool and the item.
		/// </summary>
		public bool FilterMapFind(Guid userSessionID, string serviceCode, string uniqueCode, out galrarix.Query.FilterMap.Item item)
		{
			item = new galrarix.Query.FilterMap.Item();

			string errorMessage="";
            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {

                    if (!galrarix.Query.Library.FilterMap.Find( _gateway.coreLocal, uniqueCode, out item, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

                    byte[] byteBuffer;

					if ( _gateway.coreRemote.items[target].proxy.FilterMapFind(out byteBuffer, out errorMessage, userSessionID, uniqueCode, "" ) )
					{

						item = (galrarix.Query.FilterMap.Item) Library.Serialize.XmlBinaryRead( byteBuffer, typeof(galrarix.Query.FilterMap.Item), true );
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,  ex.Message );
				return false;
			}

		}

		/// <summary>
		/// Lists filter map items with an empty filter argument on both sides; remote exceptions
		/// get the server advice text appended.
		/// </summary>
		public bool FilterMapListGet(Guid userSessionID, string serviceCode, out galrarix.Query.FilterMap.List list, out string errorMessage)
        {

			errorMessage="";
			list = new galrarix.Query.FilterMap.List();
			bool couldBeOldServer=false;

            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.FilterMap.ListGet( _gateway.coreLocal, "",  out list, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					couldBeOldServer=true;

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData;
					if ( _gateway.coreRemote.items[target].proxy.FilterMapListGet( out byteData, out errorMessage, userSessionID, "" ) )
					{

						list= (galrarix.Query.FilterMap.List) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.FilterMap.List), true );
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;

				if ( couldBeOldServer)
				{
					errorMessage = this.ErrorMessageOlderVersionOrWhiteListingReqired(errorMessage);
				}
				return false;
			}
		}

		/// <summary>
		/// Updates code paths matching codePathMatch for the given list; the list is serialized
		/// before the remote proxy check runs.
		/// </summary>
		public bool FilterMapUpdateCodePath( Guid userSessionID, string serviceCode, galrarix.Query.FilterMap.List list, string codePathMatch, out string errorMessage )
		{
			errorMessage="";
			bool couldBeOldServer=false;

			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.FilterMap.UpdateCodePath( _gateway.coreLocal, list, codePathMatch, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else
                {
					couldBeOldServer=true;

					byte[] byteList = galrarix.Library.Serialize.XmlBinaryWrite(list, true);
					_gateway.coreRemote.items[target].ProxyAliveCheck();
					if ( _gateway.coreRemote.items[target].proxy.FilterMapUpdateCodePath( out errorMessage,  userSessionID, byteList, codePathMatch, "" ) )
					{
						return true;
					}

					return false;

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				if ( couldBeOldServer)
				{
					errorMessage = this.ErrorMessageOlderVersionOrWhiteListingReqired(errorMessage);
				}
				return false;
			}
		}


		#endregion 




		#region "Security Role CRUD"

		/// <summary>
		/// Deletes a security role, following the same conventions as FilterMapDelete.
		/// </summary>
		public bool SecurityRoleDelete(Guid userSessionID, string serviceCode, string uniqueCode, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.SecurityRole.Delete( _gateway.coreLocal, uniqueCode, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else
                {

					_gateway.coreRemote.items[target].ProxyAliveCheck();
					if ( _gateway.coreRemote.items[target].proxy.SecurityRoleDelete( out errorMessage, userSessionID, uniqueCode, "" ) )
					{
						return true;
					}

					return false;

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Saves a security role locally or sends it serialized, with errorMessage from whichever
		/// side ran.
		/// </summary>
		public bool SecurityRoleCommit(Guid userSessionID, string serviceCode, galrarix.Query.SecurityRole.Item item, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.SecurityRole.Update( _gateway.coreLocal, item, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData = galrarix.Library.Serialize.XmlBinaryWrite(item, true);

					if ( _gateway.coreRemote.items[target].proxy.SecurityRoleCommit( out errorMessage, userSessionID, byteData, "" ) )
					{
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Loads a security role; the error text stays local, so failure shows only as false with
		/// an empty item.
		/// </summary>
		public bool SecurityRoleFind(Guid userSessionID, string serviceCode, string uniqueCode, out galrarix.Query.SecurityRole.Item item)
		{
			item = new galrarix.Query.SecurityRole.Item();

			string errorMessage="";
            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {

                    if (!galrarix.Query.Library.SecurityRole.Find( _gateway.coreLocal, uniqueCode, out item, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

                    byte[] byteBuffer;

					if ( _gateway.coreRemote.items[target].proxy.SecurityRoleFind(out byteBuffer, out errorMessage, userSessionID, uniqueCode, "" ) )
					{

						item = (galrarix.Query.SecurityRole.Item) Library.Serialize.XmlBinaryRead( byteBuffer, typeof(galrarix.Query.SecurityRole.Item), true );
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,  ex.Message );
				return false;
			}
		}

		/// <summary>
		/// Lists security roles with an empty filter argument; remote exceptions get the server
		/// advice text appended.
		/// </summary>
		public bool SecurityRoleListGet(Guid userSessionID, string serviceCode, out galrarix.Query.SecurityRole.List list, out string errorMessage)
        {

			errorMessage="";
			list = new galrarix.Query.SecurityRole.List();
			bool couldBeOldServer=false;

            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.SecurityRole.ListGet( _gateway.coreLocal, "",  out list, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					couldBeOldServer=true;

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData;
					if ( _gateway.coreRemote.items[target].proxy.SecurityRoleListGet( out byteData, out errorMessage, userSessionID, "" ) )
					{

						list= (galrarix.Query.SecurityRole.List) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.SecurityRole.List), true );
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;

				if ( couldBeOldServer)
				{
					errorMessage = this.ErrorMessageOlderVersionOrWhiteListingReqired(errorMessage);
				}
				return false;
			}
		}



		/// <summary>
		/// Appends, after a line break, a fixed paragraph advising a server update or network
		/// exception configuration, and returns the combined text.
		/// </summary>
		public string ErrorMessageOlderVersionOrWhiteListingReqired( string errorMessage )
		{
			errorMessage += "\r\nYou may have to update the Server if it's running an much older version.\r\nThis may be caused by the hosting network security configuration or monitoring software terminating the connection.\r\nCheck if it's possible to configure this domain as an exception or whitelist the IP address to avoid any interference.";	
			return errorMessage;
		}


		/// <summary>
		/// Updates matching security role code paths locally or remotely, with the same advice-text
		/// rule as the filter map version.
		/// </summary>
		public bool SecurityRoleUpdateCodePath( Guid userSessionID, string serviceCode, galrarix.Query.SecurityRole.List list, string codePathMatch, out string errorMessage )
		{
			errorMessage="";
			bool couldBeOldServer=false;

			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.SecurityRole.UpdateCodePath( _gateway.coreLocal, list, codePathMatch, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else
                {
					couldBeOldServer=true;

					byte[] byteList = galrarix.Library.Serialize.XmlBinaryWrite(list, true);
					_gateway.coreRemote.items[target].ProxyAliveCheck();
					if ( _gateway.coreRemote.items[target].proxy.SecurityRoleUpdateCodePath( out errorMessage,  userSessionID, byteList, codePathMatch, "" ) )
					{
						return true;
					}

					return false;

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;

				if ( couldBeOldServer)
				{
					errorMessage = this.ErrorMessageOlderVersionOrWhiteListingReqired(errorMessage);
				}
				return false;
			}
		}

		#endregion 








		#region "Web Page CRUD"

		/// <summary>
		/// Loads a published item by group and code; a remote copy gets RepairObjects after
		/// deserialization, the local one does not.
		/// </summary>
		public bool PublishFind(Guid userSessionID, string serviceCode, string group, string code, out galrarix.Query.Publish.Item publishItem)
		{
			publishItem = new galrarix.Query.Publish.Item();
            try
            {

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
					string errorMessage="";
                    if (!galrarix.Query.Library.Publish.Find( _gateway.coreLocal, group, code, out publishItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

                    byte[] byteBuffer;

					if ( _gateway.coreRemote.items[target].proxy.QueryPublishGet( out byteBuffer, userSessionID, group, code ) )
					{

						publishItem = (galrarix.Query.Publish.Item) Library.Serialize.XmlBinaryRead( byteBuffer, typeof(galrarix.Query.Publish.Item), true );
						publishItem.RepairObjects();
						return true;
					}

					return false;
				}
			}
			catch ( Exception ex )
			{
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,  ex.Message );
				return false;
			}
		}

		/// <summary>
		/// Creates a report pack for a query's product, locally through
		/// Publisher.ProductCreateReportPack or remotely through QueryPublishReportPack; the list
		/// is returned, or null with errorMessage on failure.
		/// </summary>
		public galrarix.Query.Publish.List PublishReportPack(Guid userSessionID, galrarix.Query.Command.Item queryItem, string groupPrefix, string title, string author, string urlDefaultReport, string tableCodeList, string attribute, galrarix.Schema.Hierarchy.List myTableHierarchList, out string errorMessage  )
        {
			galrarix.Query.Publish.List publishList=null;

			errorMessage="";


			int target = this._gateway.getTarget( queryItem.serviceCode, queryItem.productCode );

			// A null hierarchy becomes an empty list so it can be passed on and serialized.
			if ( myTableHierarchList == null )
			{
				myTableHierarchList =  new galrarix.Schema.Hierarchy.List() ;
			}

			// invalid
			if ( target == -99 )
			{
				// Unresolved services return null with the service code named.
				errorMessage = "Invalid Service Code " + queryItem.serviceCode;
				return null;
			}



			galrarix.Schema.Product.Item productItem;


			// local service
			if ( target == -1 )
			{
                // The product must exist locally; otherwise null with the product code named.
                if (!this._gateway.coreLocal.product.FindCode(queryItem.productCode, out productItem))
                {
                    errorMessage = "Invalid Product Code " + queryItem.productCode;
                    return null;
                }


                // The product's own version is passed as the version argument; the two literal
                // flags and the null are passed as they stand.
                if (!galrarix.Library.Publisher.ProductCreateReportPack( productItem,
																	productItem.version,
																	groupPrefix,
                                                                    title,
                                                                    author,
                                                                    urlDefaultReport,
                                                                    tableCodeList,
                                                                    attribute,
																	myTableHierarchList,
																	false  ,
																	true,
                                                                    null,
                                                                    out publishList )
                   )
                {

					errorMessage = "Failed " + queryItem.productCode;
                    return null;
                }

				return publishList;

			}






			// The query and the hierarchy are serialized before the remote call.
			byte[] byteData = galrarix.Library.Serialize.XmlBinaryWrite( queryItem, true);
			byte[] byteDataH = galrarix.Library.Serialize.XmlBinaryWrite( myTableHierarchList, true);


			// This proxy check is outside the try, so an exception from it reaches the caller.
			_gateway.coreRemote.items[target].ProxyAliveCheck();

			byte[] byteBuffer;

			try
			{
				if ( _gateway.coreRemote.items[target].proxy.QueryPublishReportPack( out byteBuffer, out errorMessage, userSessionID, byteData, byteDataH, groupPrefix, title, author, urlDefaultReport, tableCodeList, attribute ) )
				{
					publishList = (galrarix.Query.Publish.List) Library.Serialize.XmlBinaryRead( byteBuffer, typeof( galrarix.Query.Publish.List ), true );
					return publishList;
				}
			}
			catch( Exception ex )
			{
				// A remote exception yields the advice text plus the exception message and the
				// list as it stands, null unless already set.
				errorMessage = "You may need to update the server as it may not support this method\r\n" + ex.Message ;
				return publishList;
			}

			return publishList;
			
		}

        /// <summary>
        /// Lists published items quickly: locally through ListGet with showHidden, falling back to
        /// ListFastGet on an exception; remotely through an async job, then older synchronous
        /// calls.
        /// </summary>
        public bool PublishListFastGet(Guid userSessionID, string serviceCode, bool showHidden, out galrarix.Query.Publish.List publishList, out string errorMessage)
        {
			errorMessage="";
			publishList = new galrarix.Query.Publish.List();

			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {

                    try
                    {

						// The local full ListGet is tried first; any exception from it switches to
						// ListFastGet.
						return galrarix.Query.Library.Publish.ListGet( _gateway.coreLocal, out publishList, showHidden, true, out errorMessage  );
                    }
                    catch
                    {
                        return galrarix.Query.Library.Publish.ListFastGet(_gateway.coreLocal, userSessionID, showHidden, out publishList, out errorMessage);
                    }
				} 
				else 
				{

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData;

                    // The async job path is used unless the keep-alive level is High.
                    if (_gateway.coreRemote.items[target].channel.keepAliveLevel != galrarix.Types.Channel.KeepAliveLevel.High)
                    {

                        Guid jobID = Guid.Empty;

                        try
                        {
                            jobID = _gateway.coreRemote.items[target].proxy.QueryPublishListGetAsync(userSessionID, showHidden, "");

                            // An empty job ID is read as the server session having ended.
                            if (jobID == Guid.Empty)
                            {
                                errorMessage = "Server user session has been terminated. Try signing in again";
                                return false;
                            }

							bool wasStateExpiredWhileWaiting=false;
                  
                            // Polls up to threadPoolWaitMaxShortSeconds minus one times, sleeping
                            // 500 ms for polls 1 to 5, 1 s to 10, 2 s to 30, 3 s to 60 and 5 s
                            // after that.
                            for( int ii=1 ;ii<App.threadPoolWaitMaxShortSeconds ;ii++ )
                            {
								
								_gateway.coreRemote.items[target].ProxyAliveCheck();

								bool poleActive = _gateway.coreRemote.items[target].proxy.ResponsePole(out wasStateExpiredWhileWaiting,out byteData, jobID);

                                if ( byteData!=null)
                                {
								    // A deserialization failure here is caught below, which kills
								    // the job and falls through to the synchronous calls.
								    publishList = (galrarix.Query.Publish.List) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.Publish.List), true );
								    return true; 
                                }

								// Without bytes, an inactive poll means the job state expired.
								if ( !poleActive )
								{
									publishList = new galrarix.Query.Publish.List();
									errorMessage= "state expired";
									return false;
								}

								// wait
								if ( ii <= 5 )
								{
									Thread.Sleep(500);
								}
								else if ( ii <= 10 )
								{
									Thread.Sleep(1000);
								}
								else if ( ii <= 30 )
								{
									Thread.Sleep(2000);
								}
								else if ( ii <= 60 )
								{
									Thread.Sleep(3000);
								}
								else
								{
									Thread.Sleep(5000);
								}    
							}



							// timeout do dead job
							errorMessage = "pole timeout";
                            // The poll budget ran out, so the server job is killed and false
                            // returned.
                            _gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
                            return false;


                        } 
						catch
						{
							// Any exception in the async path kills the job, ignoring failures of
							// that call, and continues with the synchronous methods.
							try
							{
								_gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
							}
							catch
							{}
						}
                    }


                    // try oldest method
                    try
                    {
						// With showHidden the options variant is used, since the plain fast call
						// takes no showHidden flag.
						if ( showHidden )
						{

							if ( _gateway.coreRemote.items[target].proxy.QueryPublishListFastOptionsGet( out byteData, userSessionID, showHidden, "" ) )
							{

								publishList = (galrarix.Query.Publish.List) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.Publish.List), true );
								return true;
							}


							errorMessage ="failed on ListFastGet";
							return false;

						}

                        // Without showHidden the plain fast list call is tried.
                        if ( _gateway.coreRemote.items[target].proxy.QueryPublishListFastGet( out byteData, userSessionID ) )
					    {

						    publishList = (galrarix.Query.Publish.List) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.Publish.List), true );
						    return true;
					    }

					    errorMessage ="failed on ListFastGet";
					    return false;
                    }
                    catch
                    {

                        // for full list - may be not serialized well to publish string or something
                        if ( _gateway.coreRemote.items[target].proxy.QueryPublishListGet( out byteData, userSessionID ) )
					    {

						    // If either fast call throws, the full list call is tried as the last
						    // option.
						    publishList = (galrarix.Query.Publish.List) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.Publish.List), true );
						    return true;
					    }

					    errorMessage ="failed on ListGet";
					    return false;

                    }


				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}
		

		/// <summary>
		/// Sets the default publish theme locally or remotely; the other argument is passed only to
		/// the remote call, and any exception gives false.
		/// </summary>
		public bool PublishThemeDefaultSet(Guid userSessionID, string serviceCode, string theme, string other)
		{
			try
			{

				int target = this._gateway.getTarget( serviceCode );

				if ( target == -1)
				{
					return galrarix.Query.Library.Publish.ThemeDefaultSet( _gateway.coreLocal, theme );
				} 
				else 
				{

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					return _gateway.coreRemote.items[target].proxy.QueryPublishThemeDefaultSet( userSessionID, theme, other );
				}


			}
			catch( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the default publish theme; the remote side also returns a second value that is
		/// discarded, and any failure gives an empty string.
		/// </summary>
		public string PublishThemeDefaultGet(Guid userSessionID, string serviceCode)
		{
			try
			{

				int target = this._gateway.getTarget( serviceCode );

				if ( target == -1)
				{
					return galrarix.Query.Library.Publish.ThemeDefaultGet( _gateway.coreLocal );
				} 
				else 
				{

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					string theme="";
					string other="";
					if ( _gateway.coreRemote.items[target].proxy.QueryPublishThemeDefaultGet( out theme, out other,  userSessionID ) )
					{

						return theme;
					}

					return "";
				}


			}
			catch( Exception )
			{
				return "";
			}
		}


		/// <summary>
		/// Sets the default theme colour for a mode locally or remotely; any exception gives false.
		/// </summary>
		public bool PublishThemeColorDefaultSet(Guid userSessionID, string serviceCode, string mode, string themeColor )
		{
			try
			{

				int target = this._gateway.getTarget( serviceCode );

				if ( target == -1)
				{
					return galrarix.Query.Library.Publish.ThemeColorDefaultSet( _gateway.coreLocal, mode, themeColor );
				} 
				else 
				{

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					return _gateway.coreRemote.items[target].proxy.QueryPublishThemeColorDefaultSet( userSessionID, mode, themeColor, "" );
				}


			}
			catch( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the default theme colour for a mode; failures give an empty string.
		/// </summary>
		public string PublishThemeColorDefaultGet(Guid userSessionID, string serviceCode, string mode)
		{
			try
			{

				int target = this._gateway.getTarget( serviceCode );

				if ( target == -1)
				{
					return galrarix.Query.Library.Publish.ThemeColorDefaultGet( _gateway.coreLocal, mode );
				} 
				else 
				{

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					string themeColor="";
					string other="";
					if ( _gateway.coreRemote.items[target].proxy.QueryPublishThemeColorDefaultGet( out themeColor, out other,  userSessionID, mode ) )
					{

						return themeColor;
					}

					return "";
				}


			}
			catch( Exception )
			{
				return "";
			}
		}


		/// <summary>
		/// Lists published items in full: locally through ListGet, remotely through an async job,
		/// then the synchronous list call.
		/// </summary>
		public bool PublishListGet(Guid userSessionID, string serviceCode, out galrarix.Query.Publish.List publishList, out string errorMessage)
        {
			errorMessage="";
			publishList = new galrarix.Query.Publish.List();

			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {

					return galrarix.Query.Library.Publish.ListGet( _gateway.coreLocal, out publishList, out errorMessage  );
				} 
				else 
				{


					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData;

					Guid jobID = Guid.Empty;

					// The async job path is used unless the keep-alive level is High, with the
					// same sleep schedule as PublishListFastGet.
					if ( _gateway.coreRemote.items[target].channel.keepAliveLevel != galrarix.Types.Channel.KeepAliveLevel.High )
					{
						try
						{
							jobID = _gateway.coreRemote.items[target].proxy.QueryPublishListGetAsync(userSessionID, false, "");

							if ( jobID == Guid.Empty )
							{
								errorMessage = "Server user session has been terminated. Try signing in again";
								return false;
							}

							bool wasStateExpiredWhileWaiting=false;

							for( int ii=1 ;ii<App.threadPoolWaitMaxShortSeconds ;ii++ )
							{
								
								_gateway.coreRemote.items[target].ProxyAliveCheck();

								bool poleActive = _gateway.coreRemote.items[target].proxy.ResponsePole(out wasStateExpiredWhileWaiting,out byteData, jobID);

								// Unlike PublishListFastGet, a reply that fails to deserialize
								// returns false here without trying the synchronous call.
								if ( byteData != null )
								{
									try 
									{
										publishList = (galrarix.Query.Publish.List) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.Publish.List), true );
										return true; 

									}
									catch( Exception ex ) 
									{
										publishList = new galrarix.Query.Publish.List();
										errorMessage = "package struct error " + ex.Message;
										return false;
									}
								}

								// Without bytes, an inactive poll means the job state expired.
								if ( !poleActive )
								{
									publishList = new galrarix.Query.Publish.List();
									errorMessage="state expired";
									return false;
								}

								// wait
								if ( ii <= 5 )
								{
									Thread.Sleep(500);
								}
								else if ( ii <= 10 )
								{
									Thread.Sleep(1000);
								}
								else if ( ii <= 30 )
								{
									Thread.Sleep(2000);
								}
								else if ( ii <= 60 )
								{
									Thread.Sleep(3000);
								}
								else
								{
									Thread.Sleep(5000);
								}    
							}



							// timeout do dead job
							errorMessage = "pole timeout";
							// The poll budget ran out, so the server job is killed and false
							// returned.
							_gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
							return false;
						}
						catch
						{
							// An exception in the async path kills the job and falls through to
							// the synchronous list call.
							try
							{
								_gateway.coreRemote.items[target].proxy.ResponseKillJob( jobID );
							}
							catch
							{}
						}
					
					}
	


					if ( _gateway.coreRemote.items[target].proxy.QueryPublishListGet( out byteData, userSessionID ) )
					{

						publishList = (galrarix.Query.Publish.List) Library.Serialize.XmlBinaryRead( byteData, typeof(galrarix.Query.Publish.List), true );
						return true;
					}

					errorMessage ="failed on ListGet";
					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Renames annotations from one unique code to another; the service is checked before the
		/// try, so an unresolved service returns its own message.
		/// </summary>
		public bool AnnotationsRename (Guid userSessionID, string serviceCode, string oldCodeUnique, string newCodeUnique, out string errorMessage)
		{
			errorMessage="";

            int target = this._gateway.getTarget( serviceCode );

            if ( target == -99)
			{
				errorMessage = "Invalid Service Code";
				return false;	
			}

			try
			{

				if ( target == -1)
				{
					return _gateway.coreLocal.server.annotations.Rename( oldCodeUnique, newCodeUnique, out errorMessage  );
				}
				else
				{

					_gateway.coreRemote.items[target].ProxyAliveCheck();

					try
					{
						// A remote exception is reported as the server not supporting the method.
						return _gateway.coreRemote.items[target].proxy.AnnotationsRename(out errorMessage, userSessionID, oldCodeUnique, newCodeUnique, "");
					}
					catch( Exception ex )
					{
						errorMessage = "The Server version is too old as it does not support this method " + ex.Message;
						return false;
					}


				}

			}
			catch( Exception ex )
			{
                errorMessage = ex.Message;
				return false;
			}
		
		}

		/// <summary>
		/// Saves an annotation action locally through the server's annotations, or sends it
		/// serialized to the remote item.
		/// </summary>
		public bool AnnotationsCommit (Guid userSessionID, string serviceCode, galrarix.Types.JSON.AnnotationAction annotationItem, out string errorMessage)
		{
			errorMessage="";

			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!_gateway.coreLocal.server.annotations.Update( annotationItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					try
					{

						byte[] byteData = galrarix.Library.Serialize.XmlBinaryWrite(annotationItem, true);
						return _gateway.coreRemote.items[target].proxy.AnnotationsCommit( out errorMessage, userSessionID, byteData, "" );


					}
					catch( Exception ex )
					{
						errorMessage = "The Server version is too old as it does not support this method " + ex.Message;
						return false;
					}

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Deletes annotations for a code, passing previousDays and lineNo unchanged to whichever
		/// side runs.
		/// </summary>
		public bool AnnotationsDelete (Guid userSessionID, string serviceCode, string codeUnique, double previousDays, int lineNo, out string errorMessage)
        {
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!_gateway.coreLocal.server.annotations.Delete( codeUnique, previousDays, lineNo, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					try
					{

						return _gateway.coreRemote.items[target].proxy.AnnotationsDelete( out errorMessage, userSessionID, codeUnique, previousDays, lineNo, "" );


					}
					catch( Exception ex )
					{
						errorMessage = "The Server version is too old as it does not support this method " + ex.Message;
						return false;
					}


				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Saves a published item locally or sends it serialized; a false remote result gives
		/// "failed to commit".
		/// </summary>
		public bool PublishCommit(Guid userSessionID, string serviceCode, galrarix.Query.Publish.Item publishItem, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.Publish.Update( _gateway.coreLocal, publishItem, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					byte[] byteData = galrarix.Library.Serialize.XmlBinaryWrite( publishItem, true);

					if ( _gateway.coreRemote.items[target].proxy.QueryPublishCommit( userSessionID, byteData ) )
					{
						return true;
					}

					errorMessage ="failed to commit";
					return false;
				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Deletes a published item by group and code; a false remote result gives "failed to
		/// delete".
		/// </summary>
		public bool PublishDelete(Guid userSessionID, string serviceCode, string group, string code, out string errorMessage )
		{
			errorMessage="";
			try
			{

                int target = this._gateway.getTarget( serviceCode );

                if ( target == -1)
                {
                    if (!galrarix.Query.Library.Publish.Delete( _gateway.coreLocal, group, code, out errorMessage ) )
                    {
						return false;
					}

					return true;
				} 
				else 
				{
					_gateway.coreRemote.items[target].ProxyAliveCheck();

					if ( _gateway.coreRemote.items[target].proxy.QueryPublishDelete( userSessionID, group, code ) )
					{
						return true;
					}

					errorMessage ="failed to delete";
					return false;

				}
			}
			catch ( Exception ex )
			{
				errorMessage = GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
				return false;
			}
		}



		#endregion


		#region "Web Page Validation"

		/// <summary>
		/// Prepares and validates each enabled page designer sub-query against a parent query; the
		/// validation results are not checked, so the method returns true unless an exception
		/// occurs.
		/// </summary>
		public bool PageDesignerQueryValidateSubQueries(Guid userSessionID, galrarix.Query.Command.Item parentQueryItem, galrarix.Query.Publish.Item pi  )
		{
			try
			{

				for (int ii=0;ii < pi.pageDesigner.details.queryItems.Count;ii++ )
				{
					galrarix.Query.Publish.PageDesignerQueryItem queryItem =  pi.pageDesigner.details.queryItems[ii];

					if ( queryItem.enable )
					{
						// The sub-query object is changed in place inside the page item.
						galrarix.Query.Command.Item subQueryItem = queryItem.queryItem;

						// ensure service
						subQueryItem.ServiceRedirect( parentQueryItem.serviceCode );



						// Options are created when missing so the hint can be appended; repeated
						// calls append it again.
						if ( subQueryItem.options == null )
                        {
                            subQueryItem.options = new galrarix.Query.Command.Options();
                        }

						subQueryItem.options.hints += "<SetDynamicOutputs/>";


						// Parent filters with a name pass their values and operator to sub-query
						// filters with exactly the same name, compared case-sensitively.
						foreach( galrarix.Query.Command.FilterItem parentFilter in parentQueryItem.filter.items )
						{
							if ( parentFilter.name.Length>0 )
							{
								for (int jj=0;jj < subQueryItem.filter.items.Count;jj++ )
								{
									galrarix.Query.Command.FilterItem subFilter = subQueryItem.filter.items[jj];

									if ( subFilter.name.Length>0 )
									{

										if ( subFilter.name.Equals( parentFilter.name ) )
										{
											// The parent's values arrive through CloneItems and
											// the operator is copied, so the sub-query filters the
											// same way as the parent.
											subFilter.items = parentFilter.CloneItems();
											subFilter.op = parentFilter.op;
										}
									}
								}
							}
						}


						// Validated at Resolve level with type details and edit mode on, the same
						// call an editor would make.
						this._gateway.query.Validate( userSessionID, ref subQueryItem, galrarix.Query.ValidLevel.Resolve, galrarix.Query.ValidDetails.SetTypeDetails, true );

					}
				}

				return true;
			}
			catch
			{
				return false;
			}


		}




		#endregion


		#region "User Title Resolver "

		/// <summary>
		/// Expands {*...} tags in a title, then, for text that looks like HTML with divs, removes
		/// links, replaces images by their alt text and normalises line breaks; text without both
		/// "{" and "}" is returned unchanged.
		/// </summary>
		public string UserTitleResolved(Guid userSessionID, string serviceCode, string bufferIn, galrarix.Query.Command.Item queryItem, galrarix.Query.Publish.Item publishItem )
		{


			if ( !bufferIn.Contains("{") || !bufferIn.Contains("}") )
			{
				return bufferIn;
			}

			string buffer = bufferIn;

			try
			{

				#region _jalranex h tags


				string bufferTag;    	
				string bufferN;

				int idx=0;
        		
				if ( buffer.Contains( "*" ) )
				{
                    

					// "!*" is turned back into "{*", so a tag marked as unresolved on an earlier
					// call is tried again now.
					buffer = buffer.Replace( "!*","{*");

					// pub
					if ( buffer.Contains("{*Publisher.") )
					{

						// Publisher tags are replaced straight from publishItem before the general
						// loop runs.
						buffer = buffer.Replace("{*Publisher.Version}", publishItem.version.ToString(false));

						// Dates use the current culture's short date and short time patterns.
						buffer = buffer.Replace("{*Publisher.Modified.Date}", string.Format("{0:d}",publishItem.version.lastModified));
						buffer = buffer.Replace("{*Publisher.Modified.Time}", string.Format("{0:t}",publishItem.version.lastModified));

						buffer = buffer.Replace("{*Publisher.Author}", publishItem.author);
						buffer = buffer.Replace("{*Publisher.Email}", publishItem.email);

						buffer = buffer.Replace("{*Publisher.Code}", publishItem.code);
						buffer = buffer.Replace("{*Publisher.Group}", publishItem.group);

					}


					// One tag is resolved per pass; after 1000 passes the text is logged as a loop
					// and returned as it stands.
					while ( buffer.Contains("{*" ) )
					{
                        
						idx+=1;
						if ( idx>1000)
						{
							galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Endless loop detected in title values\r\n\r\n" + buffer);
							return buffer;
						}

						// The first output is the whole tag text, which is replaced below, and the
						// second is the inner code passed to the resolver.
						if ( !galrarix.Library.Strings.FindBlock("{*","{","}", ref buffer, out bufferN, out bufferTag )  )
						{
							break;
						}


						object ret;
						// A resolved value is formatted with FormatObject, and every occurrence of
						// that tag text is replaced.
						if ( this.UserTitleResolvedItem( userSessionID, serviceCode, queryItem, bufferTag, out ret ) ) 
						{
							buffer = buffer.Replace( bufferN, galrarix.Library.Strings.FormatObject(ret) );
						}
						else
						{
                            // An unresolved tag has its braces turned into "!", so "{*Foo}"
                            // becomes "!*Foo}", and the loop ends.
                            buffer = buffer.Replace(bufferN, bufferN.Replace("{", "!"));
							break;
						}

					}

				}

                // embeding extra checks to stop loops

				if ( buffer.ToLower().Contains("<div") && buffer.ToLower().Contains("</div>") )
				{

					// HTML handling applies only when both "<div" and "</div>" appear in any case;
					// a body wrapper is added when either body tag is missing.
					if ( ! buffer.ToLower().Contains("<body") || ! buffer.ToLower().Contains("</body>") )
					{
						buffer = "<body>" + buffer + "</body>";
					}

					string bufferIt;
					string bufferTo;


					// Up to 10 anchor blocks are removed entirely, link text included.
					for (int ii=0;ii<10;ii++)
					{
						if ( !galrarix.Library.Strings.FindBlock("<a ","</a>", ref buffer, out bufferTo, out bufferIt ) )
						{
							break;
						}
						buffer = buffer.Replace( bufferTo, "" );
					}

					// Up to 10 image tags are replaced by alt text in single or double quotes; the
					// alt search runs over the whole buffer and takes the first alt attribute
					// found, and with none the tag is simply removed.
					for (int ii=0;ii<10;ii++)
					{
						if ( !galrarix.Library.Strings.FindBlock("<img ",">", ref buffer, out bufferTo, out bufferIt ) )
						{
							break;
						}

						string bufferAlt = bufferTo;
						string bufferAltImage="";

						if ( galrarix.Library.Strings.FindBlock("alt='","'", ref buffer, out bufferTo, out bufferIt ) )
						{
							bufferAltImage = bufferIt;
						} 
						else if ( galrarix.Library.Strings.FindBlock("alt=\"","\"", ref buffer, out bufferTo, out bufferIt ) )
						{
							bufferAltImage = bufferIt;
						}



						buffer = buffer.Replace( bufferAlt, bufferAltImage );
					}


					// All line break spellings become "<br/>"; inside HTML the internal bold
					// markers then become real bold tags.
					buffer = buffer.Replace("<br>","<br/>").Replace("</br>","<br/>").Replace("<br />","<br/>");

					// internal
					buffer = buffer.Replace("_[(b)]_","<b>").Replace("_[+b)]_","</b>");


				}



				// Leftover bold markers are dropped, which removes them from non-HTML titles, and
				// the internal space marker becomes a plain space.
				buffer = buffer.Replace("_[(b)]_","").Replace("_[+b)]_","").Replace("_[_ampnbsp_[_cln"," ");

				#endregion

				return buffer;

			}
			catch(Exception ex)
			{
				// On an exception the partly processed text is returned after logging.
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,ex.Message);

				return buffer;
			}

		}

        

		/// <summary>
		/// Resolves one tag code by prefix (Date, Time, User, Application., Company.,
		/// Global.Value., Filter) into value; returns false for codes it does not handle, which
		/// leaves the tag marked in the title.
		/// </summary>
		private bool UserTitleResolvedItem(Guid userSessionID, string serviceCode, galrarix.Query.Command.Item queryItem,  string code, out object value)
		{


			value = null;

			string bufferTag;
			string buffer;

			galrarix.Library.Resolver resolver = null;

			

			if ( code.StartsWith("Date") )
			{
				// Text in brackets is a custom format: "Date[yyyy]" gives
				// string.Format("{0:yyyy}", DateTime.Now), the local time of this machine.
				if ( Library.Strings.FindBlock("[","]", ref code, out buffer, out bufferTag) )
				{
					value = string.Format("{0:" + bufferTag + "}", DateTime.Now );
					return true;
				}

				// Without brackets only the exact names below resolve; "Date.Long" uses the long
				// date pattern and "DateTime" the short general pattern.
				switch(code)
				{
						
					case "Date":
						value = string.Format("{0:d}", DateTime.Now );
						return true;
					case "Date.Long":
						value = string.Format("{0:D}", DateTime.Now );
						return true;
					case "DateTime":
						value = string.Format("{0:g}", DateTime.Now );
						return true;
					case "DateTime.Long":
						value = string.Format("{0:G}", DateTime.Now );
						return true;
					default:
						return false;
				}
			}
					
			if ( code.StartsWith("Time") )
			{
				if ( Library.Strings.FindBlock("[","]", ref code, out buffer, out bufferTag) )
				{
					value = string.Format("{0:" + bufferTag + "}", DateTime.Now );
					return true;
				}
				
				switch(code)
				{
					case "Time":
						value = string.Format("{0:t}", DateTime.Now );
						return true;
					case "Time.Long":
						value = string.Format("{0:T}", DateTime.Now );
						return true;
					default:
						return false;
				}
			}

			// user

			if ( code.StartsWith("User") )
			{
		    
				// User values come from the server user service for this session; "User.Desc" and
				// "UserDesc" are synonyms, as are the email pair.
				switch(code)
				{
					
					case "User":
						value = this._gateway.server.user.GetCurrentUserCode(userSessionID);
						return true;
					case "User.Desc":
					case "UserDesc":
						value = this._gateway.server.user.GetCurrentUserDescription(userSessionID);
						return true;
					case "User.Email":
					case "UserEmail":
						value = this._gateway.server.user.GetCurrentUserEmail(userSessionID);
						return true;
					default:
						return false;
				}

			}


			// app 

			if ( code.StartsWith("Application.") )
			{
		    
				switch(code)
				{
					
					case "Application.Instance.Code":

                        value = "";
                        try
                        {
                            // Without an active instance the code and description come from the
                            // environment service item; exceptions are swallowed, leaving "" and
                            // still returning true.
                            if (!App.instance.Active())
                            {
                                value = galrarix.Client.Settings.EnvironmentService.serviceItem.channel.serviceCode;
                            }
                            else
                            {
                                value = App.instance.code;
                            }
                        }
                        catch { }

						return true;

					case "Application.Instance.Description":
                        value = "";
                        try
                        {
                            if (!App.instance.Active())
                            {
                                value = galrarix.Client.Settings.EnvironmentService.serviceItem.description;
                            }
                            else
                            {
                                value = App.instance.description;
                            }
                        }
                        catch { }

						return true;

					case "Application.Instance.ID":

                        value = "";
                        try
                        {
                            if (!App.instance.Active())
                            {
                                value = "";
                            }
                            else
                            {
                                value = App.instance.idNo;
                            }
                        }
                        catch { }
						return true;
                    

					default:
						return false;
				}

			}






			// company

			if ( code.StartsWith("Company.") )
			{

				// Company details are fetched once and cached in the field.
				if ( this._companyDetails == null )
				{
					this._gateway.server.settings.CompanyDetailsGet( userSessionID, serviceCode, out _companyDetails );
				}

				// With no details, any Company. code, even an unknown one, resolves to "" and
				// true.
				if ( this._companyDetails == null )
				{
					value = "";
					return true;
				} 

				switch(code)
				{
					
					case "Company.Name":
						value = this._companyDetails.companyName ;
						return true;
					case "Company.Email":
						value = this._companyDetails.email;
						return true;
					case "Company.Phone":
						value = this._companyDetails.phone;
						return true;
					case "Company.Fax":
						value = this._companyDetails.fax;
						return true;
					case "Company.WebSite":
						value = this._companyDetails.webSite;
						return true;
					case "Company.Address1":
						value = this._companyDetails.address1;
						return true;
					case "Company.Address2":
						value = this._companyDetails.address2;
						return true;
					case "Company.City":
						value = this._companyDetails.city;
						return true;
					case "Company.State":
						value = this._companyDetails.state;
						return true;
					case "Company.Country":
						value = this._companyDetails.country;
						return true;
					default:
						return false;
				}

			}






			// general values

			if ( code.StartsWith("Global.Value.") )
			{

				string bufferSub;				
				string bufferT;

				// "Global.Value.Name[[a|b]]" looks up Name, then fills "%%1", "%%2" and so on from
				// the parts split on "|"; a value "Env %%1" with "[[STG]]" becomes "Env STG", and
				// placeholders without a part become "".
				if ( code.EndsWith("]]") && code.Contains("[[") && Library.Strings.FindBlock("[[", "]]", ref code, out bufferT, out bufferSub ) )
				{


					// The whole bracket block is removed from the code before the lookup, leaving
					// just the value name.
					code = code.Replace("Global.Value.","").Replace(bufferT,"").Trim();
				    

					value = galrarix.Library.Strings.FormatObject(	this._gateway.server.settings.GlobalValueFind( userSessionID, serviceCode, code.Replace("Global.Value.","").Trim(),""), false);

					// possible [[Enviro|STG]] will just be STG

					if ( value != null && value is string )
					{

						string globalValue = value.ToString();

						string[] parts = bufferSub.Split('|');

						// With a "%%10" in the text, replacement runs from %%101 down to %%1 so
						// two-digit placeholders go first; ascending order would let "%%1" eat the
						// start of "%%10" and leave a stray "0".
						if ( globalValue.Contains( "%%10" ) )
						{

							for (int ii=100;ii>=0;ii--)
							{
								if ( ! globalValue.Contains( "%%" ) )
								{
									break;
								}

								if ( ii < parts.Length  )
								{
									globalValue = globalValue.Replace( "%%"+ (ii+1).ToString(), parts[ii] );
								}
								else
								{
									globalValue = globalValue.Replace( "%%"+ (ii+1).ToString(), "" );
								}

							}


						}
						else
						{

							// Otherwise placeholders are replaced from %%1 upwards until no "%%"
							// remains.
							for (int ii=0;ii<=100;ii++)
							{
								if ( ! globalValue.Contains( "%%" ) )
								{
									break;
								}

								if ( ii < parts.Length  )
								{
									globalValue = globalValue.Replace( "%%"+ (ii+1).ToString(), parts[ii] );
								}
								else
								{
									globalValue = globalValue.Replace( "%%"+ (ii+1).ToString(), "" );
								}

							}

						}

						value = globalValue;

					}

					return true;
				}



				// Plain global values are looked up by name with the prefix removed.
				value = galrarix.Library.Strings.FormatObject( this._gateway.server.settings.GlobalValueFind( userSessionID, serviceCode, code.Replace("Global.Value.","").Trim(), ""), false );

				// logic
				if ( value != null && value is string && value.ToString().Contains("##") )
				{

                    // Values holding "##IF(" or "##SWITCH(" together with "##END" are parsed by a
                    // Resolver built from the query; other "##" text is returned as is.
                    if ( value.ToString().Contains("##IF(") || value.ToString().Contains("##SWITCH(") )
						{
							if ( value.ToString().Contains("##END") )
							{
								if ( resolver==null )
								{
									resolver = new Library.Resolver(queryItem);
								}

								string bufferToParse = value.ToString();

								resolver.Parse( ref bufferToParse );

								value = bufferToParse;
							}
						}
				}

				return true;
			}

		    
			// Filter tags resolve values of the query's filters; without a query the result is ""
			// with true.
			if ( code.StartsWith("Filter") )
			{

				string format="";

				if ( queryItem == null )
				{
					value = "";
					return true;
				}

				// A query without details is validated with type details first; the ref replaces
				// only this method's copy, and a failed validation resolves to "".
				if ( queryItem.details == null  && ! this._gateway.query.Validate( userSessionID, ref queryItem, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.SetTypeDetails ) )
				{
					value = "";
					return true;
				}


				string resourceKey = "";

				// has optional format tag
                int idx = code.ToLower().IndexOf("_format=");
				// A "_format=" suffix is split off: "Filter.Value_format=N2" gives format "N2" and
				// code "Filter.Value"; a match at position 0 is ignored.
				if ( idx > 0 )
				{
					format = Library.Strings.MidZ( code, idx + "_format=".Length , code.Length );
					code = Library.Strings.MidZ( code, 0 , idx );
				}


				// Defaults to the first filter when no bracket selects one.
				int idxnFilter = 0;
				if ( galrarix.Library.Strings.FindBlock("[","]", ref code, out buffer, out bufferTag ))
				{
					
					// "[@name]" selects a filter by name, ignoring case; a digit right after "]"
					// picks that raw value, so "Filter[@Region]2" resolves to Value[2].
					if ( bufferTag.StartsWith("@") )
					{
						idxnFilter = -1;

						resourceKey = "Value";
						bool gotDetails = false;

						for (int ii=0 ;ii<queryItem.filter.items.Count;ii++)
						{

							if ( queryItem.filter.items[ii].name.Length > 0 && bufferTag.Equals( "@" + queryItem.filter.items[ii].name, StringComparison.OrdinalIgnoreCase ) )
							{
								resourceKey = "Value";

								if ( code.EndsWith("]1") )
								{
									resourceKey = "Value[1]";
								}
								else if ( code.EndsWith("]2") )
								{
									resourceKey = "Value[2]";
								}
								else if ( code.EndsWith("]3") )
								{
									resourceKey = "Value[3]";
								}
								else if ( code.EndsWith("]4") )
								{
									resourceKey = "Value[4]";
								}
								else if ( code.EndsWith("]5") )
								{
									resourceKey = "Value[5]";
								}
								else if ( code.EndsWith("]6") )
								{
									resourceKey = "Value[6]";
								}
								else if ( code.EndsWith("]7") )
								{
									resourceKey = "Value[7]";
								}
								else if ( code.EndsWith("]8") )
								{
									resourceKey = "Value[8]";
								}
								else if ( code.EndsWith("]9") )
								{
									resourceKey = "Value[9]";
								}

								idxnFilter = ii;
								gotDetails = true;
								break;
							}

						}

						// Failing an exact name, "@name1" and "@name2" are tried and map to the
						// first and second raw values.
						if ( idxnFilter == -1 )
						{
							for (int ii=0 ;ii<queryItem.filter.items.Count;ii++)
							{
								if ( queryItem.filter.items[ii].name.Length > 0 && bufferTag.Equals( "@" + queryItem.filter.items[ii].name + "1" , StringComparison.OrdinalIgnoreCase ) )
								{
									resourceKey = "Value[1]";
									idxnFilter = ii;
									gotDetails = true;
									break;
								}
							}
						}

						if ( idxnFilter == -1 )
						{
							for (int ii=0 ;ii<queryItem.filter.items.Count;ii++)
							{
								if ( queryItem.filter.items[ii].name.Length > 0 && bufferTag.Equals( "@" + queryItem.filter.items[ii].name + "2" , StringComparison.OrdinalIgnoreCase) )
								{
									resourceKey = "Value[2]";
									idxnFilter = ii;
									gotDetails = true;
									break;
								}
							}
						}

						// An unknown filter name resolves to "" and true rather than failing.
						if ( ! gotDetails )
						{
							// hmm ignore silently 
							value ="";
							return true;
						}

					}
					else
					{
						// A plain bracket uses only its last character as a 1-based index, so
						// "Filter[2].Value" takes the second filter, and "[12]" also gives 2.
						idxnFilter = galrarix.Library.Data.ValInt( galrarix.Library.Strings.Right( bufferTag, 1 ) ) - 1;
						// The key is the text after the first "]", here ".Value", whose dot is
						// removed below.
						resourceKey = galrarix.Library.Strings.MidZ( code, code.IndexOf("]") + 1, 1000 );
					}
				}
				else
				{
					// Without brackets the key starts after "Filter" plus one character, so
					// "Filter.Value[1]" gives "Value[1]".
					resourceKey = galrarix.Library.Strings.MidZ( code, "Filter".Length + 1, 1000 );
				}

				// Negative or zero indexes fall back to the first filter; indexes past the end
				// resolve to "".
				if ( idxnFilter <=0 )
				{
					idxnFilter =0;
				}

				if ( idxnFilter > queryItem.filter.items.Count-1 )
				{
					value = "";
					return true;
				}

				if ( resourceKey.StartsWith(".") )
				{
					resourceKey = galrarix.Library.Strings.MidZ(resourceKey, 1, 1000);
				}

				var filter = queryItem.filter.items[idxnFilter];

				if ( resolver == null )
				{
					resolver = new galrarix.Library.Resolver(queryItem);
				}

				// An empty key or "Value" gives the resolved display text; "Value[n]" gives the
				// nth raw value; each is then formatted with the optional format, and any other
				// key falls through to false.
				switch(resourceKey)
				{

					case "":
					case "Value":


						value = galrarix.Query.Library.Filter.GetDisplayWindowResolvedValues(queryItem,
                                                                                   filter,
                                                                                   queryItem.mode,
                                                                                   true);

						resolver._UserTitleResolveFormat( queryItem, filter, format, ref value);
						return true;

					case "Value[1]":
						value = galrarix.Query.Library.Filter.GetFilterValue( filter, 0 );
						resolver._UserTitleResolveFormat( queryItem,filter, format, ref value);
						return true;
					case "Value[2]":
						value = galrarix.Query.Library.Filter.GetFilterValue( filter, 1 );
						resolver._UserTitleResolveFormat( queryItem,filter, format, ref value);
						return true;
					case "Value[3]":
						value = galrarix.Query.Library.Filter.GetFilterValue( filter, 2 );
						resolver._UserTitleResolveFormat( queryItem,filter, format, ref value);
						return true;
					case "Value[4]":
						value = galrarix.Query.Library.Filter.GetFilterValue( filter, 3 );
						resolver._UserTitleResolveFormat( queryItem,filter, format, ref value);
						return true;
					case "Value[5]":
						value = galrarix.Query.Library.Filter.GetFilterValue( filter, 4 );
						resolver._UserTitleResolveFormat( queryItem,filter, format, ref value);
						return true;
					case "Value[6]":
						value = galrarix.Query.Library.Filter.GetFilterValue( filter, 5 );
						resolver._UserTitleResolveFormat( queryItem,filter, format, ref value);
						return true;
					case "Value[7]":
						value = galrarix.Query.Library.Filter.GetFilterValue( filter, 6 );
						resolver._UserTitleResolveFormat( queryItem,filter, format, ref value);
						return true;
					case "Value[8]":
						value = galrarix.Query.Library.Filter.GetFilterValue( filter, 7 );
						resolver._UserTitleResolveFormat( queryItem,filter, format, ref value);
						return true;
					case "Value[9]":
						value = galrarix.Query.Library.Filter.GetFilterValue( filter, 8 );
						resolver._UserTitleResolveFormat( queryItem,filter, format, ref value);
						return true;

				}

			}


			return false;

		}



		#endregion


		#region "URL Service Root"


		/// <summary>
		/// Returns the cached root URL when set; otherwise takes the remote item's external REST
		/// URL, or a fixed local default when none is available, and caches the result for every
		/// later call.
		/// </summary>
		public string ServiceRootURLGet(string serviceCode)
		{


            if (this._serviceRootUrl.Length > 0)
            {
                return this._serviceRootUrl;
            }


			int target = this._gateway.getTarget( serviceCode );


			// Local and unresolved targets leave the URL empty, so the fixed default is used.
			if (  target != -1 && target != -99 )
			{
				this._serviceRootUrl = this._gateway.coreRemote.items[target].externalRestUrl;
			} 

            if ( this._serviceRootUrl.Length==0 )
            {
				this._serviceRootUrl = "http://localhost/mdService1Rest/";
			}

            return this._serviceRootUrl;

		}


		#endregion


		#region "Authenication" 



		/// <summary>
		/// Parses an authentication token; a named reference is looked up in the settings under its
		/// system key and read back from the stored string, and a missing entry returns false with
		/// a "not found" message.
		/// </summary>
		public bool AuthenticationParseGet(Guid userSessionID, string serviceCode, string authToken, out Library.AuthenticationTypes auth, out string errorMessage )
		{

			errorMessage="";

            try
            {
                // Plain tokens are fully described by TokenParse and return true at once.
                auth = new Library.AuthenticationTypes().TokenParse(authToken);

                if (auth.IsNamed(authToken))
                {
                    // An empty session is replaced by a fixed built-in session ID for the settings
                    // lookup.
                    if (userSessionID == Guid.Empty)
                    {
                        userSessionID = galrarix.Library.Data.ValGuid("c41c74fb-7cc7-43d4-ab3e-e736b381156b");
                    }

                    string d = this._gateway.server.settings.Find(userSessionID, serviceCode, "", auth.SystemKey(authToken), "").ToString();
                    // An empty stored value means the name is unknown; auth is reset to an empty
                    // instance.
                    if (d.Length==0)
                    {
                        auth = new Library.AuthenticationTypes();
                        // The "AuthRef:" prefix is removed from the name shown in the message.
                        errorMessage="Authentication Name '" + authToken.Replace("AuthRef:","") + "' not found" ;
                        return false;
                    }


                    // The stored string replaces the parsed reference with the full authentication
                    // details.
                    auth = auth.SerializeReadString( d );

                }

                return true;
            }
            catch   
            {
                // Any exception gives an empty auth and false with an empty errorMessage.
                auth = new Library.AuthenticationTypes();
                return false;
            }

		}
		
		

		#endregion


	}
}
