/*
 * Lets a user edit, row by row, how each visible writeback field of a table is filled by a
 * scheduled task, along with task-wide writeback settings. Load builds the list through DisplayAll
 * and DisplayRow, which attach a TaskWritebackMappingUI to each ListViewItem's Tag. Selecting a
 * row copies that mapping into _mapUIItem and _ItemView; DisplayDetail ticks the matching type
 * radio, and DisplayTypeChange shows the editors for that type. Edit handlers write straight into
 * the selected mapItem and redraw the row through DisplayMapColumn. The Writeback Settings
 * controls are loaded once in Shown and write straight into _taskActionItem.parameters, while
 * _displayMode is raised whenever code fills controls so their change handlers don't write those
 * values back.
 */
using galrarix.Query.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Scheduler {
    public partial class WritebackMapping: System.Windows.Forms.Form {
        #region Variables
        /// <summary>
        /// Table code appended to the form title in Load; set once by the constructor.
        /// </summary>
        public string _tableCode = "";
        /// <summary>
        /// Its server languages create the Localization in Load.
        /// </summary>
        public galrarix.Gateway.Main _gateway;
        public galrarix.Query.Command.Item _parentQueryItem;

        public System.Guid _userSessionID;
        /// <summary>
        /// While true, the mapping text-box handlers and SettingAutoMappingModeSet return at once,
        /// so values being loaded into controls are not written back. Code that fills controls
        /// raises it first and lowers it when done.
        /// </summary>
        public bool _displayMode;
        /// <summary>
        /// Null until Load runs; LanguageTextGet falls back to the raw key until then.
        /// </summary>
        Localization _localization;

        /// <summary>
        /// Field list of the table; DisplayAll shows only items that are visible and not hidden.
        /// </summary>
        public galrarix.Types.Writeback.DisplayList _wb;
        /// <summary>
        /// Source of the {*code} tokens offered by ReferenceValueLookup.
        /// </summary>
        public galrarix.Types.Scheduler.TaskWritebackMapList _mapWbList;

        /// <summary>
        /// Mapping of the selected row, or null when nothing is selected; every detail editor
        /// writes into its mapItem.
        /// </summary>
        public galrarix.Types.Scheduler.TaskWritebackMappingUI _mapUIItem;
        /// <summary>
        /// The selected list row, redrawn by DisplayMapColumn after each edit; the edit handlers do
        /// nothing while either this or _mapUIItem is null.
        /// </summary>
        public System.Windows.Forms.ListViewItem _ItemView;
        /// <summary>
        /// Its parameters hold the Writeback Settings tab values, read in Shown and rewritten by
        /// the settings handlers as soon as a control changes.
        /// </summary>
        public galrarix.Types.Scheduler.TaskActionItem _taskActionItem;

        /// <summary>
        /// Makes the body of the Shown handler run only once per form instance.
        /// </summary>
        bool _displayDone;
        #endregion

        #region Setup
        /// <summary>
        /// Only stores its arguments; no lookup or display happens until Load and Shown fire.
        /// </summary>
        public WritebackMapping(galrarix.Gateway.Main gateway, System.Guid userSessionID, galrarix.Types.Scheduler.TaskActionItem taskActionItem, galrarix.Query.Command.Item parentQueryItem, galrarix.Types.Writeback.DisplayList wb, string tableCode, galrarix.Types.Scheduler.TaskWritebackMapList mapWbList) {
            InitializeComponent();
            _userSessionID = userSessionID;
            _gateway       = gateway;
            _parentQueryItem = parentQueryItem;
            _tableCode       = tableCode;
            _wb = wb;
            _mapWbList = mapWbList;
            _taskActionItem = taskActionItem;
        }
        /// <summary>
        /// Returns the key itself until _localization exists, so it is usable before Load finishes.
        /// </summary>
        string LanguageTextGet(string text) {
            if (_localization == null) {
                return text;
            } else {
                return _localization.GetText(text);
            }
        }
        /// <summary>
        /// Without localization, joins key and p1 with one space and drops the space when p1 is
        /// empty: ("Key", "X") gives "Key X", ("Key", "") gives "Key".
        /// </summary>
        string LanguageTextGet(string text, string p1) {
            if (_localization == null) {
                return text + (" " + p1).TrimStart();
            } else {
                return _localization.GetText(text, p1);
            }
        }

        /// <summary>
        /// Order matters: the image list is filled before DisplayAll gives rows their ImageKeys,
        /// and localization exists before DisplayAll so the column headers come out translated.
        /// </summary>
        private void WritebackMapping_Load(object sender, System.EventArgs e) {
            try {
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                lvDetails.SmallImageList = imageListMain;
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                _localization.TranslateWinForm(this, toolTip1);
                // Title becomes the translated title plus the table code, then " - " and the
                // description when the writeback has one.
                this.Text = this.Text + " " + _tableCode;
                try
                {
                    // Inner try so a failure reading the description leaves the title as it is and
                    // DisplayAll still runs.
                    if (_wb.description != null && _wb.description.Length>0)
                    {
                        this.Text = this.Text + " - " + _wb.description;
                    }
                }
                catch { }
                DisplayAll("");
                
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }

            // A failure to load the icon is ignored so it never stops the form from opening.
            try { this.Icon = galrarix.Library.Icons.GetIcon("Column"); } catch { }
        }
        #endregion

        #region Display details
        /// <summary>
        /// Rebuilds the whole list from _wb; OK and Cancel stay disabled while rows are built and
        /// are re-enabled in finally, even when a row throws.
        /// </summary>
        void DisplayAll(string currentCode) {
            try {
                _displayMode = true;
                btOK.Enabled = false;
                btCancel.Enabled = false;
                // SubItems are filled by index in DisplayRow and DisplayMapColumn, so column 3 is
                // Map To and column 4 is Fixed Width. Changing the column order here means
                // changing those indexes too.
                lvDetails.Columns.Clear(); // These get cleared so that we can define the Column Text after localization has been initialized.
                lvDetails.Items.Clear();

                Results results = new Results();

                lvDetails.Columns.Add(LanguageTextGet("FieldNo"), 60);
                lvDetails.Columns.Add(LanguageTextGet("Code"), 120);
                lvDetails.Columns.Add(LanguageTextGet("Description"), 180);
                lvDetails.Columns.Add(LanguageTextGet("ItemMapTo"), 230);
                lvDetails.Columns.Add(LanguageTextGet("FixedWidth"), 70);
                lvDetails.Columns.Add(LanguageTextGet("DataType"), 100);
                lvDetails.Columns.Add(LanguageTextGet("DataLength"), 80);
                lvDetails.Columns.Add(LanguageTextGet("Default"), 100);
                lvDetails.Columns.Add(LanguageTextGet("IsNullable"), 100);
                lvDetails.Columns.Add(LanguageTextGet("IsIdentity"), 100);
                lvDetails.Columns.Add(LanguageTextGet("Mandatory"), 100);

                // FieldNo counts only shown items: with items visible, hidden, visible the rows
                // get 1 and 2, so the number need not match the item's place in _wb.items.
                int counter = 0;
                foreach (galrarix.Types.Writeback.DisplayItem i in _wb.items  ) {
                    if (i.visible && !i.isHidden) { 
                        counter++;
                        System.Windows.Forms.ListViewItem row = lvDetails.Items.Add(counter.ToString());
                        DisplayRow(i, row, counter);
                    }
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            } finally {
                _displayMode = false;
                btOK.Enabled = true;
                btCancel.Enabled = true;
            }
        }
        /// <summary>
        /// Redraws the Map To and Fixed Width cells, back colour and icon of one row from its
        /// mapping; it is called after every edit and returns silently if either argument is null.
        /// </summary>
        void DisplayMapColumn(System.Windows.Forms.ListViewItem itemView, galrarix.Types.Scheduler.TaskWritebackMappingUI mapUI) {
            if (mapUI == null || itemView ==null) {
                return;
            }
            // Both cells and the colour are reset first so a type change leaves no text from the
            // previous type.
            itemView.SubItems[3].Text = "";
            itemView.SubItems[4].Text = "";
            itemView.BackColor = Color.White;

            galrarix.Types.Scheduler.TaskWritebackMapItem.MapType mapItemType = mapUI.mapItem.MapTypeGet();
            // Unique fields are tinted light cyan; the later ExcludeFromUpdate branch overrides
            // this with light grey.
            if  (mapUI.wbItem != null && mapUI.wbItem.isUnique) {
                itemView.BackColor = System.Drawing.Color.LightCyan;
            }

            // ImageKey names entries of imageListMain filled in Load; Auto shows no icon and an
            // empty Map To cell.
            if (mapItemType == galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Auto) {
                itemView.ImageKey = "";
            } else if (mapItemType == galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.UseDefaultValue) {
                itemView.ImageKey = "Property";
                itemView.SubItems[3].Text = opTypeUseDefaultValue.Text;
            } else if (mapItemType == galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.ExcludeFromUpdate) {
                itemView.ImageKey = "ConnDisabled";
                itemView.SubItems[3].Text = opTypeExcludeFromUpdate.Text;
                itemView.BackColor = System.Drawing.Color.LightGray;
            } else if (mapItemType == galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.MapToColumnName) {
                // A name that is blank after trimming shows "????" as a placeholder.
                if (mapUI.mapItem.mapToColumnName.Trim().Length == 0) {
                    itemView.SubItems[3].Text = opTypeColumnName.Text + ": " +  "????";
                } else {
                    itemView.SubItems[3].Text = opTypeColumnName.Text + ": " + mapUI.mapItem.mapToColumnName;
                }
                itemView.ImageKey = "Field";
            } else if (mapItemType == galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.MapToColumnIndex) {
                // An index of 0 or less counts as unset and shows "???".
                if (mapUI.mapItem.mapToColumnIndex > 0) {
                    itemView.SubItems[3].Text = opTypeColumnIndex.Text + ": " + mapUI.mapItem.mapToColumnIndex.ToString();
                } else {
                    itemView.SubItems[3].Text = opTypeColumnIndex.Text + ": " + "???";
                }
                itemView.ImageKey = "Field_Number";
            } else if (mapItemType == galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.MapList) {
                // Column index wins over column name: index 2 with name "X" shows the radio text,
                // " Col: 2 : " and then the list.
                if (mapUI.mapItem.mapToColumnIndex > 0) {
                    itemView.SubItems[3].Text = opTypeMapping.Text + " Col: " + mapUI.mapItem.mapToColumnIndex.ToString() + " : ";
                } else if (mapUI.mapItem.mapToColumnName.Length > 0) {
                    itemView.SubItems[3].Text = opTypeMapping.Text + " Col Name: " + mapUI.mapItem.mapToColumnName + " : ";
                }else{
                    itemView.SubItems[3].Text = opTypeMapping.Text + ": ";
                }
                // The stored list keeps entries on "\n" with leading and trailing breaks, so
                // "\nA=1\nB=2\n" is appended as " A=1 B=2".
                itemView.SubItems[3].Text += mapUI.mapItem.mapList.Replace("\n", " ").TrimEnd();
                itemView.ImageKey = "LookupHierarchy";
            } else if (mapItemType == galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Expression) {
                itemView.SubItems[3].Text = opTypeExpression.Text + ": " + mapUI.mapItem.expression.Replace("\r\n", " ");
                itemView.ImageKey = "Expression";
            } else if (mapItemType == galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Constant) {
                itemView.SubItems[3].Text = opTypeConstant.Text + ": " + mapUI.mapItem.defaultValue;
                itemView.ImageKey = "Attribute";
            }
            // Worked cases: pos 5, width 10 gives "5:10"; pos 0, width 10 gives "??:10"; pos 5,
            // width 0 gives "5:??"; both 0 leave the cell empty.
            if (mapUI.mapItem.fixedWidth > 0 || mapUI.mapItem.fixedPos > 0) {
                if (mapUI.mapItem.fixedPos > 0) {
                    itemView.SubItems[4].Text = mapUI.mapItem.fixedPos.ToString() + ":";
                } else {
                    itemView.SubItems[4].Text = "??" + ":";
                }
                if (mapUI.mapItem.fixedWidth > 0) {
                    itemView.SubItems[4].Text += mapUI.mapItem.fixedWidth.ToString();
                } else {
                    itemView.SubItems[4].Text += "??";
                }
            }
        }

        /// <summary>
        /// Adds cells in the column order set by DisplayAll, then attaches a new
        /// TaskWritebackMappingUI built from the item and its tag and draws the Map To cell from
        /// it.
        /// </summary>
        void DisplayRow(galrarix.Types.Writeback.DisplayItem i, System.Windows.Forms.ListViewItem row, int lineNo) {
            row.Text = lineNo.ToString();
            row.SubItems.Add(galrarix.Library.Strings.FormatObject(i.codePath));
            row.SubItems.Add(galrarix.Library.Strings.FormatObject(i.description));
            row.SubItems.Add("");       //Map To
            row.SubItems.Add("");       //Fixed Width
            row.SubItems.Add(galrarix.Library.Strings.FormatObject(i.dataType.ToString()));

            // Data length appears only for numeric base types; other types get an empty cell so
            // the later cells keep their index.
            if (i.dataTypeBase == Schema.Field.CalDataTypeBase.Number) {
                row.SubItems.Add(galrarix.Library.Strings.FormatObject(i.length));
            } else {
                row.SubItems.Add("");
            }
            // Non-empty lookup codes are appended in brackets: default "N" with codes A, empty, B
            // gives "N ( A,B )"; with no non-empty code the default stays unchanged.
            string defaultValue = i.defaultValue;
            if (i.lookupValueList != null && i.lookupValueList.items.Count > 0) {
                foreach (galrarix.Types.Writeback.LookupValueItem lv in i.lookupValueList.items) {
                    if (lv.code.Length > 0) {
                        // The " (" test decides between opening the bracket and adding a comma, so
                        // a default that already contains " (" gets a comma before its first code.
                        if (defaultValue.Contains(" (")) {
                            defaultValue += ",";
                        } else {
                            defaultValue += " ( ";
                        }
                        defaultValue += lv.code;
                    }
                }
                if (defaultValue.Contains(" (")) {
                    defaultValue += " )";
                }
            }
            row.SubItems.Add(galrarix.Library.Strings.FormatObject(defaultValue));
            row.SubItems.Add(galrarix.Library.Strings.FormatObject(i.isNullable.ToString()));
            row.SubItems.Add(galrarix.Library.Strings.FormatObject(i.isIdentity.ToString()));
            row.SubItems.Add(galrarix.Library.Strings.FormatObject(i.isMandatory.ToString()));
            
            // The Tag is the only link from a list row to its mapping; selection and Apply to all
            // read it back from there.
            galrarix.Types.Scheduler.TaskWritebackMappingUI mapUI = new galrarix.Types.Scheduler.TaskWritebackMappingUI(i, i.tag);
            row.Tag = mapUI;
            DisplayMapColumn(row, mapUI);
        }

        /// <summary>
        /// Raises _displayMode so that clearing the two boxes does not write empty values into the
        /// selected mapping.
        /// </summary>
        void DetailsClear() {
            try {
                _displayMode = true;
                txDetailsColumnName.Text = "";
                txDetailsDefaultValue.Text = "";
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            } finally {
                _displayMode = false;
            }
        }

        /// <summary>
        /// Only re-enables the tab control when it finishes.
        /// </summary>
        void DetailsDisplay() {
            try {
                _displayMode = true;
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            } finally {
                _displayMode = false;
                tbSection.Enabled = true;
            }
        }
        #endregion 

        private void btHelp_Click(object sender, System.EventArgs e) {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Writeback, "writebackmapping");
        }

        /// <summary>
        /// Loads the settings tab from the task parameters; missing keys fall back to the given
        /// defaults, such as trim and auto mapping off and batch ignore-errors "N".
        /// </summary>
        private void WritebackMapping_Shown(object sender, System.EventArgs e) {
            if (_displayDone) {
                return;
            }
            _displayDone = true;
            galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btCancel, tbSection);

            // These run before _displayMode is raised, so if they change a box its handler runs
            // and writes the value back under the same key.
            this.ckSettingsTimeSpaces.Checked = galrarix.Library.Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackMappingTrim", "False"));
            this.ckSettingsAutoMapping.Checked = galrarix.Library.Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackMappingAuto", "False"));
            // Raised here so ticking a mode radio below does not run SettingAutoMappingModeSet and
            // overwrite the stored mode while it is being read.
            _displayMode = true;
            this.opSettingsAutoMappingDefault.Enabled = ckSettingsAutoMapping.Checked;
            this.opSettingsAutoMappingNameDesc.Enabled = ckSettingsAutoMapping.Checked;
            this.opSettingsAutoMappingIgnoreErrors.Enabled = ckSettingsAutoMapping.Checked;
            // With no stored mode the raise-error flag decides, defaulting to "true" and so to
            // Name or description; a mode containing "[IgnoreErrors]" picks Ignore Errors; any
            // other mode, or auto mapping off, picks Default.
            if (ckSettingsAutoMapping.Checked) {
                string _WritebackMappingAutoRaiseError = _taskActionItem.parameters.FindValue("_WritebackMappingAutoRaiseError", "true");
                string _WritebackMappingAutoMode = _taskActionItem.parameters.FindValue("_WritebackMappingAutoMode", "");
                if (_WritebackMappingAutoMode.Length == 0) { 
                    if (galrarix.Library.Data.IsYes(_WritebackMappingAutoRaiseError)) {
                        opSettingsAutoMappingNameDesc.Checked = true;
                    } else {
                        opSettingsAutoMappingDefault.Checked = true;
                    }
                } else {
                    if (_WritebackMappingAutoMode.Contains("[IgnoreErrors]")) {
                        opSettingsAutoMappingIgnoreErrors.Checked = true;
                    }else{
                        // and future settings modes
                        opSettingsAutoMappingDefault.Checked = true;
                    }
                }
            } else {
                opSettingsAutoMappingDefault.Checked = true;
            }
            _displayMode = false;

            // Filling these boxes runs their change handlers when the text changes, which store
            // the row filter as typed or blank and the batch size as a positive integer or blank.
            this.txSettingsRowFilter.Text = _taskActionItem.parameters.FindValue("_WritebackMappingRowFilter", "");

            this.txSettingsBatchSizeRowCount.Text = _taskActionItem.parameters.FindValue("_WritebackBlockSizeRowCount", "");
            this.ckBlockSizeIgnoreErrors.Checked = galrarix.Library.Data.IsYes(_taskActionItem.parameters.FindValue("_WritebackBlockSizeIgnoreErrors", "N"));
        }

        /// <summary>
        /// Edits were already written into the mappings and parameters as they happened; this only
        /// closes the form and sets DialogResult to OK.
        /// </summary>
        private void btOK_Click(object sender, System.EventArgs e) {
            try {
                this.Close();
                this.DialogResult = DialogResult.OK;
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// Fires on deselection as well as selection; tab index 1 is the Field Attributes page,
        /// because tbSettings was added to tbSection first.
        /// </summary>
        private void lvDetails_SelectedIndexChanged(object sender, System.EventArgs e) {
            try {
                System.Windows.Forms.Application.DoEvents();
                // Cleared first so that with no selection the edit handlers find null and ignore
                // input.
                _mapUIItem = null;
                _ItemView = null;
                tbSection.SelectedIndex = 1;
                if (lvDetails.SelectedItems.Count >= 1) {
                    _mapUIItem = lvDetails.SelectedItems[0].Tag as galrarix.Types.Scheduler.TaskWritebackMappingUI;
                    _ItemView = lvDetails.SelectedItems[0];
                    DisplayDetail();
                    tbSection.Enabled = true;
                } else {
                    DisplayClear();
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }
        void DisplayClear() {

        }

        /// <summary>
        /// Ticks the radio for the stored type while _displayMode is raised; that radio's
        /// CheckedChanged runs DisplayTypeChange, which fills the editors without the text handlers
        /// writing back. The explicit DisplayTypeChange call below covers a radio that was already
        /// ticked, where setting Checked raises no event.
        /// </summary>
        void DisplayDetail() { 
            _displayMode = true;
            if (_mapUIItem == null || _ItemView == null) {
                return;
            }
            galrarix.Types.Scheduler.TaskWritebackMapItem.MapType mapType = _mapUIItem.mapItem.MapTypeGet();

            gpDetailsFixedWidth.Visible = true;
            switch (mapType) {
                case  galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Auto:
                    opTypeAuto.Checked = true;
                    break;
                case galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Constant:
                    gpDetailsFixedWidth.Visible = false;
                    this.opTypeConstant.Checked = true;
                    break;
                case galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Expression:
                    this.opTypeExpression.Checked = true;
                    gpDetailsFixedWidth.Visible = false;
                    break;
                case galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.MapList:
                    this.opTypeMapping.Checked = true;
                    break;
                case galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.MapToColumnIndex:
                    this.opTypeColumnIndex.Checked = true;
                    break;
                case galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.MapToColumnName:
                    this.opTypeColumnName.Checked = true;
                    break;
                case galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.UseDefaultValue:
                    this.opTypeUseDefaultValue.Checked = true;
                    break;
                case galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.ExcludeFromUpdate:
                    this.opTypeExcludeFromUpdate.Checked = true;
                    break;
                // Unknown types are shown as Auto, and DisplayTypeChange then stores Auto in the
                // mapping.
                default:
                    opTypeAuto.Checked = true;
                    break;
            }
            DisplayTypeChange();
            _displayMode = false;
        }

        /// <summary>
        /// Hides every detail editor, shows only those for the ticked radio, stores that radio's
        /// type with MapTypeSet, fills the editors from the mapping and redraws the row. As it runs
        /// from each type radio's CheckedChanged, ticking a radio changes the stored type at once.
        /// </summary>
        void DisplayTypeChange() {
            if (_mapUIItem == null || _ItemView == null) {
                return;
            }
            lbTableColumnIndex.Visible = false;
            lbDetailsTableColumnName.Visible = false;
            lbDetailsDefaultValue.Visible = false;
            lbDetailsExpression.Visible = false;
            lbDetailsMapValues.Visible = false;

            txDetailsColumnIndex.Visible = false;
            txDetailsColumnName.Visible = false;
            txDetailsDefaultValue.Visible = false;
            txDetailsExpressions.Visible = false;
            txDetailsMapping.Visible = false;

            btDetailsExpressions.Visible = false;
            gpDetailsFixedWidth.Visible = false;
            btTypeExcludeFromUpdateApplyToAll.Visible = false;

            // The Mapping branch moves the column name label and box right of the index box; these
            // lines put them back so every type starts from the same layout.
            lbDetailsTableColumnName.Left = lbTableColumnIndex.Left;
            txDetailsColumnName.Left = txDetailsColumnIndex.Left;

            // Margins are read after that reset, so each type's fields are placed from the top row
            // of the page, with the expression and map list editors 60 pixels lower.
            int topMargin = lbDetailsTableColumnName.Top;
            int leftMargin = lbDetailsTableColumnName.Left;
            int txTopMargin = txDetailsColumnName.Top;
           
            if (opTypeAuto.Checked) {
                _mapUIItem.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Auto.ToString());
                gpDetailsFixedWidth.Visible = true;
            } else if (opTypeExcludeFromUpdate.Checked) {
                _mapUIItem.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.ExcludeFromUpdate.ToString());
                // The Apply to all button shows only for ExcludeFromUpdate and UseDefaultValue,
                // because its handler reads which of those two radios is ticked.
                btTypeExcludeFromUpdateApplyToAll.Visible = true;
            } else if (opTypeUseDefaultValue.Checked) {
                _mapUIItem.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.UseDefaultValue.ToString());
                btTypeExcludeFromUpdateApplyToAll.Visible = true;
            } else if (opTypeColumnIndex.Checked) {
                lbTableColumnIndex.Visible = true;
                lbTableColumnIndex.Top = topMargin;
                
                txDetailsColumnIndex.Visible = true;
                // An index of 0 or less is shown as an empty box rather than "0".
                if (_mapUIItem.mapItem.mapToColumnIndex > 0) {
                    txDetailsColumnIndex.Text = _mapUIItem.mapItem.mapToColumnIndex.ToString();
                } else {
                    txDetailsColumnIndex.Text = "";
                }
                txDetailsColumnIndex.Top = txTopMargin;
                
                _mapUIItem.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.MapToColumnIndex.ToString());
                gpDetailsFixedWidth.Visible = true;
                
            } else if (opTypeColumnName.Checked) {
                lbDetailsTableColumnName.Visible = true;
                txDetailsColumnName.Visible = true;
                _mapUIItem.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.MapToColumnName.ToString());
                txDetailsColumnName.Text = _mapUIItem.mapItem.mapToColumnName.Trim();
                gpDetailsFixedWidth.Visible = true;
            } else if (opTypeConstant.Checked) {
                lbDetailsDefaultValue.Visible = true;
                lbDetailsDefaultValue.Top = topMargin;

                txDetailsDefaultValue.Visible = true;
                _mapUIItem.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Constant.ToString());
                txDetailsDefaultValue.Text = _mapUIItem.mapItem.defaultValue;
                txDetailsDefaultValue.Top = txTopMargin;
                gpDetailsFixedWidth.Visible = true;
            } else if (opTypeExpression.Checked) {
                lbTableColumnIndex.Visible = true;
                lbTableColumnIndex.Top = topMargin;

                txDetailsColumnIndex.Visible = true;
                if (_mapUIItem.mapItem.mapToColumnIndex > 0) {
                    txDetailsColumnIndex.Text = _mapUIItem.mapItem.mapToColumnIndex.ToString();
                } else {
                    txDetailsColumnIndex.Text = "";
                }
                txDetailsColumnIndex.Top = txTopMargin;


                lbDetailsExpression.Visible = true;
                lbDetailsExpression.Top = topMargin + 60;
                txDetailsExpressions.Visible = true;
                _mapUIItem.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Expression.ToString());
                txDetailsExpressions.Text = _mapUIItem.mapItem.expression;
                txDetailsExpressions.Top = txTopMargin + 60;
                // The box stretches to 30 pixels above the bottom of the Field Attributes page:
                // with the page 324 high and the box at 92, the height becomes 202.
                txDetailsExpressions.Height = tbField.Height - txDetailsExpressions.Top - 30;
                btDetailsExpressions.Visible = true;
                gpDetailsFixedWidth.Visible = true;
            } else if (opTypeMapping.Checked) {
                lbTableColumnIndex.Visible = true;
                lbTableColumnIndex.Top = topMargin;

                txDetailsColumnIndex.Visible = true;
                txDetailsColumnIndex.Top = txTopMargin;
                if (_mapUIItem.mapItem.mapToColumnIndex > 0) {
                    txDetailsColumnIndex.Text = _mapUIItem.mapItem.mapToColumnIndex.ToString();
                } else {
                    txDetailsColumnIndex.Text = "";
                }

                lbDetailsTableColumnName.Visible = true;
                lbDetailsTableColumnName.Top = topMargin;
                // The column name goes 30 pixels right of the index box, so a map list row can
                // carry both an index and a name.
                lbDetailsTableColumnName.Left = (txDetailsColumnIndex.Left + txDetailsColumnIndex.Width) + 30;

                txDetailsColumnName.Visible = true;

                txDetailsColumnName.Top = txTopMargin;
                txDetailsColumnName.Left = lbDetailsTableColumnName.Left;

                if (_mapUIItem.mapItem.mapToColumnName.Trim().Length > 0) {
                    txDetailsColumnName.Text = _mapUIItem.mapItem.mapToColumnName.Trim();
                } else {
                    txDetailsColumnName.Text = "";
                }
                lbDetailsMapValues.Visible = true;
                lbDetailsMapValues.Top = topMargin + 60;
                lbDetailsMapValues.Left = leftMargin;
                txDetailsMapping.Visible = true;
                _mapUIItem.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.MapList.ToString());
                // Stored "\nA=1\nB=2\n" becomes "A=1\nB=2" for editing: doubled breaks merge, then
                // one leading and one trailing break are removed; txDetailsMapping_TextChanged
                // adds them back.
                string update = _mapUIItem.mapItem.mapList.Replace("\n\n", "\n");
                if (update.StartsWith("\n")) {
                    update = galrarix.Library.Strings.ReplaceFirst(update , "\n", "");
                }
                if (update.EndsWith("\n")) {
                    update = galrarix.Library.Strings.ReplaceLast(update , "\n", "");
                }
                txDetailsMapping.Text = galrarix.Library.Strings.GroomCrLfForTextBox(update);


                txDetailsMapping.Left = leftMargin;
                txDetailsMapping.Top = txTopMargin + 60;
                txDetailsMapping.Height = tbField.Height - txDetailsMapping.Top - 30;
                gpDetailsFixedWidth.Visible = true;
            } else {
                _mapUIItem.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Auto.ToString());
                gpDetailsFixedWidth.Visible = true;
            }

            // Both boxes are cleared, then filled only with positive values and only when the
            // group is visible, so 0 shows as empty.
            txDetailsFixedWidth.Text = "";
            txDetailsFixedStartPos.Text = "";

            if (gpDetailsFixedWidth.Visible) {
                if (_mapUIItem.mapItem.fixedWidth > 0 ) {
                    txDetailsFixedWidth.Text = _mapUIItem.mapItem.fixedWidth.ToString();
                }
                if (_mapUIItem.mapItem.fixedPos > 0) {
                    txDetailsFixedStartPos.Text = _mapUIItem.mapItem.fixedPos.ToString();
                }
            }

            // Stores the mapping in the Tag again and redraws the row, so the Map To cell follows
            // the new type at once.
            _ItemView.Tag = _mapUIItem;

            DisplayMapColumn(_ItemView , _mapUIItem );
        }

        /// <summary>
        /// Each type radio handler reruns DisplayTypeChange; a switch fires it for the radio being
        /// cleared and for the one being ticked, and both calls see the final ticked state.
        /// </summary>
        private void opTypeAuto_CheckedChanged(object sender, System.EventArgs e) {
            DisplayTypeChange();
        }

        private void opTypeColumnIndex_CheckedChanged(object sender, System.EventArgs e) {
            DisplayTypeChange();
        }

        private void opTypeColumnName_CheckedChanged(object sender, System.EventArgs e) {
            DisplayTypeChange();
        }

        private void opTypeConstant_CheckedChanged(object sender, System.EventArgs e) {
            DisplayTypeChange();
        }

        private void opTypeExpression_CheckedChanged(object sender, System.EventArgs e) {
            DisplayTypeChange();
        }

        private void opTypeMapping_CheckedChanged(object sender, System.EventArgs e) {
            DisplayTypeChange();
        }

        /// <summary>
        /// Stores the trimmed name; the SelectedItems check skips the redraw when the list has no
        /// selection.
        /// </summary>
        private void txDetailsColumnName_TextChanged(object sender, System.EventArgs e) {
            try {
                if (_displayMode) {
                    return;
                }
                if (_mapUIItem == null || _ItemView == null) {
                    return;
                }
                _mapUIItem.mapItem.mapToColumnName = txDetailsColumnName.Text.Trim();
                if (lvDetails.SelectedItems.Count > 0) {
                    _ItemView.Tag = _mapUIItem;
                    DisplayMapColumn(_ItemView, _mapUIItem);
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// The constant is stored untrimmed, exactly as typed.
        /// </summary>
        private void txDetailsDefaultValue_TextChanged(object sender, System.EventArgs e) {
            try {
                if (_displayMode) {
                    return;
                }
                if (_mapUIItem == null || _ItemView == null) {
                    return;
                }
                _mapUIItem.mapItem.defaultValue = txDetailsDefaultValue.Text;
                if (lvDetails.SelectedItems.Count > 0) {
                    _ItemView.Tag = _mapUIItem;
                    DisplayMapColumn(_ItemView, _mapUIItem);
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// Stored as typed, line breaks included; DisplayMapColumn turns "\r\n" into spaces only
        /// for display.
        /// </summary>
        private void txDetailsExpressions_TextChanged(object sender, System.EventArgs e) {
            try {
                if (_displayMode) {
                    return;
                }
                if (_mapUIItem == null || _ItemView == null) {
                    return;
                }
                _mapUIItem.mapItem.expression = txDetailsExpressions.Text;
                if (lvDetails.SelectedItems.Count > 0) {
                    _ItemView.Tag = _mapUIItem;
                    DisplayMapColumn(_ItemView, _mapUIItem);
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// Worked case: "A=1\r\n\r\nB=2" becomes "A=1\n\nB=2", then "A=1\nB=2", then
        /// "\nA=1\nB=2\n"; the two Replace passes collapse runs of up to four breaks into one.
        /// </summary>
        private void txDetailsMapping_TextChanged(object sender, System.EventArgs e) {
            try {
                if (_displayMode) {
                    return;
                }
                if (_mapUIItem == null || _ItemView == null) {
                    return;
                }
                _mapUIItem.mapItem.mapList = "\n" + (txDetailsMapping.Text.Replace("\r\n", "\n").Replace("\r", "\n")).Replace("\n\n", "\n").Replace("\n\n", "\n") + "\n";

                if (lvDetails.SelectedItems.Count > 0) {
                    _ItemView.Tag = _mapUIItem;
                    DisplayMapColumn(_ItemView, _mapUIItem);
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// The text goes through ValInt, so "3" stores 3; DisplayMapColumn treats any value of 0 or
        /// less as unset.
        /// </summary>
        private void txDetailsColumnIndex_TextChanged(object sender, System.EventArgs e) {
            try {
                if (_displayMode) {
                    return;
                }
                if (_mapUIItem == null || _ItemView == null) {
                    return;
                }

                _mapUIItem.mapItem.mapToColumnIndex = galrarix.Library.Data.ValInt(txDetailsColumnIndex.Text.Trim());
                if (lvDetails.SelectedItems.Count > 0) {
                    _ItemView.Tag = _mapUIItem;
                    DisplayMapColumn(_ItemView, _mapUIItem);
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// Opens the lookup on the current expression and replaces the text only on OK, which fires
        /// txDetailsExpressions_TextChanged to store it.
        /// </summary>
        private void btDetailsExpressions_Click(object sender, System.EventArgs e) {

            string originalValue = txDetailsExpressions.Text;
            if (ReferenceValueLookup(ref originalValue)) {
                txDetailsExpressions.Text = originalValue;
            }
        }
        /// <summary>
        /// Shared by the expression and row filter buttons: offers each map item as a "{*code}"
        /// token with every "/" removed, so "/Sales/Amount" becomes "{*SalesAmount}", listed as
        /// "description / {*SalesAmount}". Returns true with the edited text through value only on
        /// OK; Cancel or an exception leaves value unchanged and returns false.
        /// </summary>
        private bool ReferenceValueLookup(ref string value) {
            try {
                string Description = LanguageTextGet("LookupParameters");
                galrarix.Schema.GeneralList.List Items = new galrarix.Schema.GeneralList.List();
                foreach (galrarix.Types.Scheduler.TaskWritebackMapItem rw in _mapWbList.items) {
                    Items.Add(new galrarix.Schema.GeneralList.Item("{*" + rw.code.Replace("/", "") + "}", rw.description + " / {*" + rw.code.Replace("/", "") + "}", null));
                }

                galrarix.Windows.Lookup.ExpressionFunctions _lookup = new galrarix.Windows.Lookup.ExpressionFunctions(Description, value, (galrarix.Query.Command.Item)null, (galrarix.Query.Command.OutputItem)null, _localization);
                _lookup._customList = Items;
                _lookup._expressionWrapperSuppress = true;
                
                if (_lookup.ShowDialog() == DialogResult.OK) {
                    value = _lookup._result;
                    return true;
                } else {
                    return false;
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
                return false;
            }
        }

        private void btCancel_Click(object sender, System.EventArgs e) {
            this.Close();
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Stored through ValInt; DisplayMapColumn shows position and width as "pos:width", with
        /// "??" for a part of 0 or less.
        /// </summary>
        private void txDetailsFixedWidth_TextChanged(object sender, System.EventArgs e) {
            try {
                if (_displayMode) {
                    return;
                }
                if (_mapUIItem == null || _ItemView == null) {
                    return;
                }
                _mapUIItem.mapItem.fixedWidth = galrarix.Library.Data.ValInt(txDetailsFixedWidth.Text.Trim());

                if (lvDetails.SelectedItems.Count > 0) {
                    _ItemView.Tag = _mapUIItem;
                    DisplayMapColumn(_ItemView, _mapUIItem);
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// Same rule as the width box: a start position of 0 or less shows as "??" before the
        /// colon.
        /// </summary>
        private void txDetailsFixedStartPos_TextChanged(object sender, System.EventArgs e) {
            try {
                if (_displayMode) {
                    return;
                }
                if (_mapUIItem == null || _ItemView == null) {
                    return;
                }
                _mapUIItem.mapItem.fixedPos = galrarix.Library.Data.ValInt(txDetailsFixedStartPos.Text.Trim());

                if (lvDetails.SelectedItems.Count > 0) {
                    _ItemView.Tag = _mapUIItem;
                    DisplayMapColumn(_ItemView, _mapUIItem);
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        private void opTypeUseDefaultValue_CheckedChanged(object sender, System.EventArgs e) {
            DisplayTypeChange();
        }

        /// <summary>
        /// Stores bool.ToString(), that is "True" or "False", under the key Shown reads back with
        /// IsYes.
        /// </summary>
        private void ckSettingsTimeSpaces_CheckedChanged(object sender, System.EventArgs e) {
            try {
                _taskActionItem.parameters.ValueSet("_WritebackMappingTrim", ckSettingsTimeSpaces.Checked.ToString());
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// Text shorter than 20 characters with nothing left after GroomWhiteSpace is stored as an
        /// empty parameter; anything else, including longer whitespace-only text, is stored as
        /// typed.
        /// </summary>
        private void txSettingsRowFilter_TextChanged(object sender, System.EventArgs e) {
            try {
                if (txSettingsRowFilter.Text.Length < 20 && galrarix.Library.Strings.GroomWhiteSpace(txSettingsRowFilter.Text).Length == 0) {
                    _taskActionItem.parameters.ValueSet("_WritebackMappingRowFilter", "");
                } else {
                    _taskActionItem.parameters.ValueSet("_WritebackMappingRowFilter", txSettingsRowFilter.Text);
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        private void btSettingRowFilter_Click(object sender, System.EventArgs e) {
            string originalValue = txSettingsRowFilter.Text;
            if (ReferenceValueLookup(ref originalValue)) {
                txSettingsRowFilter.Text = originalValue;
            }
        }

        /// <summary>
        /// " 250 " stores "250", while "0" or "-5" clear the parameter, so only positive row counts
        /// are kept.
        /// </summary>
        private void txSettingsBatchSizeRowCount_TextChanged(object sender, System.EventArgs e) {
            try {
                if (galrarix.Library.Data.ValInt(txSettingsBatchSizeRowCount.Text.Trim()) <= 0) {
                    _taskActionItem.parameters.ValueSet("_WritebackBlockSizeRowCount", "");
                } else { 
                    _taskActionItem.parameters.ValueSet("_WritebackBlockSizeRowCount", galrarix.Library.Data.ValInt(txSettingsBatchSizeRowCount.Text.Trim()).ToString());
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// The designer starts this box ticked, but Shown sets it from the parameter, which
        /// defaults to "N".
        /// </summary>
        private void ckBlockSizeIgnoreErrors_CheckedChanged(object sender, System.EventArgs e) {
            try {
                _taskActionItem.parameters.ValueSet("_WritebackBlockSizeIgnoreErrors", ckBlockSizeIgnoreErrors.Checked.ToString());
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// Turning auto mapping off only disables the three mode radios; their ticked choice and
        /// the stored mode parameters stay as they are.
        /// </summary>
        private void ckSettingsAutoMapping_CheckedChanged(object sender, System.EventArgs e) {
            try {
                _taskActionItem.parameters.ValueSet("_WritebackMappingAuto", ckSettingsAutoMapping.Checked.ToString());
                opSettingsAutoMappingNameDesc.Enabled = ckSettingsAutoMapping.Checked;
                opSettingsAutoMappingDefault.Enabled = ckSettingsAutoMapping.Checked;
                opSettingsAutoMappingIgnoreErrors.Enabled = ckSettingsAutoMapping.Checked;
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        private void opTypeExcludeFromUpdate_CheckedChanged(object sender, System.EventArgs e) {
            DisplayTypeChange();
        }

        /// <summary>
        /// After OK on the confirm box, each row whose type is still Auto gets the type of
        /// whichever of the two radios is ticked; rows of any other type stay as they are.
        /// Mandatory fields are skipped when excluding, but not when setting UseDefaultValue.
        /// </summary>
        private void btTypeExcludeFromUpdateApplyToAll_Click(object sender, System.EventArgs e) {
            try {
                // The confirm text receives the ticked radio's label through LanguageTextGet's p1.
                string notMappedText = opTypeExcludeFromUpdate.Text;
                if (opTypeUseDefaultValue.Checked) {
                    notMappedText = opTypeUseDefaultValue.Text;
                }
                if (System.Windows.Forms.MessageBox.Show(LanguageTextGet("SetAllUnassignedFieldsAs", notMappedText), btTypeExcludeFromUpdateApplyToAll.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) {
                    return;
                }
                for (int counter = 0; counter < lvDetails.Items.Count ; counter++) {
                    System.Windows.Forms.ListViewItem itemView = lvDetails.Items[counter];
                    galrarix.Types.Scheduler.TaskWritebackMappingUI mapUI = itemView.Tag as galrarix.Types.Scheduler.TaskWritebackMappingUI;
                    if (mapUI != null) {
                        if (mapUI.mapItem.MapTypeGet() == galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.Auto) {
                            if (opTypeUseDefaultValue.Checked) {
                                mapUI.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.UseDefaultValue.ToString());
                            } else {
                                if (mapUI.wbItem.isMandatory) {
                                    continue;
                                }
                                mapUI.mapItem.MapTypeSet(galrarix.Types.Scheduler.TaskWritebackMapItem.MapType.ExcludeFromUpdate.ToString());
                            }

                            itemView.Tag = mapUI;
                            DisplayMapColumn(itemView, mapUI);
                        }
                    }
                }
            } catch { }
        }

        /// <summary>
        /// Both keys are reset, then one is set: Name or description gives RaiseError "true" with
        /// an empty mode, Ignore Errors gives "false" with mode "[IgnoreErrors]", and Default
        /// leaves "false" and empty; Shown decodes these pairs back to the same radio.
        /// </summary>
        void SettingAutoMappingModeSet() {
            try {
                if (_displayMode) { return;  }
                _taskActionItem.parameters.ValueSet("_WritebackMappingAutoRaiseError", "false");
                _taskActionItem.parameters.ValueSet("_WritebackMappingAutoMode", "");
                if (opSettingsAutoMappingNameDesc.Checked) {
                    _taskActionItem.parameters.ValueSet("_WritebackMappingAutoRaiseError", "true");
                } else if (opSettingsAutoMappingIgnoreErrors.Checked) {
                    _taskActionItem.parameters.ValueSet("_WritebackMappingAutoMode", "[IgnoreErrors]");
                }
            } catch (System.Exception Ex) {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, Ex.Message);
            }
        }

        /// <summary>
        /// Each of the three mode radios fires twice per switch; both calls write from the final
        /// ticked state, so the stored result is the same.
        /// </summary>
        private void opSettingsAutoMappingDefault_CheckedChanged(object sender, System.EventArgs e) {
            SettingAutoMappingModeSet();
        }

        private void opSettingsAutoMappingNameDesc_CheckedChanged(object sender, System.EventArgs e) {
            SettingAutoMappingModeSet();
        }

        private void opSettingsAutoMappingIgnoreErrors_CheckedChanged(object sender, System.EventArgs e) {
            SettingAutoMappingModeSet();
        }
    }
}
