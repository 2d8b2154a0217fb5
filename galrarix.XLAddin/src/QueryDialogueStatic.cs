/*
 * Drives the Excel-side query builder for cells that hold the add-in's query formulas.
 * ShowQueryDialogue recognises such a formula and records the target cell, formula type and
 * command in static fields. It then opens a single shared non-modal QueryMain form, or edits a
 * named query. When that form closes with OK, FormClosing turns the edited command into a
 * replacement formula, stores named queries in workbook storage, writes the cell and raises the
 * CommandChanged and ParameterValuesChanged events. The static fields hold the state of one
 * dialogue session; FormClosing clears the subscribers and the form at the end, so the next call
 * builds a fresh form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Query.Command;
using galrarix.Query.Data;
using galrarix.Windows.Query;
using galrarix.Windows.UserControls;
using galrarix.Types.Query.Resolver;
using galrarix.Types;
using ExcelDna.Integration;
using Microsoft.VisualBasic;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Static holder for one dialogue session at a time; the form in _frm is created once by
    /// QueryDialogueForm and only cleared again by FormClosing.
    /// </summary>
    internal class QueryDialogueStatic
    {
        /// <summary>
        /// Created together with each new form and wired to that form's
        /// QueryDefineReferenceObjectsPush, so the F4 key handler can push a cell reference into
        /// the open dialogue.
        /// </summary>
        private static galrarix.Windows.UserControls.QueryDefineReferenceObjectsPushEvent _referenceObjectPushEvent;
        internal delegate void CommandChangeHandler(galrarix.Query.Command.Item command, string StorageName);
        /// <summary>
        /// Raised from FormClosing after an OK close, with the storage name (null when no target
        /// cell is set); subscribers are dropped when the form closes, so listeners must subscribe
        /// again for each session.
        /// </summary>
        internal static event CommandChangeHandler CommandChanged;
        protected static void OnCommandChanged(galrarix.Query.Command.Item command, string StorageName)
        {
            // Checking for null first avoids a NullReferenceException when nothing has subscribed.
            if (CommandChanged != null)
            {
                CommandChanged(command, StorageName);
            }
        }
        internal delegate void ParameterValuesChangedHandler(System.Collections.Generic.Dictionary<string, object> parameterValues);
        /// <summary>
        /// Raised from FormClosing with the named parameters that
        /// ExcelReferenceResolver.GetUniqueParameters collects from the edited command; cleared
        /// when the form closes.
        /// </summary>
        internal static event ParameterValuesChangedHandler ParameterValuesChanged;
        protected static void OnParameterValuesChanged(System.Collections.Generic.Dictionary<string, object> parameterValues)
        {
            if (ParameterValuesChanged != null)
            {
                ParameterValuesChanged(parameterValues);
            }
        }
        /// <summary>
        /// The single open builder form, or null when no dialogue is open; FormIsNull and
        /// ensureVisible read it.
        /// </summary>
        private static galrarix.Windows.Query.QueryMain _frm = null;
        private static Range _targetCell = null;
        private static string _originalFormula = "";
        private static string _QueryName = null;
        private static string _NamedObject = null;
        /// <summary>
        /// Command being edited; it is passed into a new form and replaced by the form's _queryItem
        /// on an OK close.
        /// </summary>
        private static galrarix.Query.Command.Item _command = new galrarix.Query.Command.Item();
        /// <summary>
        /// Snapshot taken only through the Command setter; on an OK close of a value formula, its
        /// output code paths are compared with the edited command's.
        /// </summary>
        private static galrarix.Query.Command.Item _originalCommand = new galrarix.Query.Command.Item();
        /// <summary>
        /// Extra settings for the form: resolver, local dataset list and named-range drop-downs. It
        /// is only built when a value resolver is supplied.
        /// </summary>
        private static galrarix.Windows.UserControls.QueryDefineAdditionalModes _modes = null;

        /// <summary>
        /// Returns true when the formula starts with a function marked for the query builder, and
        /// false otherwise. A true result means a dialogue was opened or a named query was edited;
        /// the real work happens later in FormClosing.
        /// </summary>
        internal static bool ShowQueryDialogue(string formula, Range range)
        {

            // Session state is reset first, so a new session does not carry over the cell, name or
            // command of a previous one.
            TargetCell = null;
            QueryName = null;
            NamedObject = null;
            _command = new Item();

            // Reflection over the public methods of Functions finds the ones whose
            // ExtendedExcelCommandControlAttributes has UseQueryBuilder set; only the first
            // attribute of each method is read.
            MethodInfo[] methods = typeof(Functions).GetMethods();
            System.Collections.Generic.List<ParseableFormula> parsableFormulas = new System.Collections.Generic.List<ParseableFormula>();

            foreach (MethodInfo m in methods)
            {
                object[] attributes = m.GetCustomAttributes(typeof(ExtendedExcelCommandControlAttributes), false);
                if (attributes.Length > 0)
                {
                    FormulaBuilder.FormulaType ft = (attributes[0] as ExtendedExcelCommandControlAttributes).FormulaType;
                    if ((attributes[0] as ExtendedExcelCommandControlAttributes).UseQueryBuilder == true)
                    {
                        // The match prefix is the lowercased method name plus an opening bracket;
                        // a method named Foo gives "foo(".
                        parsableFormulas.Add(new ParseableFormula(ft, m.Name.ToLower() + "("));
                    }
                }
            }
            QueryName = null;
            string cc = ",";
            foreach (ParseableFormula pf in parsableFormulas)
            {
                // The test lowercases the formula and removes every "=" and space, so "= Foo( A1
                // )" still starts with "foo(".
                if (formula.ToLower().Replace("=", "").Replace(" ", "").StartsWith(pf.FormulaStart))
                {
                    int fs = -1;
                    fs = formula.IndexOf(pf.FormulaStart, StringComparison.OrdinalIgnoreCase);
                    // Each pass finds the next case-insensitive occurrence and rewrites it; the
                    // loop ends once IndexOf returns -1.
                    while (fs > -1 && formula.Length > 0)
                    {
                        fs = formula.IndexOf(pf.FormulaStart, StringComparison.OrdinalIgnoreCase);
                        if (fs != -1)
                        {
                            // Each call is rewritten to mdParseFormula with true and the quoted
                            // numeric formula type placed in front of the original arguments. If
                            // that type's value were 3, "=Foo(A1)" would become
                            // "=mdParseFormula(true,"3",A1)".
                            formula = formula.Substring(0, fs) + "mdParseFormula(true" + cc + "\"" + (int)pf.FormulaType + "\"" + cc + formula.Substring(fs + pf.FormulaStart.Length);
                        }
                    }
                    if (!formula.Equals(string.Empty))
                    {
                        OriginalFormula = formula;
                        // The rewritten formula is evaluated on the range's worksheet. Nothing
                        // else in this method sets QueryName after it was reset, so the branch
                        // below depends on what this evaluation leaves in QueryName and Command.
                        range.Parent.Evaluate(formula);
                    }
                    FormulaType = pf.FormulaType;

                    // With no query name, the builder opens as a non-modal form in Detail mode,
                    // owned by the Excel window. Its resolver handles values starting with "=",
                    // "'=" or "{=".
                    if (QueryName == null)
                    {
                        TargetCell = range;
                        // new non-modal dialogue box with value resolver
                        (QueryDialogueForm(new galrarix.Types.Query.Resolver.Delegate(new galrarix.Types.Query.Resolver.Delegate.ValueDelegate(ExcelReferenceResolver.ResolveValues), "=", "'=", "{=")
                            , Query.QueryMode.Detail)
                        )?.Show(StaticCore.ExcelIWin32Window);
                        // The register is cleared right after Show returns. Because the form is
                        // non-modal, this happens before the user finishes editing.
                        StaticCore.QueryTableRegister.Clear();
                    }
                    else
                    {
                        // With a query name, the stored named query is edited instead of opening
                        // the builder here. A failure is reported through the error log with this
                        // class and method name, and true is still returned.
                        try
                        {
                            NamedQuery theQuery = new NamedQuery(range.Parent.Parent, QueryName, Command);
                            theQuery.EditQueryCommand();
                            TargetCell = range;

                            StaticCore.QueryTableRegister.Clear();
                        }
                        catch (System.Exception ex)
                        {
                            galrarix.Debug.Log.ShowError(nameof(QueryDialogueStatic) + "."
                                + System.Reflection.MethodBase.GetCurrentMethod().Name,
                                ex.Message);
                        }
                    }

                    // Only the first matching function is handled; later entries in
                    // parsableFormulas are not tried once one matches.
                    return true;
                }
            }

            return false;
        }
        internal static Range TargetCell
        {
            get { return _targetCell; }
            set { _targetCell = value; }
        }

        internal static string OriginalFormula
        {
            get { return _originalFormula; }
            set { _originalFormula = value; }
        }

        internal static FormulaBuilder.FormulaType FormulaType
        {
            get { return _formulaType; }
            set { _formulaType = value; }
        }
        private static FormulaBuilder.FormulaType _formulaType;
        internal static galrarix.Windows.UserControls.QueryDefineReferenceObjectsPushEvent ReferenceObjectPushEvent
        {
            get { return _referenceObjectPushEvent; }
        }
        /// <summary>
        /// Setting Command also resets the original snapshot that FormClosing compares against;
        /// assigning _command directly does not.
        /// </summary>
        public static galrarix.Query.Command.Item Command
        {
            get { return _command; }
            set { _command = value; _originalCommand = value; }
        }

        internal static string QueryName
        {
            get { return _QueryName; }
            set { _QueryName = value; }
        }

        internal static string NamedObject
        {
            get { return _NamedObject; }
            set { _NamedObject = value; }
        }

        /// <summary>
        /// Builds a storage name that is not yet in use for a query command. The base is the main
        /// table description, or the first output field's description for value formulas and lookup
        /// mode. A numbered suffix is added until the name is free: if "Sales" and "Sales 1" exist,
        /// the result is "Sales 2". Any exception, such as missing details or no output items,
        /// gives an empty string.
        /// </summary>
        private static string GetDefaultQueryName(Range TargetCell)
        {
            try
            {
                System.Collections.Generic.List<string> list = TargetCell.Parent.Parent.Storage.GetStorageNames(galrarix.XLAddin.StorageType.QueryCommand);
                string workingQueryName = (_command.details as galrarix.Query.Editor.MainDetails).table.description;

                // Value formulas and lookup queries are named after the first output field rather
                // than the table.
                if ((_formulaType == FormulaBuilder.FormulaType.mdValue)
                    || (_formulaType == FormulaBuilder.FormulaType.mdValueDL)
                    || (_command.mode == Query.QueryMode.Lookup))
                {
                    workingQueryName = (_command.output.items[0].details as galrarix.Query.Editor.ItemDetails).field.description;
                }

                string queryname = workingQueryName;

                string storageName = "";
                int nameloop = 0;
                bool available = false;
                // storageName stays empty until a free candidate is found; each taken name moves
                // to the next suffix, starting at 1.
                while (storageName.Equals(string.Empty))
                {
                    available = false;
                    foreach (string s in list)
                    {
                        if (s.Equals(workingQueryName))
                        {
                            available = true;
                            break;
                        }
                    }

                    if (!available)
                    {
                        storageName = workingQueryName;
                    }
                    else
                    {
                        workingQueryName = string.Format("{0} {1}", queryname, ++nameloop);
                    }
                }
                return workingQueryName;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Runs for every close of the builder form, but only an OK result writes anything back. On
        /// OK it compares outputs, resolves the query name, stores the query and writes the
        /// replacement formula into the target cell. Cancelling the name prompt or the
        /// output-change prompt sets e.Cancel and returns before the cleanup at the end, so the
        /// form and event subscribers stay in place.
        /// </summary>
        private static void FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // The Excel window is activated before any message boxes or input boxes are shown.
            StaticCore.ExcelIWin32Window.SetActiveWindow();
            if (_frm.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // For table formulas, the output layout of the command before editing is captured
                // as a tab-joined string of code path, data type, hidden flag and function per
                // output item. It is compared later to decide whether to offer rebuilding the
                // table.
                string sortOrder = "";
                if (_formulaType == FormulaBuilder.FormulaType.mdTable
                    || _formulaType == FormulaBuilder.FormulaType.mdTableDL)
                {
                    if (_command != null && _command.output != null)
                    {
                        foreach (OutputItem itm in _command.output.items)
                        {
                            sortOrder += itm.codePath + "\t" + itm.dataType + "\t" + itm.hidden + "\t" + itm.function + "\t";
                        }
                    }
                }

                // From here on, _command is the form's edited query item and no longer the command
                // that was passed in.
                _command = _frm._queryItem;
                if (_formulaType == FormulaBuilder.FormulaType.mdValue
                    || _formulaType == FormulaBuilder.FormulaType.mdValueDL)
                {
                    // This check only runs when editing an existing named value query; it needs
                    // both the original snapshot and the edited command.
                    if (_QueryName != null && TargetCell != null && _originalCommand != null && _command != null)
                    {
                        System.Collections.Generic.List<string> originalCodePaths = _originalCommand.output.items.Select(o => o.codePath).ToList();
                        System.Collections.Generic.List<string> updatedCodePaths = _command.output.items.Select(o => o.codePath).ToList();

                        System.Collections.Generic.IEnumerable<string> diff =
                                        originalCodePaths.Except(updatedCodePaths);
                        // Except only finds removed paths, so added paths are checked second.
                        // Original [A,B] and updated [A,B,C] give an empty first diff and [C] from
                        // the second.
                        if (diff.Count() == 0)
                        {
                            //there could be an extra field that still includes the name of the table including date and time
                            diff = updatedCodePaths.Except(originalCodePaths);
                        }
                        if (diff.Count() > 0)
                        {
                            DialogResult dr = MessageBox.Show(StaticCore.LanguageTextDefGet("QueryNameChangePrompt", "The output fields have changed, do you want to update the current query name?\r\nClick YES to continue using the current name and this will affect all other formulas that use this seed query,\r\nNO to retain the existing query and save the changes to another query name or\r\nCANCEL to return to the Query Builder.")
                                                , StaticCore.LanguageTextDefGet("QueryOutputsHaveChanged", "Query Outputs have changed")
                                                , System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);

                            // Cancel keeps the builder open so the user can go on editing.
                            if (dr == System.Windows.Forms.DialogResult.Cancel)
                            {
                                e.Cancel = true;
                                return;
                            }

                            string DefaultQueryName = GetDefaultQueryName(TargetCell);

                            // No asks for a new name, filled in with a free default. An empty or
                            // dismissed input keeps the current QueryName. Yes keeps the current
                            // name unchanged.
                            if (dr == System.Windows.Forms.DialogResult.No)
                            {
                                string queryName = Microsoft.VisualBasic.Interaction.InputBox(
                                    StaticCore.LanguageTextDefGet("QueryNameEnterNew", QueryName, "Enter the new query name.  \r\nPrevious name - %%1")
                                    , StaticCore.LanguageTextDefGet("QueryName", "Query Name"), DefaultQueryName);
                                if (!string.IsNullOrEmpty(queryName))
                                {
                                    QueryName = queryName;
                                }
                            }
                        }
                    }
                }

                System.Collections.Generic.List<object> parameters = new System.Collections.Generic.List<object>();
                System.Collections.Generic.Dictionary<string, object> namedParameters = new System.Collections.Generic.Dictionary<string, object>();
                // The positional parameters are kept for building the formula; the named ones are
                // handed to ParameterValuesChanged subscribers.
                ExcelReferenceResolver.GetUniqueParameters(_command, out parameters, out namedParameters);
                OnParameterValuesChanged(namedParameters);


                if (QueryDialogueStatic.FormulaType == FormulaBuilder.FormulaType.mdLocalDataset
                    || QueryDialogueStatic.FormulaType == FormulaBuilder.FormulaType.mdLocalDatasetDL)
                {
                    // Local dataset queries carry their name in an options hint of the form
                    // <LqDsName:name/>. QueryDialogueForm looks for this tag to list local
                    // datasets.
                    if (_command.options == null) { _command.options = new Query.Command.Options(); }
                    _command.options.hints = "<LqDsName:" + QueryName + "/>";
                }


                // Without a target cell, nothing is written to a sheet; subscribers only get the
                // command with a null name.
                if (TargetCell != null)
                {
                    string replacementFormula = "";
                    if (QueryDialogueStatic.FormulaType == FormulaBuilder.FormulaType.mdTable
                        || QueryDialogueStatic.FormulaType == FormulaBuilder.FormulaType.mdTableDL)
                    {
                        string currentSortOrder = "";
                        if (_command != null && _command.output != null)
                        {
                            foreach (OutputItem itm in _command.output.items)
                            {
                                currentSortOrder += itm.codePath + "\t" + itm.dataType + "\t" + itm.hidden + "\t" + itm.function + "\t";
                            }
                        }
                        // A rebuild is only offered when a layout was captured before editing and
                        // it differs from the current one. Yes deletes the list object named by
                        // NamedObject from the target sheet.
                        if (sortOrder.Length > 0 && !sortOrder.Equals(currentSortOrder))
                        {
                            DialogResult r1 = MessageBox.Show(StaticCore.ExcelIWin32Window
                                , StaticCore.LanguageTextDefGet("TableOutputsChanged", "Do you want to to clear and rebuild the Table so it better matches the changes made to the outputs?")
                                , StaticCore.LanguageTextDefGet("RefreshDisplay", "Refresh")
                                , MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (r1 == DialogResult.Yes)
                            {
                                TargetCell.Parent.ListObjects.Item(NamedObject).Delete();
                            }
                        }
                        // NamedObject is passed to PrepareData.ReSyncTable before the table
                        // formula is built.
                        PrepareData.ReSyncTable = NamedObject;
                        // Table formulas are built with the active cell's worksheet; other types
                        // use FormulaBuilder.build. Both take the command serialized with
                        // SerializeStringWrite(true, true) and the positional parameters.
                        replacementFormula = FormulaBuilder.buildTable(_formulaType, _QueryName, _NamedObject, _command.SerializeStringWrite(true, true), parameters, StaticCore.Excel.ActiveCell.Parent);
                    }
                    else
                    {
                        replacementFormula = FormulaBuilder.build(_formulaType, _QueryName, _NamedObject, _command.SerializeStringWrite(true, true), parameters);
                    }

                    // An unnamed query needs somewhere to keep the command. Sheet formulas save it
                    // on the worksheet's "mdSheetQuery" custom property, and other types ask for a
                    // name and save it to workbook storage.
                    if (_QueryName == null || _QueryName.Equals(string.Empty))
                    {
                        if (_formulaType == FormulaBuilder.FormulaType.mdSheet
                            || _formulaType == FormulaBuilder.FormulaType.mdSheetDL)
                        {
                            TargetCell.Parent.SetCustomProperty("mdSheetQuery", _command.SerializeStringWrite());
                        }
                        else
                        {
                            Storage storage = TargetCell.Parent.Parent.Storage;
                            System.Collections.Generic.List<string> list = storage.GetStorageNames(galrarix.XLAddin.StorageType.QueryCommand);
                            string DefaultQueryName = GetDefaultQueryName(TargetCell);

                            // An empty input, including a dismissed box, cancels the close so the
                            // dialogue stays open.
                            string queryName = Microsoft.VisualBasic.Interaction.InputBox("", StaticCore.LanguageTextDefGet("QueryName", "Query Name"), DefaultQueryName);
                            if (string.IsNullOrEmpty(queryName))
                            {
                                e.Cancel = true;
                                return;
                            }
                            QueryName = queryName;
                            DefaultQueryName = QueryName;
                            string storageName = "";
                            int nameloop = 0;
                            bool available = false;
                            // Same free-name search as GetDefaultQueryName, but based on the name
                            // the user typed: typing "Sales" when "Sales" is taken stores as
                            // "Sales 1".
                            while (storageName.Equals(string.Empty))
                            {
                                available = false;
                                foreach (string s in list)
                                {
                                    if (s.Equals(DefaultQueryName))
                                    {
                                        available = true;
                                        break;
                                    }
                                }

                                if (!available)
                                {
                                    storageName = DefaultQueryName;
                                }
                                else
                                {
                                    DefaultQueryName = string.Format("{0} {1}", QueryName, ++nameloop);
                                }
                            }

                            // QueryName becomes the possibly suffixed storage name. The hint (before
                            // the query is stored) and the replacement formula are rebuilt because
                            // the earlier versions were built without a name.
                            QueryName = storageName;
                            if (_formulaType == FormulaBuilder.FormulaType.mdLocalDataset
                                || _formulaType == FormulaBuilder.FormulaType.mdLocalDatasetDL)
                            {
                                if (_command.options == null) { _command.options = new Query.Command.Options(); }
                                _command.options.hints = "<LqDsName:" + QueryName + "/>";
                            }

                            // If the query cannot be stored, a message is shown and the session is
                            // torn down without writing the cell or raising CommandChanged.
                            if (!storage.SetValue(storageName, _command.SerializeStringWrite(), false, StorageType.QueryCommand))
                            {
                                MessageBox.Show("Unable to save query");
                                CommandChanged = null;
                                ParameterValuesChanged = null;
                                _frm = null;
                                return;
                            }

                            if (
                                _formulaType == FormulaBuilder.FormulaType.mdTable 
                                || _formulaType == FormulaBuilder.FormulaType.mdTableDL
                                )
                            {
                                replacementFormula = FormulaBuilder.buildTable(_formulaType, _QueryName, _NamedObject, _command.SerializeStringWrite(true, true), parameters, StaticCore.Excel.ActiveCell.Parent);
                            }
                            else
                            {
                                replacementFormula = FormulaBuilder.build(_formulaType, _QueryName, _NamedObject, _command.SerializeStringWrite(true, true), parameters);
                            }
                        }
                    }

                    // The formula is compared without its first character, normally the leading
                    // "=". If the cell is empty or does not already contain the new formula, the
                    // formula is written. Otherwise the existing formula is written back with a
                    // trailing space, so the cell is still assigned even though the text is
                    // unchanged.
                    Range targetCell = TargetCell;
                    OnCommandChanged(_command, _QueryName);
                    if (targetCell.Formula.ToString().IndexOf(replacementFormula.Substring(1)) == -1 || targetCell.Formula.ToString().Trim().Length == 0)
                    {
                        // Array-entered cells must be written through FormulaArray; the plain
                        // Formula property is used for all other cells.
                        if (!targetCell.HasArray)
                        {
                            targetCell.Formula = replacementFormula;
                        }
                        else
                        {
                            targetCell.FormulaArray = replacementFormula;
                        }
                    }
                    else
                    {
                        if (!targetCell.HasArray)
                        {
                            targetCell.Formula = targetCell.Formula + " ";
                        }
                        else
                        {
                            targetCell.FormulaArray = targetCell.Formula + " ";
                        }
                    }

                    targetCell.Select();
                    // The cell is recalculated through the menu helper when Excel is in manual
                    // calculation, and always for the value and table DL types.
                    if (StaticCore.Excel.Calculation == ExcelWrapper.XLCalculation.xlCalculationManual
                        || _formulaType == FormulaBuilder.FormulaType.mdValueDL
                     || _formulaType == FormulaBuilder.FormulaType.mdTableDL
                        )
                    {
                        Menus._mdRecalcSelectionRange(targetCell);
                    }
                }
                else
                {
                    OnCommandChanged(_command, null);
                }
            }

            // Runs after an OK or non-OK close, unless an earlier cancel path returned first.
            // Clearing _frm makes the next QueryDialogueForm call build a new form.
            CommandChanged = null;
            ParameterValuesChanged = null;
            _frm = null;
        }

        public static bool FormIsNull
        {
            get { return (_frm == null); }
        }

        /// <summary>
        /// Restores and focuses the open builder if there is one; errors from the form, for example
        /// when it is already disposed, are ignored.
        /// </summary>
        public static void ensureVisible()
        {
            if (_frm != null)
            {
                try
                {
                    _frm.WindowState = FormWindowState.Normal;
                    _frm.Activate();
                }
                catch { }
            }
        }

        public static bool CollectFormula
        {
            get { return false; }
        }

        /// <summary>
        /// Shortcut for a non-local-dataset dialogue.
        /// </summary>
        public static galrarix.Windows.Query.QueryMain QueryDialogueForm(galrarix.Types.Query.Resolver.Delegate ValueResolver, galrarix.Query.QueryMode queryMode)
        {
            return QueryDialogueForm(ValueResolver, queryMode, false);
        }
        /// <summary>
        /// Returns the existing form if one is open, ignoring the arguments. Otherwise it creates
        /// one. Null is returned when StaticCore.Gateway(true) gives null, and no form is created
        /// in that case.
        /// </summary>
        public static galrarix.Windows.Query.QueryMain QueryDialogueForm(galrarix.Types.Query.Resolver.Delegate ValueResolver, galrarix.Query.QueryMode queryMode, bool isLocalDataset)
        {
            if (_frm == null)
            {
                if (ValueResolver != null)
                {
                    if (StaticCore.Gateway(true) == null)
                    {
                        return null;
                    }

                    _modes = new QueryDefineAdditionalModes(ValueResolver);
                    _modes.isLocalQueryDatasetMode = isLocalDataset;

                    // Every stored query command whose options hint contains a complete
                    // <LqDsName:...> block is listed as a local query dataset; the list is passed
                    // on as a tab-joined string.
                    System.Collections.Generic.List<string> storageNames = StaticCore.Excel.ActiveWorkbook.Storage.GetStorageNames(galrarix.XLAddin.StorageType.QueryCommand);
                    System.Collections.Generic.List<string> localQueryDataset = new System.Collections.Generic.List<string>();
                    foreach (string storageName in storageNames)
                    {
                        string value = "";
                        if (StaticCore.Excel.ActiveWorkbook.Storage.TryGetValue(storageName, galrarix.XLAddin.StorageType.QueryCommand, out value))
                        {
                            galrarix.Query.Command.Item c = new Item().SerializeStringRead(value);
                            string value1, value2;
                            if (c.options !=null && c.options.hints.Contains("<LqDsName:") && galrarix.Library.Strings.FindBlock("<LqDsName:", "/>", ref c.options.hints, out value1, out value2))
                            {
                                localQueryDataset.Add(storageName);
                            }
                        }
                    }
                    _modes.localQueryDatasetList = string.Join("\t", localQueryDataset);
                    Names namesMain = StaticCore.Excel.ActiveWorkbook.Names;
                    int Count = namesMain.Count;

                    System.Collections.IEnumerator enumerator = namesMain.GetEnumerator();
                    if (enumerator != null)
                    {
                        while (enumerator.MoveNext())
                        {
                            Name currentName = new Name(enumerator.Current);
                            // Workbook names starting with "_xlfn." are left out. Each other name
                            // is offered as a filter value "=Name" and as an output target
                            // "{=Name}". The doubled braces in the format string produce literal
                            // braces.
                            if (!currentName.NameKey.StartsWith("_xlfn."))
                            {
                                _modes.filterDropDown.Add(string.Format("={0}", currentName.NameKey));
                                _modes.outputDropDown.Add(string.Format("{{={0}}}", currentName.NameKey));
                            }
                        }
                    }


                    _modes.defaultQueryMode = queryMode;
                    _frm = new galrarix.Windows.Query.QueryMain(StaticCore.Gateway(true), StaticCore.UserSessionID, _command, _modes);

                }
                else
                {
                    // Without a resolver, the form is created without the additional modes.
                    _frm = new galrarix.Windows.Query.QueryMain(StaticCore.Gateway(true), StaticCore.UserSessionID, _command);
                }
                // KeyPreview lets the form see key presses before its child controls, so F4
                // reaches _frm_KeyDown while a filter is being edited.
                _frm.FormClosing += new System.Windows.Forms.FormClosingEventHandler(QueryDialogueStatic.FormClosing);
                _frm.KeyPreview = true;
                _frm.KeyDown += new KeyEventHandler(QueryDialogueStatic._frm_KeyDown);
                _referenceObjectPushEvent = new galrarix.Windows.UserControls.QueryDefineReferenceObjectsPushEvent();
                _referenceObjectPushEvent.YourEvent += new EventHandler<galrarix.Windows.UserControls.QueryDefineReferenceObjectsPushEventArgs>(_frm.QueryDefineReferenceObjectsPush);
            }
            return _frm;
        }

        /// <summary>
        /// On F4, cycles the reference typed in the current filter edit between absolute and
        /// relative forms and pushes it into the form through ReferenceObjectPushEvent. The
        /// filter's current cell also receives that cell's formula, or an empty string if it does
        /// not start with "=". Any exception ends the handler without effect.
        /// </summary>
        private static void _frm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.F4)
                {
                    QueryMain main = sender as QueryMain;

                    if (string.IsNullOrEmpty(main.QueryFilterCurrentEditValue()))
                    {
                        return;
                    }

                    string referenceOrNamedRange = main.QueryFilterCurrentEditValue();
                    // The edit value is resolved on the active sheet first and then through the
                    // application. The handler stops if neither gives a range or if the range has
                    // a name.
                    Range currentCell1 = StaticCore.Excel.ActiveCell.Parent.Range(referenceOrNamedRange);

                    if (currentCell1 == null)
                    {
                        currentCell1 = StaticCore.Excel.Range(referenceOrNamedRange);
                    }
                    if (currentCell1 == null) { return; }

                    if (currentCell1.Name != null) { return; }
                    int rotationCycle = -1;
                    // The per-address cycle state starts at -1 the first time an address is seen.
                    if (!_RotatingReferences.TryGetValue(currentCell1._Address, out rotationCycle))
                    {
                        _RotatingReferences.Add(currentCell1._Address, rotationCycle);
                    }


                    if (currentCell1.MergeCells)
                    {
                        currentCell1 = currentCell1.Cells(0, null);
                    }

                    Range currentCell = null;
                    string cellAddress = "";
                    // Without a target cell, the reference starts fully absolute. With one, the
                    // two flags are true where the referenced row or column differs from the
                    // target cell's.
                    if (TargetCell == null || TargetCell._Address == null)
                    {
                        currentCell = currentCell1;
                        cellAddress = currentCell.Address(true, true, true);
                    }
                    else
                    {
                        currentCell = TargetCell;


                        cellAddress = currentCell1.Address(currentCell1.Row != currentCell.Row
                                                                , currentCell1.Column != currentCell.Column
                                                                , true);
                    }
                    Range previousSelectedRange = currentCell1.Parent.Range(cellAddress);

                    // Cycles 0 to 3 use the flag pairs (true,true), (false,true), (true,false) and
                    // (false,false), then go back to 0. A value of -1 matches no case, so the
                    // address from above is kept and -1 is stored.
                    switch (rotationCycle)
                    {
                        case 0:
                            cellAddress = currentCell1.Address(true, true, true);
                            rotationCycle++;
                            break;
                        case 1:
                            cellAddress = currentCell1.Address(false, true, true);
                            rotationCycle++;
                            break;
                        case 2:
                            cellAddress = currentCell1.Address(true, false, true);
                            rotationCycle++;
                            break;
                        case 3:
                            cellAddress = currentCell1.Address(false, false, true);
                            rotationCycle = 0;
                            break;
                    }

                    _RotatingReferences[previousSelectedRange._Address] = rotationCycle;

                    string targetCellReference = currentCell.Address(true, true, true);
                    // The target cell's sheet prefix, up to "!", and then its workbook prefix, up
                    // to "]", are removed. A reference on the target's own sheet then appears
                    // bare, for example "$C$5" instead of a sheet-qualified address.
                    cellAddress = cellAddress.Replace(targetCellReference.Substring(0, targetCellReference.IndexOf("!") + 1), "");
                    cellAddress = cellAddress.Replace(targetCellReference.Substring(0, targetCellReference.IndexOf("]") + 1), "");

                    if (currentCell1.Name != null)
                    {
                        cellAddress = currentCell1.Name.NameKey;
                    }

                    string referenceFormula = (string)currentCell1.Formula;
                    if (!referenceFormula.StartsWith("=")) { referenceFormula = ""; }
                    ReferenceObjectPushEvent.CallEvent(string.Format("={0}", cellAddress), referenceFormula);
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Holds the F4 cycle position for each cell address. It is static and never cleared, so
        /// positions carry over between dialogue sessions.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, int> _RotatingReferences = new System.Collections.Generic.Dictionary<string, int>();
    }
}
