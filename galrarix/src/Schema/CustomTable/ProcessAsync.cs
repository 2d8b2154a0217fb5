/*
 * Builds a copy of a product schema for a user session and reports it through a response item. The
 * constructor registers the response with the core and passes Start to its ThreadStart. Start
 * checks the session and the product, runs the product's startup event if it has not been
 * initialized, and clones the product through a temporary file. It then resolves "{...}"
 * placeholders in table and field descriptions onto the clone and serializes the clone into a
 * Package. The package's status tells the caller which outcome applied.
 */
using System;
using System.Reflection;
using System.IO;
using System.Threading;

namespace galrarix.Schema.CustomTable
{
	public class ProcessAsync
	{
		/// <summary>
		/// Also used as the response item's ID.
		/// </summary>
		public Guid id = Guid.NewGuid();
		public Guid userSessionID;
		public string productCode;
		public string clientVersionBuild;

		public Core _core;
		public Response.Item _response;

		public ProcessAsync(Core core, Guid userSessionID, string productCode, string clientVersionBuild)
		{
			this.userSessionID = userSessionID;
			this._core = core;
			this.productCode = productCode;
			this.clientVersionBuild = clientVersionBuild;
			this._response = new Response.Item(id, Response.Item.Category.ProductImage);
			// The response is added to the core's list before ThreadStart, so it is already
			// registered when Start begins reporting to it.
			this._core._threadResponse.Add(this._response);
			this._response.ThreadStart(Start);
		}

