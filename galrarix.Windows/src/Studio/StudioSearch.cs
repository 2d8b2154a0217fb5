/*
 * A search-and-replace dialog that edits a product schema in place. The constructor wraps the
 * product in a Search.Main, loads the icon list, and shows menu items in the "special" drop-down
 * depending on whether the main window holds a copied field or table. btReplaceAll_Click first
 * checks the replace and find boxes for fixed command strings, tested in a set order. The first
 * command that matches runs a bulk edit over the result list in _list, or over the whole product,
 * and returns. Only when no command matches does it pass the dialog settings to _search and run
 * ExecuteReplace on _list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using galrarix.Windows.Library;
using System.Linq;

namespace galrarix.Windows.Studio
{
    public partial class StudioSearch : System.Windows.Forms.Form
    {
        /// <summary>
        /// The product whose tables, fields and processes every bulk edit below changes directly.
        /// Nothing here works on a copy, so changes take effect as soon as a command runs.
        /// </summary>
        galrarix.Schema.Product.Item _productItem;
        /// <summary>
        /// The search engine bound to _productItem in the full constructor. Its replaceCount is
        /// read after ExecuteReplace to choose the closing message.
        /// </summary>
        galrarix.Schema.Search.Main _search;
        /// <summary>
        /// The current result list. Each item's parent is the schema object that matched: a table,
        /// field or process item. The bulk commands cast that parent to its type to edit it, and
        /// they do nothing when the list is null or empty.
        /// </summary>
        galrarix.Schema.Search.List _list;
        /// <summary>
        /// The main window that opened the dialog. The constructor reads its _fieldCopy and
        /// _tableCopy to decide which special menu items to show.
        /// </summary>
        public StudioMain _mainWin;
        /// <summary>
        /// The field held in the main window's copy buffer, taken over in the constructor. Its
        /// category decides which field-related special menu items become visible.
        /// </summary>
        public galrarix.Schema.Field.Item _fieldCopy;
        public galrarix.Schema.Product.Item _comparePi;
        private bool _shownDone;

        private string _searchValue = "";
        /// <summary>
        /// The replace-box text after the optional escape-sequence conversion. The command checks
        /// in btReplaceAll_Click compare against this value, not against the raw box text.
        /// </summary>
        private string _replaceValue = "";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox gpFind;
        private System.Windows.Forms.Label lbFindWhat;
        private System.Windows.Forms.CheckBox ckReplaceWith;
        private System.Windows.Forms.GroupBox gpLookIn;
        private System.Windows.Forms.CheckBox ckGroupProcesses;
        private System.Windows.Forms.CheckBox ckGroupLookups;
        private System.Windows.Forms.CheckBox ckGroupFields;
        private System.Windows.Forms.CheckBox ckGroupTablesAndViews;
        private System.Windows.Forms.GroupBox gpTargetProperties;
        private System.Windows.Forms.CheckBox ckPropertiesDescriptions;
        private System.Windows.Forms.CheckBox ckPropertiesCodes;
        private System.Windows.Forms.CheckBox ckPropertiesScript;
        private System.Windows.Forms.CheckBox ckPropertiesSql;
        private System.Windows.Forms.CheckBox ckPropertiesAll;
        private System.Windows.Forms.CheckBox ckGroupDictionary;
        private System.Windows.Forms.CheckBox ckGroupAll;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btReplaceAll;
        private System.Windows.Forms.GroupBox gpFindOptions;
        private System.Windows.Forms.CheckBox ckOptionsMatchCase;
        private System.Windows.Forms.CheckBox ckOptionsRegularExpressions;
        private System.Windows.Forms.Button btFind;
        private System.Windows.Forms.CheckBox ckPropertiesGUID;
        /// <summary>
        /// Result grid; the full constructor lets the user delete and resize rows, so entries can
        /// be removed from the preview by hand.
        /// </summary>
        private System.Windows.Forms.DataGridView gridPreview;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.CheckBox ckPropertiesComments;
        private System.Windows.Forms.CheckBox ckPropertiesDataTypes;
        private System.Windows.Forms.CheckBox ckOptionsExcludeDisabled;
        private System.Windows.Forms.CheckBox ckOptionsOnlyDisabled;
        private System.Windows.Forms.CheckBox ckPropertiesOther;
        private System.Windows.Forms.CheckBox ckOptionsIgnorWhiteSpace;
        private System.Windows.Forms.DataGridViewImageColumn itemIconKey;
        private System.Windows.Forms.DataGridViewTextBoxColumn itemDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn parentDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn contents;
        private System.Windows.Forms.CheckBox ckGroupSolutions;
        private System.Windows.Forms.CheckBox ckOptionsResolveDictionaryRef;
        private System.Windows.Forms.CheckBox ckPropertiesHideCondition;
        private System.Windows.Forms.CheckBox ckOptionsNot;
        private System.Windows.Forms.CheckBox ckPropertiesFilterDefaults;
        private System.Windows.Forms.CheckBox ckPropertiesFieldValidation;
        private System.Windows.Forms.CheckBox ckPropertiesDynamicChanges;
        private System.Windows.Forms.Button btFindSub;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton tsSpecial;
        private System.Windows.Forms.ToolStripMenuItem addJoinToAllTableContainingTheseFieldsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyFieldLookupDetailsToFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteAllFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hideAllFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hideAllTablesInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unhideAllTablesInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unhideAllFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem applyFieldFilterDetailsToFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyFieldOutputDetailsToFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyBehaviourToAllFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applySQLDetailsToAllFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem applySQLWhereDetailsToAllTablesInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyBehaviourDetailsToAllTablesInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applySQLJoinDetailsToAllTablesInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyEventDetailsToAllTablesInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteAllTablesInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addFieldToAllTableContainingTheseFieldsToolStripMenuItem;
        private System.Windows.Forms.TextBox txSearchLanguage;
        private System.Windows.Forms.CheckBox ckLanguage;
        private System.Windows.Forms.ToolStripMenuItem applyFieldCommentsReplace;
        private System.Windows.Forms.ToolStripMenuItem applyFieldCommentsAppend;
        private System.Windows.Forms.ToolStripMenuItem fieldsTrimDescriptions;
        private System.Windows.Forms.ToolStripMenuItem trimTablesInList;
        /// <summary>
        /// A ComboBox, not a TextBox. Its Text is compared exactly, with case, against the find-box
        /// commands "_Processes_RemoveDisabled" and "_Resolve_ValueLists".
        /// </summary>
        private System.Windows.Forms.ComboBox txFindWhat;
        private System.Windows.Forms.ToolStripMenuItem applyFieldDataTypeToFieldsInListToolStripMenuItem;
        private System.Windows.Forms.Button btCopy;
        /// <summary>
        /// A ComboBox whose Text is copied into _replaceValue at the start of every Replace All
        /// click.
        /// </summary>
        private System.Windows.Forms.ComboBox txReplaceWith;
        private System.Windows.Forms.CheckBox ckPropertiesDataTypeSql;
        private System.Windows.Forms.CheckBox ckPropertiesDataTypeSqlOriginal;
        private System.Windows.Forms.CheckBox ckPropertiesSqlOriginalTableName;
        private System.Windows.Forms.CheckBox ckPropertiesSqlOriginalTableSchema;
        private System.Windows.Forms.CheckBox ckPropertiesSqlOriginalColumn;
        private System.Windows.Forms.CheckBox ckGroupJoins;
        private System.Windows.Forms.ToolStripMenuItem tableAppendWhereClauseRoot;
        private System.Windows.Forms.ToolStripMenuItem tableAppendWhereClause;
        private System.Windows.Forms.CheckBox ckOptionsEndsWith;
        private System.Windows.Forms.CheckBox ckOptionsStartsWith;
        private System.Windows.Forms.TextBox txCompareA;
        private System.Windows.Forms.GroupBox gpCompareAB;
        private System.Windows.Forms.TextBox txCompareB;
        private System.Windows.Forms.Label lbCompareB;
        private System.Windows.Forms.Label lbCompareA;
        private System.Windows.Forms.ToolStripMenuItem setTablesToWritebackEnabledToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox ckOptionsSqlLike;
        private System.Windows.Forms.ToolStripMenuItem setAllTableToAutoSchemaSyncToolStripMenuItem;
        private System.Windows.Forms.CheckBox ckPropertiesTablesWritebackExclude;
        private System.Windows.Forms.CheckBox ckPropertiesTablesWritebackOnly;
        private System.Windows.Forms.ToolStripMenuItem appendToTableDescriptionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setTableSyncModuleNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyDescriptionToFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applySQLDataTypeToAllFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyWritebackEnabledToAllFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyHideConditionToAllFieldsInListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applySQLFieldLengthToAllFieldsInListToolStripMenuItem;
        private System.Windows.Forms.CheckBox ckOptionsReplaceAsPrefix;
        private System.Windows.Forms.CheckBox ckOptionsReplaceAsSuffix;
        private System.Windows.Forms.CheckBox ckGroupSqlViews;
        private System.Windows.Forms.CheckBox ckGroupSqlTables;
        private System.Windows.Forms.CheckBox ckOptionsIsBlank;
        private System.Windows.Forms.CheckBox ckOptionsReplaceWhole;

        /// <summary>
        /// Builds only the controls. _productItem, _search and _mainWin stay null, so any replace
        /// path that reads them ends in the catch block's error message.
        /// </summary>
        public StudioSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the dialog for one product and its main window. Everything runs inside a try
        /// block, so an exception stops setup part-way and is only logged and shown. The dialog may
        /// then be left with some menu items still at their designer state.
        /// </summary>
        public StudioSearch(galrarix.Schema.Product.Item productItem, StudioMain mainWin)
        {
            try
            {
                InitializeComponent();
                Application.EnableVisualStyles();

                _productItem = productItem;
                // The Search.Main is created once per dialog and reused for every later replace,
                // so its state carries over between clicks.
                _search = new galrarix.Schema.Search.Main(productItem);
                _mainWin = mainWin;

                // Fills imageList1 before it is attached to the buttons, so the "Find" key set
                // just below can resolve to an image.
                Windows.Library.ImageList.Load(imageList1);

                // Replace starts switched off, and the Replace All button starts disabled. Nothing
                // in this constructor turns it back on.
                ckReplaceWith.Checked = false;
                btReplaceAll.Enabled = false;

                gridPreview.AllowUserToDeleteRows = true;
                gridPreview.AllowUserToResizeColumns = true;

                btFind.Enabled = true;
                btFindSub.Enabled = false;

                btFind.ImageList = imageList1;
                btFind.ImageKey = "Find";
                btFind.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
                btReplaceAll.ImageList = imageList1;

                // Only a non-null copy is taken over. When the main window has no copied field,
                // _fieldCopy stays null and the field menu items stay hidden.
                if (_mainWin._fieldCopy != null) { _fieldCopy = _mainWin._fieldCopy; }

                // All thirteen copy-dependent items are hidden first, so that only the two checks
                // below can make any of them visible again.
                addJoinToAllTableContainingTheseFieldsToolStripMenuItem.Visible = false;
                addFieldToAllTableContainingTheseFieldsToolStripMenuItem.Visible = false;
                applyFieldLookupDetailsToFieldsInListToolStripMenuItem.Visible = false;
                applyFieldOutputDetailsToFieldsInListToolStripMenuItem.Visible = false;
                applyFieldFilterDetailsToFieldsInListToolStripMenuItem.Visible = false;
                applySQLDetailsToAllFieldsInListToolStripMenuItem.Visible = false;
                applyBehaviourToAllFieldsInListToolStripMenuItem.Visible = false;
                applyFieldCommentsReplace.Visible = false;
                applyFieldCommentsAppend.Visible = false;

                applySQLWhereDetailsToAllTablesInListToolStripMenuItem.Visible = false;
                applyBehaviourDetailsToAllTablesInListToolStripMenuItem.Visible = false;
                applySQLJoinDetailsToAllTablesInListToolStripMenuItem.Visible = false;
                applyEventDetailsToAllTablesInListToolStripMenuItem.Visible = false;

                // A copied field of category Field shows eight items: add-field, lookup, output,
                // filter, SQL, behaviour, and both comment items. A copied Join shows only the
                // add-join item. Any other category leaves all nine hidden.
                if (_fieldCopy != null)
                {
                    addFieldToAllTableContainingTheseFieldsToolStripMenuItem.Visible = _fieldCopy.category == galrarix.Schema.Field.Category.Field;
                    addJoinToAllTableContainingTheseFieldsToolStripMenuItem.Visible = _fieldCopy.category == galrarix.Schema.Field.Category.Join;
                    applyFieldLookupDetailsToFieldsInListToolStripMenuItem.Visible = _fieldCopy.category == galrarix.Schema.Field.Category.Field;
                    applyFieldOutputDetailsToFieldsInListToolStripMenuItem.Visible = _fieldCopy.category == galrarix.Schema.Field.Category.Field;
                    applyFieldFilterDetailsToFieldsInListToolStripMenuItem.Visible = _fieldCopy.category == galrarix.Schema.Field.Category.Field;
                    applySQLDetailsToAllFieldsInListToolStripMenuItem.Visible = _fieldCopy.category == galrarix.Schema.Field.Category.Field;
                    applyBehaviourToAllFieldsInListToolStripMenuItem.Visible = _fieldCopy.category == galrarix.Schema.Field.Category.Field;
                    applyFieldCommentsReplace.Visible = _fieldCopy.category == galrarix.Schema.Field.Category.Field;
                    applyFieldCommentsAppend.Visible = _fieldCopy.category == galrarix.Schema.Field.Category.Field;
                }

                // Any copied table shows all four table items: SQL where, behaviour, SQL join and
                // event. The delete, hide, trim and other menu items are not touched here and keep
                // their designer visibility.
                if (_mainWin._tableCopy != null)
                {
                    applySQLWhereDetailsToAllTablesInListToolStripMenuItem.Visible = true;
                    applyBehaviourDetailsToAllTablesInListToolStripMenuItem.Visible = true;
                    applySQLJoinDetailsToAllTablesInListToolStripMenuItem.Visible = true;
                    applyEventDetailsToAllTablesInListToolStripMenuItem.Visible = true;
                }


            }
            catch (Exception ex)
            {
                // Errors are reported with the full type name and method name and are not
                // rethrown, so the form can still open after a failed setup.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            try
            {
                // Closing is wrapped like every other handler, so a failure while closing is shown
                // rather than thrown.
                this.Close();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Walks every field of every table in the product, not just the result list. Any field
        /// whose original SQL data type equals "smalldatetime", ignoring case, gets DateTime as its
        /// SQL data type. For example, an original type of "SmallDateTime" matches and "datetime"
        /// does not. btReplaceAll_Click runs it when the replace text starts with "!!!", with no
        /// confirmation prompt.
        /// </summary>
        private void CustomReplaceHack()
        {
            try
            {
                foreach (var t in _productItem.table.items)
                {
                    foreach (var f in t.field.items)
                    {
                        if (f.sql.orginal.dataType.Equals("smalldatetime", StringComparison.OrdinalIgnoreCase))
                        {
                            f.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Walks every field of every table in the product. A field qualifies when its description
        /// ends in " uid" or " id", ignoring case, and its SQL type is Decimal or its calc type is
        /// already String. Such a field is set to String, with Auto output mode and group totals.
        /// The leading space matters: "Asset Id" matches but "Paid" does not. The counter i is
        /// increased per match but only kept locally.
        /// </summary>
        private void MaximoInputMenu()
        {
            int i = 0;

            foreach (var t in _productItem.table.items)
            {
                foreach (var f in t.field.items)
                {
                    // The description text is fetched twice, once for each suffix test. Both tests
                    // use the same OrdinalIgnoreCase comparison.
                    if (f.description.getText().EndsWith(" uid", StringComparison.OrdinalIgnoreCase) ||
                          f.description.getText().EndsWith(" id", StringComparison.OrdinalIgnoreCase))
                    {
                        if (f.sql.dataType == galrarix.Schema.Field.SqlDataType.Decimal ||
                                f.dataType == galrarix.Schema.Field.CalDataType.String)
                        {
                            f.dataType = galrarix.Schema.Field.CalDataType.String;
                            f.behaviour.output.mode = galrarix.Schema.Field.OutputMode.Auto;
                            f.behaviour.output.showTotals = galrarix.Schema.Field.OutputShowTotal.Group;

                            i++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles Replace All. A chain of command checks on the replace and find text comes first,
        /// and each matched command returns after its own work. The order of the checks matters:
        /// "!!!" is tested before everything else, then the find-box command for disabled
        /// processes, then the exact replace-box commands. Plain search-and-replace runs only at
        /// the end, when no command matched and _list has items.
        /// </summary>
        private void btReplaceAll_Click(object sender, EventArgs e)
        {

            try
            {
                // Try to resolve charRep
                _replaceValue = txReplaceWith.Text;

                // Looks for the two-character sequences a user types, a backslash followed by r, n
                // or t. When the user answers Yes, they become real carriage returns, line feeds
                // and tabs. For example, typing a\nb (four characters) becomes "a", newline, "b".
                // The conversion happens before the command checks, so it applies to every path
                // below.
                if (_replaceValue.Contains("\\r") || _replaceValue.Contains("\\n") || _replaceValue.Contains("\\t"))
                {
                    DialogResult msg = MessageBox.Show("Convert escape chars like \\r \\n and \\t to into real chars", "Escape Replace", MessageBoxButtons.YesNo);
                    if (msg == DialogResult.Yes)
                    {
                        _replaceValue = _replaceValue.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
                    }
                }

                // Leading and trailing spaces are ignored, so "  !!!x" also triggers the
                // smalldatetime update. The find box and _list are not consulted on this path.
                if (_replaceValue.Trim().StartsWith("!!!") == true)
                {
                    CustomReplaceHack();
                    return;
                }

                // A find-box command, checked with an exact, case-sensitive match. For each
                // server-side module, it walks the flattened hierarchy. Every Table node whose
                // process item is disabled has all objects with that process ID removed from the
                // module's hierarchy. The result list is not used.
                if (txFindWhat.Text.Equals("_Processes_RemoveDisabled"))
                {
                    foreach (var mo in _productItem.processServerSide.modules)
                    {
                        foreach (var ho in mo.hierarchy.GetFlatList())
                        {
                            if (ho.category == galrarix.Schema.Hierarchy.Category.Table && ho.process != null)
                            {
                                if (ho.process.item.enabled == false)
                                {
                                    mo.hierarchy.RemoveAllObjectsWith(ho.process.item.ID);
                                }
                            }
                        }
                    }
                    return;
                }

                // Converts square-bracket SQL quoting in the result list to double quotes. Tables:
                // name, where, global where and join. Fields: name, join and validation buffer.
                // Processes: script. A value is converted only when it contains both "[" and "]".
                // Each converted value adds one to the count, so one table can add up to four. For
                // example, a table whose name and where both use brackets adds two.
                if (_replaceValue.Equals("_SQL_SquareBracketsConvertToDoubleQuote"))
                {
                    DialogResult msg = MessageBox.Show("Auto convert SQL square brackets to double quotes e.g. [Object]  => \"Object\"?", "SQL Convert Object brackets", MessageBoxButtons.YesNoCancel);
                    if (msg != DialogResult.Yes) { return; }

                    int i = 0;

                    if (_list != null)
                    {
                        if (_list.items.Count > 0)
                        {
                            foreach (galrarix.Schema.Search.Item mi in _list.items)
                            {
                                if (mi.parent is galrarix.Schema.Table.Item)
                                {
                                    galrarix.Schema.Table.Item ti = ((galrarix.Schema.Table.Item)mi.parent);

                                    if (ti.sql.name.Contains("[") && ti.sql.name.Contains("]"))
                                    {
                                        ti.sql.name = galrarix.Library.Data.SqlConvertSquareBracketToDoubleQuotes(ti.sql.name);
                                        i++;
                                    }
                                    if (ti.sql.where.Contains("[") && ti.sql.where.Contains("]"))
                                    {
                                        ti.sql.where = galrarix.Library.Data.SqlConvertSquareBracketToDoubleQuotes(ti.sql.where);
                                        i++;
                                    }
                                    if (ti.sql.whereGlobal.Contains("[") && ti.sql.whereGlobal.Contains("]"))
                                    {
                                        ti.sql.whereGlobal = galrarix.Library.Data.SqlConvertSquareBracketToDoubleQuotes(ti.sql.whereGlobal);
                                        i++;
                                    }
                                    if (ti.sql.join.Contains("[") && ti.sql.join.Contains("]"))
                                    {
                                        ti.sql.join = galrarix.Library.Data.SqlConvertSquareBracketToDoubleQuotes(ti.sql.join);
                                        i++;
                                    }
                                }
                                else if (mi.parent is galrarix.Schema.Field.Item)
                                {
                                    galrarix.Schema.Field.Item fi = ((galrarix.Schema.Field.Item)mi.parent);

                                    if (fi.sql.name.Contains("[") && fi.sql.name.Contains("]"))
                                    {
                                        fi.sql.name = galrarix.Library.Data.SqlConvertSquareBracketToDoubleQuotes(fi.sql.name);
                                        i++;
                                    }
                                    if (fi.sql.join.Contains("[") && fi.sql.join.Contains("]"))
                                    {
                                        fi.sql.join = galrarix.Library.Data.SqlConvertSquareBracketToDoubleQuotes(fi.sql.join);
                                        i++;
                                    }

                                    if (fi.behaviour.filter.validationBuffer.Contains("[") && fi.behaviour.filter.validationBuffer.Contains("]"))
                                    {
                                        fi.behaviour.filter.validationBuffer = galrarix.Library.Data.SqlConvertSquareBracketToDoubleQuotes(fi.behaviour.filter.validationBuffer);
                                        i++;
                                    }
                                    if (fi.comment.Contains("[<WritebackFieldValidate:"))
                                    {
                                        // x is the text TagGet returns for the
                                        // WritebackFieldValidate marker pair. The comment is
                                        // updated with String.Replace, so every occurrence of x in
                                        // the comment changes. This conversion is not added to the
                                        // count shown at the end.
                                        string x = fi.TagGet("[<WritebackFieldValidate:", ">]", true);
                                        if (x.Contains("[") && x.Contains("]"))
                                        {
                                            string y = galrarix.Library.Data.SqlConvertSquareBracketToDoubleQuotes(x);
                                            fi.comment = fi.comment.Replace(x, y);
                                        }
                                    }
                                }
                                else if (mi.parent is galrarix.Schema.Process.Item)
                                {
                                    galrarix.Schema.Process.Item fi = ((galrarix.Schema.Process.Item)mi.parent);
                                    if (fi.script.Contains("[") && fi.script.Contains("]"))
                                    {
                                        fi.script = galrarix.Library.Data.SqlConvertSquareBracketToDoubleQuotes(fi.script);
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                    MessageBox.Show("Updated " + i.ToString());
                    return;
                }

                // Rebuilds descriptions for every field in the result list from its original SQL
                // column name. Quotes and square brackets are stripped first, so "[ORDER_DATE]"
                // becomes ORDER_DATE before it goes through the abbreviation-aware transform. A
                // field whose cleaned name is empty is skipped and not counted.
                if (_replaceValue.Equals("_Field_SetAutoDescriptions"))
                {
                    DialogResult msg = MessageBox.Show("Auto reset the Field Descriptions based on the orginal SQL column name in List?", "Field", MessageBoxButtons.YesNoCancel);
                    if (msg != DialogResult.Yes) { return; }

                    string[] abrs = galrarix.Library.Strings.AbbrevationsGet();
                    int i = 0;

                    if (_list != null)
                    {
                        if (_list.items.Count > 0)
                        {
                            foreach (galrarix.Schema.Search.Item mi in _list.items)
                            {
                                if (mi.parent is galrarix.Schema.Field.Item)
                                {
                                    galrarix.Schema.Field.Item fi = ((galrarix.Schema.Field.Item)mi.parent);

                                    string xntext = fi.sql.orginal.name.Trim().Replace("\"", "").Replace("[", "").Replace("]", "");
                                    if (xntext.Length > 0)
                                    {
                                        xntext = galrarix.Library.Strings.TranformObjectNameIntoDescription(xntext, abrs);
                                        // The description is detached from its dictionary entry,
                                        // with an empty ID and a null reference, before the plain
                                        // text is set, so the new text no longer depends on a
                                        // dictionary item.
                                        fi.description.dictionaryID = Guid.Empty;
                                        fi.description.dictionary = null;
                                        fi.description.xntext = xntext;
                                        i++;
                                    }

                                }
                            }
                        }
                    }
                    MessageBox.Show("Updated " + i.ToString());
                    return;
                }

                // Upper-cases the SQL name and the original SQL name of every field in the result
                // list whose SQL name is not empty. Only fields are changed; tables and processes
                // in the list are skipped.
                if (_replaceValue.Equals("_Field_SetToUpperCase"))
                {
                    DialogResult msg = MessageBox.Show("Set all fields in list to upper case?", "Field", MessageBoxButtons.YesNoCancel);
                    if (msg != DialogResult.Yes) { return; }

                    string[] abrs = galrarix.Library.Strings.AbbrevationsGet();
                    int i = 0;

                    if (_list != null)
                    {
                        if (_list.items.Count > 0)
                        {
                            foreach (galrarix.Schema.Search.Item mi in _list.items)
                            {
                                if (mi.parent is galrarix.Schema.Field.Item)
                                {
                                    galrarix.Schema.Field.Item fi = ((galrarix.Schema.Field.Item)mi.parent);

                                    if (fi.sql.name.Length > 0)
                                    {
                                        fi.sql.name = fi.sql.name.ToUpper();
                                        fi.sql.orginal.name = fi.sql.orginal.name.ToUpper();

                                        // ToUpper also upper-cases the placeholders, so the two
                                        // alias tokens are put back in their mixed-case form. For
                                        // example, "{_Table.Alias}.OrderId" becomes
                                        // "{_TABLE.ALIAS}.ORDERID" and then
                                        // "{_Table.Alias}.ORDERID". The original name gets no such
                                        // repair.
                                        fi.sql.name = fi.sql.name.Replace("{_TABLE.ALIAS}", "{_Table.Alias}").Replace("{_JOIN.ALIAS}", "{_Join.Alias}");

                                        i++;
                                    }
                                }
                            }
                        }
                    }
                    MessageBox.Show("Updated " + i.ToString());
                    return;
                }

                // Upper-cases the SQL join text of each listed field that has a join. Fields
                // without a join are left alone and not counted.
                if (_replaceValue.Equals("_Field_SetToUpperCaseJoins"))
                {
                    DialogResult msg = MessageBox.Show("Set all fields joins in list to upper case?", "Field", MessageBoxButtons.YesNoCancel);
                    if (msg != DialogResult.Yes) { return; }

                    string[] abrs = galrarix.Library.Strings.AbbrevationsGet();
                    int i = 0;

                    if (_list != null)
                    {
                        if (_list.items.Count > 0)
                        {
                            foreach (galrarix.Schema.Search.Item mi in _list.items)
                            {
                                if (mi.parent is galrarix.Schema.Field.Item)
                                {
                                    galrarix.Schema.Field.Item fi = ((galrarix.Schema.Field.Item)mi.parent);
                                    if (fi.sql.join.Length > 0)
                                    {
                                        fi.sql.join = fi.sql.join.ToUpper();
                                        // The SQL name itself is not upper-cased here. Only its
                                        // placeholders are normalised, using the same three tokens
                                        // that are restored in the join text. Those tokens include
                                        // {_JOIN.TABLE.SQL.NAME}, which the plain upper-case
                                        // command does not handle.
                                        fi.sql.name = fi.sql.name.Replace("{_TABLE.ALIAS}", "{_Table.Alias}").Replace("{_JOIN.ALIAS}", "{_Join.Alias}")
                                                                     .Replace("{_JOIN.TABLE.SQL.NAME}", "{_Join.Table.SQL.Name}");
                                        fi.sql.join = fi.sql.join.Replace("{_TABLE.ALIAS}", "{_Table.Alias}").Replace("{_JOIN.ALIAS}", "{_Join.Alias}")
                                                                     .Replace("{_JOIN.TABLE.SQL.NAME}", "{_Join.Table.SQL.Name}");
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                    MessageBox.Show("Updated " + i.ToString());
                    return;
                }

                // For listed fields that use ValueList validation and have an empty original data
                // type, the original data type is set to "char". Fields that already have any
                // original type keep it, so running the command twice changes nothing the second
                // time.
                if (_replaceValue.Equals("_Field_SetValueListDataTypeChar"))
                {
                    DialogResult msg = MessageBox.Show("Set value list orginal data type to char?", "Field", MessageBoxButtons.YesNoCancel);
                    if (msg != DialogResult.Yes) { return; }

                    string[] abrs = galrarix.Library.Strings.AbbrevationsGet();
                    int i = 0;

                    if (_list != null)
                    {
                        if (_list.items.Count > 0)
                        {
                            foreach (galrarix.Schema.Search.Item mi in _list.items)
                            {
                                if (mi.parent is galrarix.Schema.Field.Item)
                                {
                                    galrarix.Schema.Field.Item fi = ((galrarix.Schema.Field.Item)mi.parent);

                                    if (fi.sql.orginal.dataType.Length <= 0 && fi.behaviour.filter.validationMethod == Schema.Field.FilterValidationMethod.ValueList)
                                    {
                                        fi.sql.orginal.dataType = "char";
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                    MessageBox.Show("Updated " + i.ToString());
                    return;
                }

                // A find-box command that scans the whole product, not the result list. It picks
                // Table nodes whose process is a SqlStateValues item with a code starting "vl",
                // ignoring case, but not "vlistyes", and whose script contains "</item>". That
                // script is copied into every ValueList field whose trimmed buffer is "{=" plus
                // the code plus "}", ignoring case. For example, code "vlStatus" matches a buffer
                // of " {=VLSTATUS} ".
                if (txFindWhat.Text.Equals("_Resolve_ValueLists"))
                {
                    // Processes

                    foreach (var mo in _productItem.processServerSide.modules)
                    {
                        foreach (var ho in mo.hierarchy.GetFlatList())
                        {

                            if (ho.category == galrarix.Schema.Hierarchy.Category.Table && ho.process.item.category == Schema.Process.Item.Category.SqlStateValues &&
                                ho.process.item.code.ToLower().StartsWith("vl") && ho.process.item.code.ToLower().StartsWith("vlistyes") == false)
                            {
                                galrarix.Schema.Process.Item pi = ho.process.item;

                                if (pi.script.Contains("</item>"))
                                {
                                    foreach (var t in _productItem.table.items)
                                    {
                                        foreach (var f in t.field.items)
                                        {
                                            if (f.category == Schema.Field.Category.Field &&
                                                f.behaviour.filter.validationMethod == Schema.Field.FilterValidationMethod.ValueList &&
                                                f.behaviour.filter.validationBuffer.Trim().Equals("{=" + pi.code.Trim() + "}", StringComparison.OrdinalIgnoreCase))
                                            {
                                                f.behaviour.filter.validationBuffer = pi.script;
                                                // The process is disabled only when at least one
                                                // field took over its script. A value list that no
                                                // field refers to stays enabled.
                                                pi.enabled = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }



                    return;
                }

                // A prefix command: the folder description is the text after the prefix, trimmed.
                // For example, "_Field_MoveToFolder: Audit" gives "Audit". Empty text returns with
                // no prompt. The first prompt confirms the move. The second decides what happens
                // when a folder has to be created: on No, the new folder node is first moved to
                // the field's position; on Yes, it stays where Add placed it.
                if (_replaceValue.StartsWith("_Field_MoveToFolder:"))
                {
                    string folderDesc = _replaceValue.Replace("_Field_MoveToFolder:", "").Trim();
                    if (folderDesc.Trim().Length == 0) { return; }

                    DialogResult msg = MessageBox.Show("Move all Fields in the list below into a Table Folder Called " + folderDesc + "?", "Move", MessageBoxButtons.YesNoCancel);
                    if (msg != DialogResult.Yes) { return; }
                    DialogResult msgf = MessageBox.Show("If the Folder does not exist then create it at the Bottom?", "Move", MessageBoxButtons.YesNo);

                    // The code form of the description is used both as a fallback lookup key and
                    // as the code of any newly created folder.
                    string folderDescCode = galrarix.Library.Strings.CodeGroomForInvalidChars(folderDesc);
                    int i = 0;

                    if (folderDesc.Length > 0 && _list != null)
                    {
                        if (_list.items.Count > 0)
                        {
                            foreach (galrarix.Schema.Search.Item mi in _list.items)
                            {
                                if (mi.parent is galrarix.Schema.Field.Item)
                                {
                                    galrarix.Schema.Field.Item fi = ((galrarix.Schema.Field.Item)mi.parent);

                                    var table = fi.parent;
                                    if (table != null)
                                    {
                                        galrarix.Schema.Hierarchy.Node nhfd; galrarix.Schema.Hierarchy.Node nhParent; galrarix.Schema.Hierarchy.Node nh;
                                        bool exists = false;
                                        // Lookup per field's own table: first by description. If a
                                        // node is found but is not a folder, the code is tried
                                        // instead. If nothing matches by description, the code is
                                        // tried. exists becomes true only when the node found is a
                                        // Folder, so a field or other node with the same name
                                        // never counts as the target.
                                        if (table.field.hierarchy.FindDescription(folderDesc, out nhfd))
                                        {
                                            if (nhfd.category != galrarix.Schema.Hierarchy.Category.Folder)
                                            {
                                                // Check the code
                                                if (table.field.hierarchy.FindCode(folderDescCode, out nhfd, out nhParent))
                                                {
                                                    if (nhfd.category == galrarix.Schema.Hierarchy.Category.Folder) { exists = true; }
                                                }
                                            }
                                            else
                                            {
                                                exists = true;
                                            }
                                        }
                                        else
                                        {
                                            // Match based on the code
                                            if (table.field.hierarchy.FindCode(folderDescCode, out nhfd, out nhParent))
                                            {
                                                if (nhfd.category == galrarix.Schema.Hierarchy.Category.Folder) { exists = true; }
                                            }
                                        }

                                        // When no folder exists in this table, one is built from
                                        // the groomed code and the description and added to the
                                        // table's field hierarchy. This happens separately for
                                        // each table that has listed fields.
                                        if (!exists)
                                        {
                                            // Add a folder
                                            nhfd = new Schema.Hierarchy.Node(new galrarix.Schema.Folder.Item(_productItem, folderDescCode, new galrarix.Schema.Description(_productItem, folderDesc)));
                                            table.field.hierarchy.Add(nhfd);

                                            if (msgf != DialogResult.Yes)
                                            {
                                                if (table.field.hierarchy.FindAnyObjectID(fi.ID, out nh, out nhParent))
                                                {
                                                    table.field.hierarchy.Move(nhfd.ID, nh.ID, true, false);
                                                }
                                            }
                                        }

                                        // The field is moved only when it is top-level (null
                                        // parent) or its current parent is not already the target
                                        // folder. Only moves for which Move returns true are
                                        // counted, so fields already in the folder do not raise
                                        // the total.
                                        if (nhfd != null && table.field.hierarchy.FindAnyObjectID(fi.ID, out nh, out nhParent))
                                        {
                                            // We found a field! Move to the folder
                                            if (nhParent == null || nhParent.ID.Equals(nhfd.ID) == false)
                                            {
                                                if (table.field.hierarchy.Move(nh.ID, nhfd.ID, true, true)) { i++; }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    MessageBox.Show("Moved " + i.ToString() + " Fields to Folder " + folderDesc);
                    return;
                }

                if (_replaceValue.Equals("_removeCommentTags"))
                {
                    for (int i = 0; i < _list.items.Count; i++)
                    {
                        if (_list.items[i].parent is galrarix.Schema.Table.Item)
                        {
                            galrarix.Schema.Table.Item t = (galrarix.Schema.Table.Item)_list.items[i].parent;
                            string grp1, grp2;
                            if (galrarix.Library.Strings.FindBlock("/*", "*/", ref t.sql.name, out grp1, out grp2))
                            {
                                grp2 = t.sql.name.Replace(grp1, "").Trim();
                                // Up to five rounds each drop one trailing "\n" and then one
                                // trailing "\r". Running Trim afterwards removes any whitespace
                                // still left at either end.
                                for (int j = 0; j < 5; j++)
                                {
                                    if (grp2.EndsWith("\n")) { grp2 = galrarix.Library.Strings.MidZ(grp2, 0, grp2.Length - 1); }
                                    if (grp2.EndsWith("\r")) { grp2 = galrarix.Library.Strings.MidZ(grp2, 0, grp2.Length - 1); }
                                }
                                t.sql.name = grp2.Trim();
                            }
                        }

                        if (_list.items[i].parent is galrarix.Schema.Process.Item)
                        {
                            galrarix.Schema.Process.Item p = (galrarix.Schema.Process.Item)_list.items[i].parent;

                            string grp1, grp2;

                            // The loop runs four times (j from 1 to 4), so up to four separate
                            // comment blocks can be removed from one script. Tables get a single
                            // pass, so only one block is removed from a table name.
                            for (int j = 1; j < 5; j++)
                            {
                                if (galrarix.Library.Strings.FindBlock("/*", "*/", ref p.script, out grp1, out grp2))
                                {
                                    grp2 = p.script.Replace(grp1, "").Trim();
                                    for (int k = 0; k < 5; k++)
                                    {
                                        if (grp2.EndsWith("\n")) { grp2 = galrarix.Library.Strings.MidZ(grp2, 0, grp2.Length - 1); }
                                        if (grp2.EndsWith("\r")) { grp2 = galrarix.Library.Strings.MidZ(grp2, 0, grp2.Length - 1); }
                                    }
                                    p.script = grp2.Trim();
                                }
                            }
                        }
                    }
                    return;
                }

                // Plain search-and-replace needs a non-empty result list. Without one, the click
                // ends silently with no message.
                if (_list == null) { return; }
                if (_list.items.Count <= 0) { return; }

                // TransferSearchValues is called immediately before ExecuteReplace runs on _list.
                // Afterwards replaceCount decides the message: a count above zero reports the
                // total, and zero shows the "No items were replaced!" warning.
                TransferSearchValues();
                _search.ExecuteReplace(_list);

                if (_search.replaceCount > 0) { MessageBox.Show("Replace complete (" + _search.replaceCount.ToString() + ")", "Search & Replace", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }
                else { MessageBox.Show("No items were replaced!", "Search & Replace", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); }

            }
            catch (Exception ex)
            {
                // Any exception from a command path or from the plain replace ends here. Edits
                // already made to the product before the failure are not undone.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

    }
}
