/*
 * Expands template and SQL text by replacing control tags and directives with values taken from
 * the product, the user session, the query command and stored state values. Parse is the main
 * entry. It imports resource blocks, evaluates ##IF and ##SWITCH directives, replaces {_ system,
 * {? query and {= state tags, and then runs the directives again over the result. Each tag family
 * has a Get method that looks up one code and a Parse…Block method that loops over the buffer. The
 * Get methods call Parse again on values that themselves hold tags, so resolution is recursive and
 * is bounded only by each loop's counter. UserTitleResolved is a separate path for {* title tags,
 * and it uses _UserTitleResolveFormat for display formatting and encoding.
 */
using System;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using galrarix;
using galrarix.Connection;
using galrarix.Debug;
using galrarix.Eval;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Schema;
using galrarix.Schema.Process;
using galrarix.Server.UserSession;
namespace galrarix.Library
{
	/// <summary>
	/// Holds one resolution context. The same instance is handed to Library.EvalRoot and to
	/// Context, so evaluator functions and imported resources resolve against these fields.
	/// </summary>
	public class Resolver
	{
		/// <summary>
		/// When non-empty, this is returned for {_Field.SQL.Name} in place of the field item's own
		/// SQL name, as long as _fieldItem is set.
		/// </summary>
		public string _fieldSQLName = "";
		/// <summary>
		/// Code path checked by CodePath[...].Selection tags. When it is empty, those tags use the
		/// normal filter and output search instead.
		/// </summary>
		public string _selectionCodePath = "";
		/// <summary>
		/// Returned for {_Table.Parent.Code}. When it is empty, the current table's own code is
		/// returned.
		/// </summary>
		public string _tableParentCode = "";
		/// <summary>
		/// Lookup parameter text read by the Lookup.Lookup.* tags. Entries are separated by '|' and
		/// multi-values within an entry by '^'. An entry may start with an (_op_..._) operator
		/// prefix and may hold an a..b range for BETWEEN.
		/// </summary>
		public string _lookupParmList = "";
		/// <summary>
		/// Lookup code path returned by {_Lookup.Lookup.CodePath}, after the same '^' and operator
		/// trimming the lookup values get.
		/// </summary>
		public string _lookupCodePath = "";
		/// <summary>
		/// Returned for {_Field.Code} only when no _fieldItem is set.
		/// </summary>
		public string _lookupFieldCode = "";
		/// <summary>
		/// When non-empty, returned as is for {?Filter.Mode.Context}, ahead of the writeback and
		/// lookup flags.
		/// </summary>
		public string _sellarenlisedQueryMode = "";
		public Query.Command.Item _queryItem;
		/// <summary>
		/// Alternative query command used for query codes that start with 'Seed.'. When it is null,
		/// those codes fall back to _queryItem.
		/// </summary>
		public Query.Command.Item _seedQueryItem;
		public Schema.Product.Item _productItem;
		public Server.UserSession.Item _userSession;
		/// <summary>
		/// Per-user product settings. Its state values are searched before the product's own, and
		/// it selects the settings used by the User.Map and User.Property lookups.
		/// </summary>
		public Server.UserSession.ProductItem _userSessionProductItem;
		public Schema.Table.Item _tableItem;
		public Schema.Field.Item _fieldItem;
		public Schema.Folder.Item _folderItem;
		/// <summary>
		/// Together with _lookupModeWriteback, decides what {?Filter.Mode} reports: Aggregation
		/// when both are set, Detail when only this one is.
		/// </summary>
		public bool _lookupMode;
		public bool _lookupModeWriteback;
		/// <summary>
		/// Makes {?Filter.Mode.Context} report Aggregation. It is also copied onto the
		/// Query.Sql.Builder used to groom filter values.
		/// </summary>
		public bool _writebackMode;
		/// <summary>
		/// Evaluator built on first use by ParseCondition and kept for later calls on this
		/// instance. ParseIfBlock builds its own local evaluator instead.
		/// </summary>
		public Eval.Evaluator _evaluator;
		/// <summary>
		/// When non-null, replaces the session language for dictionary lookups. It forces a
		/// translation search even when it is an empty string.
		/// </summary>
		public string _languageCodeOverride;
		/// <summary>
		/// Returned after '&lt;&lt;' for {?Filter[..].&lt;&lt;} on IN or NotIn filters whose code
		/// path has no '/', in place of the filter's own values.
		/// </summary>
		public string superFieldValueList = "";
		/// <summary>
		/// Positional arguments read by {_Process.Args.&lt;letter&gt;&lt;n&gt;} tags, where n is
		/// one-based.
		/// </summary>
		public ArrayList _args;
		public bool processTestMode;
		/// <summary>
		/// Request URL whose 'sval:' and 'flt' parameters fill {+...} tags in ParseStateValueBlock.
		/// Null or empty skips that step.
		/// </summary>
		public string webChannelUrl;
		public Resolver()
		{
		}
		/// <summary>
		/// Product-only context with no session, so User.* tags are not found and state values come
		/// from the product alone.
		/// </summary>
		public Resolver(Schema.Product.Item productItem)
		{
			_productItem = productItem;
		}
		/// <summary>
		/// Finds the session by ID on the product's server, then finds the session's entry for this
		/// product mount. A null product or core leaves both session fields null.
		/// </summary>
		public Resolver(Guid userSessionID, Schema.Product.Item productItem)
		{
			_productItem = productItem;
			if (productItem != null)
			{
				if (productItem.core != null )
				{
					if (productItem.core.server.userSession.FindID(userSessionID, out _userSession))
					{
						_userSession.product.FindMountID(productItem.mountID, out _userSessionProductItem);
					}
				}
			}
		}
		/// <summary>
		/// Performs the same session lookup as the constructor above but without null checks, so
		/// productItem and its core must be non-null. An unknown session ID leaves the session
		/// fields null.
		/// </summary>
		public Resolver(Guid userSessionID, Schema.Product.Item productItem, Schema.Table.Item tableItem, Query.Command.Item queryItem)
		{
			_productItem = productItem;
			_tableItem = tableItem;
			_queryItem = queryItem;
			if (productItem.core.server.userSession.FindID(userSessionID, out _userSession))
			{
				_userSession.product.FindMountID(productItem.mountID, out _userSessionProductItem);
			}
		}
		/// <summary>
		/// Takes product, table and session from the query's MainDetails when the details are of
		/// that type; any other detail type leaves all three null. queryItem must be non-null.
		/// </summary>
		public Resolver(Query.Command.Item queryItem)
		{
			_queryItem = queryItem;
			if (queryItem.details is Query.Command.Objects.MainDetails)
			{
				Query.Command.Objects.MainDetails details = (Query.Command.Objects.MainDetails)queryItem.details;
				if (details.product != null && _productItem == null)
				{
					_productItem = details.product;
				}
				if (details.table != null && _tableItem == null)
				{
					_tableItem = details.table;
				}
				if (_userSession == null)
				{
					_userSession = details.userSession;
				}
				// Copied even when it is null, and a null here turns off the per-user state value
				// search.
				_userSessionProductItem = details.userSessionProductItem;
			}
		}
		/// <summary>
		/// An explicit product and session win over those in the query details. For Query.Editor
		/// details only the table is taken, found again by ID in the product's table list.
		/// </summary>
		public Resolver(Server.UserSession.Item userSession, Schema.Product.Item productItem, Query.Command.Item queryItem)
		{
			if (productItem != null)
			{
				_productItem = productItem;
			}
			if (userSession != null)
			{
				_userSession = userSession;
			}
			_queryItem = queryItem;
			if (queryItem.details is Query.Command.Objects.MainDetails)
			{
				// Set the product if we havent already been provided one?
				Query.Command.Objects.MainDetails details = (Query.Command.Objects.MainDetails)queryItem.details;
				if (details.product != null && _productItem == null)
				{
					_productItem = details.product;
				}
				if (details.table != null && _tableItem == null)
				{
					_tableItem = details.table;
				}
				if (_userSession == null)
				{
					_userSession = details.userSession;
				}
				_userSessionProductItem = details.userSessionProductItem;
			}
			else if (queryItem.details is Query.Editor.MainDetails)
			{
				// Set the table if we havent already been provided one
				if (_tableItem == null)
				{
					Query.Editor.MainDetails details = (Query.Editor.MainDetails)queryItem.details;
					if (details.table != null)
					{
						// productItem must be non-null here, because the table is looked up
						// through it.
						productItem.table.FindID(details.table.ID, out _tableItem);
					}
				}
			}
		}
		/// <summary>
		/// Replaces resource markers in a template. ResourceImport blocks get text from the
		/// Context, and ResourceApp blocks get engine template files read from disk. Null or empty
		/// input, or input with no resource marker, is returned unchanged.
		/// </summary>
		public string ResourceImport(Context context, string buffer)
		{
			if (buffer == null || buffer.Length == 0 || !buffer.Contains("/*JalraNex:Resource"))
			{
				return buffer;
			}
			if (buffer.Contains("/*JalraNex:ResourceImport=") && context != null)
			{
				// Each pass replaces one block and then searches again, so at most 999 imports are
				// done. The loop stops early when no block is left.
				for (int n = 1; n < 1000; n++)
				{
					string templateName;
					string replaceMe;
					if (Strings.FindBlock("/*JalraNex:ResourceImport=", "*/", ref buffer, out replaceMe, out templateName) == false)
					{
						break;
					}
					// Replace swaps every copy of the same block, so an import that appears
					// several times is read only once.
					buffer = buffer.Replace(replaceMe, context.ResourceImport(templateName));
				}
			}
			if (buffer.Contains("/*JalraNex:ResourceApp="))
			{
				// Default schema for {_Product.Schema} inside app resources. It is taken from the
				// context's product, then this resolver's product, then the table's grandparent,
				// and falls back to dbo when none is set or the attribute is empty.
				string defSchema = "dbo";
				if (context != null && context.productItem != null)
				{
					defSchema = context.productItem.AttributeGet("SchemaDefault", "dbo");
				}
				else if (_productItem != null)
				{
					defSchema = _productItem.AttributeGet("SchemaDefault", "dbo");
				}
				else if (_tableItem != null)
				{
					defSchema = _tableItem.parent.parent.AttributeGet("SchemaDefault", "dbo");
				}
				if (defSchema == null || defSchema.Length == 0)
				{
					defSchema = "dbo";
				}
				for (int n = 1; n < 1000; n++)
				{
					string templateName;
					string replaceMe;
					if (Strings.FindBlock("/*JalraNex:ResourceApp=", "*/", ref buffer, out replaceMe, out templateName) == false)
					{
						break;
					}
					// The name inside the marker is trimmed and appended to the engine templates
					// folder under the environment's resources directory.
					string fullFileName = galrarix.Core.environment.directory.resources + "templates\\engine\\" + templateName.Trim();
					if (System.IO.File.Exists(fullFileName))
					{
						string resourceBuffer = System.IO.File.ReadAllText(fullFileName);
						// Only this one tag is filled in the file text; any other tags are left
						// for the later stages of Parse.
						resourceBuffer = resourceBuffer.Replace("{_Product.Schema}", defSchema);
						buffer = buffer.Replace(replaceMe, resourceBuffer);
					}
					else
					{
						Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "App Resouce File not found! \r\n\r\n" + fullFileName);
					}
				}
			}
			return buffer;
		}
		/// <summary>
		/// For lookup text that is not fully templated, resolves the first {=...} state value
		/// directly from the state lists before a normal Parse. A buffer that holds {_ , ## and [[
		/// together skips this shortcut and goes straight to Parse.
		/// </summary>
		public void ParseLookupMode(ref string buffer)
		{
			if (string.IsNullOrEmpty(buffer))
			{
				return;
			}
			if (buffer.Contains("{="))
			{
				// Quick check for data
				if (buffer.Contains("{_") && buffer.Contains("##") && buffer.Contains("[["))
				{
					// We need to be evaluated - dont want to cause recursive loop
				}
				else
				{
					string tagCode;
					string tagValue;
					object findVal;
					// Only the first {=...} block is handled here; the rest are resolved by the
					// Parse call at the end.
					if (Strings.FindBlock("{=", "{", "}", ref buffer, out tagValue, out tagCode))
					{
						// GetStateValueOnly does no nested expansion, so a stored value that holds
						// tags is inserted as raw text for Parse to handle.
						if (GetStateValueOnly(tagCode, out findVal))
						{
							buffer = buffer.Replace(tagValue, Strings.FormatObject(findVal));
							// For Bulk writeback we have to merge the global statevalue, with the field statevalue afterwards
							if (buffer.Contains("{_Field.SQL.Name}") && _fieldItem != null)
							{
								// Fills {_Field.SQL.Name} only when the field's SQL name itself
								// holds ## directives. Those directives are then resolved at once
								// so the merged text is complete before Parse runs.
								if (_fieldItem.sql.name.Contains("##"))
								{
									buffer = buffer.Replace("{_Field.SQL.Name}", _fieldItem.sql.name);
									ParseIfBlock(ref buffer, false);
									ParseSwitchBlock(ref buffer, false);
								}
							}
						}
					}
				}
			}
			// Runs for every non-empty buffer, including buffers that had no {= tag.
			Parse(ref buffer);
		}
		/// <summary>
		/// Parses with error display turned on.
		/// </summary>
		public void Parse(ref string buffer)
		{
			Parse(ref buffer, true);
		}
		/// <summary>
		/// Resolves all tags and directives in buffer, in place. On an exception the error is
		/// reported, not rethrown, and the tag-resolution steps leave no partial substitutions in
		/// buffer.
		/// </summary>
		public void Parse(ref string buffer, bool showErrors)
		{
			// buffer must be non-null; an empty string returns at once.
			if (buffer.Length == 0)
			{
				return;
			}
			// Resource import runs here only when the buffer also holds the other marker tested on
			// this line. It uses a QueryPreProcess context built from this resolver's product and
			// query.
			if (buffer.Contains("/*Sharper") && buffer.Contains("/*JalraNex:Resource"))
			{
				Context importContext = new Context(galrarix.Schema.Process.Category.QueryPreProcess, _productItem, _queryItem, this);
				buffer = ResourceImport(importContext, buffer);
			}
			// Text with no ## and no brace has nothing to resolve.
			if (!buffer.Contains("##") && !buffer.Contains("{"))
			{
				return;
			}
			if (buffer.Equals("{_Join.Table.Description}"))
			{
				// Old field
				return;
			}
			// {! ... !} holds embedded text that tag parsing must not touch. It is renamed to [!_
			// ... _!] so no tag search matches it, and renamed back after resolution.
			bool embeddedSql = false;
			if (buffer.Contains("{!") && buffer.Contains("!}"))
			{
				buffer = buffer.Replace("{!", "[!_").Replace("!}", "_!]");
				embeddedSql = true;
			}
			try
			{
				// Works on a copy, so a failure in the steps below does not leave partial
				// substitutions in buffer.
				string resolvedBuffer = buffer;
				// Directives run first, so branches not taken are dropped before their tags are
				// looked up. A value missing only from a discarded branch then raises no error.
				if (resolvedBuffer.Contains("##"))
				{
					ParseIfBlock(ref resolvedBuffer, showErrors);
					ParseSwitchBlock(ref resolvedBuffer, showErrors);
				}
				// System, query and state tags are replaced in that order, and each step scans the
				// whole buffer. A system value that yields {= text is therefore resolved
				// afterwards as a state value.
				if (resolvedBuffer.Contains("{"))
				{
					ParseSystemValuesBlock(ref resolvedBuffer, showErrors);
					ParseQueryValuesBlock(ref resolvedBuffer);
					ParseStateValueBlock(ref resolvedBuffer, showErrors);
				}
				// A second directive pass handles ##IF and ##SWITCH text that appeared only once
				// tag values were substituted.
				if (resolvedBuffer.Contains("##"))
				{
					ParseIfBlock(ref resolvedBuffer, showErrors);
					ParseSwitchBlock(ref resolvedBuffer, showErrors);
				}
				if (embeddedSql)
				{
					resolvedBuffer = resolvedBuffer.Replace("[!_", "{").Replace("_!]", "}");
				}
				buffer = resolvedBuffer;
			}
			catch (Exception ex)
			{
				// Errors stay silent in local cache mode, when showErrors is false, or when the
				// App flag for user state value errors is set and the text holds {= tags.
				if (this._productItem == null || this._productItem.core == null || this._productItem.core.localCacheMode == false)
				{
					if (showErrors)
					{
						if (!galrarix.App.foundrySupportUserStateValueErrors || !buffer.Contains("{="))
						{
							string productReference = "";
							if (_productItem != null)
							{
								productReference = "Product:" + _productItem.codeUnique + " " + _productItem.descriptionUnique + "\r\n";
							}
							Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, productReference + ex.Message + "\r\n\r\n" + buffer);
						}
					}
				}
			}
		}
		/// <summary>
		/// Replaces each ##SWITCH(value) ... ##ENDSWITCH block with the text of the first matching
		/// ##CASE, or with the ##DEFAULT text when no case matches. For example, in ##SWITCH('B')
		/// ##CASE 'A': x ##CASE 'B': y ##DEFAULT: z ##ENDSWITCH the switch value is B. The 'A' case
		/// fails, the 'B' case matches, and the whole block becomes the text after that case's
		/// colon. Errors are rethrown wrapped with the buffer.
		/// </summary>
		public void ParseSwitchBlock(ref string resolvedBuffer, bool showErrors)
		{
			if (resolvedBuffer.Length == 0)
			{
				return;
			}
			string value;
			string value2;
			// One counter is shared by the case loop and the switch loop, so 2000 steps in total
			// across all blocks trip the endless-loop guard.
			int n = 0;
			int lenSwitch = 0;
			try
			{
				while (resolvedBuffer.Contains("##SWITCH"))
				{
					// value2 is the whole block including its markers, and it is the text later
					// replaced in resolvedBuffer.
					if (Strings.FindBlock("##SWITCH", "##ENDSWITCH", ref resolvedBuffer, out value2, out value) == false)
					{
						throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nno closing ##ENDSWITCH found for ##SWITCH statement\r\n\r\n" + resolvedBuffer);
					}
					// Grab the Switch value
					string textSwitchValue;
					string textSwitchValueBlock;
					// The first bracket pair in the block is taken as the switch value, so that
					// pair must come before any case text.
					if (Strings.FindBlock("(", ")", ref value2, out textSwitchValueBlock, out textSwitchValue) == false)
					{
						throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nMissing brackets after ##SWITCH (value) \r\n\r\n" + value2);
					}
					textSwitchValue = textSwitchValue.Trim();
					if (textSwitchValue.Length == 0)
					{
						throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nMissing value in ##SWITCH (value) \r\n\r\n" + value2);
					}
					// Wrapping quotes are stripped so a quoted switch value compares equal to an
					// unquoted case value: 'B', N'B' and "B" all become B.
					if (textSwitchValue.Length > 1)
					{
						// Strip off any leading/trailing single/double quotes
						if (textSwitchValue.StartsWith("'") && textSwitchValue.EndsWith("'"))
						{
							textSwitchValue = Strings.MidZ(textSwitchValue, 1, 128000);
							textSwitchValue = Strings.MidZ(textSwitchValue, 0, textSwitchValue.Length - 1);
						}
						if (textSwitchValue.StartsWith("N'") && textSwitchValue.EndsWith("'"))
						{
							textSwitchValue = Strings.MidZ(textSwitchValue, 2, 128000);
							textSwitchValue = Strings.MidZ(textSwitchValue, 0, textSwitchValue.Length - 1);
						}
						if (textSwitchValue.StartsWith("\"") && textSwitchValue.EndsWith("\""))
						{
							textSwitchValue = Strings.MidZ(textSwitchValue, 1, 128000);
							textSwitchValue = Strings.MidZ(textSwitchValue, 0, textSwitchValue.Length - 1);
						}
						else if (textSwitchValue.StartsWith("\"") && textSwitchValue.EndsWith("\""))
						{
							textSwitchValue = Strings.MidZ(textSwitchValue, 1, 128000);
							textSwitchValue = Strings.MidZ(textSwitchValue, 0, textSwitchValue.Length - 1);
						}
					}
					// Resolve the switch value inline as it might not be just a simple control tag
					Parse(ref textSwitchValue, showErrors);
					// Grab the Case:Default value
					string textDefault = "";
					string textDefaultBlock = "";
					string curBlock = value2;
					// The ##DEFAULT block runs to the closing marker, and its text after the first
					// colon is the default. The default block is then cut from the text the case
					// loop scans.
					if (Strings.FindBlock("##DEFAULT", "##ENDSWITCH", ref value2, out textDefaultBlock, out textDefault))
					{
						curBlock = value2.Replace(textDefaultBlock, "");
						lenSwitch = textDefault.IndexOf(":");
						if (lenSwitch < 0)
						{
							throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nexpected : after ##DEFAULT statement\r\n\r\n" + textDefaultBlock);
						}
						textDefault = Strings.MidZ(textDefault, lenSwitch + 1, 128000);
					}
					string text1;
					string text1Ref;
					// Drops the switch head up to the first ##CASE and wraps the rest in ##CASE
					// markers. Every case, including the last, then sits between two ##CASE
					// markers for the loop below.
					if (Strings.FindBlock("##SWITCH", "##CASE", ref curBlock, out text1Ref, out text1))
					{
						// Set the current block to the case at position 0
						curBlock = "##CASE" + curBlock.Replace(text1Ref, "") + "##CASE";
					}
					// Set when a case replaces the block, so the default is applied only when no
					// case matched.
					bool caseMatch = false;
					// Loop until we resolve our ##ENDSWITCH
					do
					{
						string textCaseValue;
						string textCaseValueBlock;
						string caseValue = "";
						string textCaseBlock = "";
						// Takes the first segment between two ##CASE markers and collapses it to a
						// single ##CASE, so the next pass reads the following segment. When no
						// segment is left, the loop ends.
						if (Strings.FindBlock("##CASE", "##CASE", ref curBlock, out textCaseValueBlock, out textCaseValue))
						{
							curBlock = curBlock.Replace(textCaseValueBlock, "##CASE");
							// Look for valueType
							string valueType = "";
							// The first quote or non-space character after ##CASE decides how the
							// case value is read.
							for (int m = 0; m < textCaseValue.Length; m++)
							{
								if (textCaseValue.Substring(m, 1).Equals("'") || textCaseValue.Substring(m, 1).Equals("\"") || textCaseValue.Substring(m, 1).CompareTo(" ") > 0)
								{
									valueType = textCaseValue.Substring(m, 1);
									break;
								}
							}
							// A case value may start with a brace tag, a single or double quote, a
							// minus, a digit or N; any other character is a template error.
							if (valueType.Length == 0 || "{'\"-0123456789N".Contains(valueType) == false)
							{
								throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\ninvalid char just after ##CASE statement\r\n\r\n" + textCaseValueBlock);
							}
							switch (valueType)
							{
								// For a brace case, the whole {...} block, trimmed, is the value,
								// so the Parse call below resolves it as a tag.
								case "{":
									if (Strings.FindBlock("{", "}", ref textCaseValue, out textCaseBlock, out caseValue) == false)
									{
										throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nNo closing '}' found in ##CASE statement\r\n\r\n" + textCaseValueBlock);
									}
									caseValue = textCaseBlock.Trim();
									break;
								case "'":
									if (Strings.FindBlock("'", "'", ref textCaseValue, out textCaseBlock, out caseValue) == false)
									{
										throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nNo closing single quote found in ##CASE statement\r\n\r\n" + textCaseValueBlock);
									}
									break;
								case "\"":
									if (Strings.FindBlock("\"", "\"", ref textCaseValue, out textCaseBlock, out caseValue) == false)
									{
										throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nNo closing double quote found in ##CASE statement\r\n\r\n" + textCaseValueBlock);
									}
									break;
								// For an unquoted case, the value runs from its first character to
								// the next colon. For example, 12: gives 12.
								default:
									if (Strings.FindBlock(valueType, ":", ref textCaseValue, out textCaseBlock, out caseValue) == false)
									{
										throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nNo closing : found after ##CASE statement\r\n\r\n" + textCaseValueBlock);
									}
									// FindBlock returns only the text after the start character,
									// so that character is put back in front.
									caseValue = valueType + caseValue;
									if (caseValue.EndsWith("'"))
									{
										// Remove trailing quotes from unquoted empty ##CASE:: statements
										caseValue = caseValue.Replace("'", "");
									}
									break;
							}
							// Resolve the case value inline as it might not be just a simple control tag
							Parse(ref caseValue, showErrors);
							// Grab the value segment after our statement
							lenSwitch = textCaseValue.IndexOf(textCaseBlock) + textCaseBlock.Length;
							// Moves past the value block, so the colon search starts after the
							// value and not inside it.
							textCaseValue = Strings.MidZ(textCaseValue, lenSwitch, 128000);
							// Check for closing colon
							lenSwitch = textCaseValue.IndexOf(":");
							if (lenSwitch < 0)
							{
								if (valueType.Equals("\"") || valueType.Equals("'"))
								{
									throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nNo closing : found after ##CASE statement\r\n\r\n" + textCaseValueBlock);
								}
							}
							// Seek a match
							if (textSwitchValue.Equals(caseValue))
							{
								// Only this block's text (value2) is replaced, so other switch
								// blocks in the buffer stay for later passes of the outer loop.
								caseMatch = true;
								string superCaseValue = Strings.MidZ(textCaseValue, lenSwitch + 1, 128000);
								resolvedBuffer = resolvedBuffer.Replace(value2, superCaseValue);
								break;
							}
							// A switch value written as N'...' also matches a case that holds the
							// same text without the prefix.
							if (textSwitchValue.StartsWith("N'"))
							{
								if (textSwitchValue.Equals("N'" + caseValue + "'"))
								{
									caseMatch = true;
									string superCaseValue = Strings.MidZ(textCaseValue, lenSwitch + 1, 128000);
									resolvedBuffer = resolvedBuffer.Replace(value2, superCaseValue);
									break;
								}
							}
						}
						else
						{
							break;
						}
						// Fall back and seek the next block
						n++;
						if (n > 2000)
						{
							throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nEndless loop detected in ##CASE block\r\n\r\n" + text1Ref);
						}
					}
					while (true);
					// No case matched, so the block becomes the default text, or an empty string
					// when there is no ##DEFAULT.
					if (!caseMatch)
					{
						// If we get here then all ##CASE statements have failed so do the Default value
						resolvedBuffer = resolvedBuffer.Replace(value2, textDefault);
					}
					n++;
					if (n > 2000)
					{
						throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nEndless loop detected in ##SWITCH block\r\n\r\n" + resolvedBuffer);
					}
				}
			}
			catch (Exception e)
			{
				// Every failure, including the endless-loop guards, is rethrown with the method
				// name and the buffer at that point.
				throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + e.Message + "\r\n\r\n" + resolvedBuffer);
			}
		}
		/// <summary>
		/// Replaces each ##IF(condition) ... ##ELSE ... ##ENDIF block with its true or false
		/// branch. The condition is evaluated with Eval.Evaluator after any tags in it have been
		/// turned into values or evaluator calls. A true result keeps the true branch; false keeps
		/// the ##ELSE text, or nothing when there is no ##ELSE. Errors are rethrown wrapped with
		/// the buffer.
		/// </summary>
		public void ParseIfBlock(ref string resolvedBuffer, bool showErrors)
		{
			if (resolvedBuffer.Length == 0)
			{
				return;
			}
			string value;
			string value2;
			int n = 0;
			string tagValue;
			string tagCode;
			// Created on the first ##IF only, so text without directives never builds an
			// evaluator.
			Eval.Evaluator localEval = null;
			opCode parsedValue;
			bool enviromentLoaded = false;
			try
			{
				// Do any query contains checks first
				ParseQueryContains(ref resolvedBuffer);
				// SQL.Contains tags are settled before any condition is read, so a condition can
				// test their 1 or 0.
				while (resolvedBuffer.Contains("##IF"))
				{
					if (Strings.FindBlock("##IF", "##ENDIF", ref resolvedBuffer, out value2, out value) == false)
					{
						throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nno closing ##ENDIF found for ##IF(....) statement\r\n\r\n" + resolvedBuffer);
					}
					// The shared objects give the evaluator the product's core when there is one.
					if (localEval == null)
					{
						localEval = new Eval.Evaluator();
						ProcessEvalSharedObjects obj = new ProcessEvalSharedObjects();
						if (_productItem != null)
						{
							obj.core = _productItem.core;
						}
						localEval.AddEnvironmentFunctions(obj);
					}
					// tagCode is the condition with its brackets and is later cut from the true
					// branch; tagValue is the bare expression.
					if (Strings.FindBlock("(", ")", ref value2, out tagCode, out tagValue) == false)
					{
						throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nno closing ) found for ##IF(....) statement\r\n\r\n" + resolvedBuffer);
					}
					string trueValue = "";
					string FalseValue = "";
					string FalseValueBlock = "";
					// When the six-argument FindBlock succeeds, the true branch has the condition
					// removed. The false branch is the block with the returned part cut out and
					// its trailing ##ENDIF dropped.
					if (value2.Contains("##ELSE"))
					{
						if (Strings.FindBlock("##IF", "", "##ENDIF", "##ELSE", ref value2, out FalseValueBlock, out trueValue))
						{
							trueValue = trueValue.Replace(tagCode, "");
							FalseValue = value2.Replace(FalseValueBlock, "");
							FalseValue = FalseValue.Substring(0, FalseValue.Length - "##ENDIF".Length);
						}
						else
						{
							// Used when the ##ELSE split fails. The else part is split off only
							// when the next ##IF, searched from the third character on, lies after
							// ##ELSE.
							trueValue = value.Replace(tagCode, "");
							// Move any trailing ##IF statements to the false value
							int lenSwitch = trueValue.IndexOf("##ELSE");
							if (lenSwitch > 0)
							{
								if (trueValue.IndexOf("##IF", 2) > lenSwitch)
								{
									// Some other IF
									FalseValue = Strings.MidZ(trueValue, lenSwitch + "##ELSE".Length, trueValue.Length);
									trueValue = Strings.MidZ(trueValue, 0, lenSwitch);
								}
							}
						}
					}
					else
					{
						trueValue = value.Replace(tagCode, "");
					}
					bool booReturn = false;
					// Tags in the condition need the resolver's own functions, which are added
					// once to the local evaluator through EvalRoot.
					if (tagValue.Contains("{") && tagValue.Contains("}"))
					{
						if (enviromentLoaded == false)
						{
							enviromentLoaded = true;
							localEval.AddEnvironmentFunctions(new Library.EvalRoot(this));
						}
						// Strip off first brace for conditional evaluation
						string tagValueForEval = Strings.MidZ(tagValue, 2, tagValue.Length);
						// {?, {= and {_ tags nested in the condition's brace text are resolved to
						// plain values first, so the evaluator sees their results instead of raw
						// tags.
						if (tagValueForEval.Contains("{?") || tagValueForEval.Contains("{=") || tagValueForEval.Contains("{_"))
						{
							// We have an mix in value tag or state value we need to parse as a unit
							// Example if expression like {?DateTime.Now.Day} and 1=1 ## instead of passing raw {?value} through to our EVAL engine
							// {? must be read out inline.
							string tag = "";
							string tagReplace = "";
							string tagReplaceBlock = "";
							// Handles up to 100 brace blocks. Each block is rebuilt from its first
							// two characters plus the resolved remainder, and any tag still left
							// is turned into an evaluator call.
							for (int n1 = 0; n1 < 100; n1++)
							{
								if (Strings.FindBlock("{", "}", ref tagValue, out tag, out tagReplace) == false)
								{
									break;
								}
								tagValueForEval = Strings.MidZ(tag, 2, tag.Length);
								if (tagValueForEval.Contains("{?") || tagValueForEval.Contains("{=") || tagValueForEval.Contains("{_"))
								{
									ParseSystemValuesBlock(ref tagValueForEval, showErrors);
									ParseQueryValuesBlock(ref tagValueForEval);
									ParseStateValueBlock(ref tagValueForEval, showErrors);
									tagReplaceBlock = Strings.MidZ(tag, 0, 2) + tagValueForEval;
									ParseEvalFunctions(ref tagReplaceBlock);
									tagValue = tagValue.Replace(tag, tagReplaceBlock);
								}
								else
								{
									tagReplaceBlock = tag;
									ParseEvalFunctions(ref tagReplaceBlock);
									tagValue = tagValue.Replace(tag, tagReplaceBlock);
								}
							}
							ParseEvalFunctions(ref tagValue);
						}
						else
						{
							ParseEvalFunctions(ref tagValue);
						}
					}
					try
					{
						// A bare <ALL> is put in double quotes so the evaluator reads it as a
						// string literal.
						if (tagValue.Contains("<ALL>") && !tagValue.Contains("\"") && !tagValue.Contains("'"))
						{
							tagValue = tagValue.Replace("<ALL>", "\"<ALL>\"");
						}
						parsedValue = localEval.Parse(tagValue);
						// The texts 0=0 and 1=1 count as true whatever the evaluator returns. Any
						// other condition is true when its integer result is non-zero.
						if (tagValue.Equals("0=0") || tagValue.Equals("1=1"))
						{
							booReturn = true;
						}
						else
						{
							booReturn = Data.ValInt(parsedValue.value) != 0;
						}
					}
					catch (Exception parseFuncError)
					{
						// Retries once for N'...' literals, turning them into double-quoted
						// strings. Any other failure, or a failed retry, is rethrown with the
						// condition and the buffer.
						try
						{
							// Exceptions thrown are mostly due to nested eval functions calling other eval functions
							if (tagValue.Trim().StartsWith("N'") || tagValue.Trim().Contains("=N'") || tagValue.Trim().Contains("= N'") || tagValue.Trim().Contains("(N'"))
							{
								// Unicode string literals are not understood by the eval engine
								tagValue = tagValue.Replace("N'", "\"").Replace("'", "\"");
								parsedValue = localEval.Parse(tagValue);
								booReturn = Data.ValInt(parsedValue.value) != 0;
							}
							else
							{
								throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + parseFuncError.Message + "\r\n\r\n" + tagValue + "\r\n\r\n" + resolvedBuffer);
							}
						}
						catch
						{
							throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + parseFuncError.Message + "\r\n\r\n" + tagValue + "\r\n\r\n" + resolvedBuffer);
						}
					}
					// Replace swaps every identical copy of this block at once.
					if (booReturn)
					{
						resolvedBuffer = resolvedBuffer.Replace(value2, trueValue);
					}
					else
					{
						resolvedBuffer = resolvedBuffer.Replace(value2, FalseValue);
					}
					n++;
					// More than 1000 blocks in one call is treated as an endless loop.
					if (n > 1000)
					{
						throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nEndless loop detected in ##IF block\r\n\r\n" + resolvedBuffer);
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + e.Message + "\r\n\r\n" + resolvedBuffer);
			}
		}
		/// <summary>
		/// Rewrites tags into evaluator call text so an expression can be handed to Eval.Evaluator
		/// whole. {=code} becomes FindValueState("code"), {?code} becomes FindQueryValues("code")
		/// and {_code} becomes FindSystemValues("code"). Each family gets up to 1000 passes, and
		/// the method returns true unless it throws a wrapped error.
		/// </summary>
		public bool ParseEvalFunctions(ref string buffer)
		{
			if (buffer.Length == 0)
			{
				return true;
			}
			try
			{
				string tagValue;
				string tagCode;
				int n = 0;
				n = 0;
				while (buffer.Contains("{=") && n < 1000)
				{
					n++;
					if (!Strings.FindBlock("{=", "{", "}", ref buffer, out tagValue, out tagCode))
					{
						break;
					}
					// Allow eval tags to have sub tags
					if (tagCode.Contains("{"))
					{
						// Tags nested inside the tag code are resolved to values first, so the
						// call receives a plain code.
						Parse(ref tagCode);
					}
					// For example, "{=Region}"="North" becomes "FindValueState("Region")"="North",
					// which the loop below repairs.
					buffer = buffer.Replace(tagValue, "FindValueState(\"" + tagCode + "\")");
					if (buffer.Contains("\"FindValueState("))
					{
						// When "" is used within the state block it causes the Eval to bleed FindValueState out to the outside of the data block.
						for (int n1 = 0; n1 < 100; n1++)
						{
							// Strips the quotes around a call that sat inside a quoted string, so
							// the example above ends as FindValueState("Region")="North". At most
							// 100 repairs are made.
							int i1 = buffer.IndexOf("\"FindValueState(");
							if (i1 < 0)
							{
								break;
							}
							int j1 = buffer.IndexOf(")\"", i1 + 1);
							if (j1 <= 0)
							{
								break;
							}
							string tagBad = Strings.MidZ(buffer, i1, j1 - i1 + 2);
							buffer = buffer.Replace(tagBad, tagBad.Replace("\"FindValue", "FindValue").Replace(")\"", ")"));
						}
					}
				}
				n = 0;
				while (buffer.Contains("{?") && n < 1000)
				{
					n++;
					if (!Strings.FindBlock("{?", "{", "}", ref buffer, out tagValue, out tagCode))
					{
						break;
					}
					// SQL.Contains is answered here with 1 or 0. The answer is 1 when the rest of
					// the buffer, with this tag removed, holds the text after the double colon.
					if (tagCode.StartsWith("SQL.Contains::"))
					{
						string tag = Strings.MidZ(tagCode, "SQL.Contains::".Length, 1000);
						if (buffer.Replace(tagValue, "").Contains(tag))
						{
							buffer = buffer.Replace(tagValue, Strings.FormatObject(1));
						}
						else
						{
							buffer = buffer.Replace(tagValue, Strings.FormatObject(0));
						}
					}
					else
					{
						// Allow eval tags to have sub tags
						if (tagCode.Contains("{"))
						{
							Parse(ref tagCode);
						}
						buffer = buffer.Replace(tagValue, "FindQueryValues(\"" + tagCode + "\")");
					}
				}
				n = 0;
				while (buffer.Contains("{_") && n < 1000)
				{
					n++;
					if (!Strings.FindBlock("{_", "{", "}", ref buffer, out tagValue, out tagCode))
					{
						break;
					}
					// Allow eval tags to have sub tags
					if (tagCode.Contains("{"))
					{
						Parse(ref tagCode);
					}
					// System tags are rewritten last, after the state and query tags.
					buffer = buffer.Replace(tagValue, "FindSystemValues(\"" + tagCode + "\")");
				}
				return true;
			}
			catch (Exception er)
			{
				throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + er.Message + "\r\n\r\n" + buffer);
			}
		}
		/// <summary>
		/// Evaluates buffer as a boolean condition. Empty text, a null result, an empty or newline
		/// string, and a result whose integer value is 0 are all false. Evaluation errors are
		/// rethrown wrapped.
		/// </summary>
		public bool ParseCondition(string buffer)
		{
			if (buffer.Length == 0)
			{
				return false;
			}
			try
			{
				// Quick check for tags
				if (buffer.Contains("{"))
				{
					// Tags are turned into evaluator calls before evaluation.
					ParseEvalFunctions(ref buffer);
				}
				// Special case _FKEY: for featureKeys
				if (buffer.StartsWith("_FKEY:"))
				{
					// _FKEY:a,b checks licence feature keys. When the licence has no keys, the
					// result is true if it is expired or licensed. Otherwise the result is false
					// as soon as one listed key appears in the features, and true when none does.
					// With no product or licence the result is false.
					if (_productItem != null && _productItem.licence != null)
					{
						if (_productItem.licence.featuresKey.Length == 0)
						{
							if (_productItem.licence.isExpired || _productItem.licence.isLicenced == true)
							{
								return true;
							}
							return false;
						}
						foreach (string keyCode in buffer.Replace("_FKEY:", "").Split(','))
						{
							string l1 = keyCode.Trim();
							if (l1.Length == 0)
							{
								continue;
							}
							if (_productItem.licence.featuresKey.Contains(l1))
							{
								return false;
							}
						}
						return true;
					}
					return false;
				}
				// Built once per resolver and reused. It carries both this resolver's functions
				// and the query command.
				if (_evaluator == null)
				{
					_evaluator = new Eval.Evaluator();
					_evaluator.AddEnvironmentFunctions(new Library.EvalRoot(this));
					Query.ProcessEvalSharedObjects obj = new Query.ProcessEvalSharedObjects();
					obj.queryItem = _queryItem;
					_evaluator.AddEnvironmentFunctions(obj);
				}
				object s1 = _evaluator.Parse(buffer).value;
				if (s1 == null)
				{
					// No value so False
					return false;
				}
				if (s1 is string)
				{
					//handle false result from events.
					if (s1.Equals("\n") || s1.ToString().Length == 0)
					{
						return false;
					}
					string s1Condition = s1.ToString();
					// A string result that still looks like an expression (brackets, a comparison
					// or an equals sign) is evaluated once more. A second string result is not
					// evaluated again.
					if ((s1Condition.Contains("(") && s1Condition.Contains(")")) || s1Condition.Contains(">") || s1Condition.Contains("<") || s1Condition.Contains("="))
					{
						// Looks like an expression still so re-evaluate
						s1 = _evaluator.Parse(s1Condition).value;
						if (s1 == null)
						{
							return false;
						}
						if (s1 is string)
						{
							if (s1.Equals("\n") || s1.ToString().Length == 0)
							{
								return false;
							}
						}
					}
				}
				if (Data.ValInt(s1) == 0)
				{
					return false;
				}
				return true;
			}
			catch (Exception er)
			{
				throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + er.Message + "\r\n\r\n" + buffer);
			}
		}
		/// <summary>
		/// Looks up a {_ system value code, with optional wrappers. 'code' returns the value
		/// quote-protected for SQL. code? returns 1 when the code is found and 0 when not, and
		/// code! does the reverse. The ? and ! forms always return true.
		/// </summary>
		public bool GetSystemValue(string code, out object value)
		{
			// Process the code path, field wild cards and return our code value
			bool literalCode = false;
			// Every apostrophe in the code is removed, not only the outer pair.
			if (code.EndsWith("'") && code.StartsWith("'"))
			{
				literalCode = true;
				code = code.Replace("'", "");
			}
			if (code.EndsWith("?"))
			{
				// Only allow "1" or "0" response to ##IF conditional (multiple "'" characters break the ##IF stack)
				string codeFix = Strings.MidZ(code, 0, code.Length - 1);
				if (_GetSystemValue(codeFix, out value))
				{
					value = 1;
				}
				else
				{
					value = 0;
				}
				return true;
			}
			else if (code.EndsWith("!"))
			{
				// Only allow "1" or "0" response to ##IF conditional (multiple "'" characters break the ##IF stack)
				string codeFix = Strings.MidZ(code, 0, code.Length - 1);
				if (_GetSystemValue(codeFix, out value))
				{
					value = 0;
				}
				else
				{
					value = 1;
				}
				return true;
			}
			else
			{
				if (_GetSystemValue(code, out value))
				{
					if (literalCode && value != null && value is string)
					{
						// Only string values are quote-protected; numbers and dates are returned
						// unchanged.
						value = Data.QuoteProtect(value.ToString(), "'", true);
					}
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Resolves one system value code by its prefix family. Unknown codes in most families give
		/// false. Unknown Application, Product.Serial and Dictionary.Guid codes and missing user
		/// mappings throw instead. A code that its family does not match falls through the later
		/// prefix checks and ends as false.
		/// </summary>
		private bool _GetSystemValue(string code, out object value)
		{
			value = null;
			// User.* codes need a session; without one they are not found.
			if (code.StartsWith("User."))
			{
				if (_userSession == null)
				{
					return false;
				}
				switch (code)
				{
					case "User.ID":
						value = _userSession.user.ID.ToString();
						return true;
					case "User.Code":
						value = _userSession.user.code;
						return true;
					case "User.Name":
						value = _userSession.user.code;
						return true;
					case "User.Description":
						value = _userSession.user.description;
						return true;
					case "User.IsAdmin":
						value = _userSession.user.adminRights;
						return true;
					case "User.Windows.Name":
						// Splits a DOMAIN\name style user code. Name is the part after the first
						// backslash and Domain the part before it; with no backslash both are
						// empty.
						if (_userSession.user.code.Contains("\\"))
						{
							value = Strings.MidZ(_userSession.user.code, _userSession.user.code.IndexOf("\\") + 1, 1000);
						}
						else
						{
							value = "";
						}
						return true;
					case "User.Windows.Domain":
						if (_userSession.user.code.Contains("\\"))
						{
							value = Strings.MidZ(_userSession.user.code, 0, _userSession.user.code.IndexOf("\\"));
						}
						else
						{
							value = "";
						}
						return true;
					case "User.Session.ID":
						value = _userSession.ID;
						return true;
					case "User.Session.ID2":
						// The session ID as a GUID string with its hyphens removed.
						value = _userSession.ID.ToString().Replace("-", "");
						return true;
					case "User.Windows.User":
						value = _userSession.user.windowsUser;
						return true;
					case "User.Windows.Group":
						value = _userSession.user.group.windowsGroup;
						return true;
					case "User.Email":
						value = _userSession.user.email;
						return true;
					case "User.Language":
						value = _userSession.user.languageCode;
						return true;
					case "User.Client.Application.ID":
						value = _userSession.client.appID.ToString();
						return true;
					case "User.Client.Machine.Name":
						value = _userSession.client.machineName;
						return true;
					case "User.Client.User.Account":
						value = _userSession.client.userAccount;
						return true;
					case "User.Group.ID":
						value = _userSession.user.group.ID;
						return true;
					case "User.Group.Code":
						value = _userSession.user.group.code;
						return true;
					case "User.Group.Description":
						value = _userSession.user.group.description;
						return true;
					case "User.Group.Email":
						value = _userSession.user.group.email;
						return true;
					// User.Map codes read the session user's runtime product settings for
					// _userSessionProductItem. Missing settings throw an exception rather than
					// giving a false result.
					case "User.Map.Code":
						{
							galrarix.Server.ProductSettings.Item settingItem = _userSession.user.productSettings.runtime.Find(_userSessionProductItem);
							if (settingItem == null)
							{
								throw new Exception("User Product Mapping Settings is null! " + code + "\r\n");
							}
							value = settingItem.userName;
						}
						return true;
					case "User.Map.Password":
						{
							galrarix.Server.ProductSettings.Item settingItem = _userSession.user.productSettings.runtime.Find(_userSessionProductItem);
							if (settingItem == null)
							{
								throw new Exception("User Product Mapping Settings is null! " + code + "\r\n");
							}
							value = settingItem.password;
						}
						return true;
					case "User.Map.Security.Enabled":
						{
							galrarix.Server.ProductSettings.Item settingItem = _userSession.user.productSettings.runtime.Find(_userSessionProductItem);
							if (settingItem == null)
							{
								throw new Exception("User Product Mapping Settings is null! " + code + "\r\n");
							}
							if (_userSession.siteSetupMode)
							{
								// Always LDAP in sitemode!
								value = 0;
								return true;
							}
							// The mapping counts as enabled when the mapped user name is
							// non-blank.
							if (settingItem.userName.Trim().Length > 0)
							{
								value = 1;
							}
							else
							{
								value = 0;
							}
						}
						return true;
					case "User.Map.Valid":
						{
							galrarix.Server.ProductSettings.Item settingItem = _userSession.user.productSettings.runtime.Find(_userSessionProductItem);
							if (settingItem == null)
							{
								throw new Exception("User Product Mapping Settings is null! " + code + "\r\n");
							}
							if (_userSession.siteSetupMode)
							{
								// Always LDAP in sitemode!
								value = 1;
								return true;
							}
							if (settingItem.userNameIsValid)
							{
								value = 1;
							}
							else
							{
								value = 0;
							}
						}
						return true;
					default:
						// User.Property.<code> reads the property from the same runtime settings;
						// an unknown property gives false.
						if (code.StartsWith("User.Property."))
						{
							galrarix.Server.ProductSettings.Item settingItem = _userSession.user.productSettings.runtime.Find(_userSessionProductItem);
							if (settingItem == null)
							{
								throw new Exception("User Product Property Settings is null! " + code + "r\n");
							}
							string propertyCode = Strings.MidZ(code, "User.Property.".Length, 1000);
							galrarix.Schema.Property.Item propertyItem;
							if (!settingItem.property.FindCode(propertyCode, out propertyItem))
							{
								return false;
							}
							value = propertyItem.value;
							return true;
						}
						break;
				}
			}
			else if (code.StartsWith("Application."))
			{
				switch (code)
				{
					case "Application.Instance.Code":
						value = "";
						// The instance code falls back to the client service channel when the app
						// instance is not active. Any error leaves an empty string.
						try
						{
							if (!galrarix.App.instance.Active())
							{
								value = galrarix.Client.Settings.EnvironmentService.serviceItem.channel.serviceCode;
							}
							else
							{
								value = galrarix.App.instance.code;
							}
						}
						catch
						{
						}
						return true;
					case "Application.Instance.Description":
						value = "";
						try
						{
							if (!galrarix.App.instance.Active())
							{
								value = galrarix.Client.Settings.EnvironmentService.serviceItem.description;
							}
							else
							{
								value = galrarix.App.instance.description;
							}
						}
						catch
						{
						}
						return true;
					case "Application.Instance.ID":
						value = galrarix.App.instance.idNo;
						return true;
					case "Application.ID":
						value = galrarix.App.ID.ToString().ToString();
						return true;
					// Version codes use the product core's client app version when a core exists,
					// and fixed literals otherwise.
					case "Application.Version.Modified":
						if (_productItem != null && _productItem.core != null)
						{
							value = _productItem.core.client.app.version.lastModified;
						}
						else
						{
							value = new DateTime(2012, 3, 1);
						}
						return true;
					case "Application.Version":
						if (_productItem != null && _productItem.core != null)
						{
							value = _productItem.core.client.app.version.ToString(false);
						}
						else
						{
							value = "4.8.52";
						}
						return true;
					case "Application.Version.Major":
						if (_productItem != null && _productItem.core != null)
						{
							value = _productItem.core.client.app.version.major;
						}
						else
						{
							value = "4";
						}
						return true;
					case "Application.Version.Minor":
						if (_productItem != null && _productItem.core != null)
						{
							value = _productItem.core.client.app.version.minor;
						}
						else
						{
							value = "8";
						}
						return true;
					case "Application.Version.Build":
						if (_productItem != null && _productItem.core != null)
						{
							value = _productItem.core.client.app.version.build;
						}
						else
						{
							value = "0";
						}
						return true;
					case "Application.Version.Revision":
						if (_productItem != null && _productItem.core != null)
						{
							value = _productItem.core.client.app.version.revision;
						}
						else
						{
							value = "";
						}
						return true;
					default:
						// Application.Datamodel.Present.<code> gives "1" or "0" depending on
						// whether the core has a product with that code. It needs _productItem and
						// its core.
						if (code.StartsWith("Application.Datamodel.Present."))
						{
							if (_productItem.core.product.FindCode(code.Replace("Application.Datamodel.Present.", "").Trim()))
							{
								value = "1";
							}
							else
							{
								value = "0";
							}
							return true;
						}
						throw new Exception("Invalid Application Control Tag {_" + code + "}");
				}
			}
			else if (code.StartsWith("Process.") && code.StartsWith("Process.Args."))
			{
				// With no argument list the code is not found, and ParseSystemValuesBlock then
				// substitutes a default chosen by the type letter.
				if (_args == null)
				{
					value = "???";
					return false;
				}
				// The text after Process.Args. is a type letter plus a one-based index. For
				// example, Q2 has its letters stripped to 2, which selects _args[1].
				string indexLookUp = Strings.MidZ(code, "Process.Args.".Length, 100);
				// Remove the key string and convert to index
				int index = Data.ValInt(indexLookUp.ToUpper().Replace("Q", "").Replace("U", "").Replace("P", "").Replace("D", "").Replace("T", "").Replace("C", "").Replace("S", "").Replace("T", "").Replace("N", "")) - 1;
				// An index outside the list is not found, and value then holds a diagnostic
				// string.
				if (index < 0 || index > _args.Count - 1)
				{
					value = "??? index " + index.ToString();
					return false;
				}
				value = _args[index];
				// A null argument, or <null> without the P prefix, becomes the SQL word null.
				// Otherwise the letter picks the format: C and Q quote-protect with single quotes
				// and differ only in QuoteProtect's last flag, S uses double quotes, D gives a
				// date, U a date-time converted to UTC, T a date-time and N a decimal. P and
				// unknown letters pass the raw value.
				if (value == null || value.ToString().Equals("<null>", StringComparison.OrdinalIgnoreCase) && !indexLookUp.ToUpper().StartsWith("P".ToUpper()))
				{
					value = "null";
				}
				else if (indexLookUp.ToUpper().StartsWith("C".ToUpper()))
				{
					//CHAR
					value = Data.QuoteProtect(Strings.FormatObject(value), "'", false);
				}
				else if (indexLookUp.ToUpper().StartsWith("Q".ToUpper()))
				{
					//QSTRING
					value = Data.QuoteProtect(Strings.FormatObject(value), "'", true);
				}
				else if (indexLookUp.ToUpper().StartsWith("S".ToUpper()))
				{
					//STRING
					value = Data.QuoteProtect(Strings.FormatObject(value), "\"", false);
				}
				else if (indexLookUp.ToUpper().StartsWith("D".ToUpper()))
				{
					//DATE
					value = Data.QuoteProtect(Strings.FormatObject(Data.ValDate(value)), "'", true);
				}
				else if (indexLookUp.ToUpper().StartsWith("U".ToUpper()))
				{
					//DATETIMEUTC
					DateTime cvtTime = Data.ValDateTime(value);
					value = Data.QuoteProtect(Strings.FormatObject(cvtTime.ToUniversalTime()), "'", true);
				}
				else if (indexLookUp.ToUpper().StartsWith("T".ToUpper()))
				{
					//DATETIME
					value = Data.QuoteProtect(Strings.FormatObject(Data.ValDateTime(value)), "'", true);
				}
				else if (indexLookUp.ToUpper().StartsWith("N".ToUpper()))
				{
					//NUMERIC
					value = Strings.FormatObject(Data.ValDecimal(value));
				}
				return true;
			}
			else if (code.StartsWith("Product."))
			{
				if (code.StartsWith("Product.Property"))
				{
					string propertyCode = Strings.MidZ(code, "Product.Property.".Length, 1000);
					// Handle global product properties
					galrarix.Schema.Property.Item sysSetting1;
					// Product.Property.<code> checks the global runtime property settings first
					// and then the product's state values; a code in neither gives false.
					if (!_productItem.properties.globalRuntimeSettings.property.FindCode(propertyCode, out sysSetting1))
					{
						// Handle product state values
						object sysSettingValue;
						if (_productItem.stateValues._FindCode(propertyCode, out sysSettingValue))
						{
							value = sysSettingValue;
							return true;
						}
						return false;
					}
					value = sysSetting1.value;
					return true;
				}
				else if (code.StartsWith("Product.Serial"))
				{
					// Product.Serial codes read the licence object directly, so _productItem and
					// its licence must be set.
					switch (code)
					{
						case "Product.Serial.Key":
							value = _productItem.licence.keyDisplay;
							return true;
						case "Product.Serial.Category":
							value = _productItem.licence.category.ToString();
							return true;
						case "Product.Serial.ExpiryDate":
							value = _productItem.licence.expiryDate;
							return true;
						case "Product.Serial.CompanyName":
							value = _productItem.licence.companyName;
							return true;
						case "Product.Serial.IsValid":
							value = _productItem.licence.isValid;
							return true;
						case "Product.Serial.IsExpired":
							value = _productItem.licence.isExpired;
							return true;
						case "Product.Serial.IsLicenced":
							value = _productItem.licence.isLicenced;
							return true;
						case "Product.Serial.Issue":
							value = _productItem.licence.issue;
							return true;
						case "Product.Serial.VendorCode":
							value = _productItem.licence.vendorCode;
							return true;
						case "Product.Serial.VendorName":
							value = _productItem.licence.vendorName;
							return true;
						case "Product.Serial.VendorContact":
							value = _productItem.licence.vendorContact;
							return true;
						case "Product.Serial.VendorEmail":
							value = _productItem.licence.vendorEmail;
							return true;
						case "Product.Serial.UserCount":
							value = _productItem.licence.userCount;
							return true;
						case "Product.Serial.SiteCode":
							value = _productItem.licence.siteCode;
							return true;
						case "Product.Serial.Features":
							value = _productItem.licence.featuresKey;
							return true;
						default:
							// Special case for FKEYS
							if (code.StartsWith("Product.Serial.Features.Contains:"))
							{
								// Product.Serial.Features.Contains:<keys> gives 1 or 0. The whole
								// key list is first matched as one string. Then an empty features
								// key gives 0 when the licence is expired or licensed, and 1
								// otherwise. Finally each comma-separated key is tried on its own.
								string featuresKeyCodes = code.Replace("Product.Serial.Features.Contains:", "").Trim();
								if (_productItem.licence.featuresKey.Contains(featuresKeyCodes))
								{
									value = 1;
									return true;
								}
								if (_productItem.licence.featuresKey.Length == 0)
								{
									if (_productItem.licence.isExpired || _productItem.licence.isLicenced == true)
									{
										value = 0;
										return true;
									}
									value = 1;
									return true;
								}
								foreach (string keyCode in featuresKeyCodes.Split(','))
								{
									string l1 = keyCode.Trim();
									if (_productItem.licence.featuresKey.Contains(l1))
									{
										value = 1;
										return true;
									}
								}
								value = 0;
								return true;
							}
							throw new Exception("Invalid Product Control Tag {_" + code + "}");
					}
				}
				else if (code.StartsWith("Product.Table.Find."))
				{
					// Product.Table.Find.<table><part>: the text before the first dot names the
					// table, and the rest, including that dot, picks the property. For example,
					// Product.Table.Find.Orders.SQL.Name gives the table Orders and the part
					// .SQL.Name.
					string tableTag = code.Replace("Product.Table.Find.", "");
					string tablePart = "";
					if (tableTag.IndexOf(".") > 0)
					{
						tablePart = Strings.MidZ(tableTag, tableTag.IndexOf("."), 100).Trim();
						tableTag = Strings.MidZ(tableTag, 0, tableTag.IndexOf(".")).Trim();
					}
					if (_productItem != null)
					{
						galrarix.Schema.Table.Item tableItemLookUp;
						// The table is sought by code first, then by ID when the name parses as a
						// GUID, and otherwise by SQL table name.
						if (!_productItem.table.FindCode(tableTag, true, out tableItemLookUp))
						{
							// Find the table by orginal sql
							if (Data.IsGuid(tableTag))
							{
								_productItem.table.FindID(Data.ValGuid(tableTag), out tableItemLookUp);
							}
							else
							{
								// Looking up by SQL name
								_productItem.table.FindSqlTableName("!", tableTag, out tableItemLookUp);
							}
						}
						if (tableItemLookUp != null)
						{
							// An unknown part, or no part at all, falls through to the later
							// checks and ends as not found.
							switch (tablePart)
							{
								case ".SQL.Name":
									value = tableItemLookUp.sql.name;
									return true;
								case ".SQL.Orginal.Name":
								case ".SQL.Original.Name":
									value = tableItemLookUp.sql.orginal.name;
									return true;
								case ".SQL.Orginal.Schema":
								case ".SQL.Original.Schema":
									value = tableItemLookUp.sql.orginal.schema;
									return true;
								case ".SQL.Where":
									value = tableItemLookUp.sql.whereGlobal;
									return true;
								case ".SQL.Where.Root":
									value = tableItemLookUp.sql.where;
									return true;
								case ".SQL.Join":
									value = tableItemLookUp.sql.join;
									return true;
								case ".Writeback.SQL.Record":
									value = tableItemLookUp.writeback.sqlRecord;
									return true;
								case ".Writeback.SQL.Delete":
									value = tableItemLookUp.writeback.sqlDelete;
									return true;
								case ".Writeback.Allow":
									if (tableItemLookUp.behaviour.allowWriteBack)
									{
										value = "1";
									}
									else
									{
										value = "0";
									}
									return true;
								case ".Visible":
									if (tableItemLookUp.visible)
									{
										value = "1";
									}
									else
									{
										value = "0";
									}
									return true;
								case ".Hide.Condition":
									value = tableItemLookUp.behaviour.suppressCondition;
									return true;
								case ".Comment":
									value = tableItemLookUp.comment;
									return true;
								case ".Code":
									value = tableItemLookUp.code;
									return true;
								case ".ID":
									value = tableItemLookUp.ID.ToString();
									return true;
								default:
									break;
							}
						}
					}
				}
				else
				{
					// Plain Product.* codes need a non-null _productItem.
					switch (code)
					{
						case "Product.Code":
							value = _productItem.code;
							return true;
						case "Product.Code.Sub":
							value = _productItem.codeSub;
							return true;
						case "Product.Description":
							value = _productItem.description.getText();
							return true;
						case "Product.Id":
							value = _productItem.ID.ToString();
							return true;
						case "Product.Version":
							value = _productItem.version.ToString(false);
							return true;
						case "Product.LastModified":
							value = _productItem.version.lastModified;
							return true;
						case "Product.Schema":
							value = _productItem.AttributeGet("SchemaDefault", "");
							return true;
					}
				}
			}
			// MTQ.Database Tag
			if (code.StartsWith("MTQ.") && code.StartsWith("MTQ.Database:"))
			{
				// MTQ.Database:<name> gives [db].[dbo] for the product whose code is MQ followed
				// by the name, compared case-insensitively. <ALL>, or no such product, gives
				// [dbo]. Tags in the name are parsed first.
				string dbName = code.Replace("MTQ.Database:", "").Trim();
				if (dbName.Contains("{"))
				{
					Parse(ref dbName);
				}
				if (!dbName.Equals("<ALL>"))
				{
					foreach (galrarix.Schema.Product.Item productItem in _productItem.core.product.items)
					{
						if (productItem.code.Equals("MQ" + dbName, StringComparison.OrdinalIgnoreCase))
						{
							SellarenlisedQuery.Database.Item s1 = productItem.SellarenlisedQueryDbGet() as SellarenlisedQuery.Database.Item;
							value = "[" + s1._dbName + "].[dbo]";
							return true;
						}
					}
				}
				value = "[dbo]";
				return true;
			}
			// Dictionary.Code Tag
			if (code.StartsWith("Dictionary."))
			{
				string key = "";
				if (code.StartsWith("Dictionary.Code."))
				{
					// Dictionary.Code.<key>[[a|b]]: the optional [[...]] part holds substitution
					// values, and commas stand for pipes when no pipe is used.
					key = Strings.MidZ(code, "Dictionary.Code.".Length, 1000);
					string extention = "";
					if (key.Contains("[["))
					{
						string replaceText;
						string replaceKey;
						if (Strings.FindBlock("[[", "]]", ref key, out replaceText, out replaceKey))
						{
							// Add on optional translation ref extension - useful if under english (default is translation)
							if (replaceKey.Contains("|") == false)
							{
								replaceKey = replaceKey.Replace(",", "|");
							}
							extention = replaceKey;
							key = key.Replace(replaceText, "").Trim();
						}
					}
					galrarix.Schema.Dictionary.Item DictItem;
					// Starts from the base text and takes the translation for the session
					// language, or for _languageCodeOverride, when that translation's text is
					// non-empty. An error in the language search keeps the base text.
					if (_productItem.dictionary.FindCode(key, out DictItem))
					{
						value = DictItem.text;
						try
						{
							string languageCode = "";
							if (_userSession != null && _userSession.language != null)
							{
								if (_userSession.language.code.Length > 0)
								{
									languageCode = _userSession.language.code;
								}
							}
							// Force language override?
							if (_languageCodeOverride != null)
							{
								languageCode = _languageCodeOverride;
							}
							if (languageCode.Length > 0 || _languageCodeOverride != null)
							{
								foreach (galrarix.Schema.Dictionary.ItemTranslations v in DictItem.translations)
								{
									if (v.languageCode.Equals(languageCode, StringComparison.OrdinalIgnoreCase))
									{
										if (v.text.Length > 0)
										{
											value = v.text;
										}
										break;
									}
								}
							}
						}
						catch
						{
						}
						if (extention.Length > 0)
						{
							if (value.ToString().Contains("%%"))
							{
								string[] extList = extention.Split('|');
								// Placeholders are replaced from the highest number down, so %%10
								// is substituted before %%1 could match its first characters.
								for (int m = extList.Length - 1; m >= 0; m--)
								{
									value = value.ToString().Replace("%%" + (m + 1).ToString(), extList[m]);
								}
							}
							else
							{
								// Without placeholders, the substitution text is appended to the
								// dictionary text as is.
								value = value.ToString() + extention;
							}
						}
						return true;
					}
					// An unknown key still counts as found, so this message text ends up in the
					// output.
					value = "(" + key + ": Dictionary key not found)";
					return true;
				}
				else if (code.StartsWith("Dictionary.Guid."))
				{
					key = Strings.MidZ(code, "Dictionary.Guid.".Length, 1000);
					string extention = "";
					if (key.Contains("[["))
					{
						string replaceText;
						string replaceKey;
						if (Strings.FindBlock("[[", "]]", ref key, out replaceText, out replaceKey))
						{
							// Add on optional translation ref extension - useful if under english (default is translation)
							if (replaceKey.Contains("|") == false)
							{
								replaceKey = replaceKey.Replace(",", "|");
							}
							extention = replaceKey;
							key = key.Replace(replaceText, "").Trim();
						}
					}
					// Dictionary.Guid.<id> works like Dictionary.Code but finds the entry by ID. A
					// key that is not a GUID throws.
					if (Data.IsGuid(key))
					{
						galrarix.Schema.Dictionary.Item DictItemGuid;
						if (_productItem.dictionary.FindID(Data.ValGuid(key), out DictItemGuid))
						{
							value = DictItemGuid.text;
							try
							{
								string languageCode = "";
								if (_userSession != null && _userSession.language != null)
								{
									if (_userSession.language.code.Length > 0)
									{
										languageCode = _userSession.language.code;
									}
								}
								// Force language override?
								if (_languageCodeOverride != null)
								{
									languageCode = _languageCodeOverride;
								}
								if (languageCode.Length > 0 || _languageCodeOverride != null)
								{
									foreach (galrarix.Schema.Dictionary.ItemTranslations z in DictItemGuid.translations)
									{
										if (z.languageCode.Equals(languageCode, StringComparison.OrdinalIgnoreCase))
										{
											if (z.text.Length > 0)
											{
												value = z.text;
											}
											break;
										}
									}
								}
							}
							catch
							{
							}
							if (extention.Length > 0)
							{
								if (value.ToString().Contains("%%"))
								{
									string[] extList = extention.Split('|');
									for (int m = extList.Length - 1; m >= 0; m--)
									{
										value = value.ToString().Replace("%%" + (m + 1).ToString(), extList[m]);
									}
								}
								else
								{
									value = value.ToString() + extention;
								}
							}
							return true;
						}
						value = "(" + key + ": Dictionary id not found)";
						return true;
					}
					throw new Exception("Invalid Dictionary Guid {_" + code + "}");
				}
				else if (code.StartsWith("Dictionary.Inline"))
				{
					// Dictionary.Inline.|xx=text|yy=text| picks the segment for the user's
					// language. With no language it uses default or en when those segments exist.
					// An exception is swallowed, and the code then continues through the later
					// checks.
					try
					{
						string userLanguageCode = "";
						if (_userSession != null && _userSession.language != null)
						{
							if (_userSession.language.code.Length > 0)
							{
								userLanguageCode = _userSession.language.code;
							}
						}
						if (_languageCodeOverride != null)
						{
							userLanguageCode = _languageCodeOverride;
						}
						if (userLanguageCode.Length == 0)
						{
							if (code.Contains("|default="))
							{
								userLanguageCode = "default";
							}
							else if (code.Contains("|en=") || code.Contains(".en="))
							{
								userLanguageCode = "en";
							}
						}
						// For example, language FR becomes the search key |fr=, and the code is
						// reshaped to start and end with a pipe so every segment is bounded.
						// Dictionary.Inline.|en=Hello|fr=Bonjour| then yields Bonjour.
						userLanguageCode = "|" + userLanguageCode.ToLower() + "=";
						code = Strings.ReplaceFirst(code, "Dictionary.Inline.", "|") + "|";
						string lookup;
						string lookupReplace;
						// User Language = fr
						// Dictionary.Inline.|en=Hello|default=Fred|fr=Bonjour|es=Hola|
						if (Strings.FindBlock(userLanguageCode, "|", ref code, out lookupReplace, out lookup))
						{
							value = lookup;
							if (lookup.Trim().Length > 0)
							{
								return true;
							}
							// Otherwise failed so get english and default
							if (Strings.FindBlock("|en=", "|", ref code, out lookupReplace, out lookup))
							{
								value = lookup;
								if (lookup.Trim().Length > 0)
								{
									return true;
								}
								if (Strings.FindBlock("|default=", "|", ref code, out lookupReplace, out lookup))
								{
									value = lookup;
									if (lookup.Trim().Length > 0)
									{
										return true;
									}
									value = "???";
									return true;
								}
							}
						}
						// ??? is returned as a found value when the chain of language, en and
						// default segments yields no non-blank text.
						value = "???";
						return true;
					}
					catch
					{
					}
				}
			}
			if (code.StartsWith("Connect."))
			{
				// Connect.* codes read the connection chosen by ConnectionDetailsGet.
				switch (code)
				{
					case "Connect.Platform":
						value = this.ConnectionDetailsGet().platformToString();
						return true;
					case "Connect.Provider.Name":
						value = this.ConnectionDetailsGet().providerName.ToString();
						return true;
					case "Connect.String":
						value = this.ConnectionDetailsGet().connectionString.ToString();
						return true;
					default:
						if (code.StartsWith("Connect.Property."))
						{
							string output = code.Replace("Connect.Property.", "");
							// Convert the connection string into its parts
							galrarix.Connection.ItemDetails connDetails = this.ConnectionDetailsGet();
							Guid id = connDetails.ID;
							galrarix.Connection.Template.Item template;
							// When the connection has a template, properties come from the
							// template's list, matched by code case-insensitively; an unknown code
							// is not found.
							if (_productItem.connectionTemplate.FindID(id, out template))
							{
								foreach (galrarix.Schema.Property.Item check in template.property.items)
								{
									if (output.Equals(check.code, StringComparison.OrdinalIgnoreCase))
									{
										value = check.value.ToString();
										return true;
									}
								}
								return false;
							}
							else
							{
								// Otherwise the connection string is split on semicolons, and each
								// key, with its spaces removed, is compared case-insensitively.
								// For example, Data Source=db1 answers Connect.Property.DataSource
								// with db1.
								string[] connStringParts = connDetails.connectionString.Split(';');
								for (int n = 0; n < connStringParts.Length; n++)
								{
									string part = connStringParts[n];
									if (part.Contains("="))
									{
										int lenSwitch = part.IndexOf("=");
										string textSwitch = Strings.MidZ(part, 0, lenSwitch);
										string supercase = Strings.MidZ(part, lenSwitch + 1, part.Length);
										if (code.Equals("Connect.Property." + textSwitch.Replace(" ", ""), StringComparison.OrdinalIgnoreCase))
										{
											value = supercase;
											return true;
										}
									}
								}
							}
						}
						break;
				}
			}
			// App. Tag
			if (code.StartsWith("App."))
			{
				// App.Branding.* codes need _productItem and its core.
				switch (code)
				{
					case "App.Name":
						value = galrarix.Core.environment.projectName;
						return true;
					case "App.IsSandBox":
						value = galrarix.Core.environment.IsSandBox();
						return true;
					case "App.ServiceURL":
						value = galrarix.Client.Settings.EnvironmentService.serviceURL;
						return true;
					case "App.AppServiceURL":
						value = galrarix.Client.Settings.EnvironmentService.applicationServiceURL;
						return true;
					case "App.Id":
						value = galrarix.App.ID.ToString();
						return true;
					case "App.Branding.Company":
						value = _productItem.core.client.app.branding.company;
						return true;
					case "App.Branding.Description":
						value = _productItem.core.client.app.branding.description;
						return true;
					case "App.Branding.Name":
						value = _productItem.core.client.app.branding.name;
						return true;
					case "App.Branding.NameLong":
						value = _productItem.core.client.app.branding.nameLong;
						return true;
					case "App.Branding.Agent":
						value = _productItem.core.client.app.branding.agent;
						return true;
				}
			}
			// Date Tag
			if (code.StartsWith("Date"))
			{
				// This block covers both Date and DateTime codes, since DateTime also starts with
				// Date.
				switch (code)
				{
					case "Date":
						value = Data.ValDate(DateTime.Now, false);
						return true;
					case "Date.Now":
						value = Data.ValDate(DateTime.Now, false);
						return true;
					case "Date.Now.Short":
						value = string.Format("{0:d}", DateTime.Now);
						return true;
					case "Date.Now.Long":
						value = string.Format("{0:D}", DateTime.Now);
						return true;
					case "DateTime.Now":
						value = DateTime.Now;
						return true;
					case "DateTime.Now.Short":
						value = string.Format("{0:g}", DateTime.Now);
						return true;
					case "DateTime.Now.Long":
						value = string.Format("{0:G}", DateTime.Now);
						return true;
					default:
						string fmt1;
						string fmt2;
						// Any other Date code with a [format] part formats the current time with
						// that format. For example, Date[yyyy] gives the year.
						if (Strings.FindBlock("[", "]", ref code, out fmt2, out fmt1))
						{
							value = string.Format("{0:" + fmt1 + "}", DateTime.Now);
							return true;
						}
						break;
				}
			}
			if (code.StartsWith("Time"))
			{
				switch (code)
				{
					case "Time":
						value = string.Format("{0:g}", DateTime.Now);
						return true;
					case "Time.Now":
						value = DateTime.Now;
						return true;
					case "Time.Long":
						value = string.Format("{0:G}", DateTime.Now);
						return true;
					default:
						string outValue;
						string outTag;
						// Time codes follow the same bracket format rule.
						if (Strings.FindBlock("[", "]", ref code, out outTag, out outValue))
						{
							value = string.Format("{0:" + outValue + "}", DateTime.Now);
							return true;
						}
						break;
				}
			}
			// Special system tags for defaults
			if (code.StartsWith("Table.") && _tableItem != null)
			{
				// Table.* codes apply only when _tableItem is set; otherwise they fall through to
				// not found.
				switch (code)
				{
					case "Table.SQL.Name":
						value = _tableItem.sql.name;
						return true;
					case "Table.SQL.Orginal.Name":
					case "Table.SQL.Original.Name":
						value = _tableItem.sql.orginal.name;
						return true;
					case "Table.SQL.Orginal.Schema":
					case "Table.SQL.Original.Schema":
						value = _tableItem.sql.orginal.schema;
						return true;
					case "Table.SQL.Where":
						value = _tableItem.sql.whereGlobal;
						return true;
					case "Table.SQL.Where.Root":
						value = _tableItem.sql.where;
						return true;
					case "Table.SQL.Join":
						value = _tableItem.sql.join;
						return true;
					case "Table.Writeback.SQL.Record":
						value = _tableItem.writeback.sqlRecord;
						return true;
					case "Table.Writeback.SQL.Delete":
						value = _tableItem.writeback.sqlDelete;
						return true;
					case "Table.Writeback.Allow":
						if (_tableItem.behaviour.allowWriteBack)
						{
							value = "1";
						}
						else
						{
							value = "0";
						}
						return true;
					case "Table.Visible":
						if (_tableItem.visible)
						{
							value = "1";
						}
						else
						{
							value = "0";
						}
						return true;
					case "Table.Hide.Condition":
						value = _tableItem.behaviour.suppressCondition;
						return true;
					case "Table.Comment":
						value = _tableItem.comment;
						return true;
					case "Table.Code":
						value = _tableItem.code;
						return true;
					case "Table.Parent.Code":
						if (_tableParentCode.Length == 0)
						{
							value = _tableItem.code;
						}
						else
						{
							value = _tableParentCode;
						}
						return true;
					case "Table.ID":
						value = _tableItem.ID.ToString();
						return true;
					case "Table.MQ.LastUpdated":
						{
							// Refresh details come from the table's SellarenlisedTableGet result.
							// When there is none, LastUpdated returns a fixed placeholder date and
							// TimeTaken returns -1.
							SellarenlisedQuery.Table.Item tableLookUp = _tableItem.SellarenlisedTableGet() as SellarenlisedQuery.Table.Item;
							if (tableLookUp != null)
							{
								value = string.Format("{0:yyyy-MM-dd HH:mm:ss}", tableLookUp.refresh.timeFinished);
							}
							else
							{
								value = string.Format("{0:yyyy-MM-dd HH:mm:ss}", new DateTime(1900, 1, 1));
							}
						}
						return true;
					case "Table.MQ.TimeTaken":
						{
							SellarenlisedQuery.Table.Item tableLookUp = _tableItem.SellarenlisedTableGet() as SellarenlisedQuery.Table.Item;
							if (tableLookUp != null)
							{
								value = tableLookUp.refresh.timeTakenSec;
							}
							else
							{
								value = -1;
							}
						}
						return true;
				}
			}
			if (code.StartsWith("Lookup."))
			{
				string lop;
				switch (code)
				{
					//Returns "codepath" for a lookup
					case "Lookup.Lookup.CodePath":
						// Lookup values get the same cleanup in each Lookup code: quote-protect,
						// keep the part before any ^, keep only the start of a BETWEEN range, and
						// drop the (_op_..._) prefix. For example, (_op_BETWEEN_)10..20 becomes
						// 10.
						lop = Data.QuoteProtect(_lookupCodePath, "'", false);
						if (lop.Contains("^"))
						{
							// Dont return index.value combination when field code is multi value
							lop = Strings.MidZ(lop, 0, lop.IndexOf("^"));
						}
						if (lop.Contains("(_op_"))
						{
							if (lop.Contains("BETWEEN_)") && lop.Contains(".."))
							{
								lop = Strings.MidZ(lop, 0, lop.IndexOf(".."));
							}
							string bracketedValue;
							string startBlock;
							if (Strings.FindBlock("(_op_", "_)", ref lop, out startBlock, out bracketedValue))
							{
								lop = lop.Replace(startBlock, "");
							}
						}
						value = lop;
						return true;
					//Returns "value" for a lookup
					case "Lookup.Lookup.Value":
						lop = Data.QuoteProtect(_lookupParmList, "'", false);
						if (lop.Contains("^"))
						{
							// Dont return index.value combination when field code is multi value
							lop = Strings.MidZ(lop, 0, lop.IndexOf("^"));
						}
						if (lop.Contains("(_op_"))
						{
							if (lop.Contains("BETWEEN_)") && lop.Contains(".."))
							{
								lop = Strings.MidZ(lop, 0, lop.IndexOf(".."));
							}
							string bracketedValue;
							string startBlock;
							if (Strings.FindBlock("(_op_", "_)", ref lop, out startBlock, out bracketedValue))
							{
								lop = lop.Replace(startBlock, "");
							}
						}
						value = lop;
						return true;
					//Returns "value" for a lookup/list
					case "Lookup.Lookup.List":
						// The List form keeps every multi-value, joining them with commas instead
						// of ^.
						lop = Data.QuoteProtect(_lookupParmList, "'", false);
						if (lop.Contains("^"))
						{
							lop = lop.Replace("^", ",");
						}
						if (lop.Contains("(_op_"))
						{
							string bracketedValue;
							string startBlock;
							if (Strings.FindBlock("(_op_", "_)", ref lop, out startBlock, out bracketedValue))
							{
								lop = lop.Replace(startBlock, "");
							}
						}
						value = lop;
						return true;
				}
				// Value[n] picks the n-th pipe-separated entry (one-based) and cleans it like
				// Value. An index out of range falls through to not found.
				if (code.StartsWith("Lookup.Lookup.Value["))
				{
					if (_lookupParmList.Contains("|") && _lookupParmList.Length != 0)
					{
						//Return single list item
						string[] lookUpArray = _lookupParmList.Split('|');
						int lenList = Data.ValInt(Strings.MidZ(code, "Lookup.Lookup.Value[".Length, 5).Replace("]", ""));
						if (lenList > 0 && lenList <= lookUpArray.Length)
						{
							lop = Data.QuoteProtect(lookUpArray[lenList - 1], "'", false);
							if (lop.Contains("(_op_"))
							{
								if (lop.Contains("BETWEEN_)") && lop.Contains(".."))
								{
									lop = Strings.MidZ(lop, 0, lop.IndexOf(".."));
								}
								string bracketedValue;
								string startBlock;
								if (Strings.FindBlock("(_op_", "_)", ref lop, out startBlock, out bracketedValue))
								{
									lop = lop.Replace(startBlock, "");
								}
							}
							if (lop.Contains("^"))
							{
								// Dont return index.value combination when field code is multi value
								lop = Strings.MidZ(lop, 0, lop.IndexOf("^"));
							}
							value = lop;
							return true;
						}
					}
					else
					{
						//Static single value
						lop = Data.QuoteProtect(_lookupParmList, "'", false);
						if (lop.Contains("(_op_"))
						{
							if (lop.Contains("BETWEEN_)") && lop.Contains(".."))
							{
								lop = Strings.MidZ(lop, 0, lop.IndexOf(".."));
							}
							string bracketedValue;
							string startBlock;
							if (Strings.FindBlock("(_op_", "_)", ref lop, out startBlock, out bracketedValue))
							{
								lop = lop.Replace(startBlock, "");
							}
						}
						if (lop.Contains("^"))
						{
							// Dont return index.value combination when field code is multi value
							lop = Strings.MidZ(lop, 0, lop.IndexOf("^"));
						}
						value = lop;
						return true;
					}
				}
				else if (code.StartsWith("Lookup.Lookup.List["))
				{
					// List[n] picks the n-th entry and joins its multi-values with commas.
					string[] lookUpArray = _lookupParmList.Split('|');
					int lenList = Data.ValInt(Strings.MidZ(code, "Lookup.Lookup.List[".Length, 5).Replace("]", ""));
					if (lenList > 0 && lenList <= lookUpArray.Length)
					{
						lop = Data.QuoteProtect(lookUpArray[lenList - 1], "'", false);
						if (lop.Contains("(_op_"))
						{
							if (lop.Contains("BETWEEN_)") && lop.Contains(".."))
							{
								lop = Strings.MidZ(lop, 0, lop.IndexOf(".."));
							}
							string bracketedValue;
							string startBlock;
							if (Strings.FindBlock("(_op_", "_)", ref lop, out startBlock, out bracketedValue))
							{
								lop = lop.Replace(startBlock, "");
							}
						}
						if (lop.Contains("^"))
						{
							lop = lop.Replace("^", ",");
						}
						value = lop;
						return true;
					}
				}
				else if (code.StartsWith("Lookup.Lookup.Sql.Where"))
				{
					// Lookup.Lookup.Sql.Where[n] builds a SQL predicate tail for the n-th entry,
					// entry 1 by default. Values become N'' literals by default. .char switches to
					// plain char literals, and .num passes numeric values through bare and quotes
					// the rest.
					bool numeric = true;
					bool nchar = true;
					int idx = 1;
					if (code.ToLower().Contains(".num"))
					{
						numeric = false;
					}
					else if (code.ToLower().Contains(".char"))
					{
						nchar = false;
					}
					if (code.Contains("["))
					{
						idx = Data.ValInt(Strings.MidZ(code, code.IndexOf("[") + 1, 10).Replace("]", ""));
					}
					string[] lookUpArray = _lookupParmList.Split('|');
					if (idx > 0 && idx <= lookUpArray.Length)
					{
						// Return sql for a given value
						string supWhere = lookUpArray[idx - 1];
						string strNew = "";
						string textOp = "";
						string valBlock;
						string opBlock;
						// The operator is taken from the (_op_..._) prefix with a space added.
						// With no prefix, = is used further down.
						if (Strings.FindBlock("(_op_", "_)", ref supWhere, out opBlock, out textOp))
						{
							textOp = textOp + " ";
							supWhere = supWhere.Replace(opBlock, "");
						}
						if (textOp.Contains(" IN"))
						{
							// Split up IN and BETWEEN values and build the correct where logic,
							string whereTmp;
							// For operators containing ' IN', values are split on ^, <ALL> and
							// empty entries are skipped, and <blank> stands for an empty string.
							// The kept values are joined with commas inside brackets after the
							// operator.
							foreach (string m1 in supWhere.Split('^'))
							{
								whereTmp = m1;
								if (whereTmp.Equals("<ALL>") || whereTmp.Length == 0)
								{
								}
								else
								{
									whereTmp = whereTmp.Replace("<blank>", "");
									if (strNew.Length > 0)
									{
										strNew += ",";
									}
									if (nchar & numeric)
									{
										strNew = strNew + Data.SqlNChar(Data.QuoteProtect(whereTmp, "'", false));
									}
									else if (numeric)
									{
										strNew = strNew + Data.SqlChar(Data.QuoteProtect(whereTmp, "'", false));
									}
									else if (Data.IsNumeric(whereTmp))
									{
										strNew += whereTmp;
									}
									else
									{
										strNew = strNew + Data.SqlChar(Data.QuoteProtect(whereTmp, "'", false));
									}
								}
							}
							// When every value is skipped there is no restriction, and the column
							// is only required to be non-null.
							if (strNew.Length == 0)
							{
								strNew = " IS NOT NULL ";
							}
							else
							{
								strNew = textOp + "( " + strNew + ")";
							}
						}
						else if (textOp.Contains("BETWEEN"))
						{
							// BETWEEN expects a..b, and an empty range or an <ALL> start means no
							// restriction. For example, with .num, (_op_BETWEEN_)10..20 gives
							// BETWEEN 10 AND 20.
							string beg = Strings.MidZ(supWhere, 0, supWhere.IndexOf(".."));
							string end = Strings.MidZ(supWhere, supWhere.IndexOf("..") + 2, 1000);
							if ((beg.Length == 0 && end.Length == 0) || beg.Equals("<ALL>"))
							{
								strNew = " IS NOT NULL ";
							}
							else
							{
								beg = beg.Replace("<blank>", "");
								end = end.Replace("<blank>", "");
								if (nchar & numeric)
								{
									strNew = textOp + Data.SqlNChar(Data.QuoteProtect(beg, "'", false)) + " AND " + Data.SqlNChar(Data.QuoteProtect(end, "'", false));
								}
								else if (numeric)
								{
									strNew = textOp + Data.SqlChar(Data.QuoteProtect(beg, "'", false)) + " AND " + Data.SqlChar(Data.QuoteProtect(end, "'", false));
								}
								else if (Data.IsNumeric(beg) && Data.IsNumeric(end))
								{
									strNew = textOp + beg + " AND " + end;
								}
								else
								{
									strNew = textOp + Data.SqlChar(Data.QuoteProtect(beg, "'", false)) + " AND " + Data.SqlChar(Data.QuoteProtect(end, "'", false));
								}
							}
						}
						else if (textOp.Contains("NULL"))
						{
							strNew = textOp;
						}
						else
						{
							// For single values, empty or <ALL> means no restriction. The <blank>,
							// <null_or_blank> and <null_or_zero> markers, negated by a leading !,
							// map to fixed predicates.
							if (textOp.Length == 0)
							{
								textOp = " = ";
							}
							if (supWhere.Length == 0 || supWhere.Equals("<ALL>"))
							{
								strNew = " IS NOT NULL ";
							}
							else if (supWhere.Equals("!<blank>"))
							{
								strNew = " <> ''";
							}
							else if (supWhere.Equals("!<null_or_blank>"))
							{
								strNew = " IS NOT NULL ";
							}
							else if (supWhere.Equals("<null_or_blank>"))
							{
								strNew = " IS NULL ";
							}
							else if (supWhere.Equals("<null_or_zero>"))
							{
								strNew = "  IS NULL ";
							}
							else if (supWhere.Equals("!<null_or_zero>"))
							{
								strNew = " IS NOT NULL ";
							}
							else
							{
								supWhere = supWhere.Replace("<blank>", "");
								if (nchar & numeric)
								{
									strNew = textOp + Data.SqlNChar(Data.QuoteProtect(supWhere, "'", false));
								}
								else if (numeric)
								{
									strNew = textOp + Data.SqlChar(Data.QuoteProtect(supWhere, "'", false));
								}
								else if (Data.IsNumeric(supWhere))
								{
									strNew = textOp + supWhere;
								}
								else
								{
									strNew = textOp + Data.SqlChar(Data.QuoteProtect(supWhere, "'", false));
								}
							}
						}
						value = strNew;
						return true;
					}
				}
			}
			if (code.StartsWith("Field."))
			{
				if (_fieldItem != null)
				{
					switch (code)
					{
						case "Field.SQL.Name":
							// An override set in _fieldSQLName wins over the field's own SQL name.
							if (_fieldSQLName != null && _fieldSQLName.Length > 0)
							{
								value = _fieldSQLName;
							}
							else
							{
								value = _fieldItem.sql.name;
							}
							return true;
						case "Field.SQL.Orginal.Name":
						case "Field.SQL.Original.Name":
							value = _fieldItem.sql.orginal.name;
							return true;
						case "Field.Code":
							value = _fieldItem.code;
							return true;
						case "Field.ID":
							value = _fieldItem.ID.ToString();
							return true;
						case "Field.Description":
							value = _fieldItem.description.getText(this);
							return true;
						case "Field.Comment":
							value = _fieldItem.comment;
							return true;
						case "Field.DataType":
							value = _fieldItem.dataType.ToString();
							return true;
						case "Field.DataTypeBase":
							value = _fieldItem.dataTypeBase.ToString();
							return true;
						case "Field.Length":
							value = _fieldItem.sql.length.ToString();
							return true;
						case "Field.IsUnique":
							if (_fieldItem.isUnique)
							{
								value = "1";
							}
							else
							{
								value = "0";
							}
							return true;
						case "Field.SQL.IsIdentity":
							if (_fieldItem.sql.isIdentity)
							{
								value = "1";
							}
							else
							{
								value = "0";
							}
							return true;
						case "Field.SQL.IsNullable":
							if (_fieldItem.sql.isNullable)
							{
								value = "1";
							}
							else
							{
								value = "0";
							}
							return true;
						case "Field.Visible":
							if (_fieldItem.visible)
							{
								value = "1";
							}
							else
							{
								value = "0";
							}
							return true;
					}
				}
				else if (code == "Field.Code")
				{
					// Without a field item, only Field.Code is answered, from _lookupFieldCode.
					value = this._lookupFieldCode;
					return true;
				}
			}
			if (code.StartsWith("Folder."))
			{
				if (_folderItem != null)
				{
					switch (code)
					{
						case "Folder.Code":
							value = _folderItem.code;
							return true;
						case "Folder.ID":
							value = _folderItem.ID.ToString();
							return true;
					}
				}
			}
			if (code.StartsWith("Row"))
			{
				switch (code)
				{
					// Row counters are placeholders here: -1 for the count and 0 for the row
					// number.
					case "RowCount":
						value = "-1";
						return true;
					case "RowNumber":
						value = "0";
						return true;
				}
			}
			// Caller not found
			return false;
		}
		/// <summary>
		/// Prefers the connection on the query's SQL statement. Otherwise it asks the product for
		/// its primary connection, so _productItem must be set when the query has no connection.
		/// </summary>
		public Connection.ItemDetails ConnectionDetailsGet()
		{
			if (this._queryItem != null)
			{
				if (this._queryItem.details != null)
				{
					if (this._queryItem.details is Query.Command.Objects.MainDetails)
					{
						Query.Command.Objects.MainDetails details = (Query.Command.Objects.MainDetails)this._queryItem.details;
						if (details.sqlStatement != null && details.sqlStatement.conn != null)
						{
							return details.sqlStatement.conn;
						}
					}
				}
			}
			return _productItem.connection.GetPrimaryConnection(_productItem.connectionTemplate);
		}
		
		/// <summary>
		/// Replaces each {_code} tag with its system value. Known tags that get their values at a
		/// later stage are hidden as !^_ while the loop runs and restored at the end. Unknown tags
		/// throw after their brace is turned into !.
		/// </summary>
		public void ParseSystemValuesBlock(ref string resolvedBuffer, bool showErrors)
		{
			if (!resolvedBuffer.Contains("{_"))
			{
				return;
			}
			string value;
			string value2;
			int n = 0;
			object value3;
			bool delayedTags = false;
			// Checked once, before the loop: whether any tag sits inside double or single quotes.
			// When one does, the quoted copies are replaced with a quote-protected value.
			bool rVI1 = resolvedBuffer.Contains("\"{_");
			bool rVI2 = resolvedBuffer.Contains("'{_");
			while (resolvedBuffer.Contains("{_"))
			{
				if (Strings.FindBlock("{_", "{", "}", ref resolvedBuffer, out value2, out value) == false)
				{
					break;
				}
				n++;
				// After 1000 tags the error is logged and the method returns with the buffer
				// partly resolved.
				if (n > 1000)
				{
					Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Endless loop detected in state values\r\n\r\n" + resolvedBuffer);
					return;
				}
				if (GetSystemValue(value, out value3))
				{
					// Quoted copies are replaced first, quotes included, so an apostrophe in the
					// value cannot end the literal. Bare copies then get the plain value.
					if (rVI1)
					{
						resolvedBuffer = resolvedBuffer.Replace("\"" + value2 + "\"", Data.QuoteProtect(Strings.FormatObject(value3), "\"", true));
					}
					if (rVI2)
					{
						resolvedBuffer = resolvedBuffer.Replace("'" + value2 + "'", Data.QuoteProtect(Strings.FormatObject(value3), "'", true));
					}
					resolvedBuffer = resolvedBuffer.Replace(value2, Strings.FormatObject(value3));
				}
				else
				{
					// Couldnt find this value - was it miss spelt?
					// JIT encode special application tags that do not have values set for report export
					string replaceReport = resolvedBuffer;
					// These tags get their values at a later stage, from field, table, join or row
					// context. Hiding them avoids an error here and stops the loop from matching
					// them again.
					switch (value2)
					{
						case "{_fieldValue}":
						case "{_Table.SQL.Name}":
						case "{_Table.SQL.Orginal.Name}":
						case "{_Table.SQL.Original.Name}":
						case "{_Table.SQL.Orginal.Schema}":
						case "{_Table.SQL.Original.Schema}":
						case "{_Field.SQL.Name}":
						case "{_Field.Code}":
						case "{_Field.SQL.Original.Name}":
						case "{_Field.SQL.Orginal.Name}":
						case "{_Join.Table.Description}":
						case "{_Join.Table.SQL.Name}":
						case "{_Table.Alias}":
						case "{_Join.Alias}":
						case "{_RowNumber}":
						case "{_RowCount}":
							resolvedBuffer = resolvedBuffer.Replace(value2, value2.Replace("{_", "!^_"));
							delayedTags = true;
							continue; //Next
						default:
							break;
					}
					if (value2.StartsWith("{_System.Rest.URL}"))
					{
						// Replaced with the publish URL base.
						resolvedBuffer = resolvedBuffer.Replace("{_System.Rest.URL}", galrarix.Query.Library.Publish.UrlBase(""));
					}
					else if (value2.StartsWith("{_Writeback.Option."))
					{
						resolvedBuffer = resolvedBuffer.Replace(value2, value2.Replace("{_", "!^_"));
						delayedTags = true;
					}
					else  if (value2.StartsWith("{_Process.Args."))
					{
						// When the argument is not found, Process.Args tags get defaults by type
						// letter. N gives 0, S two apostrophes, Q two double quotes, and D, T and
						// U fixed placeholder date literals. P, C and any other letter give an
						// empty string.
						if (value2.StartsWith("{_Process.Args.P"))
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, "");
						}
						else if (value2.StartsWith("{_Process.Args.N"))
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, "0");
						}
						else if (value2.StartsWith("{_Process.Args.S"))
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, "''");
						}
						else if (value2.StartsWith("{_Process.Args.Q"))
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, "\"\"");
						}
						else if (value2.StartsWith("{_Process.Args.C"))
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, "");
						}
						else if (value2.StartsWith("{_Process.Args.D"))
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, "'1900-01-01'");
						}
						else if (value2.StartsWith("{_Process.Args.T"))
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, "'1900-01-01 00:00:00'");
						}
						else if (value2.StartsWith("{_Process.Args.U"))
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, "'1900-01-01 00:00:00'");
						}
						else
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, "");
						}
						delayedTags = true;
					}
					else if (value2.StartsWith("{_SysProp:"))
					{
						// {_SysProp:code} reads Def.Global.<code> from the server settings. Having
						// no core, or getting the !!! not-found answer, throws.
						if (_productItem == null || _productItem.core == null)
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, value2.Replace("{", "!"));
							throw new Exception("System Properties Reference code can not be used in this location " + value2 + "\r\n\r\n" + replaceReport);
						}
						string sysPropCode = value2.Replace("{_SysProp:", "").Replace("}", "").Trim();
						string findCache = _productItem.core.server.settings.Find("Def.Global." + sysPropCode, "!!!");
						if (findCache.Equals("!!!"))
						{
							resolvedBuffer = resolvedBuffer.Replace(value2, value2.Replace("{", "!"));
							throw new Exception("System Properties Reference code was not found " + value2 + "\r\n\r\n" + replaceReport);
						}
						resolvedBuffer = resolvedBuffer.Replace(value2, findCache);
						delayedTags = true;
					}
					else
					{
						//Unhandled - picks up things like {_User.Management.Permission.Add/Rights/Delete/Edit}
						resolvedBuffer = resolvedBuffer.Replace(value2, value2.Replace("{", "!"));
						// The tag's brace becomes ! before the throw, so the reported buffer shows
						// which tag failed.
						throw new Exception("System Value code was not found " + value2 + "\r\n\r\n" + replaceReport);
					}
				}
			}
			// Restores the hidden tags so a later pass can fill them.
			if (delayedTags == true)
			{
				resolvedBuffer = resolvedBuffer.Replace("!^_", "{_");
			}
		}
		
		/// <summary>
		/// Public entry for looking up one {? query value code.
		/// </summary>
		public bool GetQueryValues(string code, out object value)
		{
			return _GetQueryValues(code, out value);
		}
		/// <summary>
		/// Handles the 'code' literal wrapper: the quotes are stripped and a found string is
		/// quote-protected.
		/// </summary>
		private bool _GetQueryValues(string code, out object value)
		{
			// Process the code path, field wild cards and return our code value
			bool literalCode = false;
			if (code.EndsWith("'") && code.StartsWith("'"))
			{
				literalCode = true;
				code = code.Replace("'", "");
			}
			if (_GetQueryValuesExecute(code, out value))
			{
				if (literalCode && value != null && value is string)
				{
					value = Data.QuoteProtect(value.ToString(), "'", true);
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Resolves a {? query value code against the filters and outputs of the main query, or of
		/// the seed query for Seed. codes. Filter[n].codepath[option]suffix asks about the n-th
		/// filter with that code path. Filter.*, CodePath[...], Aggregation and Output.* give facts
		/// about the whole query. Most branches return true with a default such as &lt;ALL&gt;, 0
		/// or 7=7 instead of failing, so a template reads the same when a filter is absent. False
		/// is returned only for codes that no branch recognises.
		/// </summary>
		private bool _GetQueryValuesExecute(string code, out object value)
		{
			value = null;
			Query.Command.Item queryCmd;
			// Select which query command do we want - main query or seed query
			queryCmd = _queryItem;
			// The Seed. prefix is removed even when no seed query is set.
			if (code.StartsWith("Seed."))
			{
				code = code.Replace("Seed.", "");
				if (_seedQueryItem != null)
				{
					queryCmd = _seedQueryItem;
				}
			}
			if (code.StartsWith("Filter["))
			{
				string leftTags = "";
				string rightTags = "";
				int multiples = 0;
				int optionIdx = 0;
				// The first bracket picks which filter to use when the same code path appears
				// several times. [1] is the first, and any index below 1 also picks the first.
				if (Strings.FindBlock("[", "].", ref code, out leftTags, out rightTags))
				{
					if (rightTags.Equals("1"))
					{
						// Display value is 1 based, but array is 0 - also think of [1] as the first filter value, not multiple filter values of item 0
						multiples = 0;
					}
					else if (rightTags.Equals("2"))
					{
						// Display value is 1 based, but array is 0 - also think of [2] as the second filter value, not multiple filter values of item 0
						multiples = 1;
					}
					else
					{
						multiples = Data.ValInt(rightTags) - 1;
					}
					if (multiples < 0)
					{
						multiples = 0;
					}
				}
				else
				{
					throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nMissing brackets on filter near " + code + "\r\n");
				}
				// Strip off code and format string
				string filter = Strings.MidZ(code, code.IndexOf("].") + 2, 1000);
				string textOption = "";
				// The optional second bracket picks a mode: [sql] or [sql_x] builds a WHERE
				// clause, [<<] returns the value text with its operator prefix, and [n] picks the
				// n-th value of a multi-value filter, one-based.
				if (Strings.FindBlock("[", "]", ref filter, out leftTags, out rightTags))
				{
					// [sql] alone becomes [_sql], which stands for the field's SQL name. Text
					// written after the bracket is used instead as the clause template.
					if (rightTags.Equals("sql", StringComparison.OrdinalIgnoreCase))
					{
						optionIdx = 0;
						textOption = Strings.MidZ(filter, filter.IndexOf(leftTags), 1000);
						if (textOption.Equals(leftTags))
						{
							textOption = "[_sql]";
						}
						else
						{
							textOption = Strings.ReplaceFirst(textOption, leftTags, "").Trim();
						}
						filter = Strings.MidZ(filter, 0, filter.IndexOf(leftTags));
					}
					else if (rightTags.StartsWith("sql_", StringComparison.OrdinalIgnoreCase))
					{
						optionIdx = 0;
						textOption = Strings.MidZ(filter, filter.IndexOf(leftTags), 1000);
						if (textOption.Equals(leftTags))
						{
							textOption = "[_" + rightTags + "]";
						}
						else
						{
							textOption = Strings.ReplaceFirst(textOption, leftTags, "").Trim();
						}
						filter = Strings.MidZ(filter, 0, filter.IndexOf(leftTags));
					}
					else if (rightTags.Equals("<<", StringComparison.OrdinalIgnoreCase))
					{
						optionIdx = -2;
						filter = Strings.MidZ(filter, 0, filter.IndexOf(leftTags));
					}
					else
					{
						if (rightTags.Equals("1"))
						{
							// Display value is 1 based, but array is 0 - also think of [1] as the first filter value, not multiple filter values of item 0
							optionIdx = 0;
						}
						else if (rightTags.Equals("2"))
						{
							// Display value is 1 based, but array is 0 - also think of [2] as the second filter value, not multiple filter values of item 0
							optionIdx = 1;
						}
						else
						{
							optionIdx = Data.ValInt(rightTags) - 1;
						}
						if (optionIdx < 0)
						{
							optionIdx = 0;
						}
						filter = filter.Replace(leftTags, "");
					}
				}
				// Check for status options on the filter code
				int statMode = 0;
				bool statOperator = false;
				bool statGroup = false;
				bool statPromptOnly = false;
				bool statFilteredColumn = false;
				bool statInjectionSafe = false;
				bool statGroomCode = false;
				bool statHashCode = false;
				// Suffixes: ? asks whether the value exists (1 or 0), and ! gives the value or an
				// empty string. The named suffixes ask for the operator, the group count, the
				// prompt flag, a linked output column, the injection check, or a groomed or hashed
				// form of the value.
				if (filter.EndsWith("?"))
				{
					statMode = 1;
					filter = Strings.MidZ(filter, 0, filter.Length - 1);
				}
				else if (filter.EndsWith("!"))
				{
					statMode = 2;
					filter = Strings.MidZ(filter, 0, filter.Length - 1);
				}
				else if (filter.Contains("."))
				{
					if (filter.EndsWith(".Operator"))
					{
						filter = filter.Replace(".Operator", "");
						statOperator = true;
					}
					else if (filter.EndsWith(".Group.Count"))
					{
						filter = filter.Replace(".Group.Count", "");
						statGroup = true;
					}
					else if (filter.EndsWith(".PromptOnly"))
					{
						filter = filter.Replace(".PromptOnly", "");
						statPromptOnly = true;
					}
					else if (filter.EndsWith(".FilteredColumn"))
					{
						filter = filter.Replace(".FilteredColumn", "");
						statFilteredColumn = true;
					}
					else if (filter.EndsWith(".InjectionSafe"))
					{
						filter = filter.Replace(".InjectionSafe", "");
						statInjectionSafe = true;
					}
					else if (filter.EndsWith(".GroomCode"))
					{
						filter = filter.Replace(".GroomCode", "");
						statGroomCode = true;
					}
					else if (filter.EndsWith(".HashCode"))
					{
						filter = filter.Replace(".HashCode", "");
						statHashCode = true;
					}
				}
				Query.Command.FilterItem item;
				// The filter is found by code path and occurrence; the defaults for a missing
				// filter are at the end of this branch.
				if (queryCmd.filter.FindCodePath(filter, multiples, out item))
				{
					// Counts every filter with the same code path, whatever occurrence was chosen.
					if (statGroup)
					{
						// Count items in the same name as our item
						int groupCount = 0;
						foreach (Query.Command.FilterItem pass in queryCmd.filter.items)
						{
							if (pass.codePath.Equals(filter))
							{
								groupCount++;
							}
						}
						value = groupCount;
						return true;
					}
					if (statPromptOnly)
					{
						value = 0;
						if (item.type == Query.Command.FilterType.Prompt)
						{
							value = 1;
						}
						return true;
					}
					// The << form rebuilds the filter as text: << followed by the values, or <<!
					// for negated operators. IN joins values with |, BETWEEN joins two values with
					// .., and other operators put their code before the value. For example, an IN
					// filter on A and B gives <<A|B. Unresolved values are used in preference to
					// resolved ones.
					if (optionIdx == -2)
					{
						// Returns same as {?Filter[x].<<}
						try
						{
							// Format the <<[in|out|value] option a little
							string buildOption = "";
							// Handle IN and OUT 
							if (item.op == Query.Command.FilterOperator.In || item.op == Query.Command.FilterOperator.NotIn)
							{
								// Handle got x1^x2^x3 stuff for equals/like (x1) and IN/Out statements
								if (item.codePath.IndexOf("/") == -1 && superFieldValueList.Length > 0)
								{
									value = "<<" + superFieldValueList;
									return true;
								}
								foreach (FilterValue fv in item.items)
								{
									if (buildOption.Length > 0)
									{
										if (fv.unresolvedValue != null)
										{
											buildOption += "|" + fv.unresolvedValue;
										}
										else
										{
											buildOption += "|" + fv.value;
										}
									}
									else
									{
										if (fv.unresolvedValue != null)
										{
											buildOption += fv.unresolvedValue;
										}
										else
										{
											buildOption = fv.value;
										}
									}
								}
								if (item.op == Query.Command.FilterOperator.In)
								{
									buildOption = "<<" + buildOption;
								}
								else
								{
									buildOption = "<<!" + buildOption;
								}
								value = buildOption;
								return true;
							}
							else if (item.op == Query.Command.FilterOperator.Equal)
							{
								if (item.items[0].unresolvedValue != null)
								{
									value = "<<" + item.items[0].unresolvedValue;
								}
								else
								{
									value = "<<" + item.items[0].value;
								}
								return true;
							}
							else if (item.op == Query.Command.FilterOperator.NotEqual)
							{
								if (item.items[0].unresolvedValue != null)
								{
									value = "<<!" + item.items[0].unresolvedValue;
								}
								else
								{
									value = "<<!" + item.items[0].value;
								}
								return true;
							}
							// Handles GroupBetween
							else if (item.op == Query.Command.FilterOperator.Between || item.op == Query.Command.FilterOperator.NotBetween)
							{
								foreach (FilterValue fv in item.items)
								{
									if (buildOption.Length > 0)
									{
										if (fv.unresolvedValue != null)
										{
											if (fv.unresolvedValue != buildOption)
											{
												buildOption += ".." + fv.unresolvedValue; //Cant deal with duplicate values here ie 4..4
											}
										}
										else
										{
											if (fv.value != buildOption)
											{
												buildOption += ".." + fv.value; //Cant deal with duplicate values here ie 4..4
											}
										}
									}
									else
									{
										if (fv.unresolvedValue != null)
										{
											buildOption += fv.unresolvedValue;
										}
										else
										{
											buildOption = fv.value;
										}
									}
								}
								if (item.op == Query.Command.FilterOperator.Between)
								{
									buildOption = "<<" + buildOption;
								}
								else
								{
									buildOption = "<<!" + buildOption;
								}
								value = buildOption;
								return true;
							}
							else
							{
								// Is it a > or < or >= of <= query?
								string strOp = galrarix.Query.Library.Filter.GetOperatorCode(item.op);
								if (item.items[0].unresolvedValue != null)
								{
									value = "<<" + strOp + item.items[0].unresolvedValue;
								}
								else
								{
									value = "<<" + strOp + item.items[0].value;
								}
								if (value.ToString().Contains("<null>"))
								{
									value = value.ToString().Replace("<null><null>", "<null>");
								}
								return true;
							}
						}
						catch
						{
						}
						// Errors during the rebuild are swallowed, and the method still returns
						// true with whatever value had been set.
						return true;
					}
					else if (statFilteredColumn)
					{
						// 1 when an output column is linked to this filter by name, with or
						// without brackets; otherwise 0.
						value = 0;
						foreach (Query.Command.OutputItem outItem in queryCmd.output.items)
						{
							if (outItem.attributes != null)
							{
								if (outItem.attributes.filterLink != null)
								{
									if (outItem.attributes.filterLink.Equals(item.name) || outItem.attributes.filterLink.Equals("(" + item.name + ")"))
									{
										value = 1;
										return true;
									}
								}
							}
						}
						return true;
					}
					else if (textOption.Length > 0)
					{
						// Build the sql where clause for this filter
						if (item.type == Query.Command.FilterType.Prompt || item.op == Query.Command.FilterOperator.All)
						{
							// Prompt filters and All filters add no restriction, so the clause is
							// the always-true 7=7.
							value = "7=7";
							return true;
						}
						// The SQL builder rewrites the clause template in place. A parse failure
						// yields the always-false 1=3 followed by a comment.
						Query.Sql.Builder sqlWhereBuild = new Query.Sql.Builder(_productItem.core, queryCmd);
						value = "1=1";
						Query.Command.Objects.ItemDetails itemDetails = item.details as Query.Command.Objects.ItemDetails;
						if (!sqlWhereBuild.BuildSqlFieldWhere(ref textOption, item, itemDetails, false))
						{
							textOption = "1=3 /*SQL where clause parse error*/\r\n";
						}
						else if (textOption.Contains("[_sql"))
						{
							string sqlTag;
							string sqlTagBlock;
							// A [_sql_x] marker is replaced by x itself, and [_sql] by the field's
							// SQL name.
							if (textOption.Contains("[_sql_") && Strings.FindBlock("[_sql_", "]", ref textOption, out sqlTagBlock, out sqlTag))
							{
								textOption = textOption.Replace(sqlTagBlock, sqlTag);
							}
							textOption = textOption.Replace("[_sql]", itemDetails.field.sql.name);
						}
						value = textOption;
						return true;
					}
					else if (statInjectionSafe)
					{
						// The answer starts as <ALL> and is set to the word Safe only when every
						// check below passes. Each earlier return leaves <ALL>.
						value = "<ALL>";
						try
						{
							if (item.type == Query.Command.FilterType.Prompt)
							{
								return true;
							}
							// Handles IN and OUT 
							if (item.op == Query.Command.FilterOperator.In || item.op == Query.Command.FilterOperator.NotIn)
							{
								return true;
							}
							if (item.attributes != null)
							{
								// A calculation present not allowed - as it will be directly appended to the SQL text and can not be protected by data quoting
								if (item.attributes.calc.Length > 0)
								{
									return true;
								}
								if (item.attributes.having != Query.Command.FilterHaving.None)
								{
									return true;
								}
								if (item.attributes.ignorCase)
								{
									return true;
								}
							}
							// Check for multiple usage of the same variable/field name in the same statement
							int lookup = 0;
							// Any bracket or logic setting on any filter, or the same code path
							// used more than once, ends the check with <ALL>.
							foreach (Query.Command.FilterItem filterItemTmp in queryCmd.filter.items)
							{
								if (filterItemTmp.codePath.Equals(filter))
								{
									lookup++;
								}
								if (item.attributes != null && filterItemTmp.attributes.bracketOpen > 0 || filterItemTmp.attributes.bracketClose > 0)
								{
									return true;
								}
								if (item.attributes != null && filterItemTmp.attributes.logic != Query.Command.Logic.None)
								{
									return true;
								}
							}
							if (lookup > 1)
							{
								return true;
							}
							// Check for filtered sub select item
							foreach (Query.Command.OutputItem outItem in queryCmd.output.items)
							{
								if (outItem.attributes != null)
								{
									if (outItem.attributes.filterLink != null)
									{
										if (outItem.attributes.filterLink.Equals(item.name) || outItem.attributes.filterLink.Equals("(" + item.name + ")"))
										{
											return true;
										}
									}
								}
							}
							// Userstate injection risk
							try
							{
								// A {@...} named-filter reference in an unresolved value also ends
								// the check with <ALL>.
								for (int x = 0; x < item.items.Count; x++)
								{
									if (item.items[x].unresolvedValue != null && item.items[x].unresolvedValue.Contains("{@") && item.items[x].unresolvedValue.Contains("}"))
									{
										return true;
									}
								}
							}
							catch
							{
							}
							value = "Safe";
						}
						catch
						{
						}
						return true;
					}
					else
					{
						// Check we have the requested value set
						if (optionIdx > item.items.Count - 1)
						{
							// Requesting a sub value index that is not in the filter itemcount
							if (statMode == 1)
							{
								// We Just want to know if the index is missing
								value = 0;
								return true;
							}
							else if (statMode == 2)
							{
								// We Just want to know if the index is not missing
								value = "";
								return true;
							}
							else if (statOperator)
							{
								value = item.op.ToString();
								return true;
							}
							else if (optionIdx > 0)
							{
								// This branch handles an index past the filter's values. ? answers
								// 0, ! an empty string and .Operator the operator. A positive
								// index falls back to the first value, and index 0 on a filter
								// with no values gives <ALL>.
								optionIdx = 0;
								if (item.items[optionIdx].unresolvedValue != null && item.items[optionIdx].unresolvedValue.Length > 0)
								{
									value = item.items[optionIdx].unresolvedValue;
									return true;
								}
								else
								{
									if (item.items[optionIdx].unresolvedValue == null)
									{
										// For string or binary filters with no calc function and
										// no unresolved text, the SQL builder grooms the value so
										// that a template value resolved later can be returned.
										// Errors leave the plain value.
										if (item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.Binary)
										{
											if (item.attributes.GetCalFunction() == Query.Command.FilterCalcFunc.None)
											{
												try
												{
													// Resolve found string template for job/report securityCode after resolution
													Query.Sql.Builder sqlBuild = new Query.Sql.Builder(null, queryCmd);
													sqlBuild._writebackMode = this._writebackMode;
													sqlBuild.BuildSqlFieldWhereGroomValue(optionIdx, item);
													if (item.items[optionIdx].unresolvedValue != null && item.items[optionIdx].unresolvedValue.Length > 0)
													{
														value = item.items[optionIdx].unresolvedValue;
														return true;
													}
												}
												catch
												{
												}
											}
										}
									}
									value = item.items[optionIdx].value;
									return true;
								}
							}
							else
							{
								// A filter with no values restricts nothing.
								value = "<ALL>";
								return true;
							}
						}
						else
						{
							if (statMode == 1)
							{
								value = 1;
								return true;
							}
							else if (statOperator)
							{
								// A BETWEEN whose two ends are equal, such as 3..3, reports Equal
								// so templates can treat it as a single value.
								if (item.op == Query.Command.FilterOperator.Between && item.items.Count == 2 && item.items[0].value.Equals(item.items[1].value))
								{
									// Special case to allow logical checks against _op_BETWEEN_)3..3 so we can parse the =
									value = Query.Command.FilterOperator.Equal.ToString();
									return true;
								}
								value = item.op.ToString();
								return true;
							}
							else if (statPromptOnly)
							{
								value = 0;
								if (item.type == Query.Command.FilterType.Prompt)
								{
									value = 1;
								}
								return true;
							}
							else
							{
								if (item.items[optionIdx].unresolvedValue != null && item.items[optionIdx].unresolvedValue.Length > 0)
								{
									// We have a meta {} injection safe string
									if (item.items[optionIdx].unresolvedValue.StartsWith("#[") && item.items[optionIdx].unresolvedValue.EndsWith("]"))
									{
										// A #[...] unresolved value is a wrapper, so the resolved
										// value is returned instead.
										value = item.items[optionIdx].value;
									}
									else
									{
										value = item.items[optionIdx].unresolvedValue;
									}
									if (statGroomCode)
									{
										if (value == null)
										{
											value = "";
										}
										else
										{
											value = Strings.CodeGroomForInvalidChars(value.ToString());
										}
									}
									else if (statHashCode)
									{
										if (value == null)
										{
											value = "";
										}
										else
										{
											// Hash form: the first 20 characters of the groomed
											// value, an underscore, then the first 6 groomed
											// characters of its SHA1 hash. This gives a short code
											// that still differs between long values.
											value = Strings.MidZ(Strings.CodeGroomForInvalidChars(value.ToString()), 0, 20) + "_" + Strings.MidZ(Strings.CodeGroomForInvalidChars(Data.HashSHA1(value.ToString())), 0, 6);
										}
									}
									return true;
								}
								else
								{
									if (item.items[optionIdx].unresolvedValue == null)
									{
										if (item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.String || item._dataType == Schema.Field.CalDataType.Binary)
										{
											if (item.attributes.GetCalFunction() == Query.Command.FilterCalcFunc.None)
											{
												try
												{
													// Resolve found string template for job/report securityCode after resolution
													Query.Sql.Builder sqlBuild = new Query.Sql.Builder(null, queryCmd);
													sqlBuild._writebackMode = this._writebackMode;
													sqlBuild.BuildSqlFieldWhereGroomValue(optionIdx, item);
													if (item.items[optionIdx].unresolvedValue != null && item.items[optionIdx].unresolvedValue.Length > 0)
													{
														value = item.items[optionIdx].unresolvedValue;
														if (statGroomCode)
														{
															if (value == null)
															{
																value = "";
															}
															else
															{
																value = Strings.CodeGroomForInvalidChars(value.ToString());
															}
														}
														else if (statHashCode)
														{
															if (value == null)
															{
																value = "";
															}
															else
															{
																value = Strings.MidZ(Strings.CodeGroomForInvalidChars(value.ToString()), 0, 20) + "_" + Strings.MidZ(Strings.CodeGroomForInvalidChars(Data.HashSHA1(value.ToString())), 0, 6);
															}
														}
														return true;
													}
												}
												catch
												{
												}
											}
										}
									}
									if (statOperator)
									{
										value = Query.Command.FilterOperator.All.ToString();
										return true;
									}
									value = item.items[optionIdx].value;
									if (statGroomCode)
									{
										if (value == null)
										{
											value = "";
										}
										else
										{
											value = Strings.CodeGroomForInvalidChars(value.ToString());
										}
									}
									else if (statHashCode)
									{
										if (value == null)
										{
											value = "";
										}
										else
										{
											value = Strings.MidZ(Strings.CodeGroomForInvalidChars(value.ToString()), 0, 20) + "_" + Strings.MidZ(Strings.CodeGroomForInvalidChars(Data.HashSHA1(value.ToString())), 0, 6);
										}
									}
									return true;
								}
							}
						}
					}
				}
				else
				{
					// Filter is not found for the codepath or index
					if (statMode == 1)
					{
						// Defaults for a missing filter: ? gives 0, ! an empty string, .Operator
						// All, the group count and prompt flag 0, a SQL clause 7=7, and anything
						// else <ALL>.
						value = 0;
						return true;
					}
					else if (statMode == 2)
					{
						value = "";
						return true;
					}
					else if (statOperator)
					{
						value = Query.Command.FilterOperator.All.ToString();
						return true;
					}
					else if (statGroup)
					{
						value = 0;
						return true;
					}
					else if (statPromptOnly)
					{
						value = 0;
						return true;
					}
					else if (textOption.Length > 0)
					{
						value = "7=7";
						return true;
					}
					else
					{
						value = "<ALL>";
						return true;
					}
				}
			}
			else if(code.StartsWith("Filter."))
			{
				// Facts about the whole query. A null query command gives Detail, an empty string
				// or 0.
				switch (code)
				{
					case "Filter.Mode":
						if (_lookupMode)
						{
							if (_lookupModeWriteback)
							{
								value = Query.QueryMode.Aggregation.ToString();
							}
							else
							{
								value = Query.QueryMode.Detail.ToString();
							}
						}
						else if (queryCmd == null)
						{
							value = Query.QueryMode.Detail.ToString();
						}
						else
						{
							value = queryCmd.mode.ToString();
						}
						return true;
					case "Filter.Mode.Context":
						// Context mode is chosen in this order: _sellarenlisedQueryMode when set,
						// then Aggregation in writeback mode, Detail in lookup mode, and finally
						// the query's own mode.
						if (this._sellarenlisedQueryMode != null)
						{
							if (this._sellarenlisedQueryMode.Length > 0)
							{
								value = this._sellarenlisedQueryMode;
								return true;
							}
						}
						if (_writebackMode)
						{
							value = Query.QueryMode.Aggregation.ToString();
						}
						else if (_lookupMode)
						{
							value = Query.QueryMode.Detail.ToString();
						}
						else if (queryCmd == null)
						{
							value = Query.QueryMode.Detail.ToString();
						}
						else
						{
							value = queryCmd.mode.ToString();
						}
						return true;
					case "Filter.Service.Code":
						if (queryCmd == null)
						{
							value = "";
						}
						else
						{
							value = queryCmd.serviceCode;
						}
						return true;
					case "Filter.Product.Code":
						if (queryCmd == null)
						{
							value = "";
						}
						else
						{
							value = queryCmd.productCode;
						}
						return true;
					case "Filter.Table.Code":
						if (queryCmd == null)
						{
							value = "";
						}
						else
						{
							value = queryCmd.tableCode;
						}
						return true;
					case "Filter.Top":
						if (queryCmd == null)
						{
							value = 0;
						}
						else
						{
							value = queryCmd.filter.top;
						}
						return true;
					case "Filter.Top.Percent":
						if (queryCmd == null)
						{
							value = 0;
						}
						else
						{
							value = queryCmd.filter.topPercent;
						}
						return true;
					case "Filter.Distinct":
						if (queryCmd == null)
						{
							value = 0;
						}
						else
						{
							value = queryCmd.filter.distinct ? 1 : 0;
						}
						return true;
					case "Filter.Count":
						if (queryCmd == null)
						{
							value = 0;
						}
						else
						{
							value = queryCmd.filter.items.Count;
						}
						return true;
					case "Filter.Brackets.Present":
						if (queryCmd != null)
						{
							// 1 when any filter has an open or close bracket.
							foreach (Query.Command.FilterItem bracketsCheck in queryCmd.filter.items)
							{
								if (bracketsCheck.attributes.bracketClose > 0 || bracketsCheck.attributes.bracketOpen > 0)
								{
									value = 1;
									return true;
								}
							}
						}
						value = 0;
						return true;
					case "Filter.AndOr.Present":
						if (queryCmd != null)
						{
							foreach (Query.Command.FilterItem logicsCheck in queryCmd.filter.items)
							{
								if (logicsCheck.attributes.logic == Query.Command.Logic.And || logicsCheck.attributes.logic == Query.Command.Logic.Or)
								{
									value = 1;
									return true;
								}
							}
						}
						value = 0;
						return true;
				}
			}
			if (code.StartsWith("CodePath["))
			{
				string leftTags;
				string rightTags;
				// CodePath[path] asks whether a filter or output uses the path; ... at either end
				// turns it into a prefix or suffix match. .Filters searches filters only, .Outputs
				// outputs only, and .Selection the selection path. The answer is 1 or 0 unless the
				// brackets are missing, which throws; the query command must be set.
				bool CodePathMultipleSearch = code.EndsWith(".Filters");
				bool CodePathMultipleSearchOutput = code.EndsWith(".Outputs");
				bool CodePathMultipleSearchSelection = code.EndsWith(".Selection");
				bool wildTail = false;
				bool wildHead = false;
				if (Strings.FindBlock("[", "]", ref code, out rightTags, out leftTags) == false)
				{
					throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nMissing brackets on filter near " + code + "\r\n");
				}
				if (leftTags.StartsWith("..."))
				{
					wildHead = true;
					leftTags = Strings.MidZ(leftTags, "...".Length, leftTags.Length);
				}
				if (leftTags.EndsWith("..."))
				{
					wildTail = true;
					leftTags = Strings.MidZ(leftTags, 0, leftTags.Length - "...".Length);
				}
				// With a selection path set, .Selection answers from that path alone. Otherwise
				// the tag is searched like a plain CodePath.
				if (CodePathMultipleSearchSelection && _selectionCodePath.Length > 0)
				{
					// The selection codepath is used to detect multiple selection filter items
					if (wildTail && _selectionCodePath.StartsWith(leftTags))
					{
						value = 1;
						return true;
					}
					else if (wildHead && _selectionCodePath.EndsWith(leftTags))
					{
						value = 1;
						return true;
					}
					else if (wildTail && wildHead && _selectionCodePath.Contains(leftTags))
					{
						value = 1;
						return true;
					}
					else if (!wildTail && !wildHead && _selectionCodePath.Equals(leftTags))
					{
						value = 1;
						return true;
					}
				}
				else
				{
					if (CodePathMultipleSearchOutput == false)
					{
						foreach (Query.Command.FilterItem v in queryCmd.filter.items)
						{
							if (wildTail && v.codePath.StartsWith(leftTags))
							{
								value = 1;
								return true;
							}
							else if (wildHead && v.codePath.EndsWith(leftTags))
							{
								value = 1;
								return true;
							}
							else if (!wildTail && !wildHead && v.codePath.Equals(leftTags))
							{
								value = 1;
								return true;
							}
						}
					}
					if (CodePathMultipleSearch)
					{
						value = 0;
						return true;
					}
					foreach (Query.Command.OutputItem u in queryCmd.output.items)
					{
						if (wildTail && u.codePath.StartsWith(leftTags))
						{
							value = 1;
							return true;
						}
						else if (wildHead && u.codePath.EndsWith(leftTags))
						{
							value = 1;
							return true;
						}
						else if (wildTail && wildHead && u.codePath.Contains(leftTags))
						{
							value = 1;
							return true;
						}
						else if (!wildTail && !wildHead && u.codePath.Equals(leftTags))
						{
							value = 1;
							return true;
						}
					}
				}
				// If we get here then we didnt find our tag so return as not present
				value = 0;
				return true;
			}
			if (code.StartsWith("Aggregation"))
			{
				int idx = code.IndexOf(":");
				if (queryCmd != null)
				{
					if (queryCmd.mode == Query.QueryMode.Detail || queryCmd.mode == Query.QueryMode.Detail)
					{
						value = "/*_AggrPresent*/";
						if (idx <= 0)
						{
							value = value + "SUM";
						}
						else
						{
							value = value + Strings.MidZ(code, idx + 1, 1000).Trim();
						}
					}
					else
					{
						value = "";
					}
				}
				else
				{
					value = "/*_AggrPresent*/";
					if (idx <= 0)
					{
						value = value + "SUM";
					}
					else
					{
						value = value + Strings.MidZ(code, idx + 1, 1000).Trim();
					}
				}
				return true;
			}
			if (code.StartsWith("Output."))
			{
				switch (code)
				{
					// Output codes need a query command.
					case "Output.Count":
						value = queryCmd.output.items.Count;
						return true;
					case "Output.Mode":
						value = "\"None\"";
						return true;
				}
			}
			// Self Field not found in this context - maybe in a subselect further down
			return false;
		}
		/// <summary>
		/// Runs SQL.Contains tags only on text that looks like a SELECT statement.
		/// </summary>
		public void ParseQueryContains(ref string buffer)
		{
			ParseQueryContains(ref buffer, false);
		}
		/// <summary>
		/// Replaces {?SQL.Contains::text} tags with 1 or 0, depending on whether the rest of the
		/// buffer holds the text. Unless forceDetect is set, the buffer must have SELECT and FROM
		/// lines and one of WHERE, GROUP BY or ORDER BY; otherwise it is left untouched.
		/// </summary>
		public void ParseQueryContains(ref string buffer, bool forceDetect)
		{
			int n = 0;
			while (buffer.Contains("{?SQL.Contains::") && n < 1000)
			{
				if (!forceDetect)
				{
					if (!buffer.Contains("SELECT\r\n") || !buffer.Contains("FROM\r\n") || !buffer.Contains("WHERE\r\n") && !buffer.Contains("GROUP BY\r\n") && !buffer.Contains("ORDER BY"))
					{
						return;
					}
				}
				n++;
				if (n > 1000)
				{
					Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Endless loop detected in sql contains\r\n\r\n" + buffer);
					return;
				}
				string textSwitch;
				string textSwitchValueBlock;
				if (Strings.FindBlock("{?SQL.Contains::", "{", "}", ref buffer, out textSwitchValueBlock, out textSwitch) == false)
				{
					// We dont have proper query context to compute the search
					break;
				}
				// ::GetTableAlias replaces the tag with the J alias that follows the text, or
				// removes the tag when no alias is found.
				if (textSwitch.EndsWith("::GetTableAlias"))
				{
					textSwitch = textSwitch.Replace("::GetTableAlias", "");
					string supera = buffer.Replace(textSwitchValueBlock, "");
					if (supera.Contains(textSwitch))
					{
						int lenstep = supera.IndexOf(textSwitch);
						if (lenstep < 0)
						{
							lenstep = 0;
						}
						lenstep = lenstep + textSwitch.Length - 2;
						string superCaseValue = "";
						for (int m = 1; m <= 50; m++)
						{
							// Reads five characters from the next ' J' after the match and accepts
							// them when J is followed by three characters that form an integer.
							// For example, J001. gives J001 once trimmed and stripped of dots.
							int superCaseStart = supera.IndexOf(" J", lenstep);
							superCaseValue = Strings.MidZ(supera, superCaseStart + 1, 5);
							if (Strings.MidZ(superCaseValue, 0, 1).Equals("J") && Data.IsInteger(Strings.MidZ(superCaseValue, 1, 3)))
							{
								superCaseValue = superCaseValue.Trim();
								// This is the join statement
								break;
							}
							superCaseValue = "";
						}
						buffer = buffer.Replace(textSwitchValueBlock, superCaseValue.Replace(".", "").Trim());
					}
					buffer = buffer.Replace(textSwitchValueBlock, "");
				}
				else if (textSwitch.EndsWith("::UseOnlyOnce"))
				{
					// ::UseOnlyOnce: a single copy of the tag is replaced by 1 or 0 from a search
					// of the rest of the buffer. When there are several copies, only the first can
					// become 1 and every later copy becomes 0.
					if ((buffer.Length - buffer.Replace(textSwitchValueBlock, "").Replace("{?SQL.Contains::" + textSwitch, "").Length) / textSwitchValueBlock.Length <= 1)
					{
						if (buffer.Replace(textSwitchValueBlock, "").Replace("{?SQL.Contains::" + textSwitch, "").Contains(textSwitch))
						{
							buffer = buffer.Replace(textSwitchValueBlock, "1");
						}
						else
						{
							buffer = buffer.Replace(textSwitchValueBlock, "0");
						}
					}
					else
					{
						textSwitch = textSwitch.Replace("::UseOnlyOnce", "");
						// The first copy is held behind a marker while the others are set to 0,
						// and the marker then gets the contains result.
						string replaceOnce = Strings.ReplaceFirst(buffer, textSwitchValueBlock, "/*_REPLACE_ONCE_TAG*/");
						replaceOnce = replaceOnce.Replace(textSwitchValueBlock, "0");
						if (replaceOnce.Contains(textSwitch))
						{
							buffer = replaceOnce.Replace("/*_REPLACE_ONCE_TAG*/", "1");
						}
						else
						{
							buffer = replaceOnce.Replace("/*_REPLACE_ONCE_TAG*/", "0");
						}
					}
				}
				else
				{
					// The tag and its own prefix are removed before searching, so the tag text
					// cannot match itself.
					if (buffer.Replace(textSwitchValueBlock, "").Replace("{?SQL.Contains::" + textSwitch, "").Contains(textSwitch))
					{
						buffer = buffer.Replace(textSwitchValueBlock, "1");
					}
					else
					{
						buffer = buffer.Replace(textSwitchValueBlock, "0");
					}
				}
			}
		}
		/// <summary>
		/// Replaces {?code} query tags with values from GetQueryValues. It does nothing outside a
		/// query context. It stops at the first SQL.Contains or SQL.Sequence tag, leaving that tag
		/// and any later {? tags for a later pass. An unknown code throws.
		/// </summary>
		public void ParseQueryValuesBlock(ref string resolvedBuffer)
		{
			if (!resolvedBuffer.Contains("{?"))
			{
				return;
			}
			string textSwitch;
			string textSwitchValueBlock;
			int n = 0;
			string replaceReport;
			object rVB;
			// Contains tags are tried first, while the SQL text is still complete.
			ParseQueryContains(ref resolvedBuffer);
			if (_queryItem == null && _seedQueryItem == null)
			{
				// Not in query context, so cant be resolved - possibly login screen
				return;
			}
			while (resolvedBuffer.Contains("{?"))
			{
				n++;
				if (n > 1000)
				{
					Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Endless loop detected in query values\r\n\r\n" + resolvedBuffer);
					return;
				}
				if (Strings.FindBlock("{?", "{", "}", ref resolvedBuffer, out textSwitchValueBlock, out textSwitch) == false)
				{
					break;
				}
				// Need to defer any SQL.Contains calls as they need the SQL in the buffer until everything is parsed
				if (textSwitch.StartsWith("SQL."))
				{
					if (textSwitch.StartsWith("SQL.Contains::") || textSwitch.StartsWith("SQL.Sequence::"))
					{
						return;
					}
				}
				// Note: Looking up the value will look into _queryItem.filter.items codepath for the matching value
				if (GetQueryValues(textSwitch, out rVB))
				{
					// Every copy of the tag is replaced in one step.
					resolvedBuffer = resolvedBuffer.Replace(textSwitchValueBlock, Strings.FormatObject(rVB));
				}
				else
				{
					replaceReport = resolvedBuffer;
					resolvedBuffer = resolvedBuffer.Replace(textSwitchValueBlock, textSwitchValueBlock.Replace("{", "!"));
					throw new Exception("Query Value {?" + textSwitch + "} was not found.\r\n\r\n" + replaceReport);
				}
			}
		}
		/// <summary>
		/// Looks up a {= state value code, with optional forms. code? gives 1 or 0, code! the value
		/// or an empty string, and code^fallback the value or the fallback text. code$ gives the
		/// encrypted value, code# the decoded protected content, and 'code' a quote-protected
		/// string. Only the plain form can return false.
		/// </summary>
		public bool GetStateValue(string code, out object value, bool showErrors)
		{
			// Process the code path, field wild cards and return our code value
			bool literalCode = false;
			if (code.EndsWith("'") && code.StartsWith("'"))
			{
				literalCode = true;
				code = code.Replace("'", "");
			}
			if (code.EndsWith("?"))
			{
				// Switch mode - value is 1 or 0
				string codeFix = Strings.MidZ(code, 0, code.Length - 1);
				if (_GetStateValue(codeFix, out value, showErrors))
				{
					value = 1;
				}
				else
				{
					value = 0;
				}
				return true;
			}
			else if (code.EndsWith("!"))
			{
				// Switch mode - value is found value or empty string
				string codeFix = Strings.MidZ(code, 0, code.Length - 1);
				// A code that is not found gives an empty string and is still reported as found.
				if (!_GetStateValue(codeFix, out value, showErrors))
				{
					value = "";
				}
				if (literalCode && value != null && value is string)
				{
					value = Data.QuoteProtect(value.ToString(), "'", true);
				}
				return true;
			}
			else if (code.Contains("^"))
			{
				// Possible switch is stateValue^false_value form
				int lenTest = code.IndexOf("^");
				string stateCode = Strings.MidZ(code, 0, lenTest);
				// Only the part before the first ^ is looked up. For example, Region^North yields
				// North when Region has no state value.
				if (!_GetStateValue(stateCode, out value, showErrors))
				{
					// The statevalue itself is not valid, but the trailing falseValue could contain a recoverable control tag
					if (code.Contains("[!") && code.Contains("!]"))
					{
						// A fallback holding [! !] embedded text is returned as the whole tag text
						// instead of being cut down to the fallback.
						value = "{=" + code + "}";
						return true;
					}
					value = code.Replace(stateCode + "^", "");
				}
				if (literalCode && value != null && value is string)
				{
					value = Data.QuoteProtect(value.ToString(), "'", true);
				}
				return true;
			}
			else if (code.EndsWith("$"))
			{
				// Encrypt the value
				string codeFix = Strings.MidZ(code, 0, code.Length - 1);
				if (_GetStateValue(codeFix, out value, showErrors))
				{
					// The value is encrypted with Data.EncryptTripleDES; an unknown code gives an
					// empty string.
					value = Data.EncryptTripleDES("ENCRYPTION_KEY_PLACEHOLDER", Strings.FormatObject(value));
				}
				else
				{
					value = "";
				}
				if (literalCode && value != null && value is string)
				{
					value = Data.QuoteProtect(value.ToString(), "'", true);
				}
				return true;
			}
			else if (code.EndsWith("#"))
			{
				// Decode protected content
				string codeFix = Strings.MidZ(code, 0, code.Length - 1);
				if (_GetStateValue(codeFix, out value, showErrors))
				{
					// The value is decoded with Misc.ProtectedContentDecode; an unknown code gives
					// an empty string.
					value = Misc.ProtectedContentDecode(Strings.FormatObject(value));
				}
				else
				{
					value = "";
				}
				if (literalCode && value != null && value is string)
				{
					value = Data.QuoteProtect(value.ToString(), "'", true);
				}
				return true;
			}
			else
			{
				if (_GetStateValue(code, out value, showErrors))
				{
					if (literalCode && value != null && value is string)
					{
						value = Data.QuoteProtect(value.ToString(), "'", true);
					}
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Finds a state value without expanding any tags in it. The session product's values are
		/// searched first when it has any, then the product's. DBNull and null become an empty
		/// string. _productItem must be set when the session lookup misses.
		/// </summary>
		public bool GetStateValueOnly(string code, out object value)
		{
			bool foundValue = false;
			value = null;
			// Local user settings will return All for {=Filter:All]} system calls
			if (_userSessionProductItem != null && _userSessionProductItem.stateValues.items.Count > 0 && _userSessionProductItem.stateValues.FindCode(code, out value))
			{
				foundValue = true;
			}
			if (!foundValue && _productItem.stateValues.FindCode(code, out value))
			{
				foundValue = true;
			}
			if (foundValue)
			{
				if (value is System.DBNull || value == null)
				{
					value = "";
				}
				return true;
			}
			value = null;
			return false;
		}
		/// <summary>
		/// Finds a state value the same way as GetStateValueOnly, then expands string values that
		/// hold braces, so a state value can refer to other tags. Non-string values are returned as
		/// stored.
		/// </summary>
		public bool _GetStateValue(string code, out object value, bool showErrors)
		{
			bool foundValue = false;
			value = null;
			// Local user settings will return All for {=Filter:All]} system calls
			if (_userSessionProductItem != null && _userSessionProductItem.stateValues.items.Count > 0 && _userSessionProductItem.stateValues.FindCode(code, out value))
			{
				foundValue = true;
			}
			if (!foundValue && _productItem.stateValues.FindCode(code, out value))
			{
				foundValue = true;
			}
			if (foundValue)
			{
				if (value is string)
				{
					if (value.ToString().Contains("{"))
					{
						bool eval = false;
						string seekState = value.ToString();
						// A value that refers to its own code as {=code} or {=code[[ throws,
						// because expanding it would never end.
						if (seekState.Contains(code) && seekState.Contains("}"))
						{
							// Code references inside state values must not point back at themselves
							if (seekState.Contains("{=" + code + "}") || seekState.Contains("{=" + code + "[["))
							{
								throw new Exception("The State Value '" + code + "' is recursive\r\n" + seekState);
							}
						}
						// A leading brace is removed before Parse so the value's own first tag is
						// not resolved there. Parse expands the tags nested inside, and the brace
						// is then put back.
						if (seekState.StartsWith("{"))
						{
							eval = true;
							seekState = Strings.MidZ(seekState, 1, seekState.Length);
						}
						if (seekState.Contains("{"))
						{
							Parse(ref seekState, showErrors);
						}
						if (eval)
						{
							seekState = "{" + seekState;
						}
						string tagValue;
						string tagValueBlock;
						// The first tag is then resolved by its family. For example, a value {=B}
						// units, with B holding 5, becomes 5 units.
						if (seekState.StartsWith("{="))
						{
							if (Strings.FindBlock("{=", "{", "}", ref seekState, out tagValueBlock, out tagValue) == false)
							{
								value = seekState;
								return true;
							}
							if (GetStateValue(tagValue, out value, showErrors))
							{
								value = seekState.Replace(tagValueBlock, Strings.FormatObject(value));
								return true;
							}
						}
						if (seekState.StartsWith("{?"))
						{
							if (Strings.FindBlock("{?", "{", "}", ref seekState, out tagValueBlock, out tagValue) == false)
							{
								value = seekState;
								return true;
							}
							// Query context not set probably on a prelogin init
							if (GetQueryValues(tagValue, out value))
							{
								value = seekState.Replace(tagValueBlock, Strings.FormatObject(value));
								return true;
							}
						}
						if (seekState.StartsWith("{_"))
						{
							if (Strings.FindBlock("{_", "{", "}", ref seekState, out tagValueBlock, out tagValue) == false)
							{
								value = seekState;
								return true;
							}
							//System Values like _fieldValue
							if (GetSystemValue(tagValue, out value))
							{
								value = seekState.Replace(tagValueBlock, Strings.FormatObject(value));
								return true;
							}
						}
						// A value whose first tag could not be resolved is returned with its text
						// as it stands.
						value = seekState;
						return true;
					}
				}
				else if (value is System.DBNull || value == null)
				{
					value = "";
					return true;
				}
				return true;
			}
			value = null;
			return false;
		}
		/// <summary>
		/// Replaces {+...} web parameter tags and then {=code} state value tags. A failed state
		/// lookup is tried three times in all before it throws with the tag and the buffer.
		/// </summary>
		public void ParseStateValueBlock(ref string resolvedBuffer, bool showErrors)
		{
			string textSwitch;
			string textSwitchValueBlock;
			int n;
			if (webChannelUrl != null && webChannelUrl.Length > 0 && resolvedBuffer.Contains("{+"))
			{
				// We are an web URL so check for embedded urls
				string tagValueBlock;
				string tagValue;
				// A trailing & lets the last parameter be read with the same sval: ... & search as
				// the others.
				string url = webChannelUrl + "&";
				if (webChannelUrl.Contains("sval:"))
				{
					for (int m = 1; m < 30; m++)
					{
						// Reads up to 29 sval:name=value parameters. Each one is removed from the
						// working URL once read, so the next search finds the following parameter.
						if (Strings.FindBlock("sval:", "&", ref url, out tagValueBlock, out tagValue) == false)
						{
							break;
						}
						// Remove it if we find it
						url = url.Replace(tagValueBlock, "");
						string tagValueUrlEncoded = tagValue;
						string tagCodeEncoded = "";
						if (tagValueUrlEncoded.Contains("="))
						{
							// The value after = is URL-decoded, and the name before it picks the
							// tags to fill. {+'name^...'} and {+'name!'} get the value
							// quote-protected in single quotes; {+name^...}, {+name!} and {+name}
							// get it raw.
							tagCodeEncoded = Data.UrlDecode(Strings.MidZ(tagValueUrlEncoded, tagValueUrlEncoded.IndexOf("=") + 1, 10000));
							// Inject into matching {=tagValue}
							tagValueUrlEncoded = Strings.MidZ(tagValueUrlEncoded, 0, tagValueUrlEncoded.IndexOf("="));
							// Security injection handlers
							if (resolvedBuffer.Contains("{+'" + tagValueUrlEncoded + "^") && Strings.FindBlock("{+'" + tagValueUrlEncoded, "^", ref resolvedBuffer, out tagValueBlock, out tagValue))
							{
								// Embedded quotes and user have specified the false condition appender
								resolvedBuffer = resolvedBuffer.Replace(tagValueBlock + tagValue + "'}", Data.QuoteProtect(tagCodeEncoded, "'", true));
							}
							if (resolvedBuffer.Contains("{+" + tagValueUrlEncoded + "^") && Strings.FindBlock("{+" + tagValueUrlEncoded, "^", ref resolvedBuffer, out tagValueBlock, out tagValue))
							{
								// The template author takes care of injection safe states
								resolvedBuffer = resolvedBuffer.Replace(tagValueBlock + tagValue + "}", tagCodeEncoded);
							}
							if (resolvedBuffer.Contains("{+'" + tagValueUrlEncoded + "!'}"))
							{
								resolvedBuffer = resolvedBuffer.Replace("{+'" + tagValueUrlEncoded + "!'}", Data.QuoteProtect(tagCodeEncoded, "'", true));
							}
							if (resolvedBuffer.Contains("{+" + tagValueUrlEncoded + "!}"))
							{
								resolvedBuffer = resolvedBuffer.Replace("{+" + tagValueUrlEncoded + "!}", tagCodeEncoded);
							}
							if (resolvedBuffer.Contains("{+" + tagValueUrlEncoded + "}"))
							{
								resolvedBuffer = resolvedBuffer.Replace("{+" + tagValueUrlEncoded + "}", tagCodeEncoded);
							}
						}
					}
				}
				// For URLs with flt parameters, each {+x} tag is filled with the URL-decoded value
				// of the flt<x> parameter, where x has its slashes removed.
				if (webChannelUrl.Contains("&flt") && resolvedBuffer.Contains("{+"))
				{
					// Special user flt handling.
					string bufferFltTest = resolvedBuffer;
					for (int m = 1; m < 30; m++)
					{
						if (Strings.FindBlock("{+", "}", ref bufferFltTest, out tagValueBlock, out tagValue) == false)
						{
							break;
						}
						string tagValueUrlEncoded = tagValue;
						string flt = "flt" + tagValue.Replace("/", "");
						bufferFltTest = bufferFltTest.Replace(tagValueBlock, "");
						if (Strings.FindBlock(flt + "=", "&", ref url, out tagValueBlock, out tagValue))
						{
							string tagValueDecoded = Data.UrlDecode(tagValue);
							if (resolvedBuffer.Contains("{+" + tagValueUrlEncoded + "}"))
							{
								resolvedBuffer = resolvedBuffer.Replace("{+" + tagValueUrlEncoded + "}", tagValueDecoded);
							}
						}
					}
				}
			}
			// Tags still unfilled fall back: {+name^text} becomes text, {+'name!'} becomes two
			// apostrophes, and {+name!} becomes an empty string. Only the first tag of each form
			// is handled per call.
			if (resolvedBuffer.Contains("{+"))
			{
				// Security WebsvcFriend flag (mainly for LookUp/Save statements
				string tagValueBlock2;
				string tagValue2;
				if (Strings.FindBlock("{+", "^", ref resolvedBuffer, out tagValue2, out tagValueBlock2))
				{
					if (Strings.FindBlock(tagValue2, "}", ref resolvedBuffer, out tagValue2, out tagValueBlock2))
					{
						// Remove _expression or html only false parameter statement
						resolvedBuffer = resolvedBuffer.Replace(tagValue2, tagValueBlock2);
					}
				}
				if (Strings.FindBlock("{+'", "!'}", ref resolvedBuffer, out tagValue2, out tagValueBlock2))
				{
					// Remove _expression or html only false parameter statement
					resolvedBuffer = resolvedBuffer.Replace(tagValue2, "''");
				}
				if (Strings.FindBlock("{+", "!}", ref resolvedBuffer, out tagValue2, out tagValueBlock2))
				{
					// Remove _expression or html only false parameter statement
					resolvedBuffer = resolvedBuffer.Replace(tagValue2, "");
				}
			}
			// Without state tags there is nothing more to do.
			if (!resolvedBuffer.Contains("{="))
			{
				return;
			}
			n = 0;
			try
			{
				while (resolvedBuffer.Contains("{="))
				{
					n++;
					if (n > 1000)
					{
						throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nEndless loop detected in resolving state value block\r\n\r\n" + resolvedBuffer);
					}
					if (Strings.FindBlock("{=", "{", "}", ref resolvedBuffer, out textSwitchValueBlock, out textSwitch) == false)
					{
						break;
					}
					// Allow eval tags to have sub tags - before they are resolved
					if (textSwitch.Contains("{") && textSwitch.Contains("}") || textSwitch.Contains("##"))
					{
						// Nested tags or directives in the code are resolved first, so the code
						// itself can be built from other values.
						Parse(ref textSwitch, showErrors);
					}
					object rVB;
					if (GetStateValue(textSwitch, out rVB, showErrors))
					{
						resolvedBuffer = resolvedBuffer.Replace(textSwitchValueBlock, Strings.FormatObject(rVB));
					}
					else
					{
						// Wait for any writer currently holding the state value lists, then look again
						if (_userSessionProductItem != null)
						{
							lock (_userSessionProductItem.stateValues)
							{
							}
						}
						lock (_productItem.stateValues)
						{
						}
						if (GetStateValue(textSwitch, out rVB, showErrors))
						{
							resolvedBuffer = resolvedBuffer.Replace(textSwitchValueBlock, Strings.FormatObject(rVB));
						}
						else
						{
							// We can still get data miss matches in a thread lock on the auto grid sorting etc
							List<Schema.State.Item> references = _productItem.stateValues.items;
							lock (references)
							{
							}
							if (GetStateValue(textSwitch, out rVB, showErrors))
							{
								resolvedBuffer = resolvedBuffer.Replace(textSwitchValueBlock, Strings.FormatObject(rVB));
							}
							else
							{
								// Report a failed lookup
								string replaceReport = resolvedBuffer;
								resolvedBuffer = resolvedBuffer.Replace(textSwitchValueBlock, textSwitchValueBlock.Replace("{", "!"));
								if (_productItem == null)
								{
									throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nState Value not found {=" + textSwitch + "}\r\n\r\n" + replaceReport);
								}
								else
								{
									throw new Exception(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\nState Value not found {=" + textSwitch + "}\r\n\r\n" + this._productItem.description.getText() + "\r\n\r\n" + replaceReport);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Rethrown with only the message.
				throw new Exception(ex.Message);
			}
		}
		/// <summary>
		/// Title resolution without a query; Filter tags then resolve to empty text.
		/// </summary>
		public string UserTitleResolved( Guid userSessionID, Core core, string bufferIn)
		{
			return UserTitleResolved(userSessionID, core, bufferIn, null);
		}
		/// <summary>
		/// Replaces {*code} title tags using _UserTitleResolved. Unknown codes have their brace
		/// turned into !, so they are not matched again. Errors are logged and the partly resolved
		/// title is returned.
		/// </summary>
		public string UserTitleResolved( Guid userSessionID, Core core, string bufferIn, Query.Command.Item queryItem)
		{
			if (!bufferIn.Contains("{") || !bufferIn.Contains("}"))
			{
				return bufferIn;
			}
			string masterTitle = bufferIn;
			try
			{
				string tagValue;
				string tagValueBlock;
				int n = 0;
				// At most 1000 tags are handled before the error is logged and the title returned.
				while (masterTitle.Contains("{*"))
				{
					n++;
					if (n > 1000)
					{
						Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Endless loop detected in title values\r\n\r\n" + masterTitle);
						return masterTitle;
					}
					if (Strings.FindBlock("{*", "{", "}", ref masterTitle, out tagValueBlock, out tagValue) == false)
					{
						break;
					}
					object findValue;
					if (_UserTitleResolved( userSessionID, core, queryItem, tagValue, out findValue))
					{
						masterTitle = masterTitle.Replace(tagValueBlock, Strings.FormatObject(findValue));
					}
					else
					{
						// Changing the brace to ! lets the loop move on to the next {* tag.
						masterTitle = masterTitle.Replace(tagValueBlock, tagValueBlock.Replace("{", "!"));
					}
				}
				return masterTitle;
			}
			catch (Exception ex)
			{
				Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
				return masterTitle;
			}
		}
		/// <summary>
		/// Resolves one title code. Unlike system values, User codes are found by session ID on the
		/// given core. Product codes name the product in their last segment, and Filter codes
		/// format filter values for display. Unknown codes return false.
		/// </summary>
		private bool _UserTitleResolved( Guid userSessionID, Core core, Query.Command.Item queryItem, string code, out object value)
		{
			value = null;
			string fmt1 = "";
			string fmt2 = "";
			if (code.StartsWith("Date"))
			{
				// Date[format] and Time[format] format the current time with the bracket content.
				if (Strings.FindBlock("[", "]", ref code, out fmt2, out fmt1))
				{
					value = string.Format("{0:" + fmt1 + "}", DateTime.Now);
					return true;
				}
				switch (code)
				{
					case "Date":
						value = string.Format("{0:d}", DateTime.Now);
						return true;
					case "Date.Long":
						value = string.Format("{0:D}", DateTime.Now);
						return true;
					case "DateTime":
						value = string.Format("{0:g}", DateTime.Now);
						return true;
					case "DateTimeUtc":
						value = string.Format("{0:g}", DateTime.UtcNow);
						return true;
					case "DateTime.Long":
						value = string.Format("{0:G}", DateTime.Now);
						return true;
					case "DateTimeStamp":
						value = string.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
						return true;
					case "DateTimeUtcStamp":
						value = string.Format("{0:yyyyMMddHHmmss}", DateTime.UtcNow);
						return true;
				}
				return false;
			}
			if (code.StartsWith("Time"))
			{
				if (Strings.FindBlock("[", "]", ref code, out fmt2, out fmt1))
				{
					value = string.Format("{0:" + fmt1 + "}", DateTime.Now);
					return true;
				}
				switch (code)
				{
					case "Time":
						value = string.Format("{0:t}", DateTime.Now);
						return true;
					case "Time.Long":
						value = string.Format("{0:T}", DateTime.Now);
						return true;
				}
				return false;
			}
			if (code.StartsWith("User") && core != null)
			{
				Server.UserSession.Item userSessionIDTmp;
				// An unknown session still counts as found, with the text Invalid User.
				if (!core.server.userSession.FindID(userSessionID, out userSessionIDTmp))
				{
					value = "Invalid User";
					return true;
				}
				switch (code)
				{
					case "User":
						value = userSessionIDTmp.user.code;
						return true;
					case "User.Desc":
					case "UserDesc":
						value = userSessionIDTmp.user.description;
						return true;
					case "User.Email":
					case "UserEmail":
						value = userSessionIDTmp.user.email;
						return true;
				}
				return false;
			}
			// App. Tag
			if (code.StartsWith("Application."))
			{
				switch (code)
				{
					case "Application.Instance.Code":
						value = "";
						try
						{
							if (!galrarix.App.instance.Active())
							{
								value = galrarix.Client.Settings.EnvironmentService.serviceItem.channel.serviceCode;
							}
							else
							{
								value = galrarix.App.instance.code;
							}
						}
						catch
						{
						}
						return true;
					case "Application.Instance.Description":
						value = "";
						try
						{
							if (!galrarix.App.instance.Active())
							{
								value = galrarix.Client.Settings.EnvironmentService.serviceItem.description;
							}
							else
							{
								value = galrarix.App.instance.description;
							}
						}
						catch
						{
						}
						return true;
					case "Application.Instance.ID":
						value = galrarix.App.instance.idNo.ToString();
						return true;
					case "Application.ID":
						value = galrarix.App.ID.ToString().ToString();
						return true;
					case "Application.Version.Modified":
						if (_productItem != null && _productItem.core != null)
						{
							value = _productItem.core.client.app.version.lastModified;
						}
						else
						{
							value = new DateTime(2012, 3, 1);
						}
						return true;
					case "Application.Version":
						// Version codes here read the core that was passed in, not the resolver's
						// product, and have their own fallback literals.
						if (core != null)
						{
							value = core.client.app.version.ToString(false);
						}
						else
						{
							value = "2.8.0";
						}
						return true;
					case "Application.Version.Major":
						if (core != null)
						{
							value = core.client.app.version.major;
						}
						else
						{
							value = "2";
						}
						return true;
					case "Application.Version.Minor":
						if (core != null)
						{
							value = core.client.app.version.minor;
						}
						else
						{
							value = "8";
						}
						return true;
					case "Application.Version.Build":
						if (core != null)
						{
							value = core.client.app.version.build;
						}
						else
						{
							value = "0";
						}
						return true;
					case "Application.Version.Revision":
						if (core != null)
						{
							value = core.client.app.version.revision;
						}
						else
						{
							value = "";
						}
						return true;
				}
				return false;
			}
			if (code.StartsWith("Company."))
			{
				// Company codes need a core; an unset company record gives an empty string.
				if (core.server.company.item == null)
				{
					value = "";
					return true;
				}
				switch (code)
				{
					case "Company.Name":
						value = core.server.company.item.companyName;
						return true;
					case "Company.Email":
						value = core.server.company.item.email;
						return true;
					case "Company.Phone":
						value = core.server.company.item.phone;
						return true;
					case "Company.Fax":
						value = core.server.company.item.fax;
						return true;
					case "Company.WebSite":
						value = core.server.company.item.webSite;
						return true;
					case "Company.Address1":
						value = core.server.company.item.address1;
						return true;
					case "Company.Address2":
						value = core.server.company.item.address2;
						return true;
					case "Company.City":
						value = core.server.company.item.city;
						return true;
					case "Company.State":
						value = core.server.company.item.state;
						return true;
					case "Company.Country":
						value = core.server.company.item.country;
						return true;
				}
				return false;
			}
			if (code.StartsWith("Product."))
			{
				// Get the code or description from the last part of the code
				string productCode = Strings.MidZ(code, code.LastIndexOf(".") + 1, 100).Trim();
				// Product.<field>.<code>: the last segment is the product code and the rest picks
				// the field. For example, Product.Version.SALES looks up product SALES and then
				// switches on Product.Version. An unknown product gives an empty string.
				if (productCode.Length == 0)
				{
					value = "_*" + code + "_=??";
					return true;
				}
				galrarix.Schema.Product.Item productItem;
				if (!core.product.FindCode(productCode, out productItem))
				{
					value = "";
					return true;
				}
				switch (code.Replace("." + productCode, ""))
				{
					case "Product.ID":
						value = productItem.ID.ToString();
						return true;
					case "Product.Description":
						value = productItem.description.xntext;
						return true;
					case "Product.Name":
						value = productItem.description.xntext;
						return true;
					case "Product.Author":
						value = productItem.details.author;
						return true;
					case "Product.Company":
						value = productItem.details.company;
						return true;
					case "Product.URL":
						value = productItem.branding.url;
						return true;
					case "Product.Copyright":
						value = productItem.branding.copyRight;
						return true;
					case "Product.LastModified":
						value = Strings.FormatObject(productItem.version.lastModified);
						return true;
					case "Product.History":
						value = productItem.history;
						return true;
					case "Product.Version":
						value = productItem.version.ToString(false);
						return true;
					case "Product.VersionMajor":
						value = productItem.version.major.ToString();
						return true;
					case "Product.VersionMinor":
						value = productItem.version.minor.ToString();
						return true;
					case "Product.VersionBuild":
						value = productItem.version.build.ToString();
						return true;
					case "Product.VersionRevision":
						value = productItem.version.revision.ToString();
						return true;
				}
				return false;
			}
			if (code.StartsWith("Global.Value.") && core != null)
			{
				// Handle same for super value block [[xx|yy]]
				string replaceText;
				string replaceTemplate;
				// Global.Value.<name>[[a|b]] reads a global setting and fills %%1, %%2 and so on
				// from the [[...]] list. Placeholders with no matching entry become empty.
				if (code.EndsWith("]]") && code.Contains("[[") && Strings.FindBlock("[[", "]]", ref code, out replaceText, out replaceTemplate))
				{
					code = code.Replace("Global.Value.", "").Replace(replaceText, "").Trim();
					value = Strings.FormatObject(core.server.settings.GlobalValueFind(code.Replace("Global.Value.", "").Trim(), ""), false);
					if (value != null && value is string)
					{
						string valueReplace = value.ToString();
						string[] extention = replaceTemplate.Split('|');
						// When %%10 appears, placeholders are replaced from high to low so %%10 is
						// handled before %%1; otherwise from low to high. Either loop stops as
						// soon as no %% is left.
						if (valueReplace.Contains("%%10"))
						{
							for (int n = 100; n >= 0; n--)
							{
								if (!valueReplace.Contains("%%"))
								{
									break;
								}
								if (n < extention.Length)
								{
									valueReplace = valueReplace.Replace("%%" + (n + 1).ToString(), extention[n]);
								}
								else
								{
									valueReplace = valueReplace.Replace("%%" + (n + 1).ToString(), "");
								}
							}
						}
						else
						{
							for (int n = 0; n <= 100; n++)
							{
								if (!valueReplace.Contains("%%"))
								{
									break;
								}
								if (n < extention.Length)
								{
									valueReplace = valueReplace.Replace("%%" + (n + 1).ToString(), extention[n]);
								}
								else
								{
									valueReplace = valueReplace.Replace("%%" + (n + 1).ToString(), "");
								}
							}
						}
						value = valueReplace;
					}
					return true;
				}
				else
				{
					// Without substitutions, a value holding complete ##IF or ##SWITCH blocks is
					// parsed by a new resolver built from the query.
					value = Strings.FormatObject(core.server.settings.GlobalValueFind(code.Replace("Global.Value.", "").Trim(), ""), false);
					if (value != null && value is string)
					{
						if (value.ToString().Contains("##"))
						{
							if (value.ToString().Contains("##IF(") || value.ToString().Contains("##SWITCH("))
							{
								if (value.ToString().Contains("##END"))
								{
									Resolver prep = new Resolver(queryItem);
									string valueTemp = value.ToString();
									prep.Parse(ref valueTemp);
									value = valueTemp;
								}
							}
						}
					}
					return true;
				}
			}
			if (code.StartsWith("Filter"))
			{
				string by = "";
				// Filter codes need a query; without one they give an empty string.
				if(queryItem == null)
				{
					value = "";
					return true;
				}
				// Can't find a master table to export from - so we cant have a valid filter
				if (queryItem.details == null && new Query.Process(core).Validate(userSessionID, queryItem, Query.ValidLevel.Product, Query.ValidDetails.SetTypeDetails) == false)
				{
					// A query without details is validated first, and failing validation gives an
					// empty string.
					value = "";
					return true;
				}
				string hideAllValues = "";
				bool hideAll = false;
				bool showAllValues = false;
				// The [HideAll] and [ShowAll] flags are cut from the code and passed to the
				// formatter.
				if (code.Contains("All]"))
				{
					if (code.Contains("[HideAll]"))
					{
						hideAll = true;
						code = code.Replace("[HideAll]", "");
					}
					if (code.Contains("[ShowAll]"))
					{
						showAllValues = true;
						code = code.Replace("[ShowAll]", "");
					}
				}
				// Format ouput string
				int lenSwitch = code.ToLower().IndexOf("_format=");
				// A _format=... tail on the code is split off as the display format.
				if (lenSwitch > 0)
				{
					by = Strings.MidZ(code, lenSwitch + "_format=".Length, code.Length);
					code = Strings.MidZ(code, 0, lenSwitch);
				}
				int n = 0;
				string filter;
				string tags;
				if (Strings.FindBlock("[", "]", ref code, out tags, out filter))
				{
					// [@name] finds the filter by name, case-insensitively. A digit from 1 to 9
					// after the bracket, or 1 or 2 appended to the name, picks that value of the
					// filter. An unknown name gives an empty string.
					if (filter.StartsWith("@"))
					{
						n = -1;
						hideAllValues = "Value";
						bool found = false;
						for (int m = 0; m < queryItem.filter.items.Count; m++)
						{
							if (queryItem.filter.items[m].name.Length > 0)
							{
								if (filter.Equals("@" + queryItem.filter.items[m].name, StringComparison.OrdinalIgnoreCase))
								{
									// Exact match
									hideAllValues = "Value";
									if (code.EndsWith("]1"))
									{
										hideAllValues = "Value[1]";
									}
									else if (code.EndsWith("]2"))
									{
										hideAllValues = "Value[2]";
									}
									else if (code.EndsWith("]3"))
									{
										hideAllValues = "Value[3]";
									}
									else if (code.EndsWith("]4"))
									{
										hideAllValues = "Value[4]";
									}
									else if (code.EndsWith("]5"))
									{
										hideAllValues = "Value[5]";
									}
									else if (code.EndsWith("]6"))
									{
										hideAllValues = "Value[6]";
									}
									else if (code.EndsWith("]7"))
									{
										hideAllValues = "Value[7]";
									}
									else if (code.EndsWith("]8"))
									{
										hideAllValues = "Value[8]";
									}
									else if (code.EndsWith("]9"))
									{
										hideAllValues = "Value[9]";
									}
									n = m;
									found = true;
									break;
								}
							}
						}
						if (n == -1)
						{
							for (int m = 0; m < queryItem.filter.items.Count; m++)
							{
								if (queryItem.filter.items[m].name.Length > 0)
								{
									if (filter.Equals("@" + queryItem.filter.items[m].name + "1", StringComparison.OrdinalIgnoreCase))
									{
										hideAllValues = "Value[1]";
										n = m;
										found = true;
										break;
									}
								}
							}
						}
						if (n == -1)
						{
							for (int m = 0; m < queryItem.filter.items.Count; m++)
							{
								if (queryItem.filter.items[m].name.Length > 0)
								{
									if (filter.Equals("@" + queryItem.filter.items[m].name + "2", StringComparison.OrdinalIgnoreCase))
									{
										hideAllValues = "Value[2]";
										n = m;
										found = true;
										break;
									}
								}
							}
						}
						if (!found)
						{
							value = "";
							return true;
						}
					}
					else
					{
						// Handle index call eg [friend].value
						n = Data.ValInt(Strings.Right(filter, 1)) - 1;
						// [n] takes the index from the last character in the brackets, one-based,
						// and the text after the bracket picks the value. For example,
						// Filter[2].Value[1]_format=dd/MM picks the second filter's first value
						// and formats it with dd/MM.
						hideAllValues = Strings.MidZ(code, code.IndexOf("]") + 1, 1000);
					}
				}
				else
				{
					// Without brackets, the first filter is used, and the text after Filter plus
					// one more character names the value.
					hideAllValues = Strings.MidZ(code, "Filter".Length + 1, 1000);
				}
				if (n < 0)
				{
					n = 0;
				}
				// An index past the last filter gives an empty string.
				if (n > queryItem.filter.items.Count - 1)
				{
					value = "";
					return true;
				}
				if (hideAllValues.StartsWith("."))
				{
					hideAllValues = Strings.MidZ(hideAllValues, 1, 1000);
				}
				galrarix.Query.Command.FilterItem filterItem = queryItem.filter.items[n];
				switch (hideAllValues)
				{
					case "":
					case "Value":
						// Value without an index gives the filter's resolved display text, and
						// Value[k] gives the k-th raw value. Anything else is not found.
						value = galrarix.Query.Library.Filter.GetDisplayWindowResolvedValues(queryItem, null, filterItem, queryItem.mode, true);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					case "Value[1]":
						value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 0);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					case "Value[2]":
						value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 1);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					case "Value[3]":
						value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 2);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					case "Value[4]":
						value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 3);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					case "Value[5]":
						value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 4);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					case "Value[6]":
						value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 5);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					case "Value[7]":
						value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 6);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					case "Value[8]":
						value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 7);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					case "Value[9]":
						value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 8);
						_UserTitleResolveFormat(queryItem, filterItem, by, ref value, hideAll, showAllValues);
						break;
					default:
						return false;
				}
				return true;
			}
			if (code.StartsWith("Dictionary.") && core != null)
			{
				string key = "";
				if (code.StartsWith("Dictionary.Code."))
				{
					key = Strings.MidZ(code, "Dictionary.Code.".Length, 1000);
					// Handle same for super value block [[xx|yy]]
					string extention = "";
					string replaceText;
					string replaceKey;
					if (key.Contains("[[") && Strings.FindBlock("[[", "]]", ref key, out replaceText, out replaceKey))
					{
						// Add on optional translation ref extension - useful if under english (default is translation)
						if (replaceKey.Contains("|") == false)
						{
							replaceKey = replaceKey.Replace(",", "|");
						}
						extention = replaceKey;
						key = key.Replace(replaceText, "").Trim();
					}
					// Uses the System product's dictionary when this resolver has no product.
					galrarix.Schema.Product.Item productReference = _productItem;
					if (productReference == null)
					{
						core.product.FindCode("System", out productReference);
					}
					galrarix.Schema.Dictionary.Item dictItem;
					if (productReference.dictionary.FindCode(key, out dictItem))
					{
						// return describe value
						value = dictItem.text;
						try
						{
							// Handle localized versions
							string languageCode = "";
							Server.UserSession.Item userSessionIDTmp;
							// The language comes from the session found by ID, or from
							// _languageCodeOverride. An unknown session gives Invalid User.
							if (!core.server.userSession.FindID(userSessionID, out userSessionIDTmp))
							{
								value = "Invalid User";
								return true;
							}
							if (userSessionIDTmp != null)
							{
								if (userSessionIDTmp.language != null)
								{
									if (userSessionIDTmp.language.code.Length > 0)
									{
										languageCode = userSessionIDTmp.language.code;
									}
								}
							}
							// Force language override?
							if (_languageCodeOverride != null)
							{
								languageCode = _languageCodeOverride;
							}
							if (languageCode.Length > 0 || _languageCodeOverride != null)
							{
								foreach (galrarix.Schema.Dictionary.ItemTranslations v in dictItem.translations)
								{
									if (v.languageCode.Equals(languageCode, StringComparison.OrdinalIgnoreCase))
									{
										if (v.text.Length > 0)
										{
											value = v.text;
										}
										break;
									}
								}
							}
						}
						catch
						{
						}
						if (extention.Length > 0)
						{
							if (value.ToString().Contains("%%"))
							{
								string[] extList = extention.Split('|');
								for (int n = extList.Length - 1; n >= 0; n--)
								{
									value = value.ToString().Replace("%%" + (n + 1).ToString(), extList[n]);
								}
							}
							else
							{
								value = value.ToString() + extention;
							}
						}
						return true;
					}
					value = "(" + key + ": Dictionary key not found)";
					return true;
				}
			}
			// Caller not found
			return false;
		}
		/// <summary>
		/// Removes the bold caption markers and turns the encoded-space marker back into a space.
		/// Text without _[ is returned as is.
		/// </summary>
		public string HtmlCleanDelayedValues(string buffer)
		{
			// Clean up some HTML keywords
			if (buffer.Contains("_[") == false)
			{
				return buffer;
			}
			// Strip out _[(b)]_ _[+b)]_ markers and encoded spaces
			buffer = buffer.Replace("_[(b)]_", "").Replace("_[+b)]_", "").Replace("_[_ampnbsp_[_cln", " ");
			return buffer;
		}
		/// <summary>
		/// Formats without the HideAll and ShowAll flags.
		/// </summary>
		public bool _UserTitleResolveFormat(Query.Command.Item queryItem, Query.Command.FilterItem filterItem, string formatValue, ref object value)
		{
			return _UserTitleResolveFormat(queryItem, filterItem, formatValue, ref value, false, false);
		}
		/// <summary>
		/// Applies a display format, caption, label and encoding to a filter value in place. It
		/// returns false when there is no format and no ShowAll, when the value is null without
		/// ShowAll, or when formatting throws; otherwise it returns true.
		/// </summary>
		public bool _UserTitleResolveFormat(Query.Command.Item queryItem, Query.Command.FilterItem filterItem, string formatValue, ref object value, bool hideAll, bool showAllSet)
		{
			if (formatValue.Length == 0 && showAllSet == false)
			{
				return false;
			}
			if (value == null)
			{
				if (showAllSet)
				{
					value = "";
				}
				else
				{
					return false;
				}
			}
			// Some encoding decoding options
			int offset = 0;
			string encode = "";
			string label = "";
			string caption = "";
			try
			{
				// Named filter references {@...} in the value are resolved against the query
				// first.
				if (value.ToString().Contains("{@") && value.ToString().Contains("}"))
				{
					// Resolve any filter in the filter
					string tsValue = value.ToString();
					galrarix.Query.Library.Filter.NamedFilterResolver(queryItem, ref tsValue, true, false, false);
					value = tsValue;
				}
				// State value tags in the value, up to 20, are resolved through a new resolver
				// built from the query. Nothing happens when that resolver has no product, and
				// errors are ignored.
				if (value.ToString().Contains("{="))
				{
					// Resolve any state values/ Eval
					try
					{
						string state_ValSwitch = value.ToString();
						bool masqSwitch = state_ValSwitch.Contains("_Expression(");
						int lenSwitch = 0;
						Resolver prep = new Resolver(queryItem);
						if (prep._productItem != null)
						{
							for (int m = 0; m < 20; m++)
							{
								string textSwitch;
								string textSwitchValueBlock;
								if (Strings.FindBlock("{=", "}", ref state_ValSwitch, out textSwitchValueBlock, out textSwitch) == false)
								{
									break;
								}
								string retextSwitch = textSwitchValueBlock;
								prep.Parse(ref retextSwitch);
								state_ValSwitch = galrarix.Query.Library.Filter.ReplaceFilterValRef(queryItem, state_ValSwitch, textSwitchValueBlock, retextSwitch, false, masqSwitch, ref lenSwitch);
							}
							value = state_ValSwitch;
						}
					}
					catch
					{
					}
				}
				// Encode
				if (formatValue.StartsWith("Encode") || formatValue.StartsWith("Decode"))
				{
					// Encode/Decode support
					if (formatValue.Contains("EncodeHTML"))
					{
						// Encode and Decode keywords are collected here and applied in the finally
						// block, so they take effect on every return path, including the early
						// ones below.
						formatValue = formatValue.Replace("EncodeHTML", "");
						encode += "EncodeHTML";
					}
					if (formatValue.Contains("EncodeURL"))
					{
						formatValue = formatValue.Replace("EncodeURL", "");
						encode += "EncodeURL";
					}
					if (formatValue.Contains("EncodeJS"))
					{
						formatValue = formatValue.Replace("EncodeJS", "");
						encode += "EncodeJS";
					}
					if (formatValue.Contains("EncodeBase64"))
					{
						formatValue = formatValue.Replace("EncodeBase64", "");
						encode += "EncodeBase64";
					}
					if (formatValue.Contains("EncodeHEX"))
					{
						formatValue = formatValue.Replace("EncodeHEX", "");
						encode += "EncodeHEX";
					}
					if (formatValue.Contains("EncodeSHA1"))
					{
						formatValue = formatValue.Replace("EncodeSHA1", "");
						encode += "EncodeSHA1";
					}
					if (formatValue.Contains("EncodeSHA256"))
					{
						formatValue = formatValue.Replace("EncodeSHA256", "");
						encode += "EncodeSHA256";
					}
					// The TripleDES forms take the rest of the format as their argument, so no
					// other format is applied to that value.
					if (formatValue.Contains("EncodeTripleDES:"))
					{
						encode = formatValue;
						formatValue = "";
					}
					if (formatValue.Contains("DecodeHEX"))
					{
						formatValue = formatValue.Replace("DecodeHEX", "");
						encode += "DecodeHEX";
					}
					if (formatValue.Contains("DecodeBase64"))
					{
						formatValue = formatValue.Replace("DecodeBase64", "");
						encode += "DecodeBase64";
					}
					if (formatValue.Contains("DecodeHTML"))
					{
						formatValue = formatValue.Replace("DecodeHTML", "");
						encode += "DecodeHTML";
					}
					if (formatValue.Contains("DecodeURL"))
					{
						formatValue = formatValue.Replace("DecodeURL", "");
						encode += "DecodeURL";
					}
					if (formatValue.Contains("DecodeJS"))
					{
						formatValue = formatValue.Replace("DecodeJS", "");
						encode += "DecodeJS";
					}
					if (formatValue.Contains("DecodeTripleDES:"))
					{
						encode = formatValue;
						formatValue = "";
					}
				}
				if (formatValue.Contains("[HideAll]"))
				{
					hideAll = true;
					formatValue = formatValue.Replace("[HideAll]", "");
				}
				if (formatValue.Contains("[ShowAll]"))
				{
					showAllSet = true;
					formatValue = formatValue.Replace("[ShowAll]", "");
				}
				// [Caption=text] is cut from the format and later put in front of the value. Its
				// spaces become a marker that HtmlCleanDelayedValues turns back into spaces.
				if (formatValue.Contains("[Caption="))
				{
					offset = formatValue.IndexOf("[Caption=");
					caption = Strings.MidZ(formatValue, offset, 1000);
					offset = caption.IndexOf("]");
					if (offset > 0)
					{
						caption = Strings.MidZ(caption, 0, offset);
						formatValue = formatValue.Replace(caption + "]", "");
						caption = caption.Replace("[Caption=", "").Replace("]", "");
					}
					else
					{
						formatValue = formatValue.Replace(caption, "");
						caption = caption.Replace("[Caption=", "").Replace("]", "");
					}
					caption = caption.Replace(" ", "_[_ampnbsp_[_cln");
				}
				if (formatValue.Contains("[CaptionBold="))
				{
					offset = formatValue.IndexOf("[CaptionBold=");
					caption = Strings.MidZ(formatValue, offset, 1000);
					offset = caption.IndexOf("]");
					if (offset > 0)
					{
						caption = Strings.MidZ(caption, 0, offset);
						formatValue = formatValue.Replace(caption + "]", "");
						caption = caption.Replace("[CaptionBold=", "").Replace("]", "");
					}
					else
					{
						formatValue = formatValue.Replace(caption, "");
						caption = caption.Replace("[CaptionBold=", "").Replace("]", "");
					}
					// Bold captions are wrapped in markers that HtmlCleanDelayedValues removes.
					caption = "_[(b)]_" + caption + "_[+b)]_";
					caption = caption.Replace(" ", "_[_ampnbsp_[_cln");
				}
				// [Label=text] replaces the ... between the two ends of a range.
				if (formatValue.Contains("[Label="))
				{
					offset = formatValue.IndexOf("[Label=");
					label = Strings.MidZ(formatValue, offset, 1000);
					offset = label.IndexOf("]");
					if (offset > 0)
					{
						label = Strings.MidZ(label, 0, offset);
						formatValue = formatValue.Replace(label + "]", "");
						label = label.Replace("[Label=", "").Replace("]", "");
					}
					else
					{
						formatValue = formatValue.Replace(label, "");
						label = label.Replace("[Label=", "").Replace("]", "");
					}
					label = label.Replace(" ", "_[_ampnbsp_[_cln");
				}
				// An empty value with HideAll stays empty.
				if (value.ToString().Length == 0 & hideAll)
				{
					return true;
				}
				// Update empty values only
				if (showAllSet && value.ToString().Length == 0)
				{
					value = "<ALL>";
				}
				// Any value containing <ALL> becomes exactly <ALL>, or empty with HideAll.
				if (value.ToString().Contains("<ALL>"))
				{
					if (hideAll)
					{
						value = "";
						return true;
					}
					value = "<ALL>";
					if (caption.Length > 0)
					{
						value = caption + value.ToString();
					}
					return true;
				}
				if (formatValue.Trim().Length == 0)
				{
					if (caption.Length > 0)
					{
						value = caption + value.ToString();
					}
					return true;
				}
				// For a range a...b, each side is formatted separately, recursively, and then
				// rejoined with ... or the label.
				if (value.ToString().Contains("..."))
				{
					// Split front and rear
					object beginning = value.ToString();
					offset = beginning.ToString().IndexOf("...");
					if (offset > 0)
					{
						beginning = Strings.MidZ(beginning.ToString(), 0, offset);
						if (beginning.ToString().Length > 0)
						{
							_UserTitleResolveFormat(queryItem, filterItem, formatValue, ref beginning, hideAll, showAllSet);
						}
						object ending = Strings.MidZ(value.ToString(), offset + "...".Length, 10000);
						if (ending.ToString().Length > 0)
						{
							_UserTitleResolveFormat(queryItem, filterItem, formatValue, ref ending, hideAll, showAllSet);
						}
						value = beginning + "..." + ending;
					}
					if (label.Length > 0)
					{
						value = value.ToString().Replace("...", label);
					}
					if (caption.Length > 0)
					{
						value = caption + value.ToString();
					}
					return true;
				}
				// Format the value according to the codePath and or formatting request value
				try
				{
					// Formatting follows the filter's base data type. For other types the format
					// text decides: # or 0 means a number format, yy, MM or dd a date format, and
					// anything else a plain format string. For example, 1234.5 with #,##0.00 gives
					// 1,234.50 in an English culture.
					if (galrarix.Query.Library.Filter.GetDataTypeBase(filterItem) == Schema.Field.CalDataTypeBase.Date)
					{
						if (Data.IsDate(value, false))
						{
							value = string.Format("{0:" + formatValue + "}", Data.ValDateTime(value));
						}
						else if (value.ToString().Contains(" "))
						{
							// When the whole value does not parse, only the part from its last
							// space onward is tested and formatted, and the text before it is
							// kept.
							string formatDate = Strings.MidZ(value.ToString(), value.ToString().LastIndexOf(" "), 100);
							if (Data.IsDate(formatDate, false))
							{
								value = Strings.MidZ(value.ToString(), 0, value.ToString().LastIndexOf(" ")) + string.Format("{0:" + formatValue + "}", Data.ValDateTime(formatDate));
							}
						}
					}
					else if (galrarix.Query.Library.Filter.GetDataTypeBase(filterItem) == Schema.Field.CalDataTypeBase.Number)
					{
						if (Data.IsNumeric(value))
						{
							value = string.Format("{0:" + formatValue + "}", Data.ValDouble(value));
						}
						else if (value.ToString().Contains(" "))
						{
							string formatNumeric = Strings.MidZ(value.ToString(), value.ToString().LastIndexOf(" "), 100);
							if (Data.IsNumeric(formatNumeric))
							{
								value = Strings.MidZ(value.ToString(), 0, value.ToString().LastIndexOf(" ")) + string.Format("{0:" + formatValue + "}", Data.ValDouble(formatNumeric));
							}
						}
					}
					else if (formatValue.Contains("#") || formatValue.Contains("0"))
					{
						if (Data.IsNumeric(value))
						{
							value = string.Format("{0:" + formatValue + "}", Data.ValDouble(value));
						}
						else if (value.ToString().Contains(" "))
						{
							string formatNumeric = Strings.MidZ(value.ToString(), value.ToString().LastIndexOf(" "), 100);
							if (Data.IsNumeric(formatNumeric))
							{
								value = Strings.MidZ(value.ToString(), 0, value.ToString().LastIndexOf(" ")) + string.Format("{0:" + formatValue + "}", Data.ValDouble(formatNumeric));
							}
						}
					}
					else if (formatValue.Contains("yy") || formatValue.Contains("MM") || formatValue.Contains("dd"))
					{
						if (Data.IsDate(value, false))
						{
							value = string.Format("{0:" + formatValue + "}", Data.ValDateTime(value));
						}
						else if (value.ToString().Contains(" "))
						{
							string formatDate = Strings.MidZ(value.ToString(), value.ToString().LastIndexOf(" "), 100);
							if (Data.IsDate(formatDate, false))
							{
								value = Strings.MidZ(value.ToString(), 0, value.ToString().LastIndexOf(" ")) + string.Format("{0:" + formatValue + "}", Data.ValDateTime(formatDate));
							}
						}
					}
					else
					{
						// Case/text formatting
						try
						{
							// A format that string.Format rejects leaves the value unchanged.
							value = string.Format("{0:" + formatValue + "}", value);
						}
						catch
						{
						}
					}
					if (caption.Length > 0)
					{
						value = caption + value.ToString();
					}
					return true;
				}
				catch
				{
					// A formatting error returns false with the value as it was, but any encoding
					// is still applied in the finally block.
					return false;
				}
			}
			finally
			{
				// The transforms run in a fixed order, encodes before decodes, so combined
				// keywords are chained in this order rather than in the order they were written.
				if (encode.Length > 0 && value != null)
				{
					if (encode.Contains("EncodeTripleDES:"))
					{
						value = Data.EncryptTripleDES(encode.Replace("EncodeTripleDES:", ""), value.ToString());
					}
					if (encode.Contains("EncodeSHA1"))
					{
						value = Data.HashSHA1(value.ToString());
					}
					if (encode.Contains("EncodeSHA256"))
					{
						value = Data.HashSHA256(value.ToString());
					}
					if (encode.Contains("EncodeBase64"))
					{
						value = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value.ToString()));
					}
					if (encode.Contains("EncodeHEX"))
					{
						value = Data.HexToString(value.ToString());
					}
					if (encode.Contains("EncodeHTML"))
					{
						value = Strings.HtmlEncode(value.ToString());
					}
					if (encode.Contains("EncodeURL"))
					{
						value = Strings.UrlEncode(value.ToString());
					}
					if (encode.Contains("EncodeJS"))
					{
						value = Strings.JavaScriptEncode(value.ToString(), true);
					}
					if (encode.Contains("DecodeHEX"))
					{
						value = Data.StringToHex(value.ToString());
					}
					if (encode.Contains("DecodeBase64"))
					{
						// Base64 decoding leaves a byte array, not a string.
						value = System.Convert.FromBase64String(value.ToString());
					}
					if (encode.Contains("DecodeTripleDES:"))
					{
						value = Data.DecryptTripleDES(encode.Replace("DecodeTripleDES:", ""), value.ToString());
					}
					if (encode.Contains("DecodeHTML"))
					{
						value = Strings.HtmlDecode(value.ToString());
					}
					if (encode.Contains("DecodeURL"))
					{
						value = Strings.UrlDecode(value.ToString());
					}
					if (encode.Contains("DecodeJS"))
					{
						value = Strings.JavaScriptDecode(value.ToString());
					}
				}
			}
		}
	}
}