		public void Start()
		{
			Package xpackage = new Package();
			
			try
			{
				Schema.Product.Item product = null;
				// Session and product failures still end in StateCompleted rather than StateError,
				// so callers must read result and status to tell them apart.
				if (_core.server.userSession.FindID(userSessionID) == false)
				{
					xpackage.errorMessage = "invalid session id";
					xpackage.status = Status.InvalidSessionID;
					_response.result = false;
				}
				else if (_core.product.FindCodeFuzzy(productCode, out product) == false)
				{
					xpackage.errorMessage = "Product not found " + productCode;
					xpackage.status = Status.InvalidProduct;
					_response.result = false;
				}
				else
				{
					// This is an exact ordinal string match against the server build number: a
					// client sending "1042" matches build 1042, but "1042 " or "01042" falls to
					// the different-build branch.
					if (clientVersionBuild.Equals(_core.client.app.versionBuild.ToString()))
					{
						
						Library.Resolver Resolver = new Library.Resolver(userSessionID, product);

						// The unlocked check skips the lock on later requests. The repeated check
						// inside the lock stops two requests that both saw false from each running
						// the event, provided the flag is set by the time the lock is released.
						if (product.processEvents.onStartUp.initializeDone == false)
						{
							lock (product.processEvents.onStartUp)
							{
								if (product.processEvents.onStartUp.initializeDone == false) product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, product.processEvents.onStartUp, null, Resolver);
							}
						}

						Schema.Product.Item itemProduct = null;
						// The file name joins the cleaned product code with a generated temp name,
						// so concurrent requests for one product write to different files.
						string metaTemp = Library.Files.TempFolderGet(App.instance.idNo, true) + @"\" + Library.Strings.CodeGroomForInvalidChars(productCode) + "_" + Library.Files.TempFileNameGet(".meta");
						try
						{
							// The password is cleared on the reopened copy only, so the shared
							// product keeps its own.
							product.Save(metaTemp);
							product.Open(metaTemp,out itemProduct);
							itemProduct.password = "";
						}
						catch{}
						// The temp file is deleted whether or not cloning succeeded, and errors
						// from the delete are ignored.
						try
						{
							if (File.Exists(metaTemp)) File.Delete(metaTemp);
						}
						catch { }
						
						// If no copy was produced, itemProduct is still null, and this line throws
						// into the outer catch, which reports an error.
						itemProduct.table.Sync(itemProduct, true);
						
						string Contents = "";
						// The table code starts empty and is set for each table inside the loop,
						// so one query item, and any super-field filter added to it, serves every
						// table.
						Resolver._queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Writeback, itemProduct.code, "");

						if (product.superField != null && product.superField.active)
						{
							string superValue1 = product.superField.item.behaviour.filter.defaultValue1;
							// The default value is resolved only when it holds a placeholder;
							// otherwise it is used as written for the IsLike filter.
							if (superValue1.Contains("{")) Resolver.Parse(ref superValue1);

							galrarix.Query.Command.FilterItem filterItem = new galrarix.Query.Command.FilterItem(product.superField.item.code, galrarix.Query.Command.FilterOperator.IsLike, superValue1);
							Resolver._queryItem.filter.Add(filterItem);
						}

						// This loops over the original product's tables and finds each one's clone
						// by ID. A table with no clone is skipped, though _tableItem has already
						// been set to it.
						foreach (Schema.Table.Item tableItem in product.table.items)
						{
							Resolver._tableItem = tableItem;
							Schema.Table.Item itemTable;
							if (itemProduct.table.FindID(tableItem.ID, out itemTable))
							{
								Resolver._queryItem.tableCode = tableItem.code;
								
								if (tableItem.description.xntext != null) if (tableItem.description.xntext.Contains("{"))
										{
											Contents = tableItem.description.xntext;
											Resolver.Parse(ref Contents);
											// An empty parse result leaves the clone's text
											// unchanged, so it keeps the unresolved description.
											if (Contents.Length > 0)
											{
												if (itemProduct.table.FindID(tableItem.ID, out itemTable))
												{
													itemTable.description.xntext = Contents;
												}
											}
										}
								foreach (Schema.Field.Item field in tableItem.field.items)
								{
									// Fields that reference {_Join.Table.Description} are left
									// unresolved in the clone.
									if (field.description.xntext != null) if (field.description.xntext.Contains("{") && field.description.xntext.Contains("{_Join.Table.Description}") == false)
										{
											Resolver._fieldItem = field;
											Contents = field.description.xntext;
											Resolver.Parse(ref Contents);
											if (Contents.Length > 0)
											{
												Schema.Field.Item itemField;
												if (itemTable.field.FindID(field.ID, out itemField))
												{
													itemField.description.xntext = Contents;
												}
											}
										}
								}
							}


						}
						ProductDataModelItem xproductDataModelItem = new ProductDataModelItem(itemProduct);
						xpackage.productItemStream = Library.Serialize.XmlBinaryWriteCached(xproductDataModelItem);
						// Status None marks a matching build. The data model is built after the
						// descriptions are resolved, so it wraps the edited clone.
						xpackage.status = Status.None;
						_response.result = true;
					}
					else
					{
						// Same steps as the matching-build branch, except that no super-field
						// filter is applied and a new query item is created for each table.
						Library.Resolver Resolver = new Library.Resolver(userSessionID, product);

						if (product.processEvents.onStartUp.initializeDone == false)
						{
							lock (product.processEvents.onStartUp)
							{
								if (product.processEvents.onStartUp.initializeDone == false) product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, product.processEvents.onStartUp, null, Resolver);
							}
						}

						Schema.Product.Item itemProductDifferentBuild = null;
						string metaTempDifferentBuild = Library.Files.TempFolderGet(App.instance.idNo, true) + @"\" + Library.Strings.CodeGroomForInvalidChars(productCode) + "_" + Library.Files.TempFileNameGet(".meta");
						try
						{
							product.Save(metaTempDifferentBuild);
							product.Open(metaTempDifferentBuild, out itemProductDifferentBuild);
							itemProductDifferentBuild.password = "";
						}
						catch { }
						try
						{
							if (File.Exists(metaTempDifferentBuild)) File.Delete(metaTempDifferentBuild);
						}
						catch { }

						itemProductDifferentBuild.table.Sync(itemProductDifferentBuild, true);

						ProductDataModelItem xproductDataModelItemDifferentBuild = new ProductDataModelItem(itemProductDifferentBuild);


						string Contents = "";
						foreach (Schema.Table.Item tableItem in product.table.items)
						{
							Resolver._tableItem = tableItem;
							Schema.Table.Item itemTable;
							if (itemProductDifferentBuild.table.FindID(tableItem.ID, out itemTable))
							{
								// The table code is set here, when each table's query item is
								// created, instead of being updated on one shared item.
								Resolver._queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Writeback, itemProductDifferentBuild.code, tableItem.code);

								if (tableItem.description.xntext != null) if (tableItem.description.xntext.Contains("{"))
								{
									Contents = tableItem.description.xntext;
									Resolver.Parse(ref Contents);
									if (Contents.Length > 0)
									{
										if (itemProductDifferentBuild.table.FindID(tableItem.ID, out itemTable))
										{
											itemTable.description.xntext = Contents;
										}
									}
								}

								foreach (Schema.Field.Item field in tableItem.field.items)
								{
									if (field.description.xntext != null) if (field.description.xntext.Contains("{") && field.description.xntext.Contains("{_Join.Table.Description}") == false)
										{
											Resolver._fieldItem = field;
											Contents = field.description.xntext;
											Resolver.Parse(ref Contents);
											if (Contents.Length > 0)
											{
												Schema.Field.Item itemField;
												if (itemTable.field.FindID(field.ID, out itemField))
												{
													itemField.description.xntext = Contents;
												}
											}
										}
								}
							}


						}


						xpackage.productItemStream = Library.Serialize.XmlBinaryWriteCached(xproductDataModelItemDifferentBuild);
						// A different build is not a failure: result stays true, and only this
						// status tells the client its build differs.
						xpackage.status = Status.IsDifferentVersionBuild;
						_response.result = true;
					}
					
				}
				_response.StateCompleted(xpackage);
			}
			catch (Exception ex)
			{
				// The catch reports the partly filled package through StateError, so an exception
				// anywhere above, including a null clone, ends the request here.
				_response.result = false;
				xpackage.errorMessage = ex.Message;
				xpackage.status = Status.Error;
				_response.StateError(xpackage, ex.Message);
				Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
				GC.Collect();
			}
			
		}

	}
}
