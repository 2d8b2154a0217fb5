/*
 * Searches the loaded product model for a text and can rewrite the matched properties. A caller
 * sets the public option, lookIn and prop flags plus findBuffer and replaceWithBuffer, then calls
 * ExecuteFind, which walks tables and fields, client- and server-side processes, solutions and the
 * dictionary through the Find methods. Each Find method calls a Process method once per selected
 * property; in find mode that method copies the value into a buffer, tests it with InspectObject
 * and adds a Search.Item to the shared result list. ExecuteReplace later walks that list and calls
 * the same Process methods with replaceMode true, which write through ReplaceObject or by direct
 * assignment and count edits in replaceCount.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Schema.Table;
using galrarix.Types;
using galrarix.Debug;
using galrarix;

namespace galrarix.Schema.Search
{
    public class Main
    {

		/// <summary>
		/// The product whose tables, processes, solutions and dictionary are searched; it is set
		/// once by the constructor and read by every Find method and by the dictionary lookup in
		/// ReplaceObject.
		/// </summary>
		private Product.Item _productItem;

		#region public stuff
		/// <summary>
		/// Incremented by ReplaceObject and by the GUID and enum branches of the Process methods;
		/// ExecuteReplace sets it back to zero before each run, so after a run it holds that run's
		/// edit count.
		/// </summary>
		public int replaceCount = 0;
		/// <summary>
		/// The text being searched for. InspectObject and ReplaceObject read it on every call, so
		/// changing it between ExecuteFind and ExecuteReplace changes what the replace pass
		/// matches.
		/// </summary>
		public string findBuffer = "";
		/// <summary>
		/// The replacement text. It is also checked before some edits: GUID properties need it to
		/// parse as a GUID, enum properties need it to name an enum member, and most code
		/// properties reject it when it is blank.
		/// </summary>
		public string replaceWithBuffer = "";

		/// <summary>
		/// When false, matching lower-cases both sides; in ReplaceObject it also selects the
		/// looping case-insensitive replace path instead of the single-pass one.
		/// </summary>
		public bool optionMatchCase = false;

		/// <summary>
		/// Takes priority over the plain substring search: InspectObject hands the whole value to
		/// Data.SqlLike, and ReplaceObject then only prepends or appends replaceWithBuffer rather
		/// than substituting text.
		/// </summary>
		public bool optionSqlLike = false;
		public bool optionReqularExpressions = false;
		/// <summary>
		/// These two filters are tested against the enabled flag of modules, processes and solution
		/// items, and against the visible flag of tables and fields; setting both leaves nothing to
		/// match.
		/// </summary>
		public bool optionExcludeDisabled = false;
		public bool optionOnlyDisabled = false;
		/// <summary>
		/// Only InspectObject reads this: both strings pass through Strings.GroomWhiteSpace before
		/// the index search, so the match position comes from the groomed copy rather than from the
		/// original value.
		/// </summary>
		public bool optionIgnorWhiteSpace = false;
		/// <summary>
		/// Read by GetDescription: when set, description properties are matched against their
		/// resolved text from getText() instead of their raw xntext.
		/// </summary>
		public bool optionResolveDictionary = false;
		/// <summary>
		/// Checked between groups in ExecuteFind and inside the table, field, folder and solution
		/// loops, so a search can stop once the list holds at least one item, even part-way through
		/// one table's properties.
		/// </summary>
		public bool optionBreakOnFirstHit = false;
		/// <summary>
		/// Inverts InspectObject's verdict: values that would match are dropped, and values that
		/// would not match are listed with a snippet taken from their start.
		/// </summary>
		public bool optionReverseLogic = false;
		/// <summary>
		/// With optionLanguage set, dictionary text searches and replaces look at the translation
		/// whose languageCode equals optionLanguageCode, ignoring case, instead of the base text.
		/// </summary>
		public bool optionLanguage = false;
		public string optionLanguageCode = "";
		/// <summary>
		/// Anchor the search and the replace at the start or end of the value. When both are set,
		/// the StartsWith branch is tested first and wins.
		/// </summary>
		public bool optionStartsWith = false;
		public bool optionEndsWith = false;

		/// <summary>
		/// Checked before any text search in InspectObject: a value matches only if it is null or
		/// empty, or, with optionReverseLogic, only if it is not.
		/// </summary>
		public bool optionIsBlank = false;
		/// <summary>
		/// ReplaceObject tests these in this order: whole replacement first, then prefix, then
		/// suffix; the first one set decides the edit and no text search is done.
		/// </summary>
		public bool optionReplaceWhole = false;
		public bool optionReplaceAsPrefix = false;
		public bool optionReplaceAsSuffix = false;

		/// <summary>
		/// Choose which parts of the model ExecuteFind visits. lookInAll starts true, so a new
		/// instance searches everything until a caller clears it.
		/// </summary>
		public bool lookInTablesAndViews = false;
		public bool lookInSqlTables = false;
		public bool lookInSqlViews = false;
		/// <summary>
		/// Filter tables by behaviour.allowWriteBack inside FindTable; the exclude flag skips
		/// writeback tables and the only flag skips all other tables.
		/// </summary>
		public bool lookInTablesWritebackOnly = false;
		public bool lookInTablesWritebackExclude = false;
		public bool lookInFields = false;
		public bool lookInJoins = false;
		public bool lookInLookups = false;
		public bool lookInDictionary = false;
		public bool lookInProcesses = false;
		public bool lookInSolutions = false;
		public bool lookInAll = true;

		/// <summary>
		/// Choose which properties of each visited object are tested. propAll starts true, so every
		/// listed property is searched unless a caller clears it and picks specific ones.
		/// </summary>
		public bool propSql = false;
		public bool propGUID = false;
		/// <summary>
		/// Changes two things: the Find methods skip the object's own ID and still test its
		/// dictionary description IDs, and InspectObject accepts any non-empty value that is not
		/// the empty GUID's text.
		/// </summary>
		public bool propGUIDdictionaryOnly = false;
		public bool propDescription = false;
		/// <summary>
		/// Makes InspectObject accept every value it receives, so the Process methods list each
		/// description with non-empty xntext (narrowed to extension objects on extension products)
		/// and skip comments. The description object itself is stored as the item's buffer;
		/// FindDictionary returns at once in this mode.
		/// </summary>
		public bool propDescriptionConstants = false;
		public bool propCodes = false;
		public bool propScripts = false;
		public bool propComments = false;
		public bool propDataType = false;
		public bool propDataTypeSql = false;
		public bool propDataTypeSqlOriginal = false;
		public bool propSqlOriginalTableSchema = false;
		public bool propSqlOriginalTableName = false;
		public bool propSqlOriginalColumn = false;
		public bool propOther = false;
		public bool propHideCondition = false;
		public bool propDynamicChanges = false;
		public bool propFilterValidation = false;
		public bool propFieldValidation = false;
		public bool propFieldDefaults = false;
		public bool propAll = true;
		#endregion

		/// <summary>
		/// Tag stored on each Search.Item telling what kind of value its buffer holds: a GUID, free
		/// text, SQL, an enum name, script source or dictionary text.
		/// </summary>
		public enum EditType
		{
			GUID = 0,
			String = 1,
			Sql = 2,
			Enum = 3,
			CSharp = 4,
			VBasic = 5,
			Dictionary = 6
		}

		/// <summary>
		/// Identifies which property a Search.Item refers to. ExecuteReplace picks the Process
		/// method from the start of the member's name (Table, Field, Module, Process,
		/// SolutionModule, Solution, Dictionary, Folder), so a new member must begin with the
		/// prefix of the method that handles it.
		/// </summary>
		public enum FieldID
		{
			TableID = 0,
			TableCode = 1,
			TableCodeDisplay = 2,
			TableDescription = 3,
			TableDescriptionID = 4,
			TableDescriptionExt = 5,
			TableDescriptionExtID = 6,
			TableComments = 7,

			TableSqlOrginalName = 8,
			TableSqlOrginalSchema = 9,
			TableSqlName = 10,
			TableSqlWhere = 11,
			TableSqlWhereGlobal = 12,
			TableSqlJoin = 13,
			TableSqlWritebackRecord = 14,
			TableSqlWritebackDelete = 15,
			TableProcessID = 16,

			TableSuppressCondition = 17,

			FieldID = 18,
			FieldCode = 19,
			FieldCategory = 20,
			FieldDataType = 21,
			FieldDescription = 22,
			FieldDescriptionID = 23,
			FieldDescriptionExt = 24,
			FieldDescriptionExtID = 25,
			FieldComments = 26,

			FieldSqlOrginalName = 27,
			FieldSqlName = 28,
			FieldSqlDataType = 29,
			FieldSqlDataTypeOriginal = 30,
			FieldSqlJoin = 31,
			FieldLinkID = 32,
			FieldLookupLinkID = 33,
			FieldSuppressCondition = 34,

			FieldDynamicChanges = 35,
			FieldValidationMethod = 36,
			FieldValidation = 37,
			FieldDefaults1 = 38,
			FieldDefaults2 = 39,

			ModuleID = 40,
			ModuleCategory = 41,
			ModuleCode = 42,
			ModuleDescription = 43,
			ModuleComment = 44,

			ProcessID = 45,
			ProcessCategory = 46,
			ProcessCode = 47,
			ProcessDescription = 48,
			ProcessComment = 49,
			ProcessScript = 50,

			DictionaryID = 51,
			DictionaryCode = 52,
			DictionaryText = 53,

			SolutionModuleID = 54,
			SolutionModuleCategory = 55,
			SolutionModuleCode = 56,
			SolutionModuleDescription = 57,
			SolutionModuleDescriptionID = 58,
			SolutionModuleDescriptionExt = 59,
			SolutionModuleDescriptionExtID = 60,
			SolutionModuleComment = 61,

			SolutionProcessID = 62,
			SolutionProcessCategory = 63,
			SolutionProcessCode = 64,
			SolutionProcessDescription = 65,
			SolutionProcessDescriptionExt = 66,
			SolutionProcessDescriptionID = 67,
			SolutionProcessDescriptionExtID = 68,
			SolutionProcessComment = 69,
			SolutionProcessSuppressCondition = 70,

			/// <summary>
			/// These two names begin with Solution, so ExecuteReplace would route them to
			/// ProcessSolution, which has no case for them; no Find method here creates items with
			/// these IDs.
			/// </summary>
			SolutionFolderCode = 71,
			SolutionFolderDescription = 72,

			FolderID = 73,
			FolderCode = 74,
			FolderDescription = 75,
			FolderDescriptionID = 76,
			FolderComment = 77,
			FolderSuppressCondition = 78

		}

		/// <summary>
		/// Keeps the product reference; all flags keep their defaults until the caller sets them.
		/// </summary>
		public Main(Product.Item productItem)
		{
			try
			{
				_productItem = productItem;
			}
			catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
		}

		/// <summary>
		/// Runs the search groups in a fixed order (tables, processes, solutions, dictionary) into
		/// one new list. Each group is entered when lookInAll or its own flag is set; with
		/// optionBreakOnFirstHit the method returns after the first group that leaves the list
		/// non-empty.
		/// </summary>
		public List ExecuteFind()
        {
			List list = new();
			try
            {
				// Fields and joins belong to tables, so those flags also start the table pass;
				// FindTable narrows the work further by the same flags.
				if ((this.lookInAll) || (this.lookInTablesAndViews) || (this.lookInSqlTables) || (this.lookInSqlViews) || (this.lookInFields) || (this.lookInJoins))
				{
					FindTable(list);
					if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return list;
				}
				if ((this.lookInAll) || (this.lookInProcesses))
				{
					// Client-side processes are searched before server-side ones, so their hits
					// come first in the list.
					FindProcess(list, _productItem.processClientSide);
					FindProcess(list, _productItem.processServerSide);
					if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return list;
				}
				if ((this.lookInAll) || (this.lookInSolutions))
				{
					FindSolution(list, _productItem.solution);
					if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return list;
				}
				if ((this.lookInAll) || (this.lookInDictionary))
				{
					FindDictionary(list);
					if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return list;
				}

				// Returns the filled list; if any Find method throws past its own handler, the
				// error is logged and the items gathered so far are still returned.
				return list;
			}
			catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
			return list;
		}

		/// <summary>
		/// Applies the replacement to every enabled item of a list built by ExecuteFind. Each
		/// item's FieldID name picks the Process method and its parent object is cast to that
		/// method's type, which holds because the same Process method created the item with that
		/// object. Returns false only when an exception reaches the catch block.
		/// </summary>
		public bool ExecuteReplace(List list)
        {
			try
			{
				// replaceCount covers only this run; the Process methods add to it as they edit.
				this.replaceCount = 0;
				foreach (Item searchItem in list.items)
                {
					// Lets the user untick hits in the list so they are left unchanged.
					if (!searchItem.enabled) continue;

					// TABLE & FIELD
					if (searchItem.fieldID.ToString().StartsWith("Table"))
                    {
						Schema.Table.Item tableItem = (Schema.Table.Item)searchItem.parent;
						// The last argument puts ProcessTable into replace mode, so it writes to
						// tableItem and never calls InspectObject or adds to the list.
						this.ProcessTable(list, tableItem, searchItem.fieldID, true);
                    }

					else if (searchItem.fieldID.ToString().StartsWith("Field"))
					{
						Schema.Field.Item fieldItem = (Schema.Field.Item)searchItem.parent;
						this.ProcessField(list, fieldItem, searchItem.fieldID, true);
					}

					// PROCESS
					else if (searchItem.fieldID.ToString().StartsWith("Module"))
					{
						Schema.Process.Module moduleItem = (Schema.Process.Module)searchItem.parent;
						this.ProcessModule(list, moduleItem, searchItem.fieldID, true);
					}

					else if (searchItem.fieldID.ToString().StartsWith("Process"))
                    {
						Schema.Process.Item processItem = (Schema.Process.Item)searchItem.parent;
						this.ProcessProcess(list, processItem, searchItem.fieldID, true);
					}

					// SOLUTION
					else if (searchItem.fieldID.ToString().StartsWith("SolutionModule"))
					{
						// This test must stay before the plain Solution test: every SolutionModule
						// name also starts with Solution and would otherwise be sent to
						// ProcessSolution.
						Schema.Solution.Module moduleItem = (Schema.Solution.Module)searchItem.parent;
						this.ProcessSolutionModule(list, moduleItem, searchItem.fieldID, true);
					}


					else if (searchItem.fieldID.ToString().StartsWith("Solution"))
					{
						Schema.Solution.Item processItem = (Schema.Solution.Item)searchItem.parent;
						this.ProcessSolution(list, processItem, searchItem.fieldID, true);
					}

					// DICTIONARY
					else if (searchItem.fieldID.ToString().StartsWith("Dictionary"))
					{
						Schema.Dictionary.Item dictionaryItem = (Schema.Dictionary.Item)searchItem.parent;
						this.ProcessDictionary(list, dictionaryItem, searchItem.fieldID, true);
					}

					// FOLDER
					else if (searchItem.fieldID.ToString().StartsWith("Folder"))
                    {
						Schema.Folder.Item folderItem = (Schema.Folder.Item)searchItem.parent;
						// The prefix, parent code and parent are passed empty or null because
						// ProcessFolder uses them only to describe a found item; in replace mode
						// it returns before reaching that code.
						this.ProcessFolder(list, folderItem, "", "", null, searchItem.fieldID, true);
					}
				}

				return true;
			}
			catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
			return false;
		}


		/// <summary>
		/// Decides whether one property value counts as a hit and fills section with a short
		/// excerpt for display. Checks run in a fixed order: constants mode, blank test, null, SQL
		/// LIKE, empty search text, empty value, GUID test, then the positional search and the
		/// reverse-logic flip. Any exception is logged and reported as no hit.
		/// </summary>
		public bool InspectObject(string buffer, out string section)
		{
			section = "";
			try
			{
				// In this mode the Process methods have already filtered the descriptions, so
				// every value that reaches this point is accepted with an empty section.
				if (this.propDescriptionConstants) return true;

				// Blank
				if (this.optionIsBlank)
                {
					// The blank test comes before the null check so that null values count as
					// blank here instead of being rejected.
					if (this.optionReverseLogic)
					{
						if ((buffer == null) || (buffer.Length == 0)) return false;
						return true;
					}
                    else
                    {
						if ((buffer == null) || (buffer.Length == 0)) return true;
						return false;
                    }
                }

				// Inspect
				if (buffer == null) return false;

				// In LIKE mode the whole value is used as the excerpt. With reverse logic, a value
				// that fails the pattern is the hit.
				if (this.optionSqlLike)
				{
					if (this.optionReverseLogic)
					{
						if (Data.SqlLike(this.findBuffer, buffer)) return false;
						section = buffer;
						return true;
					}
					if (Data.SqlLike(this.findBuffer, buffer))
					{
						section = buffer;
						return true;
					}
					return false;
				}
				
				else
				{
					// An empty search text matches only empty values, or with reverse logic only
					// non-empty ones. This also keeps an empty string away from IndexOf below,
					// which would match at position 0.
					if (findBuffer.Length == 0)
					{
						if (this.optionReverseLogic)
						{
							if (buffer.Length > 0)
							{
								section = buffer;
								return true;
							}
							return false;
						}
						else
                        {
							if (buffer.Length == 0) return true;
							return false;
						}
					}

					// From here on the search text is non-empty, so an empty value can never
					// contain it.
					if (buffer.Length == 0) return false;
					// In this mode any non-empty value that is not the empty GUID's text is a hit,
					// whatever findBuffer holds; reverse logic keeps only the empty GUID. The
					// search text itself is not compared.
					if (this.propGUIDdictionaryOnly)
                    {
						if (this.optionReverseLogic)
						{
							if(!buffer.Equals(Guid.Empty.ToString())) return false;
							return true;
						}
						else
							if (buffer.Equals(Guid.Empty.ToString())) return false;

						return true;
                    }
					
					// A pos of -1 means no hit. Example, case-insensitive: buffer "dbo.Customer",
					// findBuffer "cust" gives "dbo.customer".IndexOf("cust") = 4.
					int pos = 0;
					if (this.optionMatchCase)
					{
						if (this.optionIgnorWhiteSpace)
                        {
							// Whitespace is groomed on both sides before searching, so spacing
							// differences between value and search text do not block a match.
							pos = Strings.GroomWhiteSpace(buffer).IndexOf(Strings.GroomWhiteSpace(this.findBuffer));
                        }
						else if (this.optionStartsWith)
                        {
							// The value must begin with the search text; pos is then the first
							// index of it, which is 0.
							pos = -1;	
							if (buffer.StartsWith(this.findBuffer)) pos = buffer.IndexOf(this.findBuffer);
						}
						else if (this.optionEndsWith)
						{
							// LastIndexOf gives the position of the trailing copy: buffer "abcabc"
							// with findBuffer "abc" passes EndsWith and gives pos 3, not 0.
							pos = -1;
							if (buffer.EndsWith(this.findBuffer)) pos = buffer.LastIndexOf(this.findBuffer);
						}

						else
						{
							pos = buffer.IndexOf(this.findBuffer);
						}
					}
					else
                    {
						if (this.optionIgnorWhiteSpace)
						{
							// Each branch repeats the matching mode above but lower-cases both
							// strings first, or uses OrdinalIgnoreCase for the anchored tests.
							pos = Strings.GroomWhiteSpace(buffer.ToLower()).IndexOf(Strings.GroomWhiteSpace(this.findBuffer.ToLower()));
						}
						else if (this.optionStartsWith)
						{
							pos = -1;
							if (buffer.StartsWith(this.findBuffer, StringComparison.OrdinalIgnoreCase)) pos = buffer.ToLower().IndexOf(findBuffer.ToLower());
						}
						else if (this.optionEndsWith)
						{
							pos = -1;
							if (buffer.EndsWith(this.findBuffer, StringComparison.OrdinalIgnoreCase)) pos = buffer.ToLower().LastIndexOf(findBuffer.ToLower());
						}
						else
						{
							pos = buffer.ToLower().IndexOf(this.findBuffer.ToLower());
						}
					}
					
					// With reverse logic a found position rejects the value, and a miss lists it
					// with an excerpt from the start, since there is no match position to centre
					// on.
					if (this.optionReverseLogic)
                    {
						if (pos >= 0) return false;
						section = Strings.MidZ(buffer, 0, 100);
					}
                    else
                    {
						if (pos < 0) return false;
						// Asks MidZ for 100 characters starting ten before the match, so the
						// excerpt shows some text before the hit; in the earlier example pos 4
						// gives a start of -6.
						section = Strings.MidZ(buffer, pos - 10, 100);
					}
					return true;
				}
			}
			catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
			return false;
		}

		/// <summary>
		/// Rewrites one string property passed by reference and returns true when it changed it.
		/// Whole, prefix and suffix modes are tried before any search. With match case the value is
		/// replaced in one pass, apart from three special search texts; without it a loop replaces
		/// occurrences in their actual casing. Exceptions are logged and give false.
		/// </summary>
		public bool ReplaceObject(ref string buffer)
        {
			try
			{
				// Replace mode
				if (this.optionReplaceWhole)
                {
					
					// Whole replacement runs before the null check, so a null value is also
					// overwritten.
					buffer = this.replaceWithBuffer;
					this.replaceCount++;
					return true;
				}

				// if empty
				if (buffer == null) return false;

				// Example: buffer "Name", replaceWithBuffer "Old" gives "OldName", with no search
				// for findBuffer.
				if (this.optionReplaceAsPrefix)
				{
					buffer = this.replaceWithBuffer + buffer;
					this.replaceCount++;
					return true;
				}

				if (this.optionReplaceAsSuffix)
				{
					buffer = buffer + this.replaceWithBuffer;
					this.replaceCount++;
					return true;
				}

				// An empty search text treats the whole value as the hit, so the value is replaced
				// outright.
				if (findBuffer.Length == 0)
				{
					buffer = replaceWithBuffer;
					this.replaceCount++;
					return true;
				}

				// SQL LIKE
				if (this.optionSqlLike)
				{
					// A LIKE pattern gives no position to substitute at, so the replacement is
					// appended when EndsWith is set and prepended in every other case.
					if(this.optionStartsWith)
                    {
						buffer = this.replaceWithBuffer + buffer;
                    }
					else if(this.optionEndsWith)
					{
						buffer = buffer + this.replaceWithBuffer;
					}
					else
                    {
						buffer = this.replaceWithBuffer + buffer;
					}
					this.replaceCount++;
					return true;
				}

				// parse
				int pos = 0;
				// Case-sensitive path: finds the first position once and returns false if the text
				// is absent, then chooses between the special block edits and a plain
				// substitution.
				if (this.optionMatchCase)
				{
					if (this.optionStartsWith)
					{
						pos = -1;
						if (buffer.StartsWith(this.findBuffer)) pos = buffer.IndexOf(this.findBuffer);
					}
					else if (this.optionEndsWith)
					{
						pos = -1;
						if (buffer.EndsWith(this.findBuffer)) pos = buffer.LastIndexOf(this.findBuffer);
					}
					else
					{
						pos = buffer.IndexOf(this.findBuffer);
					}

					// When StartsWith or EndsWith is set this also fails unless the value is
					// anchored at that end.
					if (pos < 0) return false;

					if ((findBuffer.Equals("/*")) && (buffer.Contains("/*")) && (buffer.Contains("*/")))
					{
						// This is specialist function only used with the  Writeback_sql script to remove the commented clauseFilter
						string found, buffer1;
						// FindBlock locates the text between the given opening and closing
						// markers; the block text it returns in buffer1 is then removed from the
						// value.
						if (Strings.FindBlock("/*", "*/", ref buffer, out buffer1, out found))
						{
							buffer = buffer.Replace(buffer1, "");
							this.replaceCount++;
						}
					}

					else if(findBuffer.Equals("{_Connect.Platform}"))
                    {
						// Rewrites the platform conditional blocks: the MsSQL block is swapped for
						// its found content, and the PostgreSQL, HANA and Oracle blocks are
						// removed. The four lookups run in sequence on the already-edited buffer,
						// and a platform whose block is absent is skipped.
						string found, buffer1;

						int replaceCount = 0;
						if (Strings.FindBlock($"##IF( {{_Connect.Platform}}=\"MsSQL\" )", "##ENDIF", ref buffer, out buffer1, out found))
						{
							buffer = buffer.Replace(buffer1, found);
							replaceCount++;
						}

						if (Strings.FindBlock($"##IF( {{_Connect.Platform}}=\"PostgreSQL\" )", "##ENDIF", ref buffer, out buffer1, out found))
						{
							buffer = buffer.Replace(buffer1, "");
							replaceCount++;
						}

						if (Strings.FindBlock($"##IF( {{_Connect.Platform}}=\"HANA\" )", "##ENDIF", ref buffer, out buffer1, out found))
						{
							buffer = buffer.Replace(buffer1, "");
							replaceCount++;
						}

						if (Strings.FindBlock($"##IF( {{_Connect.Platform}}=\"Oracle\" )", "##ENDIF", ref buffer, out buffer1, out found))
						{
							buffer = buffer.Replace(buffer1, "");
							replaceCount++;
						}
					}

					else if (findBuffer.Equals("{_Dictionary.Code"))
					{
						string found, buffer1;
						// Finds one dictionary code reference and replaces it with the dictionary
						// entry's text when the code exists, or with the bare code when it does
						// not. Only the first block FindBlock returns is handled per call.
						if (Strings.FindBlock($"{{_Dictionary.Code.", "}", ref buffer, out buffer1, out found))
						{
							string suffix = "";
							string foundItem = found;

							// new to strip potential indexer 
							if (foundItem.Contains("[["))
                            {
								// An indexer after the code is split off and kept as a suffix.
								// Example: found "ABC[[x]]" gives foundItem "ABC" (the part before
								// the first '['), and suffix is "[[x]]" with the brackets
								// stripped, so "x".
								foundItem = Strings.MidZ(foundItem, 0, foundItem.IndexOf("["));
								suffix = found.Replace(foundItem, "").Replace("[[", "").Replace("]]", "");
							}

							// now original
							foundItem = foundItem.Trim();
							// Percent signs and slashes are stripped before the lookup so the code
							// matches the form stored in the dictionary.
							foundItem = foundItem.Replace("%", "").Replace("/", "");

							// Uses the product's dictionary, which is why this class keeps
							// _productItem for replacement as well as for search.
							if (_productItem.dictionary.FindCode(foundItem, out Schema.Dictionary.Item dictionaryItem))
							    buffer = buffer.Replace(buffer1, dictionaryItem.text + suffix);
							else
								buffer = buffer.Replace(buffer1, foundItem + suffix);

							this.replaceCount++;
						}
					}

					else
					{
						if (this.optionStartsWith)
						{
							// The anchored replaces change one occurrence; the default replaces
							// every case-sensitive occurrence through string.Replace and adds one
							// to replaceCount however many there were.
							buffer = Strings.ReplaceFirst(buffer, this.findBuffer, this.replaceWithBuffer);
						}
						else if (this.optionEndsWith)
						{
							buffer = Strings.ReplaceLast(buffer, this.findBuffer, this.replaceWithBuffer);
						}
						else
						{
							buffer = buffer.Replace(this.findBuffer, this.replaceWithBuffer);
						}
						this.replaceCount++;
					}
				}
                else
                {

					// Case-insensitive path. Each pass finds the next occurrence, reads its actual
					// casing from the value and replaces that exact text. The loop ends when no
					// occurrence remains, when the replacement itself contains the found text, or
					// after 10000 passes. Each pass adds one to replaceCount.
					for (int loops=0; loops<10000; loops++)
					{						
						if (this.optionStartsWith)
						{
							pos = -1;
							if (buffer.StartsWith(this.findBuffer, StringComparison.OrdinalIgnoreCase)) pos = buffer.ToLower().IndexOf(findBuffer.ToLower());
						}
						else if (this.optionEndsWith)
						{
							pos = -1;
							if (buffer.EndsWith(this.findBuffer, StringComparison.OrdinalIgnoreCase)) pos = buffer.ToLower().LastIndexOf(findBuffer.ToLower());
						}
						else
						{
							pos = buffer.ToLower().IndexOf(this.findBuffer.ToLower());
						}

						if (pos < 0) return false;
						this.replaceCount++;
						
						// string.Replace is case-sensitive, so the real-cased text is cut out
						// first. Example: buffer "CUSTOMER cust", find "Cust", replace "Client":
						// pass one replaces "CUST" giving "ClientOMER cust", pass two replaces
						// "cust" giving "ClientOMER Client", and replaceCount rises by two.
						string found = Strings.MidZ(buffer, pos, findBuffer.Length);
						if (this.optionStartsWith)
						{
							buffer = Strings.ReplaceFirst(buffer, found, this.replaceWithBuffer);
						}
						else if (this.optionEndsWith)
						{
							buffer = Strings.ReplaceLast(buffer, found, this.replaceWithBuffer);
						}
						else
						{
							// Replaces every copy with this exact casing; other casings are picked
							// up on later passes.
							buffer = buffer.Replace(found, this.replaceWithBuffer);
						}

						// if new string also contains the search string well be in enless loop
						if (this.replaceWithBuffer.ToLower().Contains(found.ToLower())) break;
					}

				}

				return true;
			}
			catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
			return false;
		}

		/// <summary>
		/// Find-mode shortcut used by the Find methods; the four-argument form with true is used by
		/// ExecuteReplace.
		/// </summary>
		public bool ProcessDictionary(List list, Schema.Dictionary.Item dictionaryItem, FieldID fieldID)
		{
			return ProcessDictionary(list, dictionaryItem, fieldID, false);
		}

		/// <summary>
		/// Handles one dictionary property. In find mode it copies the ID, code or text (or the
		/// selected language's translation) into buffer, tests it with InspectObject and adds an
		/// item labelled with the entry's code and text. In replace mode it edits the entry and
		/// returns without adding anything. Unknown FieldID values return false.
		/// </summary>
		public bool ProcessDictionary(List list, Schema.Dictionary.Item dictionaryItem, FieldID fieldID, bool replaceMode)
		{
			string buffer = "";
			string description = "";
			string section = "";
			EditType editType = EditType.Dictionary;

			switch (fieldID)
			{
				case FieldID.DictionaryID:
					// GUID properties are replaced by assignment, not by ReplaceObject: the new
					// value must parse as a GUID and the whole ID is overwritten.
					if (!replaceMode)
					{
						description = "Dictionary ID";
						buffer = dictionaryItem.ID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						dictionaryItem.ID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.DictionaryCode:
					if (!replaceMode)
					{
						description = "Dictionary Code";
						buffer = dictionaryItem.code;
					}
					else
					{
						// A blank replacement is refused so the code cannot be emptied; the other
						// checks are left to ReplaceObject.
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						return ReplaceObject(ref dictionaryItem.code);
					}
					break;

				case FieldID.DictionaryText:

					if (!replaceMode)
					{
						if (!this.optionLanguage)
						{
							description = "Dictionary Text";
							buffer = dictionaryItem.text;
							editType = EditType.Dictionary;
						}
						else
						{
							// Entries without translations cannot match in language mode; the same
							// holds when no translation has the chosen code.
							if (dictionaryItem.translations == null) return false;

							// search through languages
							bool found = false;
							// Only the first translation whose code matches, ignoring case, is
							// searched; later duplicates are ignored.
							foreach (Schema.Dictionary.ItemTranslations translations in dictionaryItem.translations)
							{
								if (translations.languageCode.Equals(this.optionLanguageCode, StringComparison.OrdinalIgnoreCase))
								{
									found = true;
									description = "Dictionary " + this.optionLanguageCode;
									buffer = translations.text;
									editType = EditType.Dictionary;
									break;
								}
							}
							if (!found) return false;
						}

					}
					else
					{
						if (!this.optionLanguage)
						{
							// Replace mode uses the same language choice as find mode, so an item
							// found in a translation is edited in that translation.
							return ReplaceObject(ref dictionaryItem.text);
						}
						else
						{
							if (dictionaryItem.translations == null) return false;
							foreach (Schema.Dictionary.ItemTranslations translations in dictionaryItem.translations)
							{
								if (translations.languageCode.Equals(this.optionLanguageCode, StringComparison.OrdinalIgnoreCase))
								{
									return ReplaceObject(ref translations.text);
								}
							}
							return false;
						}
					}
					break;

				default:
					return false;
			}

			if (this.InspectObject(buffer, out section))
			{
				// The display text for the result is the entry's code and base text, not the
				// translation that matched.
				string text = $"[{dictionaryItem.code}] / {dictionaryItem.text}";
				string iconKey = "Dictionary";
				Search.Item item = new Search.Item(
					fieldID,
					editType,
					dictionaryItem,
					text,
					iconKey,
					buffer,
					description,
					section);

				list.items.Add(item);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Walks every dictionary entry and tests its ID, code and text according to the prop
		/// flags. Returns false immediately in constants mode, because dictionary entries are not
		/// descriptions.
		/// </summary>
		public bool FindDictionary(List list)
        {
			try
			{
				if (this.propDescriptionConstants) return false;

				foreach (Schema.Dictionary.Item dictionaryItem in _productItem.dictionary.items)
				{
					if ((lookInAll) || (lookInDictionary))
					{
						if ((this.propAll) || (this.propGUID))
						{
							this.ProcessDictionary(list, dictionaryItem, FieldID.DictionaryID);
						}
						
						if ((this.propAll) || (this.propCodes))
						{
							this.ProcessDictionary(list, dictionaryItem, FieldID.DictionaryCode);
						}

						if ((this.propAll) || (this.propDescription))
						{
							this.ProcessDictionary(list, dictionaryItem, FieldID.DictionaryText);
						}
					}
				}

				return true;
			}
			catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
			return false;
		}

		/// <summary>
		/// Find-mode shortcut to the four-argument overload with replaceMode false.
		/// </summary>
		public bool ProcessModule(List list, Schema.Process.Module moduleItem, FieldID dataID)
        {
			return ProcessModule(list, moduleItem, dataID, false);
		}
		/// <summary>
		/// Handles one property of a process module: its ID, category, code, description or
		/// comment. Found items have their description suffixed with the module's tier, taken from
		/// moduleItem.parent, so a module without a parent list would fail here.
		/// </summary>
		public bool ProcessModule(List list, Schema.Process.Module moduleItem, FieldID fieldID, bool replaceMode)
        {
			string buffer = "";
			string description = "";
			string section = "";
			EditType editType = EditType.String;

			switch (fieldID)
			{
				case FieldID.ModuleID:
					if (!replaceMode)
					{
						description = "Module ID";
						buffer = moduleItem.ID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						moduleItem.ID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.ModuleCategory:
					if (!replaceMode)
					{
						description = "Module Category";
						buffer = moduleItem.category.ToString();
						editType = EditType.Enum;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						// The category is replaced by name: the first enum member whose name
						// equals the replacement, ignoring case, is assigned; any other text
						// leaves the category unchanged and returns false.
						foreach (Schema.Process.Module.ModCategory modCategory in (Schema.Process.Module.ModCategory[])Enum.GetValues(typeof(Schema.Process.Module.ModCategory)))
						{
							if (modCategory.ToString().ToLower().Equals(replaceWithBuffer.ToLower()))
							{
								this.replaceCount++;
								moduleItem.category = modCategory;
								return true;
							}
						}
						return false;
					}
					break;

				case FieldID.ModuleCode:
					if (!replaceMode)
					{
						description = "Module Code";
						buffer = moduleItem.code;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						return ReplaceObject(ref moduleItem.code);
					}
					break;

				case FieldID.ModuleDescription:
					// Descriptions and comments are left out in constants mode, because module
					// descriptions here are plain strings rather than dictionary-backed
					// descriptions.
					if (this.propDescriptionConstants) return false;

					if (!replaceMode)
					{
						description = "Module Description";
						buffer = moduleItem.description;
					}
					else
					{
						return ReplaceObject(ref moduleItem.description);
					}
					break;

				case FieldID.ModuleComment:
					if (this.propDescriptionConstants) return false;

					if (!replaceMode)
					{
						description = "Module Comments";
						buffer = moduleItem.comment;
					}
					else
					{
						return ReplaceObject(ref moduleItem.comment);
					}
					break;

				default:
					return false;
			}

			if (this.InspectObject(buffer, out section))
			{
				// The result text shows the module's code and comment.
				string text = $"{moduleItem.code} / {moduleItem.comment}";
				string iconKey = moduleItem.GetIconKey();
				if (moduleItem.parent.tier == Schema.Process.Tier.ClientSide)
                {
					description += " (Client Side)";
				}
                else
                {
					description += " (Server Side)";
				}

				Search.Item item = new Search.Item(
					fieldID,
					editType,
					moduleItem,
					text,
					iconKey,
					buffer,
					description,
					section);

				list.items.Add(item);
				return true;
			}
			return false;
		}

		public bool ProcessProcess(List list, Schema.Process.Item processItem, FieldID dataID)
		{
			return ProcessProcess(list, processItem, dataID, false);
		}
		/// <summary>
		/// Handles one property of a process: ID, category, code, description, comment or script.
		/// Found items are labelled with the parent module and process codes and suffixed with the
		/// parent's tier.
		/// </summary>
		public bool ProcessProcess(List list, Schema.Process.Item processItem, FieldID fieldID, bool replaceMode)
		{
			EditType editType = EditType.String;
			string buffer = "";
			string description = "";
			string section = "";
			
			switch (fieldID)
            {
				case FieldID.ProcessID:
					if (!replaceMode)
					{
						description = "Process ID";
						buffer = processItem.ID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						processItem.ID = Data.ValGuid(this.replaceWithBuffer);
						return true;
							
					}
					break;

				case FieldID.ProcessCategory:
					if (!replaceMode)
					{
						description = "Process Category";
						buffer = processItem.category.ToString();
						editType = EditType.Enum;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;

						foreach (Schema.Process.Item.Category type in (Schema.Process.Item.Category[])Enum.GetValues(typeof(Schema.Process.Item.Category)))
						{
							if (type.ToString().ToLower().Equals(replaceWithBuffer.ToLower()))
							{
								this.replaceCount++;
								processItem.category = type;
								return true;
							}
						}
						return false;
					}
					break;

				case FieldID.ProcessCode:
					if (!replaceMode)
					{
						description = "Process Code";
						buffer = processItem.code;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						return this.ReplaceObject(ref processItem.code);
					}
					break;

				case FieldID.ProcessDescription:
					if (this.propDescriptionConstants) return false;

					if (!replaceMode)
					{
						description = "Process Description";
						buffer = processItem.description;
					}
					else
					{
						return this.ReplaceObject(ref processItem.description);
					}
					break;

				case FieldID.ProcessComment:
					if (this.propDescriptionConstants) return false;

					if (!replaceMode)
					{
						description = "Process Comments";
						buffer = processItem.comment;
					}
					else
					{
						return this.ReplaceObject(ref processItem.comment);
					}
					break;

				case FieldID.ProcessScript:
					if (!replaceMode)
					{
						description = "Process Buffer";
						// The script's EditType and label follow the process category; for None
						// the generic label "Process Buffer" and String are kept.
						switch (processItem.category)
						{
							case Schema.Process.Item.Category.SqlCommand:
								editType = EditType.Sql;
								description = "Process SQL Command";
								break;
							case Schema.Process.Item.Category.SqlStateValues:
								editType = EditType.Sql;
								description = "Process State Values";
								break;
							case Schema.Process.Item.Category.StateValue:
								editType = EditType.String;
								description = "Process Value State";
								break;
							case Schema.Process.Item.Category.VBasic:
								editType = EditType.VBasic;
								description = "Process VBasic";
								break;
							case Schema.Process.Item.Category.CSharp:
								editType = EditType.CSharp;
								description = "Process CSharp";
								break;
							case Schema.Process.Item.Category.None:
								break;
						}
						buffer = processItem.script;
					}
					else
					{
						return this.ReplaceObject(ref processItem.script);
					}
					break;
					
				default:
					return false;
			}

			if (this.InspectObject(buffer, out section))
			{
				string text = $"[{processItem.parent.code}:{processItem.code}] {processItem.description}";
				if (processItem.parent.tier == Schema.Process.Tier.ClientSide)
                {
					description += " (Client Side)";
				}
				else
				{
					description += " (Server Side)";
				}
				string iconKey = processItem.GetIconKey();
				Search.Item item = new Search.Item(
					fieldID,
					editType,
					processItem,
					text,
					iconKey,
					buffer,
					description,
					section);

				list.items.Add(item);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Searches one process list (client or server side): each module's own properties, then
		/// every process gathered from the module hierarchy, then the module's folders. Enabled
		/// filters apply to modules and processes but not to folders.
		/// </summary>
		public bool FindProcess(List list, Schema.Process.List processList)
		{
			try
			{
				foreach (Schema.Process.Module moduleItem in processList.modules)
				{
					// A skipped module also skips all of its processes and folders.
					if ((this.optionExcludeDisabled) && (!moduleItem.enabled)) continue;
					if ((this.optionOnlyDisabled) && (moduleItem.enabled)) continue;

					if ((lookInAll) || (lookInProcesses))
					{
						if ((this.propAll) || (this.propGUID))
						{
							this.ProcessModule(list, moduleItem, FieldID.ModuleID);
						}

						if ((this.propAll) || (this.propDataType))
						{
							this.ProcessModule(list, moduleItem, FieldID.ModuleCategory);
						}

						if ((this.propAll) || (this.propCodes))
						{
							this.ProcessModule(list, moduleItem, FieldID.ModuleCode);
						}

						if ((this.propAll) || (this.propDescription))
						{
							this.ProcessModule(list, moduleItem, FieldID.ModuleDescription);
						}

						if ((this.propAll) || (this.propComments))
						{
							this.ProcessModule(list, moduleItem, FieldID.ModuleComment);
						}

						List<Schema.Process.Item> processList0 = new();
						// Collects every process under the module's hierarchy nodes into a fresh
						// list, which is then walked like a flat collection.
						moduleItem.GetProcessEventsRecursive(ref moduleItem.hierarchy.nodes, ref processList0, false);

						foreach (Schema.Process.Item processItem in processList0)
						{
							if ((this.optionExcludeDisabled) && (!processItem.enabled)) continue;
							if ((this.optionOnlyDisabled) && (processItem.enabled)) continue;

							if ((this.propAll) || (this.propGUID))
							{
								this.ProcessProcess(list, processItem, FieldID.ProcessID);
							}

							if ((this.propAll) || (this.propCodes))
							{
								this.ProcessProcess(list, processItem, FieldID.ProcessCode);
							}

							if ((this.propAll) || (this.propDataType))
							{
								this.ProcessProcess(list, processItem, FieldID.ProcessCategory);
							}

							if ((this.propAll) || (this.propDescription))
							{
								this.ProcessProcess(list, processItem, FieldID.ProcessDescription);
							}

							if ((this.propAll) || (this.propComments))
							{
								this.ProcessProcess(list, processItem, FieldID.ProcessComment);
							}

							// Scripts are tested only for categories that hold one: SQL-style
							// categories need propSql or propAll, while VBasic and CSharp need
							// propScripts or propAll; None is skipped.
							switch (processItem.category)
							{
								case galrarix.Schema.Process.Item.Category.None:
									// nothing to do
									break;

								case galrarix.Schema.Process.Item.Category.SqlCommand:
								case galrarix.Schema.Process.Item.Category.SqlStateValues:
								case galrarix.Schema.Process.Item.Category.StateValue:
									if ((!this.propAll) && (!this.propSql)) break;
									this.ProcessProcess(list, processItem, FieldID.ProcessScript);
									break;

								case galrarix.Schema.Process.Item.Category.VBasic:
								case galrarix.Schema.Process.Item.Category.CSharp:
									if ((this.propAll) || (this.propScripts))
									{
										this.ProcessProcess(list, processItem, FieldID.ProcessScript);
									}
									break;
							}
						}

						// Folder
						List<galrarix.Schema.Hierarchy.Node> hierarchyList = moduleItem.hierarchy.GetFlatList(galrarix.Schema.Hierarchy.Category.Folder);
						// Each folder node in the module's hierarchy is tested with the prefix
						// "Process" and the module code, so results show which module owns the
						// folder.
						galrarix.Schema.Folder.Item folderItem = null;
						foreach (galrarix.Schema.Hierarchy.Node hierarchyNode in hierarchyList)
						{
							if (hierarchyNode.folder != null)
							{
								folderItem = hierarchyNode.folder;

								if ((this.propAll) || (this.propGUID))
								{
									this.ProcessFolder(list, folderItem, "Process", moduleItem.code, moduleItem, FieldID.FolderID, false);
								}

								if ((this.propAll) || (this.propCodes))
								{
									this.ProcessFolder(list, folderItem, "Process", moduleItem.code, moduleItem, FieldID.FolderCode, false);
								}

								if ((this.propAll) || (this.propDescription))
								{
									this.ProcessFolder(list, folderItem, "Process", moduleItem.code, moduleItem, FieldID.FolderDescription, false);
								}

								if ((this.propAll) || (this.propComments))
								{
									this.ProcessFolder(list, folderItem, "Process", moduleItem.code, moduleItem, FieldID.FolderComment, false);
								}
							}
						}
					}
				}
				return true;
			}
			catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
			return false;
		}

		/// <summary>
		/// Returns the text matched for a description: the resolved text when
		/// optionResolveDictionary is set, otherwise the raw xntext.
		/// </summary>
		public string GetDescription(galrarix.Schema.Description description)
        {
			if (this.optionResolveDictionary) return description.getText();
			return description.xntext;
        }

		/// <summary>
		/// Handles one folder property: ID, code, description, description ID, comment or hide
		/// condition. prefixDescription and parentCode only shape the result's label and text;
		/// parent is not read by this method.
		/// </summary>
		public bool ProcessFolder(List list, Schema.Folder.Item folderItem, string prefixDescription, string parentCode, object parent, FieldID fieldID, bool replaceMode)
		{
			// Declared as object because in constants mode the description object itself is
			// stored; it is turned into a string only for InspectObject.
			object buffer = "";
			string description = "";
			string section = "";
			EditType editType = EditType.String;

			switch (fieldID)
			{
				case FieldID.FolderID:
					if (!replaceMode)
					{
						description = prefixDescription + " Folder ID";
						buffer = folderItem.ID.ToString()	;
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						folderItem.ID = Data.ValGuid(this.replaceWithBuffer);
						return true;

					}
					break;

				case FieldID.FolderCode:
					if (!replaceMode)
					{
						description = prefixDescription + " Folder Code";
						buffer = folderItem.code;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						return ReplaceObject(ref folderItem.code);
					}
					break;

				case FieldID.FolderDescription:
					if ((this.propDescriptionConstants) && (!replaceMode))
					{
						// Constants mode lists only folders with non-empty description text, and
						// on extension products only those whose hierarchy node is marked as an
						// extension.
						if (folderItem.description.xntext.Length == 0) return false;
						if ((_productItem.IsExtension()) && (folderItem.parent != null))
						{
							// The folder's own node is looked up by ID in its parent table's
							// hierarchy; if it is not found there the folder is skipped.
							if(folderItem.parent.table.hierarchy.FindAnyObjectID(folderItem.ID, out Schema.Hierarchy.Node documentNode, out galrarix.Schema.Hierarchy.Node folderNode))
							{
								if (!documentNode.isExtension) return false;
							}
                            else return false;
						}
						buffer = folderItem.description;
					}
					else if (!replaceMode)
					{
						description = prefixDescription + " Folder Description";
						buffer = this.GetDescription(folderItem.description);
					}
                    else
                    {
						return ReplaceObject(ref folderItem.description.xntext);
                    }
					break;

				case FieldID.FolderDescriptionID:
					// Folders without a dictionary link have no description ID to search or
					// replace, so they are skipped in both modes.
					if (folderItem.description.dictionaryID.Equals(Guid.Empty)) return false;
					if (!replaceMode)
					{
						description = "Folder Description ID";
						buffer = folderItem.description.dictionaryID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						folderItem.description.dictionaryID = Data.ValGuid(this.replaceWithBuffer);
						return true;

					}
					break;

				case FieldID.FolderComment:
					if (this.propDescriptionConstants) return false;

					if (!replaceMode)
					{
						description = prefixDescription + " Folder Comments";
						buffer = folderItem.comment;
					}
					else
					{
						return ReplaceObject(ref folderItem.comment);
					}
					break;

				case FieldID.FolderSuppressCondition:
					if (!replaceMode)
					{
						description = prefixDescription + " Folder Hide Condition";
						buffer = folderItem.suppressCondition;
						editType = EditType.String;
					}
					else
					{
						return ReplaceObject(ref folderItem.suppressCondition);
					}
					break;

				default:
					return false;
			}

			if (this.InspectObject(buffer.ToString(), out section))
			{
				// The result text joins the parent code passed by the caller with the folder code
				// and resolved description.
				string text = $"[{parentCode}:{folderItem.code}] {folderItem.description.getText()}";
				string iconKey = "FolderClosed";
				Search.Item item = new Search.Item(
					fieldID,
					editType,
					folderItem,
					text,
					iconKey,
					buffer,
					description,
					section);

				list.items.Add(item);
				return true;
			}
			return false;
		}


		public bool ProcessSolutionModule(List list, Schema.Solution.Module moduleItem, FieldID dataID)
        {
			return ProcessSolutionModule(list, moduleItem, dataID, false);
		}
		/// <summary>
		/// Handles one property of a solution module, including its description and extended
		/// description and their dictionary IDs. Constants mode on an extension product lists only
		/// modules marked as extensions. Found items are labelled with the module code and resolved
		/// description.
		/// </summary>
		public bool ProcessSolutionModule(List list, Schema.Solution.Module moduleItem, FieldID fieldID, bool replaceMode)
        {
			object buffer = "";
			string description = "";
			string section = "";
			EditType editType = EditType.String;

			switch (fieldID)
			{
				case FieldID.SolutionModuleID:
					if (!replaceMode)
					{
						description = "Solution Module ID";
						buffer = moduleItem.ID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						moduleItem.ID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.SolutionModuleCategory:
					if (!replaceMode)
					{
						description = "Solution Module Category";
						buffer = moduleItem.category.ToString();
						editType = EditType.Enum;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						foreach (Schema.Solution.Module.ModCategory modCategory in (Schema.Solution.Module.ModCategory[])Enum.GetValues(typeof(Schema.Solution.Module.ModCategory)))
						{
							if (modCategory.ToString().ToLower().Equals(replaceWithBuffer.ToLower()))
							{
								this.replaceCount++;
								moduleItem.category = modCategory;
								return true;
							}
						}
						return false;
					}
					break;

				case FieldID.SolutionModuleCode:
					if (!replaceMode)
					{
						description = "Solution Module Code";
						buffer = moduleItem.code;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						return this.ReplaceObject(ref moduleItem.code);
					}
					break;

				case FieldID.SolutionModuleDescription:
					if ((this.propDescriptionConstants) && (!replaceMode))
					{
						if (moduleItem.description.xntext.Length == 0) return false;
						// A module that is not marked as an extension is left out in this mode, so
						// only extension-owned text is listed.
						if ((_productItem.IsExtension()) && (!moduleItem.isExtension)) return false;
						buffer = moduleItem.description;
					}
					else if (!replaceMode)
					{
						description = "Solution Module Description";
						buffer = this.GetDescription(moduleItem.description);
					}
                    else
                    {
						return this.ReplaceObject(ref moduleItem.description.xntext);
					}
					break;

				case FieldID.SolutionModuleDescriptionID:
					if (moduleItem.description.dictionaryID.Equals(Guid.Empty)) return false;
					if (!replaceMode)
					{
						description = "Solution Module Description ID";
						buffer = moduleItem.description.dictionaryID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						moduleItem.description.dictionaryID = Data.ValGuid(this.replaceWithBuffer);
						return true;

					}
					break;

				case FieldID.SolutionModuleDescriptionExt:
					if ((this.propDescriptionConstants) && (!replaceMode))
					{
						if (moduleItem.descriptionExt.xntext.Length == 0) return false;
						if ((_productItem.IsExtension()) && (!moduleItem.isExtension)) return false;
						buffer = moduleItem.descriptionExt;
					}
					else if (!replaceMode)
					{
						description = "Solution Module Description Extended";
						buffer = this.GetDescription(moduleItem.descriptionExt);
					}
					else
					{
						return this.ReplaceObject(ref moduleItem.descriptionExt.xntext);
					}
					break;

				case FieldID.SolutionModuleDescriptionExtID:
					if (moduleItem.descriptionExt.dictionaryID.Equals(Guid.Empty)) return false;
					if (!replaceMode)
					{
						description = "Solution Module Description Ext ID";
						buffer = moduleItem.descriptionExt.dictionaryID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						moduleItem.descriptionExt.dictionaryID = Data.ValGuid(this.replaceWithBuffer);
						return true;

					}
					break;
						case FieldID.SolutionModuleComment:
					if (!replaceMode)
					{
						description = "Solution Module Comments";
						buffer = moduleItem.comment;
					}
					else
					{
						return this.ReplaceObject(ref moduleItem.comment);
					}
					break;

				default:
					return false;
			}

			if (this.InspectObject(buffer.ToString(), out section))
			{
				string text = $"{moduleItem.code} / {moduleItem.description.getText()}";
				string iconKey = moduleItem.GetIconKey();

				Search.Item item = new Search.Item(
					fieldID,
					editType,
					moduleItem,
					text,
					iconKey,
					buffer,
					description,
					section);

				list.items.Add(item);
				return true;
			}
			return false;
		}

		public bool ProcessSolution(List list, Schema.Solution.Item solutionItem, FieldID dataID)
		{
			return ProcessSolution(list, solutionItem, dataID, false);
		}
		/// <summary>
		/// Handles one property of a solution item. In constants mode on an extension product its
		/// descriptions are never listed, unlike tables, fields and folders. The result text uses
		/// the parent module's code and the item's code.
		/// </summary>
		public bool ProcessSolution(List list, Schema.Solution.Item solutionItem, FieldID fieldID, bool replaceMode)
		{
			object buffer = "";
			string description = "";
			string section = "";
			EditType editType = EditType.String;

			switch (fieldID)
			{
				case FieldID.SolutionProcessID:
					if (!replaceMode)
					{
						description = "Solution ID";
						buffer = solutionItem.ID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						solutionItem.ID = Data.ValGuid(this.replaceWithBuffer);
						return true;

					}
					break;

				case FieldID.SolutionProcessCode:
					if (!replaceMode)
					{
						description = "Solution Code";
						buffer = solutionItem.code;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						return ReplaceObject(ref solutionItem.code);
					}
					break;

				case FieldID.SolutionProcessDescription:
					if ((this.propDescriptionConstants) && (!replaceMode))
					{
						if (solutionItem.description.xntext.Length == 0) return false;
						// Unlike modules, solution items have no extension test here: the whole
						// description branch is skipped for extension products.
						if (_productItem.IsExtension()) return false;
						buffer = solutionItem.description;
					}
					else if (!replaceMode)
					{
						description = "Solution Description";
						buffer = this.GetDescription(solutionItem.description);
					}
                    else
                    {
						return ReplaceObject(ref solutionItem.description.xntext);
                    }
					break;

				case FieldID.SolutionProcessDescriptionID:
					if (solutionItem.description.dictionaryID.Equals(Guid.Empty)) return false;
					if (!replaceMode)
					{
						description = "Solution Description ID";
						buffer = solutionItem.description.dictionaryID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						solutionItem.description.dictionaryID = Data.ValGuid(this.replaceWithBuffer);
						return true;

					}
					break;

				case FieldID.SolutionProcessDescriptionExt:
					if ((this.propDescriptionConstants) && (!replaceMode))
					{
						if (solutionItem.descriptionExt.xntext.Length == 0) return false;
						if (_productItem.IsExtension()) return false;
						buffer = solutionItem.descriptionExt;
					}
					else if (!replaceMode)
					{
						description = "Solution Description Extended";
						buffer = this.GetDescription(solutionItem.descriptionExt);
					}
                    else
                    {
						return ReplaceObject(ref solutionItem.descriptionExt.xntext);
                    }
					break;

				case FieldID.SolutionProcessDescriptionExtID:
					if (solutionItem.descriptionExt.dictionaryID.Equals(Guid.Empty)) return false;
					if (!replaceMode)
					{
						description = "Solution Description Ext ID";
						buffer = solutionItem.descriptionExt.dictionaryID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						solutionItem.descriptionExt.dictionaryID = Data.ValGuid(this.replaceWithBuffer);
						return true;

					}
					break;
				case FieldID.SolutionProcessComment:
					if (this.propDescriptionConstants) return false;
					if (!replaceMode)
					{
						description = "Solution Comments";
						buffer = solutionItem.comment;
					}
					else
					{
						return ReplaceObject(ref solutionItem.comment);
					}
					break;

				case FieldID.SolutionProcessSuppressCondition:
					if (!replaceMode)
					{
						description = "Solution Hide Condition";
						buffer = solutionItem.suppressCondition;
						editType = EditType.String;
					}
					else
					{
						return ReplaceObject(ref solutionItem.suppressCondition);
					}
					break;

				default:
					return false;
			}

			if (this.InspectObject(buffer.ToString(), out section))
			{
				string text = $"[{solutionItem.parent.code}:{solutionItem.code}] {solutionItem.description.getText()}";
				string iconKey = solutionItem.GetIconKey();
				Search.Item item = new Search.Item(
					fieldID,
					editType,
					solutionItem,
					text,
					iconKey,
					buffer,
					description,
					section);

				list.items.Add(item);

				return true;
			}
			return false;
		}

		/// <summary>
		/// Searches each solution module's properties, then every solution item gathered from its
		/// hierarchy, then its folders. The break-on-first-hit test runs at the start of each
		/// module, so the current module is always finished once it is begun.
		/// </summary>
		public bool FindSolution(List list, Schema.Solution.List solutionList)
		{
			try
			{
				foreach (Schema.Solution.Module moduleItem in solutionList.modules)
				{
					if ((this.optionExcludeDisabled) && (!moduleItem.enabled)) continue;
					if ((this.optionOnlyDisabled) && (moduleItem.enabled)) continue;
					if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return true;

					if ((lookInAll) || (lookInSolutions))
					{
						if ((this.propAll) || (this.propGUID))
						{
							// With propGUIDdictionaryOnly the module's own ID is skipped but its
							// description ID links are still tested.
							if (!this.propGUIDdictionaryOnly) this.ProcessSolutionModule(list, moduleItem, FieldID.SolutionModuleID);
							this.ProcessSolutionModule(list, moduleItem, FieldID.SolutionModuleDescriptionID);
							this.ProcessSolutionModule(list, moduleItem, FieldID.SolutionModuleDescriptionExtID);
						}

						if ((this.propAll) || (this.propDataType))
						{
							this.ProcessSolutionModule(list, moduleItem, FieldID.SolutionModuleCategory);
						}

						if ((this.propAll) || (this.propCodes))
						{
							this.ProcessSolutionModule(list, moduleItem, FieldID.SolutionModuleCode);
						}

						if ((this.propAll) || (this.propDescription))
						{
							this.ProcessSolutionModule(list, moduleItem, FieldID.SolutionModuleDescription);
							this.ProcessSolutionModule(list, moduleItem, FieldID.SolutionModuleDescriptionExt);
						}

						if ((this.propAll) || (this.propComments))
						{
							this.ProcessSolutionModule(list, moduleItem, FieldID.SolutionModuleComment);
						}

						List<Schema.Solution.Item> processList = new();
						// Gathers all solution items below the module's hierarchy nodes; null
						// entries may appear and are skipped below.
						moduleItem.GetSolutionEventsRecursive(ref moduleItem.hierarchy.nodes,ref processList);

						foreach (Schema.Solution.Item solutionItem in processList)
						{
							if (solutionItem == null) continue;
							if ((this.optionExcludeDisabled) && (!solutionItem.enabled)) continue;
							if ((this.optionOnlyDisabled) && (solutionItem.enabled)) continue;

							if ((this.propAll) || (this.propGUID))
							{
								if (!this.propGUIDdictionaryOnly) this.ProcessSolution(list, solutionItem, FieldID.SolutionProcessID);
								this.ProcessSolution(list, solutionItem, FieldID.SolutionProcessDescriptionID);
								this.ProcessSolution(list, solutionItem, FieldID.SolutionProcessDescriptionExtID);
							}

							if ((this.propAll) || (this.propCodes))
							{
								this.ProcessSolution(list, solutionItem, FieldID.SolutionProcessCode);
							}

							if ((this.propAll) || (this.propDataType))
							{
								this.ProcessSolution(list, solutionItem, FieldID.SolutionProcessCategory);
							}

							if ((this.propAll) || (this.propHideCondition))
							{
								this.ProcessSolution(list, solutionItem, FieldID.SolutionProcessSuppressCondition);
							}

							if ((this.propAll) || (this.propDescription))
							{
								this.ProcessSolution(list, solutionItem, FieldID.SolutionProcessDescription);
								this.ProcessSolution(list, solutionItem, FieldID.SolutionProcessDescriptionExt);
							}

							if ((this.propAll) || (this.propComments))
							{
								this.ProcessSolution(list, solutionItem, FieldID.SolutionProcessComment);
							}
						}

						// Folder
						List<galrarix.Schema.Hierarchy.Node> hierarchyList = moduleItem.hierarchy.GetFlatList(galrarix.Schema.Hierarchy.Category.Folder);
						// Folder results from solutions use the prefix "Solution" and the module
						// code.
						galrarix.Schema.Folder.Item folderItem = null;
						foreach (galrarix.Schema.Hierarchy.Node hierarchyNode in hierarchyList)
						{
							if (hierarchyNode.folder != null)
							{
								folderItem = hierarchyNode.folder;

								if ((this.propAll) || (this.propGUID))
								{
									this.ProcessFolder(list, folderItem, "Solution", moduleItem.code, moduleItem, FieldID.FolderID, false);
								}

								if ((this.propAll) || (this.propCodes))
								{
									this.ProcessFolder(list, folderItem, "Solution", moduleItem.code, moduleItem, FieldID.FolderCode, false);
								}

								if ((this.propAll) || (this.propHideCondition))
								{
									this.ProcessFolder(list, folderItem, "Solution", moduleItem.code, moduleItem, FieldID.FolderSuppressCondition, false);
								}

								if ((this.propAll) || (this.propDescription))
								{
									this.ProcessFolder(list, folderItem, "Solution", moduleItem.code, moduleItem, FieldID.FolderDescription, false);
								}

								if ((this.propAll) || (this.propComments))
								{
									this.ProcessFolder(list, folderItem, "Solution", moduleItem.code, moduleItem, FieldID.FolderComment, false);
								}
							}
						}

					}
				}
				return true;
			}
			catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
			return false;
		}

		public bool ProcessTable(List list, Schema.Table.Item tableItem, FieldID dataID)
        {
			return ProcessTable(list, tableItem, dataID, false);
		}
		/// <summary>
		/// Handles one table property, covering IDs, codes, descriptions, SQL text, writeback
		/// statements and the hide condition. Labels start with the table's category name, so
		/// results for tables and views read differently. Found items show the table code and
		/// resolved description.
		/// </summary>
		public bool ProcessTable(List list, Schema.Table.Item tableItem, FieldID fieldID, bool replaceMode)
		{
			object buffer = "";
			string description = "";
			string section = "";
			EditType editType = EditType.String;

			// Example: a table whose category is View gets labels such as "View SQL Name".
			string suffix = tableItem.category.ToString();

			switch (fieldID)
			{
				case FieldID.TableID:
					if (!replaceMode)
					{
						description = suffix + " ID";
						buffer = tableItem.ID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						tableItem.ID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.TableProcessID:
					if (!replaceMode)
					{
						description = suffix + " onInitialiseGlobal ID";
						// The GUID of the table's onInitialiseGlobal process event; no Find method
						// here requests this property.
						buffer = tableItem.processEvents.onInitialiseGlobal.ID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						tableItem.processEvents.onInitialiseGlobal.ID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.TableCode:
					if (!replaceMode)
					{
						description = suffix + " Code";
						buffer = tableItem.code;
					}
					else
					{
						// Only a blank replacement that would leave the code empty is refused.
						// Example: code "TMP", find "TMP", replace "" is refused, while code
						// "TMPX" would become "X" and is allowed.
						if ((this.replaceWithBuffer.Trim().Length == 0) && (tableItem.code.Replace(findBuffer, replaceWithBuffer).Length == 0)) return false;
						return ReplaceObject(ref tableItem.code);
					}
					break;

				case FieldID.TableCodeDisplay:
					if (!replaceMode)
					{
						description = suffix + " Display Code";
						buffer = tableItem.codeDisplay;
					}
					else
					{
						return ReplaceObject(ref tableItem.codeDisplay);
					}
					break;

				case FieldID.TableComments:
					if (this.propDescriptionConstants) return false;

					if (!replaceMode)
					{
						description = suffix + " Comments";
						buffer = tableItem.comment;
					}
					else
					{
						return ReplaceObject(ref tableItem.comment);
					}
					break;

				case FieldID.TableDescription:
					// On extension products, constants mode lists only tables marked as
					// extensions, so only their descriptions show up.
					if ((this.propDescriptionConstants) && (!replaceMode))
					{
						if (tableItem.description.xntext.Length == 0) return false;
						if ((_productItem.IsExtension()) && (!tableItem.isExtension)) return false;
						buffer = tableItem.description;
					}
					else if (!replaceMode)
					{
						description = suffix + " Description";
						buffer = this.GetDescription(tableItem.description);
					}
                    else
                    {
						return ReplaceObject(ref tableItem.description.xntext);
                    }
					break;

				case FieldID.TableDescriptionID:
					if (tableItem.description.dictionaryID.Equals(Guid.Empty)) return false;
					if (!replaceMode)
					{
						description = suffix + " Description ID";
						buffer = tableItem.description.dictionaryID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						tableItem.description.dictionaryID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.TableDescriptionExt:
					if ((this.propDescriptionConstants) && (!replaceMode))
					{
						if (tableItem.descriptionExt.xntext.Length == 0) return false;
						if ((_productItem.IsExtension()) && (!tableItem.isExtension)) return false;
						buffer = tableItem.descriptionExt;
					}
					else if (!replaceMode)
					{
						description = suffix + " Extended Description";
						buffer = this.GetDescription(tableItem.descriptionExt);
					}
                    else
                    {
						return ReplaceObject(ref tableItem.descriptionExt.xntext);
					}
					break;

				case FieldID.TableDescriptionExtID:
					if (tableItem.descriptionExt.dictionaryID.Equals(Guid.Empty)) return false;
					if (!replaceMode)
					{
						description = suffix + " Description Ext ID";
						buffer = tableItem.descriptionExt.dictionaryID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						tableItem.descriptionExt.dictionaryID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.TableSqlOrginalName:
					if (!replaceMode)
					{
						description = suffix + " Original SQL Name";
						buffer = tableItem.sql.orginal.name;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref tableItem.sql.orginal.name);
					}
					break;

				case FieldID.TableSqlOrginalSchema:
					if (!replaceMode)
					{
						description = suffix + " Original Schema";
						buffer = tableItem.sql.orginal.schema;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref tableItem.sql.orginal.schema);
					}
					break;

				case FieldID.TableSqlName:
					if (!replaceMode)
					{
						description = suffix + " SQL Name";
						buffer = tableItem.sql.name;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref tableItem.sql.name);
					}
					break;

				case FieldID.TableSqlJoin:
					if (!replaceMode)
					{
						description = suffix + " SQL Join";
						buffer = tableItem.sql.join;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref tableItem.sql.join);
					}
					break;

				case FieldID.TableSqlWhere:
					if (!replaceMode)
					{
						description = suffix + " SQL Where Root";
						buffer = tableItem.sql.where;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref tableItem.sql.where);
					}
					break;

				case FieldID.TableSqlWhereGlobal:
					if (!replaceMode)
					{
						description = suffix + " SQL Where Global";
						buffer = tableItem.sql.whereGlobal;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref tableItem.sql.whereGlobal);
					}
					break;

				case FieldID.TableSqlWritebackRecord:
					if (!replaceMode)
					{
						description = suffix + " SQL Writeback Record";
						buffer = tableItem.writeback.sqlRecord;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref tableItem.writeback.sqlRecord);
					}
					break;

				case FieldID.TableSqlWritebackDelete:
					if (!replaceMode)
					{
						description = suffix + " SQL Writeback Delete";
						buffer = tableItem.writeback.sqlDelete;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref tableItem.writeback.sqlDelete);
					}
					break;

				case FieldID.TableSuppressCondition:
					if (!replaceMode)
					{
						description = suffix + " Hide Condition";
						buffer = tableItem.behaviour.suppressCondition;
						editType = EditType.String;
					}
					else
					{
						return ReplaceObject(ref tableItem.behaviour.suppressCondition);
					}
					break;

				default:
					return false;
			}

			// Every case that did not return has filled buffer and description; the shared tail
			// turns a hit into a list item.
			if (this.InspectObject(buffer.ToString(), out section))
			{
				string text = $"{tableItem.code} / {tableItem.description.getText()}";
				string iconKey = tableItem.GetIconKey(true);
				Search.Item item = new Search.Item(
					fieldID,
					editType,
					tableItem,
					text,
					iconKey,
					buffer,
					description,
					section);

				list.items.Add(item);
				return true;
			}
			return false;
		}

		public bool ProcessField(List list, Schema.Field.Item tableItem, FieldID dataID)
        {

			return ProcessField(list, tableItem, dataID, false);
		}
		/// <summary>
		/// Handles one property of a field: IDs, link IDs, code, category, data types,
		/// descriptions, SQL names and joins, hide condition, validation, defaults and dynamic
		/// changes. Found items are labelled with the parent table code and field code and the
		/// groomed description text.
		/// </summary>
		public bool ProcessField(List list, Schema.Field.Item fieldItem, FieldID fieldID, bool replaceMode)
		{
			object buffer = "";
			string description = "";
			string section = "";
			EditType editType = EditType.String;

			switch (fieldID) 
			{
				case FieldID.FieldID:
					if (!replaceMode)
					{
						description = "Field ID";
						buffer = fieldItem.ID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						fieldItem.ID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.FieldLinkID:
					if (!replaceMode)
					{
						description = "Field Link ID";
						buffer = fieldItem.linkID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						fieldItem.linkID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.FieldLookupLinkID:
					if (!replaceMode)
					{
						description = "Field Lookup ID";
						buffer = fieldItem.lookup.linkID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						fieldItem.lookup.linkID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.FieldCode:
					if (!replaceMode)
					{
						description = "Field Code";
						buffer = fieldItem.code;
					}
					else
					{
						// A blank replacement uses a plain case-sensitive string.Replace, ignoring
						// the match options, and is refused only when it would empty the code.
						// Example: code "OldName", find "Old", replace "" gives "Name".
						if (this.replaceWithBuffer.Trim().Length == 0)
						{
							if (fieldItem.code.Replace(this.findBuffer, this.replaceWithBuffer).Length == 0) return false;
							this.replaceCount++;
							fieldItem.code = fieldItem.code.Replace(this.findBuffer, this.replaceWithBuffer);
							return true;
						}
                        else
                        {
							return ReplaceObject(ref fieldItem.code);
						}
					}
					break;

				case FieldID.FieldCategory:
					if (!replaceMode)
					{
						description = "Field Category";
						buffer = fieldItem.category.ToString();
						editType = EditType.Enum;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						// Enum-valued properties are replaced by matching the replacement to a
						// member name, ignoring case; the same pattern is used for the SQL data
						// type, data type and validation method.
						foreach (Schema.Field.Category category in (Schema.Field.Category[])Enum.GetValues(typeof(Schema.Field.Category)))
						{
							if (category.ToString().ToLower().Equals(replaceWithBuffer.ToLower()))
							{
								this.replaceCount++;
								fieldItem.category = category;
								return true;
							}
						}
						return false;
					}
					break;

				case FieldID.FieldSqlDataTypeOriginal:
					if (!replaceMode)
					{
						description = "Field SQL Data Type Original";
						buffer = fieldItem.sql.orginal.dataType;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0)
						{
							return false;
						}
						else
						{
							return ReplaceObject(ref fieldItem.sql.orginal.dataType);
						}
					}
					break;

				case FieldID.FieldSqlDataType:
					if (!replaceMode)
					{
						description = "Field SQL Data Type";
						buffer = fieldItem.sql.dataType.ToString();
						editType = EditType.Enum;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						foreach (Schema.Field.SqlDataType sql in (Schema.Field.SqlDataType[])Enum.GetValues(typeof(Schema.Field.SqlDataType)))
						{
							if (sql.ToString().ToLower().Equals(replaceWithBuffer.ToLower()))
							{
								this.replaceCount++;
								fieldItem.sql.dataType = sql;
								return true;
							}
						}
						return false;
					}
					break;

				case FieldID.FieldDataType:
					if (!replaceMode)
					{
						description = "Field Data Type";
						buffer = fieldItem.dataType.ToString();
						editType = EditType.Enum;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						foreach (Schema.Field.CalDataType caldatatype in (Schema.Field.CalDataType[])Enum.GetValues(typeof(Schema.Field.CalDataType)))
						{
							if (caldatatype.ToString().ToLower().Equals(replaceWithBuffer.ToLower()))
							{
								this.replaceCount++;
								fieldItem.dataType = caldatatype;
								return true;
							}
						}
						return false;
					}
					break;

				case FieldID.FieldComments:
					if (this.propDescriptionConstants) return false;

					if (!replaceMode)
					{
						description = "Field Comments";
						buffer = fieldItem.comment;
					}
					else
					{
						return ReplaceObject(ref fieldItem.comment);
					}
					break;

				case FieldID.FieldDescription:
					if ((this.propDescriptionConstants) && (!replaceMode))
					{

						if (fieldItem.description.xntext.Length == 0) return false;
						// In constants mode on an extension product, a field is listed if it or
						// its parent table is marked as an extension.
						if (_productItem.IsExtension())
						{
							if (!fieldItem.isExtension)
                            {
								if ((fieldItem.parent == null) || (!fieldItem.parent.isExtension)) return false;
							}
						}
						buffer = fieldItem.description;
					}
					else if (!replaceMode)
					{
						description = "Field Description";
						buffer = this.GetDescription(fieldItem.description);
					}
                    else
                    {
						return ReplaceObject(ref fieldItem.description.xntext);
					}
					break;

				case FieldID.FieldDescriptionID:
					if (fieldItem.description.dictionaryID.Equals(Guid.Empty)) return false;
					if (!replaceMode)
					{
						description = "Field Description ID";
						buffer = fieldItem.description.dictionaryID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						fieldItem.description.dictionaryID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.FieldDescriptionExt:
					if ((this.propDescriptionConstants) && (!replaceMode))
					{
						if (fieldItem.descriptionExt.xntext.Length == 0) return false;
						if (_productItem.IsExtension())
						{
							if (!fieldItem.isExtension)
							{
								if ((fieldItem.parent == null) || (!fieldItem.parent.isExtension)) return false;
							}
						}
						buffer = fieldItem.descriptionExt;
					}
					else if (!replaceMode)
					{
						description = "Field Extended Description";
						buffer = this.GetDescription(fieldItem.descriptionExt);
					}
					else
					{
						return ReplaceObject(ref fieldItem.descriptionExt.xntext);
					}
					break;

				case FieldID.FieldDescriptionExtID:
					if (fieldItem.descriptionExt.dictionaryID.Equals(Guid.Empty)) return false;
					if (!replaceMode)
					{
						description = "Field Description Ext ID";
						buffer = fieldItem.descriptionExt.dictionaryID.ToString();
						editType = EditType.GUID;
					}
					else
					{
						if (!Data.IsGuid(this.replaceWithBuffer)) return false;
						this.replaceCount++;
						fieldItem.descriptionExt.dictionaryID = Data.ValGuid(this.replaceWithBuffer);
						return true;
					}
					break;

				case FieldID.FieldSqlOrginalName:
					if (!replaceMode)
					{
						description = "SQL Original Table Name";
						buffer = fieldItem.sql.orginal.name;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref fieldItem.sql.orginal.name);
					}
					break;

				case FieldID.FieldSqlName:
					if (!replaceMode)
					{
						description = "SQL Field Name";
						buffer = fieldItem.sql.name;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref fieldItem.sql.name);
					}
					break;

				case FieldID.FieldSqlJoin:
					if (!replaceMode)
					{
						description = "SQL Field Join";
						buffer = fieldItem.sql.join;
						editType = EditType.Sql;
					}
					else
					{
						return ReplaceObject(ref fieldItem.sql.join);
					}
					break;

				case FieldID.FieldSuppressCondition:
					if (!replaceMode)
					{
						description = "Field Hide Condition";
						buffer = fieldItem.behaviour.suppressCondition;
						editType = EditType.String;
					}
					else
					{
						return ReplaceObject(ref fieldItem.behaviour.suppressCondition);
					}
					break;

				case FieldID.FieldValidation:
					if (!replaceMode)
					{
						description = "Field Validation";
						buffer = fieldItem.behaviour.filter.validationBuffer;
						editType = EditType.String;
					}
					else
					{
						return ReplaceObject(ref fieldItem.behaviour.filter.validationBuffer);
					}
					break;

				case FieldID.FieldValidationMethod:
					if (!replaceMode)
					{
						description = "Field Validation Method";
						buffer = fieldItem.behaviour.filter.validationMethod.ToString();
						editType = EditType.Enum;
					}
					else
					{
						if (this.replaceWithBuffer.Trim().Length == 0) return false;
						foreach (Schema.Field.FilterValidationMethod filterValidationMethod in (Schema.Field.FilterValidationMethod[])Enum.GetValues(typeof(Schema.Field.FilterValidationMethod)))
						{
							if (filterValidationMethod.ToString().ToLower().Equals(replaceWithBuffer.ToLower()))
							{
								this.replaceCount++;
								fieldItem.behaviour.filter.validationMethod = filterValidationMethod;
								return true;
							}
						}
						return false;
					}
					break;

				case FieldID.FieldDefaults1:
					if (!replaceMode)
					{
						description = "Field Default 1";
						buffer = fieldItem.behaviour.filter.defaultValue1;
						editType = EditType.String;
					}
					else
					{
						return ReplaceObject(ref fieldItem.behaviour.filter.defaultValue1);
					}
					break;

				case FieldID.FieldDefaults2:
					if (!replaceMode)
					{
						description = "Field Default 2";
						buffer = fieldItem.behaviour.filter.defaultValue2;
						editType = EditType.String;
					}
					else
					{
						return ReplaceObject(ref fieldItem.behaviour.filter.defaultValue2);
					}
					break;

				case FieldID.FieldDynamicChanges:
					if (!replaceMode)
					{
						description = "Field Dynamic Changes";
						buffer = fieldItem.behaviour.dynamic;
						editType = EditType.String;
					}
					else
					{
						return ReplaceObject(ref fieldItem.behaviour.dynamic);
					}
					break;

				default:
					return false;
			}
			
			if (this.InspectObject(buffer.ToString(), out section))
			{
				// The label reads the parent table's code, so a field without a parent would fail
				// here.
				string text = $"[{fieldItem.parent.code}:{fieldItem.code}] {fieldItem._GroomText(DisplayMode.Design, fieldItem.description.getText())}";
				string iconKey = fieldItem.GetIconKey();
				Search.Item item = new Search.Item(
					fieldID,
					editType,
					fieldItem,
					text,
					iconKey,
					buffer,
					description,
					section);

				list.items.Add(item);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Searches the table model: table folders first, then the global table when the super
		/// field is active, then every table through _FindTable. The writeback flags filter which
		/// tables are visited.
		/// </summary>
		public bool FindTable(List list)
		{
			try
			{
				// Since && binds tighter than ||, this runs when lookInAll or lookInTablesAndViews
				// is set, or when lookInSqlTables and lookInSqlViews are both set.
				if ((lookInAll) || (lookInTablesAndViews) || (lookInSqlTables) && (lookInSqlViews))
				{
					if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return true;


					List<galrarix.Schema.Hierarchy.Node> hierarchyList = _productItem.table.hierarchy.GetFlatList(galrarix.Schema.Hierarchy.Category.Folder);
					galrarix.Schema.Folder.Item folderItem = null;
					foreach (galrarix.Schema.Hierarchy.Node hierarchyNode in hierarchyList)
					{
						if (hierarchyNode.folder != null)
						{
							folderItem = hierarchyNode.folder;
							if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return true;

							if ((this.propAll) || (this.propGUID))
							{
								// Table folders are labelled with the prefix "Table" and the
								// product code.
								if (!this.propGUIDdictionaryOnly) this.ProcessFolder(list, folderItem, "Table", _productItem.code, _productItem.table, FieldID.FolderID, false);
								this.ProcessFolder(list, folderItem, "Table", _productItem.code, _productItem.table, FieldID.FolderDescriptionID, false);
							}

							if ((this.propAll) || (this.propCodes))
							{
								this.ProcessFolder(list, folderItem, "Table", _productItem.code, _productItem.table, FieldID.FolderCode, false);
							}

							if ((this.propAll) || (this.propHideCondition))
							{
								this.ProcessFolder(list, folderItem, "Table", _productItem.code, _productItem.table, FieldID.FolderSuppressCondition, false);
							}

							if ((this.propAll) || (this.propDescription))
							{
								this.ProcessFolder(list, folderItem, "Table", _productItem.code, _productItem.table, FieldID.FolderDescription, false);
							}

							if ((this.propAll) || (this.propComments))
							{
								this.ProcessFolder(list, folderItem, "Table", _productItem.code, _productItem.table, FieldID.FolderComment, false);
							}
						}
					}
				}

				// The global table is searched before the ordinary tables and is not subject to
				// the writeback filters.
				if (_productItem.superField.active) _FindTable(list, _productItem.table.globalTable);
				
				foreach (Schema.Table.Item tableItem in _productItem.table.items)
				{
					// Tables with allowWriteBack set are skipped when writeback tables are
					// excluded, and all other tables are skipped when only writeback tables are
					// wanted.
					if ((this.lookInTablesWritebackExclude) && (tableItem.behaviour.allowWriteBack)) continue;
					if ((this.lookInTablesWritebackOnly) && (!tableItem.behaviour.allowWriteBack)) continue;

					this._FindTable(list, tableItem);
				}

				return true;
			}
			catch (Exception ex) { Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message); }
			return false;
		}

		/// <summary>
		/// Tests one table's own properties when a table-level lookIn flag is set, then its fields
		/// and field folders when fields or joins are wanted. It always returns true; the early
		/// returns skip the rest of the table.
		/// </summary>
		private bool _FindTable(List list, Schema.Table.Item tableItem)
		{
			string text = $"[{tableItem.code}] {tableItem.description.getText()}";
			string iconKey = tableItem.GetIconKey(true);
			
			// Once any hit exists in break-on-first-hit mode, the remaining tables are skipped.
			if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return true;

			if ((lookInAll) || (lookInTablesAndViews) || (lookInSqlTables) || (lookInSqlViews))
			{
				// These filters use the table's visible flag, and returning here also skips its
				// fields and folders.
				if ((this.optionExcludeDisabled) && (!tableItem.visible)) return true;
				if ((this.optionOnlyDisabled) && (tableItem.visible)) return true;
				
				// When only one of the SQL table or view flags is set, the other category is
				// skipped. Example: lookInSqlTables alone skips every table whose category is
				// View.
				if ((!lookInAll) && (!lookInTablesAndViews))
				{
					if ((!lookInSqlTables) || (!lookInSqlViews))
					{
						if ((lookInSqlTables) && (tableItem.category == galrarix.Schema.Table.Category.View)) return true;
						if ((lookInSqlViews) && (tableItem.category != galrarix.Schema.Table.Category.View)) return true;
					}
				}
				

				if ((this.propAll) || (this.propSql))
				{
					this.ProcessTable(list, tableItem, FieldID.TableSqlName);
					// Joins are searched only when lookInAll or lookInJoins is set, even though
					// propSql is selected.
					if ((lookInAll) || (lookInJoins)) this.ProcessTable(list, tableItem, FieldID.TableSqlJoin);
					this.ProcessTable(list, tableItem, FieldID.TableSqlWhere);
					this.ProcessTable(list, tableItem, FieldID.TableSqlWhereGlobal);
					this.ProcessTable(list, tableItem, FieldID.TableSqlWritebackRecord);
					this.ProcessTable(list, tableItem, FieldID.TableSqlWritebackDelete);
				}

				if ((this.propAll) || (this.propSqlOriginalTableSchema))
				{
					this.ProcessTable(list, tableItem, FieldID.TableSqlOrginalSchema);
				}

				if ((this.propAll) || (this.propSqlOriginalTableName))
				{
					this.ProcessTable(list, tableItem, FieldID.TableSqlOrginalName);
				}

				if ((this.propAll) || (this.propGUID))
				{
					// The table's own ID is skipped in GUID-dictionary-only mode, while its
					// description ID links are still tested.
					if (!this.propGUIDdictionaryOnly) this.ProcessTable(list, tableItem, FieldID.TableID);
					this.ProcessTable(list, tableItem, FieldID.TableDescriptionID);
					this.ProcessTable(list, tableItem, FieldID.TableDescriptionExtID);
				}

				if ((this.propAll) || (this.propCodes))
				{
					this.ProcessTable(list, tableItem, FieldID.TableCode);
					this.ProcessTable(list, tableItem, FieldID.TableCodeDisplay);
				}

				if ((this.propAll) || (this.propHideCondition)) 
				{
					this.ProcessTable(list, tableItem, FieldID.TableSuppressCondition);
				}

				if ((this.propAll) || (this.propDescription))
				{
					this.ProcessTable(list, tableItem, FieldID.TableDescription);
					this.ProcessTable(list, tableItem, FieldID.TableDescriptionExt);
				}

				if ((this.propAll) || (this.propComments))
				{
					this.ProcessTable(list, tableItem, FieldID.TableComments);
				}
			}

			if ((lookInAll) || (lookInFields) || (lookInJoins))
			{
				// Each field has its own visibility filter and break check; the text and iconKey
				// locals are refreshed per field.
				foreach (Schema.Field.Item fieldItem in tableItem.field.items)
				{
					text = $"{fieldItem.code} / {fieldItem._GroomText(DisplayMode.Design, fieldItem.description.getText())}";
					iconKey = fieldItem.GetIconKey();

					if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return true;
					if ((this.optionExcludeDisabled) && (!fieldItem.visible)) continue;
					if ((this.optionOnlyDisabled) && (fieldItem.visible)) continue;

					if ((this.propAll) || (this.propSql))
					{
						// The field's SQL name belongs to a field search and its join to a join
						// search, so each is gated by its own lookIn flag.
						if (lookInAll || lookInFields)
							this.ProcessField(list, fieldItem, FieldID.FieldSqlName);

						if (lookInAll || lookInJoins)
						{
							this.ProcessField(list, fieldItem, FieldID.FieldSqlJoin);
						}
					}

					if ((this.propAll) || (this.propGUID))
					{
						if (!this.propGUIDdictionaryOnly)
						{
							this.ProcessField(list, fieldItem, FieldID.FieldID);
							this.ProcessField(list, fieldItem, FieldID.FieldLinkID);
							this.ProcessField(list, fieldItem, FieldID.FieldLookupLinkID);
						}
						this.ProcessField(list, fieldItem, FieldID.FieldDescriptionID);
						this.ProcessField(list, fieldItem, FieldID.FieldDescriptionExtID);
					}

					if ((this.propAll) || (this.propCodes))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldCode);
					}

					if ((this.propAll) || (this.propDataType))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldDataType);
						this.ProcessField(list, fieldItem, FieldID.FieldCategory);
					}

					if ((this.propAll) || (this.propDataTypeSql))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldSqlDataType);
					}

					if ((this.propAll) || (this.propDataTypeSqlOriginal))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldSqlDataTypeOriginal);
					}

					if ((this.propAll) || (this.propSqlOriginalColumn))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldSqlOrginalName);
					}

					if ((this.propAll) || (this.propHideCondition))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldSuppressCondition);
					}

					if ((this.propAll) || (this.propFieldValidation))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldValidation);
						this.ProcessField(list, fieldItem, FieldID.FieldValidationMethod);
					}

					if ((this.propAll) || (this.propFieldDefaults))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldDefaults1);
						this.ProcessField(list, fieldItem, FieldID.FieldDefaults2);
					}

					if ((this.propAll) || (this.propDescription))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldDescription);
						this.ProcessField(list, fieldItem, FieldID.FieldDescriptionExt);
					}

					if ((this.propAll) || (this.propComments))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldComments);
					}

					if ((this.propAll) || (this.propDynamicChanges))
					{
						this.ProcessField(list, fieldItem, FieldID.FieldDynamicChanges);
					}

				}

				// Folder
				List<galrarix.Schema.Hierarchy.Node> hierarchyList = tableItem.field.hierarchy.GetFlatList(galrarix.Schema.Hierarchy.Category.Folder);
				// Field folders come from the table's field hierarchy and are labelled with the
				// prefix "Field" and the table code.
				galrarix.Schema.Folder.Item folderItem = null;
				foreach (galrarix.Schema.Hierarchy.Node hierarchyNode in hierarchyList)
				{
					if (hierarchyNode.folder != null)
					{
						folderItem = hierarchyNode.folder;

						if ((this.optionBreakOnFirstHit) && (list.items.Count > 0)) return true;

						if ((this.propAll) || (this.propGUID))
						{
							if (!this.propGUIDdictionaryOnly) this.ProcessFolder(list, folderItem, "Field", tableItem.code, tableItem, FieldID.FolderID, false);
							this.ProcessFolder(list, folderItem, "Field", tableItem.code, tableItem, FieldID.FolderDescriptionID, false);
						}

						if ((this.propAll) || (this.propCodes))
						{
							this.ProcessFolder(list, folderItem, "Field", tableItem.code, tableItem, FieldID.FolderCode, false);
						}

						if ((this.propAll) || (this.propHideCondition))
						{
							this.ProcessFolder(list, folderItem, "Field", tableItem.code, tableItem, FieldID.FolderSuppressCondition, false);
						}

						if ((this.propAll) || (this.propDescription))
						{
							this.ProcessFolder(list, folderItem, "Field", tableItem.code, tableItem, FieldID.FolderDescription, false);
						}

						if ((this.propAll) || (this.propComments))
						{
							this.ProcessFolder(list, folderItem, "Field", tableItem.code, tableItem, FieldID.FolderComment, false);
						}
					}
				}
			}
			// Returning true does not mean anything was found; callers read the list instead.
			return true;
		}
    }
}
