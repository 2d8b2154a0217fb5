/*
 * Maps one schema field's advanced settings to and from a form of checkboxes, text boxes, combos
 * and a field tree. Load runs with _displayMode raised while it fills the controls and builds the
 * combo item lists, and it lowers the flag again even after an error. OK relies on the order of
 * those item lists to turn selected indexes into flags and enum values. While the dialog is open,
 * _lookupSelectList is the shared working selection: the tree's AfterCheck appends or removes
 * bracketed IDs, a lookup-type change rebuilds it from the checked nodes, and OK cleans it against
 * the table's non-join fields. OK trims the text values, bounds the width and offset numbers, and
 * writes the settings in one pass before closing.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace galrarix.Windows
{
    /// <summary>
    /// Dialog that edits one field's advanced settings directly on the Field object passed in. Load
    /// copies the values into the controls, OK copies them back, and Cancel closes without writing.
    /// Some buttons (the calculation and on-change scripts, the global width Set, the inherit-table
    /// picker) write to the field immediately, so Cancel does not undo them.
    /// </summary>
    public class FoundryFieldAdvanced : Form
    {
        /// <summary>
        /// Working copy of the Distinct lookup field selection, held as concatenated bracketed
        /// field IDs such as "[id1][id2]". The tree's check events keep it current, and OK cleans
        /// it before storing it.
        /// </summary>
        string _lookupSelectList = "";

        /// <summary>
        /// Parameterless constructor for the designer. It leaves every model reference null, so
        /// Load would fail when it reads them.
        /// </summary>
        public FoundryFieldAdvanced()
        {
            // Builds the controls and attaches the Click, CheckedChanged, AfterCheck,
            // SelectedIndexChanged and Load handlers, so none of the handlers in this class can
            // run before this call.
            InitializeComponent();
        }

		/// <summary>
		/// Read by the global width Set and the inherit picker, both of which walk its tables, and
		/// used to resolve a picked table code back to a table.
		/// </summary>
		galrarix.Schema.Foundry.Item _fdi;
		/// <summary>
		/// Every handler reads and writes this same object, so a write made by a script button or a
		/// picker is already on it when OK runs and when the caller looks at it.
		/// </summary>
		galrarix.Schema.Foundry.Field _fdfi;
        /// <summary>
        /// Its fields list is used twice: it fills the lookup tree in Load, and it is the set of
        /// valid IDs when OK cleans the Distinct selection.
        /// </summary>
        galrarix.Schema.Foundry.Table _fdti;
		/// <summary>
		/// LanguageTextGet tolerates a null value here, but Load calls TranslateWinForm on it
		/// directly, so a dialog that is shown needs a non-null value.
		/// </summary>
		Localization _localization;

		/// <summary>
		/// fdfi is the field being edited in place. fdti supplies the sibling fields for the lookup
		/// tree. fdi supplies every table, for the global width Set and the inherit-table picker.
		/// </summary>
		public FoundryFieldAdvanced( galrarix.Schema.Foundry.Item fdi, galrarix.Schema.Foundry.Table fdti, galrarix.Schema.Foundry.Field fdfi, Localization localization )
		{
			// The controls are created first. The model references stored next are only read
			// later, from Load and the button handlers.
			InitializeComponent();
			_fdi = fdi;
			_fdti = fdti;
			_fdfi = fdfi;
			_localization = localization;
		}

		/// <summary>
		/// Falls back to the key itself when no localization object was supplied.
		/// </summary>
		string LanguageTextGet( string text )
		{
			// Used for the input-style combo entries and the message captions, so without
			// localization those show the raw keys, such as "Default".
			if (_localization == null)
				return text;
			else
				return _localization.GetText(text);
		}

		/// <summary>
		/// Without localization the parameter is appended after a space, e.g. ("FindMatches", "3")
		/// gives "FindMatches 3". An empty p1 gives just "FindMatches", because TrimStart removes
		/// the lone space.
		/// </summary>
		string LanguageTextGet( string text, string p1 )
		{
			// Traced: p1 "3" gives " 3", and TrimStart removes that leading space, so the joined
			// result is "FindMatches3".
			if (_localization == null)
				return text + (" " + p1).TrimStart();
			else
				return _localization.GetText(text, p1);
		}

		/// <summary>
		/// The designer also gives btCancel DialogResult.Cancel, so clicking it sets the form's
		/// result to Cancel as well as calling Close.
		/// </summary>
		void btCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Writes every control back onto _fdfi. Assignments happen one by one, so if an exception
		/// is thrown partway, the fields already written stay changed and the dialog stays open.
		/// </summary>
		void btOK_Click(object sender, EventArgs e)
		{
			try
            {
                // The filter and writeback sub-objects are dereferenced directly. If one is null,
                // the first access throws, and nothing after that point is saved.
                _fdfi.filter.allowBlank = ckFilterAllowBlank.Checked;
                _fdfi.filter.suppressWhere = ckFilterSuppress.Checked;
                _fdfi.outputSuppress = ckOutputSuppress.Checked;
                _fdfi.imageThumbnail = ckOutputImageThumbnail.Checked;
				_fdfi.outputShowNulls = ckOutputShowNulls.Checked;
				// Text settings have trailing whitespace removed. The SQL validation, the
				// read-only condition and the display format are trimmed at both ends, and
				// testData is stored exactly as typed.
				_fdfi.descriptionExt = txDescriptionExt.Text.TrimEnd();
				_fdfi.comments = txComments.Text.TrimEnd();
				_fdfi.hideCondition = txHideCondition.Text.TrimEnd();
				_fdfi.testData = txTestDataValues.Text;
				_fdfi.writebackTab = txWritebackFieldsInTab.Text.TrimEnd();
				_fdfi.writebackFrame = txWritebackFieldsInFrame.Text.TrimEnd();
				_fdfi.placeHolder = txWritebackPlaceHolder.Text.TrimEnd();
				_fdfi.allowableChars = txWritebackAllowableCharacters.Text.TrimEnd();
				_fdfi.customValidationSql = txWritebackFieldCustomSQLValidation.Text.Trim();
                // The index is stored directly; 0 is the blank first entry, and 1 to 4 are "Column
                // 1" to "Column 4".
                _fdfi.columnPositionOverride = txWritebackColumnPosition.SelectedIndex;
                // The enabled flag is stored on its own. All the other writeback settings below
                // are saved whether or not writeback is allowed.
                _fdfi.writeback.enabled = ckAllowWriteback.Checked;
                _fdfi.writeback.readOnly = ckWritebackReadonly.Checked;
				_fdfi.writeback.readOnlyCondition = txWritebackReadonlyCond.Text.Trim();
                _fdfi.writeback.required = ckWritebackRequired.Checked;
                _fdfi.writeback.suppressTabFocus = ckWritebackSuppressTabFocus.Checked;
                // The condition text is saved even when Suppress Tab is unchecked, because
                // ckWritebackSuppressTabFocus_CheckedChanged never disables this combo.
                _fdfi.writeback.suppressTabFocusCondition = cbWritebackSuppressTabFocusCondittion.Text.Trim();
                _fdfi.writeback.isCalculated = ckWritebackFieldIsCalculated.Checked;
				// This is free text from an editable combo. The designer presets mix color names,
				// hex values and full style strings, and any typed value is accepted.
				_fdfi.writeback.isCalcColor = cbWritebackFieldIsCalculatedColor.Text.Trim();
                _fdfi.writeback.alwaysFullList = ckWritebackShowFullList.Checked;
                _fdfi.writeback.hideLookup = ckWritebackHideLookupButton.Checked;
                // A width of 0 means no width is set. Load treats only values above 0 as set, so
                // an unchecked box always clears the width.
                _fdfi.writeback.columnWidth = 0;
                if (ckWritebackColumnWidth.Checked)
                {
                    // ValInt turns the trimmed text into an integer, and the two checks below then
                    // bound that result.
                    _fdfi.writeback.columnWidth = galrarix.Library.Data.ValInt(txWritebackColumnWidth.Text.Trim());
                    if (_fdfi.writeback.columnWidth < 0)
                        _fdfi.writeback.columnWidth = 0;
                    // Values above 2000 are replaced with 300 rather than clamped to 2000, e.g.
                    // 2500 becomes 300 and -5 becomes 0.
                    if (_fdfi.writeback.columnWidth > 2000)
                        _fdfi.writeback.columnWidth = 300;
                }
				// An offset of 0 means no offset. Anything outside -2000..2000 is discarded to 0,
				// e.g. 2100 becomes 0 and -50 is kept.
				_fdfi.writeback.columnXOffset = 0;
                if (ckWritebackColumnXOffset.Checked)
                {
					// Unlike the width, a negative value is valid here and is kept as typed.
					_fdfi.writeback.columnXOffset = galrarix.Library.Data.ValInt(txWritebackColumnXOffset.Text.Trim());
					if (_fdfi.writeback.columnXOffset < -2000 || _fdfi.writeback.columnXOffset > 2000)
						_fdfi.writeback.columnXOffset = 0;
                }
                // All input-style flags are cleared first so that at most one is set. Index 0
                // (Default) leaves them all false.
                _fdfi.writeback.radioList = false;
                _fdfi.writeback.dropdownList = false;
                _fdfi.writeback.dropdownListSearch = false;
                _fdfi.writeback.dropdownListSearchShowDescr = false;
                _fdfi.writeback.numSpinner = false;
                _fdfi.writeback.numSlider = false;
                _fdfi.writeback.checkbox = false;
                _fdfi.writeback.codeDescr = false;
                _fdfi.writeback.multiCheckbox = false;
                _fdfi.writeback.multiCheckboxCode = false;
                _fdfi.writeback.multiSelect = false;
                // These case numbers must match the order of the items added in Load, and the flag
                // checked for each index there.
                switch (cbWritebackInputStyle.SelectedIndex)
                {
                    case 1:   // Radio
                        _fdfi.writeback.radioList = true;
                        break;
                    case 2:   // DropDown List
                        _fdfi.writeback.dropdownList = true;
                        break;
                    case 3:   // DropDown List Search
                        _fdfi.writeback.dropdownListSearch = true;
                        break;
                    case 4:   // DropDown List Search Show Description
                        _fdfi.writeback.dropdownListSearchShowDescr = true;
                        break;
                    case 5:   // Code Description
                        _fdfi.writeback.codeDescr = true;
                        break;
                    case 6:   // NumSpinner
                        _fdfi.writeback.numSpinner = true;
                        break;
                    case 7:   // NumSlider
                        _fdfi.writeback.numSlider = true;
                        break;
                    case 8:   // Checkbox
                        _fdfi.writeback.checkbox = true;
                        break;
                    case 9:   // Multi Checkbox
                        _fdfi.writeback.multiCheckbox = true;
                        break;
                    case 10:   // Multi Checkbox Show Code
                        _fdfi.writeback.multiCheckboxCode = true;
                        break;
                    case 11:   // Multi Select
                        _fdfi.writeback.multiSelect = true;
                        break;
                }
                // Display format and default value both come from editable combos, so text outside
                // the designer presets is stored as typed.
                _fdfi.writeback.displayFormat = cbWritebackDisplayFormat.Text.Trim();
                // Only trailing whitespace is removed, so leading spaces in a default value are
                // kept.
                _fdfi.writeback.defaultValue = txWritebackDefaultValue.Text.TrimEnd();
                // Indexes must match the order in which Load adds the OutputShowTotal names; an
                // unexpected index falls back to None.
                if (cbFieldOutputShowTotals.SelectedIndex == 0)
					_fdfi.outputShowTotal = galrarix.Schema.Field.OutputShowTotal.None;
				else if (cbFieldOutputShowTotals.SelectedIndex == 1)
					_fdfi.outputShowTotal = galrarix.Schema.Field.OutputShowTotal.Average;
				else if (cbFieldOutputShowTotals.SelectedIndex == 2)
					_fdfi.outputShowTotal = galrarix.Schema.Field.OutputShowTotal.Count;
				else if (cbFieldOutputShowTotals.SelectedIndex == 3)
					_fdfi.outputShowTotal = galrarix.Schema.Field.OutputShowTotal.Max;
				else if (cbFieldOutputShowTotals.SelectedIndex == 4)
					_fdfi.outputShowTotal = galrarix.Schema.Field.OutputShowTotal.Min;
				else if (cbFieldOutputShowTotals.SelectedIndex == 5)
					_fdfi.outputShowTotal = galrarix.Schema.Field.OutputShowTotal.Sum;
				else if (cbFieldOutputShowTotals.SelectedIndex == 6)
					_fdfi.outputShowTotal = galrarix.Schema.Field.OutputShowTotal.Sum;
				else
					_fdfi.outputShowTotal = galrarix.Schema.Field.OutputShowTotal.None;
                // Indexes must match the order of the FilterRestrictions names added in Load.
                if (cbFilterRestrictions.SelectedIndex == 0)
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.None;
				else if (cbFilterRestrictions.SelectedIndex == 1)
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.None;
				else if (cbFilterRestrictions.SelectedIndex == 2)
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.None;
				else if (cbFilterRestrictions.SelectedIndex == 3)
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.None;
				else if (cbFilterRestrictions.SelectedIndex == 4)
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.None;
				else if (cbFilterRestrictions.SelectedIndex == 5)
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.Suppress;
				else if (cbFilterRestrictions.SelectedIndex == 6)
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.Suppress;
				else if (cbFilterRestrictions.SelectedIndex == 7)
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.Suppress;
				else if (cbFilterRestrictions.SelectedIndex == 8)
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.None;
                else
					_fdfi.filter.restriction = galrarix.Schema.Field.FilterRestrictions.None;
				// Only the Distinct branch rebuilds lookupList, so every other lookup type saves
				// an empty list. The inherit controls are hidden here and shown again only for
				// Inherit.
				_fdfi.filter.lookupList = "";
				// Hiding the inherit controls here and showing them only in the Inherit branch
				// keeps the button and label in step with the type being saved. This matters if a
				// later line throws and the dialog stays open.
				btFilterLookupInheritTable.Visible = false;
				lbFilterLookupInheritTable.Visible = false;
				// The indexes follow the four entries Load adds to cbFilterLookupType. Index 1 is
				// the only one that rebuilds the list from the field tree.
				if (cbFilterLookupType.SelectedIndex == 0)
					_fdfi.filter.lookupCat = galrarix.Schema.Field.ItemLookupCategory.None;
				else if (cbFilterLookupType.SelectedIndex == 1)
				{
					_fdfi.filter.lookupCat = galrarix.Schema.Field.ItemLookupCategory.FieldList;
					// Clean the select list before storing it in the _fdfi
					string ll = "";
					// Splitting on ']' yields pieces like "[id"; the trailing empty piece is
					// skipped. A piece is kept only if it starts with the ID of a non-join field
					// of this table, so join fields and unknown IDs are dropped. The surviving
					// pieces are re-bracketed in their original order.
					foreach (string l in _lookupSelectList.Split(']'))
					{
						if (l.Length > 0)
						{
							// Duplicates are not removed. For example, "[a][a]" splits into "[a",
							// "[a" and "", and both pieces match field a, so the result stays
							// "[a][a]".
							foreach (galrarix.Schema.Foundry.Field fdfii in _fdti.fields)
							{
								if (!fdfii.sql.isJoin && l.StartsWith("[" + fdfii.ID.ToString()))
								{
									// Each piece is rebuilt from the field's own ID, so any
									// characters after the matched prefix are dropped. For
									// example, a piece "[abcX" that starts with "[abc" is stored
									// as "[abc]".
									ll = ll + "[" + fdfii.ID.ToString() + "]";
									break;
								}
							}
						}
					}
					_fdfi.filter.lookupList = ll;
					// The working copy is replaced with the cleaned list. If a later assignment
					// throws and the dialog stays open, the next OK then starts from the cleaned
					// value.
					_lookupSelectList = ll;
					// With no usable fields left, the Distinct setting is downgraded to None
					// instead of saving an empty Distinct lookup.
					if (_lookupSelectList.Length == 0)
						_fdfi.filter.lookupCat = galrarix.Schema.Field.ItemLookupCategory.None;
				}
				else if (cbFilterLookupType.SelectedIndex == 2)
				{
					_fdfi.filter.lookupCat = galrarix.Schema.Field.ItemLookupCategory.Inheritance;
					btFilterLookupInheritTable.Visible = true;
					lbFilterLookupInheritTable.Visible = true;
					// The label shows the stored table and field text, which may already include a
					// pick made with the inherit picker during this dialog.
					lbFilterLookupInheritTable.Text = _fdfi.filter.lookupInheritLabel;
                }
				else if (cbFilterLookupType.SelectedIndex == 3)
					_fdfi.filter.lookupCat = galrarix.Schema.Field.ItemLookupCategory.FieldList;
				else
					_fdfi.filter.lookupCat = galrarix.Schema.Field.ItemLookupCategory.None;
                _fdfi.filter.lookupParams = txFilterLookupParams.Text.Trim();
                _fdfi.filter.lookupRows = 0;
				// A row limit is stored only when the box is checked and the text parses to a
				// positive number. Otherwise it stays 0, which Load reads as no limit.
				if (ckFilterLookupTopRows.Checked && galrarix.Library.Data.ValInt(txFilterLookupTopRows.Text) > 0)
					_fdfi.filter.lookupRows = galrarix.Library.Data.ValInt(txFilterLookupTopRows.Text);
				// The sort column is reset the same way as the row limit. When the box is checked,
				// the spinner value is stored even if it is 0, and Load reads a 0 back as
				// unchecked.
				_fdfi.filter.lookupSortColumn = 0;
				if (ckFilterLookupSortCol.Checked)
					_fdfi.filter.lookupSortColumn = galrarix.Library.Data.ValInt(spFilterLookupSortCol.Value);
				_fdfi.filter.lookupWildCardSearch = ckFilterLookupWildCardSearch.Checked;
                _fdfi.filter.lookupCascadeSuppress = ckFilterLookupCascadeSuppress.Checked;
                // Reached only when every assignment succeeded.
                this.Close();
            }
			catch (Exception ex)
			{
				// The error is reported with the class and method name as its source. The form is
				// not closed, so the user can correct the input and press OK again.
				Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// True while Load fills the controls, so the tree-check and lookup-type handlers ignore
		/// the events that filling raises.
		/// </summary>
		bool _displayMode = false;

        /// <summary>
        /// Form Load Event.
        /// </summary>
        void FoundryFieldAdvanced_Load(object sender, EventArgs e)
        {
			try
			{
				// Must be set before any lookup control is populated. Otherwise selecting the
				// stored lookup type or checking nodes would rebuild _lookupSelectList from
				// half-loaded controls.
				_displayMode = true;
				// Translation runs before the title is built, so the table and field codes
				// appended below are not passed to TranslateWinForm.
				_localization.TranslateWinForm(this);
				// The shared images must be in imageListMain before the tree nodes below set
				// ImageKey from GetIconKey.
				galrarix.Windows.Library.ImageList.Load(imageListMain);
				this.Icon = galrarix.Library.Icons.GetIcon("Column");

				// The title gets the table and field codes appended, e.g. "Advanced /
				// ORDERS.AMOUNT".
				this.Text = this.Text + " / " + _fdti.code + "." + _fdfi.code;

				// These are direct copies from the field into the controls. None of these controls
				// has a handler that touches _lookupSelectList.
				ckFilterAllowBlank.Checked = _fdfi.filter.allowBlank;
				ckFilterSuppress.Checked = _fdfi.filter.suppressWhere;
				ckOutputSuppress.Checked = _fdfi.outputSuppress;
                ckOutputImageThumbnail.Checked = _fdfi.imageThumbnail;
				ckOutputShowNulls.Checked = _fdfi.outputShowNulls;
				txDescriptionExt.Text = _fdfi.descriptionExt;
				txComments.Text = _fdfi.comments;
				txHideCondition.Text = _fdfi.hideCondition;
				txTestDataValues.Text = _fdfi.testData;
				txWritebackFieldsInTab.Text = _fdfi.writebackTab;
				txWritebackFieldsInFrame.Text = _fdfi.writebackFrame;
				txWritebackFieldCustomSQLValidation.Text = _fdfi.customValidationSql;
                txWritebackDefaultValue.Text = _fdfi.writeback.defaultValue;
                txWritebackPlaceHolder.Text = _fdfi.placeHolder;
				txWritebackAllowableCharacters.Text = _fdfi.allowableChars;
                // A stored position outside the five entries makes the setter throw. That
                // exception is swallowed so the rest of the load continues with the combo
                // unselected.
                try
                {
                    txWritebackColumnPosition.SelectedIndex = _fdfi.columnPositionOverride;
                }
                catch { }
                ckAllowWriteback.Checked = _fdfi.writeback.enabled;
				ckWritebackReadonly.Checked = _fdfi.writeback.readOnly;
				txWritebackReadonlyCond.Text = _fdfi.writeback.readOnlyCondition;
				// The enabled state is set here explicitly, because assigning Checked raises
				// CheckedChanged only when the value actually changes.
				txWritebackReadonlyCond.Enabled = ckWritebackReadonly.Checked;
                ckWritebackRequired.Checked = _fdfi.writeback.required;
                ckWritebackSuppressTabFocus.Checked = _fdfi.writeback.suppressTabFocus;
                cbWritebackSuppressTabFocusCondittion.Text = _fdfi.writeback.suppressTabFocusCondition;
                ckWritebackFieldIsCalculated.Checked = _fdfi.writeback.isCalculated;
				cbWritebackFieldIsCalculatedColor.Text = _fdfi.writeback.isCalcColor;
                // Light green marks a button whose script is non-empty. Otherwise the button
                // reuses the Cancel button's color.
                if (_fdfi.writeback.isCalcCustom.Length > 0)
					btWritebackFieldIsCustom.BackColor = System.Drawing.Color.LightGreen;
				else
					btWritebackFieldIsCustom.BackColor = btCancel.BackColor;
                if (_fdfi.writeback.onChangeJs.Length > 0)
					btWritebackFieldOnChange.BackColor = System.Drawing.Color.LightGreen;
				else
					btWritebackFieldOnChange.BackColor = btCancel.BackColor;
                ckWritebackShowFullList.Checked = _fdfi.writeback.alwaysFullList;
                ckWritebackHideLookupButton.Checked = _fdfi.writeback.hideLookup;
                // The box is cleared first so that a width of 0 or less shows as empty text. The
                // stored number appears only when it is positive.
                txWritebackColumnWidth.Text = "";
                // The Set button is enabled in both branches, even when no width is stored.
                if (_fdfi.writeback.columnWidth > 0)
                {
                    txWritebackColumnWidth.Text = galrarix.Library.Strings.FormatObject(_fdfi.writeback.columnWidth);
                    ckWritebackColumnWidth.Checked = true;
                    txWritebackColumnWidth.Enabled = true;
                    btWritebackColumnWidthSet.Enabled = true;
                }
                else
                {
                    ckWritebackColumnWidth.Checked = false;
                    txWritebackColumnWidth.Enabled = false;
                    btWritebackColumnWidthSet.Enabled = true;
                }
                // Unlike the width, any non-zero offset counts as set, including a negative one.
                // For example, -50 shows as checked with "-50" in the box.
                txWritebackColumnXOffset.Text = "";
                if (_fdfi.writeback.columnXOffset != 0)
                {
                    txWritebackColumnXOffset.Text = galrarix.Library.Strings.FormatObject(_fdfi.writeback.columnXOffset);
                    ckWritebackColumnXOffset.Checked = true;
                    txWritebackColumnXOffset.Enabled = true;
                }
                else
                {
                    ckWritebackColumnXOffset.Checked = false;
                    txWritebackColumnXOffset.Enabled = false;
                }
                // Item order here defines the index-to-flag mapping used by the switch in OK. Add
                // new styles only at the end, and update both places together.
                cbWritebackInputStyle.Items.Clear();
                cbWritebackInputStyle.Items.Add(LanguageTextGet("Default"));                 // 0
                cbWritebackInputStyle.Items.Add(LanguageTextGet("ButtonRadioList"));         // 1
                cbWritebackInputStyle.Items.Add(LanguageTextGet("FilterDropDownList"));      // 2
                cbWritebackInputStyle.Items.Add(LanguageTextGet("FilterDropDownList") + " - " + LanguageTextGet("Search"));  // 3
                cbWritebackInputStyle.Items.Add(LanguageTextGet("FilterDropDownList") + " - " + LanguageTextGet("Search") + " - " + LanguageTextGet("DescriptionShow"));     // 4
                cbWritebackInputStyle.Items.Add(LanguageTextGet("EnterCodeDisplayDescription"));   // 5
                cbWritebackInputStyle.Items.Add(LanguageTextGet("InputNumberSpinner"));      // 6
                cbWritebackInputStyle.Items.Add(LanguageTextGet("InputNumberSlider"));       // 7
                cbWritebackInputStyle.Items.Add(LanguageTextGet("Checkbox"));                // 8
                cbWritebackInputStyle.Items.Add(LanguageTextGet("DataMultipleSelect") + " - " + LanguageTextGet("Checkbox"));      // 9
                cbWritebackInputStyle.Items.Add(LanguageTextGet("DataMultipleSelect") + " / " + LanguageTextGet("Code") + " - " + LanguageTextGet("Checkbox"));      // 10
                cbWritebackInputStyle.Items.Add(LanguageTextGet("DataMultipleSelect"));      // 11
                // When more than one flag is somehow set, the first match in this order decides
                // the selection.
                if (_fdfi.writeback.radioList)
                    cbWritebackInputStyle.SelectedIndex = 1;
                else if (_fdfi.writeback.dropdownList)
                    cbWritebackInputStyle.SelectedIndex = 2;
                else if (_fdfi.writeback.dropdownListSearch)
                    cbWritebackInputStyle.SelectedIndex = 3;
                else if (_fdfi.writeback.dropdownListSearchShowDescr)
                    cbWritebackInputStyle.SelectedIndex = 4;
                else if (_fdfi.writeback.codeDescr)
                    cbWritebackInputStyle.SelectedIndex = 5;
                else if (_fdfi.writeback.numSpinner)
                    cbWritebackInputStyle.SelectedIndex = 6;
                else if (_fdfi.writeback.numSlider)
                    cbWritebackInputStyle.SelectedIndex = 7;
                else if (_fdfi.writeback.checkbox)
                    cbWritebackInputStyle.SelectedIndex = 8;
                else if (_fdfi.writeback.multiCheckbox)
                    cbWritebackInputStyle.SelectedIndex = 9;
                else if (_fdfi.writeback.multiCheckboxCode)
                    cbWritebackInputStyle.SelectedIndex = 10;
                else if (_fdfi.writeback.multiSelect)
                    cbWritebackInputStyle.SelectedIndex = 11;
                else
                    cbWritebackInputStyle.SelectedIndex = 0;
                // Assigning Text on an editable combo shows the stored format even when it is not
                // one of the designer presets.
                cbWritebackDisplayFormat.Text = _fdfi.writeback.displayFormat;
				// The list is cleared before it is filled, so the entries, and with them the index
				// mapping OK depends on, always start from index 0.
				cbFieldOutputShowTotals.Items.Clear();
				// The entries are the enum names from ToString, so they are shown untranslated.
				cbFieldOutputShowTotals.Items.Add(galrarix.Schema.Field.OutputShowTotal.None.ToString());
				cbFieldOutputShowTotals.Items.Add(galrarix.Schema.Field.OutputShowTotal.Average.ToString());
				cbFieldOutputShowTotals.Items.Add(galrarix.Schema.Field.OutputShowTotal.Count.ToString());
				cbFieldOutputShowTotals.Items.Add(galrarix.Schema.Field.OutputShowTotal.Max.ToString());
				cbFieldOutputShowTotals.Items.Add(galrarix.Schema.Field.OutputShowTotal.Min.ToString());
				cbFieldOutputShowTotals.Items.Add(galrarix.Schema.Field.OutputShowTotal.Sum.ToString());
				cbFieldOutputShowTotals.Items.Add(galrarix.Schema.Field.OutputShowTotal.Sum.ToString());
				// The first matching branch wins. A stored Sum selects index 5, and an unknown
				// value falls back to index 0.
				if (_fdfi.outputShowTotal == galrarix.Schema.Field.OutputShowTotal.None)
					cbFieldOutputShowTotals.SelectedIndex = 0;
				else if (_fdfi.outputShowTotal == galrarix.Schema.Field.OutputShowTotal.Average)
					cbFieldOutputShowTotals.SelectedIndex = 1;
				else if (_fdfi.outputShowTotal == galrarix.Schema.Field.OutputShowTotal.Count)
					cbFieldOutputShowTotals.SelectedIndex = 2;
				else if (_fdfi.outputShowTotal == galrarix.Schema.Field.OutputShowTotal.Max)
					cbFieldOutputShowTotals.SelectedIndex = 3;
				else if (_fdfi.outputShowTotal == galrarix.Schema.Field.OutputShowTotal.Min)
					cbFieldOutputShowTotals.SelectedIndex = 4;
				else if (_fdfi.outputShowTotal == galrarix.Schema.Field.OutputShowTotal.Sum)
					cbFieldOutputShowTotals.SelectedIndex = 5;
				else if (_fdfi.outputShowTotal == galrarix.Schema.Field.OutputShowTotal.Sum)
					cbFieldOutputShowTotals.SelectedIndex = 6;
				else
					cbFieldOutputShowTotals.SelectedIndex = 0;
                // Entries are appended without clearing first, so the index mapping assumes the
                // combo starts empty.
                cbFilterRestrictions.Items.Add(galrarix.Schema.Field.FilterRestrictions.None.ToString());
                cbFilterRestrictions.Items.Add(galrarix.Schema.Field.FilterRestrictions.None.ToString());
                cbFilterRestrictions.Items.Add(galrarix.Schema.Field.FilterRestrictions.None.ToString());
                cbFilterRestrictions.Items.Add(galrarix.Schema.Field.FilterRestrictions.None.ToString());
                cbFilterRestrictions.Items.Add(galrarix.Schema.Field.FilterRestrictions.None.ToString());
                cbFilterRestrictions.Items.Add(galrarix.Schema.Field.FilterRestrictions.Suppress.ToString());
                cbFilterRestrictions.Items.Add(galrarix.Schema.Field.FilterRestrictions.Suppress.ToString());
                cbFilterRestrictions.Items.Add(galrarix.Schema.Field.FilterRestrictions.Suppress.ToString());
                cbFilterRestrictions.Items.Add(galrarix.Schema.Field.FilterRestrictions.None.ToString());
				// A restriction not listed below keeps index 0 (None).
				cbFilterRestrictions.SelectedIndex = 0;
                if (_fdfi.filter.restriction == Schema.Field.FilterRestrictions.None)
					cbFilterRestrictions.SelectedIndex = 0;
				else if (_fdfi.filter.restriction == Schema.Field.FilterRestrictions.None)
					cbFilterRestrictions.SelectedIndex = 1;
				else if (_fdfi.filter.restriction == Schema.Field.FilterRestrictions.None)
					cbFilterRestrictions.SelectedIndex = 2;
				else if (_fdfi.filter.restriction == Schema.Field.FilterRestrictions.None)
					cbFilterRestrictions.SelectedIndex = 3;
				else if (_fdfi.filter.restriction == Schema.Field.FilterRestrictions.None)
					cbFilterRestrictions.SelectedIndex = 4;
				else if (_fdfi.filter.restriction == Schema.Field.FilterRestrictions.Suppress)
					cbFilterRestrictions.SelectedIndex = 5;
				else if (_fdfi.filter.restriction == Schema.Field.FilterRestrictions.Suppress)
					cbFilterRestrictions.SelectedIndex = 6;
				else if (_fdfi.filter.restriction == Schema.Field.FilterRestrictions.Suppress)
					cbFilterRestrictions.SelectedIndex = 7;
				else if (_fdfi.filter.restriction == Schema.Field.FilterRestrictions.None)
					cbFilterRestrictions.SelectedIndex = 8;
				// This combo is also filled without clearing it first. Selecting an index below
				// raises cbFilterLookupType_SelectedIndexChanged, which returns at once because
				// _displayMode is still set.
				cbFilterLookupType.Items.Add(galrarix.Schema.Field.ItemLookupCategory.None.ToString());
				cbFilterLookupType.Items.Add(galrarix.Schema.Field.ItemLookupCategory.FieldList.ToString());
				cbFilterLookupType.Items.Add(galrarix.Schema.Field.ItemLookupCategory.Inheritance.ToString());
				cbFilterLookupType.Items.Add(galrarix.Schema.Field.ItemLookupCategory.FieldList.ToString());
				// The inherit controls are hidden by default and shown only for a stored
				// Inheritance lookup.
				btFilterLookupInheritTable.Visible = false;
				lbFilterLookupInheritTable.Visible = false;
				// A stored FieldList category selects index 1, because that branch is reached
				// first.
				if (_fdfi.filter.lookupCat == galrarix.Schema.Field.ItemLookupCategory.None)
					cbFilterLookupType.SelectedIndex = 0;
				else if (_fdfi.filter.lookupCat == galrarix.Schema.Field.ItemLookupCategory.FieldList)
					cbFilterLookupType.SelectedIndex = 1;
				else if (_fdfi.filter.lookupCat == galrarix.Schema.Field.ItemLookupCategory.Inheritance)
				{
					cbFilterLookupType.SelectedIndex = 2;
					btFilterLookupInheritTable.Visible = true;
					lbFilterLookupInheritTable.Visible = true;
					lbFilterLookupInheritTable.Text = _fdfi.filter.lookupInheritLabel;
                }
				else if (_fdfi.filter.lookupCat == galrarix.Schema.Field.ItemLookupCategory.FieldList)
					cbFilterLookupType.SelectedIndex = 3;
				else
					cbFilterLookupType.SelectedIndex = 0;

				// The field tree is enabled only for Distinct (index 1).
				tvTableFields.Enabled = cbFilterLookupType.SelectedIndex == 1;
				// The nodes are rebuilt on each Load. Each node's Tag holds its Field, so
				// AfterCheck and the lookup-type handler can read the field's ID.
				tvTableFields.Nodes.Clear();
				tvTableFields.ImageList = imageListMain;
                tvTableFields.CheckBoxes = true;
                tvTableFields.ShowLines = false;
                tvTableFields.ShowRootLines = false;
				// A join field gets no tree entries at all, so its Distinct selection cannot be
				// edited here.
				if (_fdfi.sql.isJoin == false)
				{
					foreach (galrarix.Schema.Foundry.Field fddi in _fdti.fields)
					{
						if(fddi.sql.isJoin == false)
						{
							// The node text is "CODE / description". The non-join sibling fields
							// are listed, including the edited field itself.
							TreeNode trn = tvTableFields.Nodes.Add(fddi.code + " / " + fddi.description);
							trn.Tag = fddi;
							trn.ImageKey = fddi.GetIconKey();
							trn.SelectedImageKey = trn.ImageKey;
							// On first use, with no stored list, the field itself is pre-checked.
							// Because _displayMode is set, this check is not added to
							// _lookupSelectList until the lookup type changes.
							if (_fdfi.filter.lookupList.Trim().Length == 0 && fddi.code.Equals(_fdfi.code, StringComparison.OrdinalIgnoreCase))
								trn.Checked = true;    // Add itself first time
							// With a stored FieldList category, a node is checked when its
							// bracketed ID appears in the stored list. For example, the list
							// "[7][9]" checks the nodes for IDs 7 and 9.
							if (_fdfi.filter.lookupCat == galrarix.Schema.Field.ItemLookupCategory.FieldList)
							{
								if (_fdfi.filter.lookupList.Contains("[" + fddi.ID.ToString() + "]"))
									trn.Checked = true;
							}
							if (_fdfi.filter.lookupCat == galrarix.Schema.Field.ItemLookupCategory.FieldList)
							{
								if (_fdfi.filter.lookupList.Contains("[" + fddi.ID.ToString() + "]"))
									trn.Checked = true;
							}
						}
					}
					// The working list is seeded from the stored list only for Fields or Distinct.
					// For other types it stays empty.
					if (_fdfi.filter.lookupCat == galrarix.Schema.Field.ItemLookupCategory.FieldList || _fdfi.filter.lookupCat == galrarix.Schema.Field.ItemLookupCategory.FieldList)
						_lookupSelectList = _fdfi.filter.lookupList;
				}
				txFilterLookupParams.Text = _fdfi.filter.lookupParams;
				// A stored row limit of 0 or less leaves the box unchecked and the text as the
				// designer left it.
				if (_fdfi.filter.lookupRows > 0)
				{
					ckFilterLookupTopRows.Checked = true;
					txFilterLookupTopRows.Text = _fdfi.filter.lookupRows.ToString();
				}
				// The enabled state follows the box whether or not the branch above ran.
				txFilterLookupTopRows.Enabled = ckFilterLookupTopRows.Checked;
				// The spinner only allows -9..9, so a larger stored value throws. It is ignored,
				// leaving the box checked with the spinner's previous value.
				if (_fdfi.filter.lookupSortColumn != 0)
				{
					ckFilterLookupSortCol.Checked = true;
					try
					{
						spFilterLookupSortCol.Value = _fdfi.filter.lookupSortColumn;
					}
					catch { }
				}
				// The spinner and its label are enabled together, the same way
				// ckFilterLookupSortCol_CheckedChanged does it.
				spFilterLookupSortCol.Enabled = ckFilterLookupSortCol.Checked;
				lbFilterLookupSortCol.Enabled = ckFilterLookupSortCol.Checked;
				ckFilterLookupWildCardSearch.Checked = _fdfi.filter.lookupWildCardSearch;
                ckFilterLookupCascadeSuppress.Checked = _fdfi.filter.lookupCascadeSuppress;
			}
			catch (Exception ex)
			{
				// If an error stops the load partway, the remaining controls keep their designer
				// values, and OK would write those values onto the field.
				Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
			// Cleared after the catch, so an error during load cannot leave the handlers
			// permanently muted.
			_displayMode = false;
        }

		/// <summary>
		/// Keeps _lookupSelectList in step with user check changes. Checking appends the ID, and
		/// unchecking removes every occurrence of it.
		/// </summary>
		void tvTableFields_AfterCheck(object sender, TreeViewEventArgs e)
		{
            try
            {
                // Checks made by Load are ignored here. Load seeds _lookupSelectList from the
                // stored list instead.
                if (_displayMode)
                    return;
				galrarix.Schema.Foundry.Field fddi = e.Node.Tag as galrarix.Schema.Foundry.Field;
				// Ignores nodes without a Field tag.
				if (fddi == null)
					return;
				// Example: the list "[7]" becomes "[7][9]" when node 9 is checked, and unchecking
				// node 7 then leaves "[9]". The order follows the order of the clicks, not the
				// tree order.
				if (e.Node.Checked)
					_lookupSelectList = _lookupSelectList + "[" + fddi.ID.ToString() + "]";
				else
					_lookupSelectList = _lookupSelectList.Replace("[" + fddi.ID.ToString() + "]", "");
			}
			catch (Exception ex)
			{
				Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Switching the lookup type rebuilds the selection from the currently checked nodes when
		/// Distinct is chosen, and empties it for any other type.
		/// </summary>
		void cbFilterLookupType_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
                if (_displayMode)
                    return;
                // The tree is enabled and shown only for index 1. Other types hide it completely,
                // whereas Load only disables it and leaves it visible.
                tvTableFields.Enabled = (cbFilterLookupType.SelectedIndex == 1);
				tvTableFields.Visible = tvTableFields.Enabled;
                if (tvTableFields.Enabled)
				{
					_lookupSelectList = "";
					// The list is rebuilt in tree order, so earlier click order is lost. For
					// example, nodes 9 and 7, checked in that order in the tree, give "[9][7]".
					foreach (TreeNode tn in tvTableFields.Nodes)
					{
						if (tn.Checked)
						{
							galrarix.Schema.Foundry.Field fddi = tn.Tag as galrarix.Schema.Foundry.Field;
							_lookupSelectList = _lookupSelectList + "[" + fddi.ID.ToString() + "]";
						}
					}
				}
				else
					_lookupSelectList = "";

				if (cbFilterLookupType.SelectedIndex == 2)
				{
					btFilterLookupInheritTable.Visible = true;
					lbFilterLookupInheritTable.Visible = true;
					lbFilterLookupInheritTable.Text = _fdfi.filter.lookupInheritLabel;
					// Choosing Inherit with no stored table or field opens the picker straight
					// away, so the setting is not left half-defined.
					if(_fdfi.filter.lookupInheritTable.Equals(Guid.Empty) || _fdfi.filter.lookupInheritField.Equals(Guid.Empty))
					{
						// The click handler is called directly with null arguments, which works
						// because it never reads sender or e.
						btFilterLookupInheritTable_Click(null, null);
					}
				}
				else
				{
					btFilterLookupInheritTable.Visible = false;
					lbFilterLookupInheritTable.Visible = false;
				}
			}
			catch (Exception ex)
			{
				Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

        /// <summary>
        /// The width box and the global Set button follow the checkbox together.
        /// </summary>
        void ckWritebackColumnWidth_CheckedChanged(object sender, EventArgs e)
        {
            txWritebackColumnWidth.Enabled = ckWritebackColumnWidth.Checked;
            btWritebackColumnWidthSet.Enabled = ckWritebackColumnWidth.Checked;
        }

		/// <summary>
		/// Does nothing. The required flag is read only when OK runs.
		/// </summary>
		void ckWritebackRequired_CheckedChanged(object sender, EventArgs e)
		{
		}

        /// <summary>
        /// Does nothing. The calculated flag is read only when OK runs, and the script button stays
        /// usable whatever this box shows.
        /// </summary>
        void ckWritebackFieldIsCalculated_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Edits the calculation script in a prompt. The sample expression is passed as the
        /// prompt's example text. Cancelling leaves the stored script unchanged, and any error is
        /// ignored.
        /// </summary>
        void btWritebackFieldIsCustom_Click(object sender, EventArgs e)
        {
            try
            {
                InputPrompt cip = new InputPrompt(_localization);
				string custom = _fdfi.writeback.isCalcCustom;
                // custom is passed by ref, so the prompt starts from the stored script and hands
                // back the edited text. A false result ends the handler with the field untouched.
                if (cip.Display(LanguageTextGet("CalculationCustomJavaScript"), "let result = 0;\r\nif( [Total] == 0 ) { result = 0; } else { result = [Amount] / [Total]; }", ref custom, false, true) == false)
                    return;
                // Stored trimmed; an empty result removes the green marker.
                _fdfi.writeback.isCalcCustom = custom.Trim();
				if (_fdfi.writeback.isCalcCustom.Length > 0)
					btWritebackFieldIsCustom.BackColor = System.Drawing.Color.LightGreen;
				else
					btWritebackFieldIsCustom.BackColor = btCancel.BackColor;
            }
            catch { }
        }

        /// <summary>
        /// Same pattern as the calculation script, applied to the on-change script.
        /// </summary>
        void btWritebackFieldOnChange_Click(object sender, EventArgs e)
        {
            try
            {
                InputPrompt cip = new InputPrompt(_localization);
				// The current on-change script is the starting text for the prompt, and the edited
				// text comes back through the same ref variable.
				string custom = _fdfi.writeback.onChangeJs;
                if (cip.Display( LanguageTextGet("InputChanged"), "alert( 'ON CHANGE:' + $(this).val() );", ref custom, false, true) == false)
                    return;
                _fdfi.writeback.onChangeJs = custom.Trim();
				if (_fdfi.writeback.onChangeJs.Length > 0)
					btWritebackFieldOnChange.BackColor = System.Drawing.Color.LightGreen;
				else
					btWritebackFieldOnChange.BackColor = btCancel.BackColor;
            }
            catch { }
        }
        
		void ckWritebackReadonly_CheckedChanged(object sender, EventArgs e)
		{
			// The condition box is usable only while Readonly is checked, but OK saves its text
			// either way.
			txWritebackReadonlyCond.Enabled = ckWritebackReadonly.Checked;
		}

		void ckFilterLookupSortCol_CheckedChanged(object sender, EventArgs e)
		{
			// The spinner and its label are usable only while sorting is checked. When it is
			// unchecked, OK stores 0.
			spFilterLookupSortCol.Enabled = ckFilterLookupSortCol.Checked;
			lbFilterLookupSortCol.Enabled = ckFilterLookupSortCol.Checked;
		}

		void ckFilterLookupTopRows_CheckedChanged(object sender, EventArgs e)
		{
			// The row box follows its checkbox. OK ignores the typed text whenever the box is
			// unchecked.
			txFilterLookupTopRows.Enabled = ckFilterLookupTopRows.Checked;
		}

        void ckWritebackColumnXOffset_CheckedChanged(object sender, EventArgs e)
        {
			// The offset box follows its checkbox. When it is unchecked, OK stores 0.
			txWritebackColumnXOffset.Enabled = ckWritebackColumnXOffset.Checked;
        }

        /// <summary>
        /// Copies this field's width to every field in the item whose code and data type match. The
        /// code comparison is case-sensitive, and the edited field is included in the count.
        /// </summary>
        void btWritebackColumnWidthSet_Click(object sender, EventArgs e)
        {
            try
            {
				// The caption is built from the checkbox text at click time. With the designer
				// text it reads like "Set Width: AMOUNT/Amount".
				string caption = ckWritebackColumnWidth.Text + ": " + _fdfi.code + "/" + _fdfi.description;
                // The width is recomputed and clamped the same way as in OK, and written to _fdfi
                // before the confirmation. Answering No or Cancel still leaves this field's width
                // changed.
                _fdfi.writeback.columnWidth = 0;
                if (ckWritebackColumnWidth.Checked)
                {
                    _fdfi.writeback.columnWidth = galrarix.Library.Data.ValInt(txWritebackColumnWidth.Text.Trim());
                    if (_fdfi.writeback.columnWidth < 0)
                        _fdfi.writeback.columnWidth = 0;
                    if (_fdfi.writeback.columnWidth > 2000)
                        _fdfi.writeback.columnWidth = 300;
                }
				// Any answer other than Yes, including Cancel, stops here before any other field
				// is changed.
				if (MessageBox.Show( LanguageTextGet("GloballySetAllValues"), caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
					return;
                int cnt = 0;
                foreach (galrarix.Schema.Foundry.Table fddi in _fdi.tables)
                {
                    foreach (galrarix.Schema.Foundry.Field fddfi in fddi.fields)
                    {
                        // The match needs an exact code and the same data type. For example, a
                        // field "amount" in another table is skipped when this field is "AMOUNT".
                        if (fddfi.code.Equals(_fdfi.code) && fddfi.dataType == _fdfi.dataType)
                        {
                            // When the width box is unchecked, the value recomputed above is 0, so
                            // answering Yes clears the width on every matching field.
                            fddfi.writeback.columnWidth = _fdfi.writeback.columnWidth;
                            cnt++;
                        }
                    }
                }
				MessageBox.Show( LanguageTextGet("FindMatches", cnt.ToString()), caption, MessageBoxButtons.OK);
            }
			catch (Exception ex)
			{
				Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
        }

		/// <summary>
		/// Two-step pick: first a table from the item, then one enabled, non-empty-code field of
		/// that table.
		/// </summary>
		void btFilterLookupInheritTable_Click(object sender, EventArgs e)
		{
            try
            {
                // Each table item carries the table code as its key and the table ID as its tag.
                // cur preselects the table whose ID matches the stored inherit table.
                List<galrarix.Windows.Lookup.Item> lis = new List<galrarix.Windows.Lookup.Item>();
                galrarix.Windows.Lookup.Item cur = null;
                foreach (galrarix.Schema.Foundry.Table t in _fdi.tables)
                {
                    galrarix.Windows.Lookup.Item li = new galrarix.Windows.Lookup.Item(t.code, t.code + " / " + t.description, "Table", t.ID);
                    if (t.ID.Equals(_fdfi.filter.lookupInheritTable))
                        cur = li;
                    lis.Add(li);
                }
                // The list dialog is titled with the item code. With _singleSelect set, the chosen
                // entry is read from _currentItem afterwards.
                galrarix.Windows.Lookup.List list = new galrarix.Windows.Lookup.List(_fdi.code, lis, cur, galrarix.Windows.Lookup.List.Mode.CheckList, _localization);
                list._singleSelect = true;
                if (list.ShowDialog() != DialogResult.OK)
                    return;
                // The pick is resolved back to a table by code. If no table matches, the method
                // returns without changing anything.
                galrarix.Schema.Foundry.Table t2 = _fdi.TableFindCode(list._currentItem.code);
                if (t2 == null)
                    return;
                lbFilterLookupInheritTable.Text = t2.code;
                // The table is stored before the field is picked. If the second dialog is
                // cancelled, the new table is kept alongside the previous field ID.
                _fdfi.filter.lookupInheritTable = t2.ID;
                _fdfi.filter.lookupInheritLabel = t2.code;
                // Show this table's lookups
                List<galrarix.Windows.Lookup.Item> lisf = new List<galrarix.Windows.Lookup.Item>();
                galrarix.Windows.Lookup.Item curf = null;
                // Only enabled fields with a non-empty code are offered. The stored inherit field
                // is preselected when its ID is found in this table.
                foreach (galrarix.Schema.Foundry.Field f in t2.fields)
                {
                    if (f.isDisabled == false && f.code.Length > 0)
                    {
                        galrarix.Windows.Lookup.Item li = new galrarix.Windows.Lookup.Item(f.code, f.code + " / " + f.description, f.GetIconKey(), f.ID);
                        if (f.ID.Equals(_fdfi.filter.lookupInheritField))
                            curf = li;
                        lisf.Add(li);
                    }
                }
                // The second dialog is titled with the table code that the label now holds.
                galrarix.Windows.Lookup.List listf = new galrarix.Windows.Lookup.List(lbFilterLookupInheritTable.Text, lisf, curf, galrarix.Windows.Lookup.List.Mode.CheckList, _localization);
                listf._singleSelect = true;
                if (listf.ShowDialog() != DialogResult.OK)
                    return;
                // The label becomes "TABLE / FIELD" and is saved as lookupInheritLabel for display
                // on the next load.
                lbFilterLookupInheritTable.Text = lbFilterLookupInheritTable.Text + " / " + listf._currentItem.code;
                // The item's tag holds f.ID, so ValGuid turns it back into the field's identifier.
                _fdfi.filter.lookupInheritField = galrarix.Library.Data.ValGuid(listf._currentItem.tag);
                _fdfi.filter.lookupInheritLabel = lbFilterLookupInheritTable.Text;
            }
			catch (Exception ex)
			{
				Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Does nothing. The suppress-tab flag and its condition are read only in OK.
		/// </summary>
		void ckWritebackSuppressTabFocus_CheckedChanged(object sender, EventArgs e)
		{
            
		}	





          /// <summary> 
          /// Clean up any resources being used.
          /// </summary>
          protected override void Dispose( bool disposing )
          {
                    // components owns the image list and tooltip created in InitializeComponent,
                    // so disposing it releases them together with the form.
                    if( disposing )
                    {
                              if(components != null)
                              {
                                        components.Dispose();
                              }
                    }
                    base.Dispose( disposing );
          }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FoundryFieldAdvanced));
            btCancel = new Button();
            btOK = new Button();
            ckOutputSuppress = new CheckBox();
            gpOutputs = new GroupBox();
            ckOutputImageThumbnail = new CheckBox();
            ckOutputShowNulls = new CheckBox();
            cbFieldOutputShowTotals = new ComboBox();
            label16 = new Label();
            gpFilters = new GroupBox();
            gpFilterLookup = new GroupBox();
            ckFilterLookupCascadeSuppress = new CheckBox();
            ckFilterLookupWildCardSearch = new CheckBox();
            lbFilterLookupInheritTable = new Label();
            btFilterLookupInheritTable = new Button();
            txFilterLookupParams = new TextBox();
            label7 = new Label();
            spFilterLookupSortCol = new NumericUpDown();
            lbFilterLookupSortCol = new Label();
            ckFilterLookupSortCol = new CheckBox();
            txFilterLookupTopRows = new TextBox();
            ckFilterLookupTopRows = new CheckBox();
            cbFilterLookupType = new ComboBox();
            tvTableFields = new TreeView();
            label4 = new Label();
            cbFilterRestrictions = new ComboBox();
            ckFilterAllowBlank = new CheckBox();
            ckFilterSuppress = new CheckBox();
            gpOther = new GroupBox();
            txTestDataValues = new TextBox();
            label18 = new Label();
            txHideCondition = new TextBox();
            label3 = new Label();
            txDescriptionExt = new TextBox();
            label2 = new Label();
            label1 = new Label();
            txComments = new TextBox();
            txWritebackFieldsInTab = new TextBox();
            label5 = new Label();
            ckAllowWriteback = new CheckBox();
            groupBox3 = new GroupBox();
            groupBox1 = new GroupBox();
            cbWritebackSuppressTabFocusCondittion = new ComboBox();
            ckWritebackSuppressTabFocus = new CheckBox();
            btWritebackColumnWidthSet = new Button();
            txWritebackColumnXOffset = new TextBox();
            ckWritebackColumnXOffset = new CheckBox();
            txWritebackReadonlyCond = new ComboBox();
            label10 = new Label();
            txWritebackColumnPosition = new ComboBox();
            cbWritebackFieldIsCalculatedColor = new ComboBox();
            label17 = new Label();
            label15 = new Label();
            btWritebackFieldOnChange = new Button();
            txWritebackFieldsInFrame = new TextBox();
            label13 = new Label();
            label12 = new Label();
            txWritebackAllowableCharacters = new ComboBox();
            label11 = new Label();
            grWritebackFieldIsCalculated = new GroupBox();
            btWritebackFieldIsCustom = new Button();
            ckWritebackFieldIsCalculated = new CheckBox();
            txWritebackColumnWidth = new TextBox();
            ckWritebackColumnWidth = new CheckBox();
            cbWritebackDisplayFormat = new ComboBox();
            label9 = new Label();
            cbWritebackInputStyle = new ComboBox();
            label8 = new Label();
            txWritebackDefaultValue = new ComboBox();
            ckWritebackHideLookupButton = new CheckBox();
            ckWritebackShowFullList = new CheckBox();
            txWritebackFieldCustomSQLValidation = new TextBox();
            label6 = new Label();
            txWritebackPlaceHolder = new TextBox();
            label14 = new Label();
            ckWritebackRequired = new CheckBox();
            ckWritebackReadonly = new CheckBox();
            imageListMain = new ImageList(components);
            toolTip1 = new ToolTip(components);
            gpOutputs.SuspendLayout();
            gpFilters.SuspendLayout();
            gpFilterLookup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)spFilterLookupSortCol).BeginInit();
            gpOther.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox1.SuspendLayout();
            grWritebackFieldIsCalculated.SuspendLayout();
            SuspendLayout();
            // 
            // btCancel
            // 
            btCancel.AccessibleDescription = "ButtonCancel";
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.Location = new System.Drawing.Point(939, 766);
            btCancel.Margin = new Padding(4);
            btCancel.Name = "btCancel";
            btCancel.Size = new System.Drawing.Size(142, 32);
            btCancel.TabIndex = 7;
            btCancel.Text = "&Cancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Click += btCancel_Click;
            // 
            // btOK
            // 
            btOK.AccessibleDescription = "ButtonOK";
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Location = new System.Drawing.Point(789, 766);
            btOK.Margin = new Padding(4);
            btOK.Name = "btOK";
            btOK.Size = new System.Drawing.Size(142, 32);
            btOK.TabIndex = 6;
            btOK.Text = "&OK";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += btOK_Click;
            // 
            // ckOutputSuppress
            // 
            ckOutputSuppress.AccessibleDescription = "SqlSuppress";
            ckOutputSuppress.AutoSize = true;
            ckOutputSuppress.Location = new System.Drawing.Point(20, 23);
            ckOutputSuppress.Margin = new Padding(4);
            ckOutputSuppress.Name = "ckOutputSuppress";
            ckOutputSuppress.Size = new System.Drawing.Size(122, 21);
            ckOutputSuppress.TabIndex = 103;
            ckOutputSuppress.Text = "Suppress SQL";
            toolTip1.SetToolTip(ckOutputSuppress, "Stop the field from appearing in the SQL select clause.");
            ckOutputSuppress.UseVisualStyleBackColor = true;
            // 
            // gpOutputs
            // 
            gpOutputs.AccessibleDescription = "Outputs";
            gpOutputs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gpOutputs.BackColor = System.Drawing.Color.WhiteSmoke;
            gpOutputs.Controls.Add(ckOutputImageThumbnail);
            gpOutputs.Controls.Add(ckOutputShowNulls);
            gpOutputs.Controls.Add(ckOutputSuppress);
            gpOutputs.Controls.Add(cbFieldOutputShowTotals);
            gpOutputs.Controls.Add(label16);
            gpOutputs.Location = new System.Drawing.Point(8, 211);
            gpOutputs.Margin = new Padding(4);
            gpOutputs.Name = "gpOutputs";
            gpOutputs.Padding = new Padding(4);
            gpOutputs.Size = new System.Drawing.Size(1066, 78);
            gpOutputs.TabIndex = 104;
            gpOutputs.TabStop = false;
            gpOutputs.Text = "Outputs";
            // 
            // ckOutputImageThumbnail
            // 
            ckOutputImageThumbnail.AccessibleDescription = "DataImageThumbnailShow";
            ckOutputImageThumbnail.AutoSize = true;
            ckOutputImageThumbnail.Location = new System.Drawing.Point(234, 23);
            ckOutputImageThumbnail.Margin = new Padding(4);
            ckOutputImageThumbnail.Name = "ckOutputImageThumbnail";
            ckOutputImageThumbnail.Size = new System.Drawing.Size(190, 21);
            ckOutputImageThumbnail.TabIndex = 105;
            ckOutputImageThumbnail.Text = "Show as image thumbnail";
            toolTip1.SetToolTip(ckOutputImageThumbnail, resources.GetString("ckOutputImageThumbnail.ToolTip"));
            ckOutputImageThumbnail.UseVisualStyleBackColor = true;
            // 
            // ckOutputShowNulls
            // 
            ckOutputShowNulls.AccessibleDescription = "DataNullValuesShow";
            ckOutputShowNulls.AutoSize = true;
            ckOutputShowNulls.Location = new System.Drawing.Point(20, 52);
            ckOutputShowNulls.Margin = new Padding(4);
            ckOutputShowNulls.Name = "ckOutputShowNulls";
            ckOutputShowNulls.Size = new System.Drawing.Size(139, 21);
            ckOutputShowNulls.TabIndex = 104;
            ckOutputShowNulls.Text = "Show Null Values";
            toolTip1.SetToolTip(ckOutputShowNulls, "When viewing data show null values as <null> instead of blank");
            ckOutputShowNulls.UseVisualStyleBackColor = true;
            // 
            // cbFieldOutputShowTotals
            // 
            cbFieldOutputShowTotals.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbFieldOutputShowTotals.DropDownStyle = ComboBoxStyle.DropDownList;
            cbFieldOutputShowTotals.FormattingEnabled = true;
            cbFieldOutputShowTotals.Location = new System.Drawing.Point(750, 36);
            cbFieldOutputShowTotals.Margin = new Padding(4);
            cbFieldOutputShowTotals.Name = "cbFieldOutputShowTotals";
            cbFieldOutputShowTotals.Size = new System.Drawing.Size(271, 24);
            cbFieldOutputShowTotals.TabIndex = 99;
            // 
            // label16
            // 
            label16.AccessibleDescription = "OutputShowTotals";
            label16.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label16.AutoSize = true;
            label16.Location = new System.Drawing.Point(747, 17);
            label16.Margin = new Padding(4, 0, 4, 0);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(132, 17);
            label16.TabIndex = 100;
            label16.Text = "Output Show Totals";
            label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // gpFilters
            // 
            gpFilters.AccessibleDescription = "Filters";
            gpFilters.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gpFilters.BackColor = System.Drawing.Color.FromArgb(220, 255, 255);
            gpFilters.Controls.Add(gpFilterLookup);
            gpFilters.Controls.Add(label4);
            gpFilters.Controls.Add(cbFilterRestrictions);
            gpFilters.Controls.Add(ckFilterAllowBlank);
            gpFilters.Controls.Add(ckFilterSuppress);
            gpFilters.Location = new System.Drawing.Point(8, 0);
            gpFilters.Margin = new Padding(4);
            gpFilters.Name = "gpFilters";
            gpFilters.Padding = new Padding(4);
            gpFilters.Size = new System.Drawing.Size(1066, 203);
            gpFilters.TabIndex = 105;
            gpFilters.TabStop = false;
            gpFilters.Text = "Filters";
            // 
            // gpFilterLookup
            // 
            gpFilterLookup.AccessibleDescription = "Lookup";
            gpFilterLookup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gpFilterLookup.Controls.Add(ckFilterLookupCascadeSuppress);
            gpFilterLookup.Controls.Add(ckFilterLookupWildCardSearch);
            gpFilterLookup.Controls.Add(lbFilterLookupInheritTable);
            gpFilterLookup.Controls.Add(btFilterLookupInheritTable);
            gpFilterLookup.Controls.Add(txFilterLookupParams);
            gpFilterLookup.Controls.Add(label7);
            gpFilterLookup.Controls.Add(spFilterLookupSortCol);
            gpFilterLookup.Controls.Add(lbFilterLookupSortCol);
            gpFilterLookup.Controls.Add(ckFilterLookupSortCol);
            gpFilterLookup.Controls.Add(txFilterLookupTopRows);
            gpFilterLookup.Controls.Add(ckFilterLookupTopRows);
            gpFilterLookup.Controls.Add(cbFilterLookupType);
            gpFilterLookup.Controls.Add(tvTableFields);
            gpFilterLookup.Location = new System.Drawing.Point(20, 52);
            gpFilterLookup.Margin = new Padding(4);
            gpFilterLookup.Name = "gpFilterLookup";
            gpFilterLookup.Padding = new Padding(4);
            gpFilterLookup.Size = new System.Drawing.Size(1029, 143);
            gpFilterLookup.TabIndex = 107;
            gpFilterLookup.TabStop = false;
            gpFilterLookup.Text = "Lookup";
            // 
            // ckFilterLookupCascadeSuppress
            // 
            ckFilterLookupCascadeSuppress.AccessibleDescription = "FilterCascadeSuppress";
            ckFilterLookupCascadeSuppress.AutoSize = true;
            ckFilterLookupCascadeSuppress.Location = new System.Drawing.Point(343, 84);
            ckFilterLookupCascadeSuppress.Margin = new Padding(4);
            ckFilterLookupCascadeSuppress.Name = "ckFilterLookupCascadeSuppress";
            ckFilterLookupCascadeSuppress.Size = new System.Drawing.Size(149, 21);
            ckFilterLookupCascadeSuppress.TabIndex = 120;
            ckFilterLookupCascadeSuppress.Text = "Suppress Cascade";
            toolTip1.SetToolTip(ckFilterLookupCascadeSuppress, resources.GetString("ckFilterLookupCascadeSuppress.ToolTip"));
            ckFilterLookupCascadeSuppress.UseVisualStyleBackColor = true;
            // 
            // ckFilterLookupWildCardSearch
            // 
            ckFilterLookupWildCardSearch.AccessibleDescription = "FilterUseLikeSearch";
            ckFilterLookupWildCardSearch.AutoSize = true;
            ckFilterLookupWildCardSearch.Location = new System.Drawing.Point(343, 56);
            ckFilterLookupWildCardSearch.Margin = new Padding(4);
            ckFilterLookupWildCardSearch.Name = "ckFilterLookupWildCardSearch";
            ckFilterLookupWildCardSearch.Size = new System.Drawing.Size(157, 21);
            ckFilterLookupWildCardSearch.TabIndex = 119;
            ckFilterLookupWildCardSearch.Text = "Use wildcard search";
            toolTip1.SetToolTip(ckFilterLookupWildCardSearch, resources.GetString("ckFilterLookupWildCardSearch.ToolTip"));
            ckFilterLookupWildCardSearch.UseVisualStyleBackColor = true;
            // 
            // lbFilterLookupInheritTable
            // 
            lbFilterLookupInheritTable.AutoSize = true;
            lbFilterLookupInheritTable.ForeColor = System.Drawing.Color.Blue;
            lbFilterLookupInheritTable.Location = new System.Drawing.Point(241, 28);
            lbFilterLookupInheritTable.Name = "lbFilterLookupInheritTable";
            lbFilterLookupInheritTable.Size = new System.Drawing.Size(24, 17);
            lbFilterLookupInheritTable.TabIndex = 118;
            lbFilterLookupInheritTable.Text = "....";
            // 
            // btFilterLookupInheritTable
            // 
            btFilterLookupInheritTable.AccessibleDescription = "DataModelTable";
            btFilterLookupInheritTable.Location = new System.Drawing.Point(161, 23);
            btFilterLookupInheritTable.Name = "btFilterLookupInheritTable";
            btFilterLookupInheritTable.Size = new System.Drawing.Size(74, 26);
            btFilterLookupInheritTable.TabIndex = 117;
            btFilterLookupInheritTable.Text = "Table";
            btFilterLookupInheritTable.UseVisualStyleBackColor = true;
            btFilterLookupInheritTable.Click += btFilterLookupInheritTable_Click;
            // 
            // txFilterLookupParams
            // 
            txFilterLookupParams.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txFilterLookupParams.Location = new System.Drawing.Point(181, 113);
            txFilterLookupParams.Margin = new Padding(4);
            txFilterLookupParams.Name = "txFilterLookupParams";
            txFilterLookupParams.Size = new System.Drawing.Size(308, 22);
            txFilterLookupParams.TabIndex = 116;
            // 
            // label7
            // 
            label7.AccessibleDescription = "DataParameters";
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(18, 113);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(81, 17);
            label7.TabIndex = 115;
            label7.Text = "Parameters";
            toolTip1.SetToolTip(label7, resources.GetString("label7.ToolTip"));
            // 
            // spFilterLookupSortCol
            // 
            spFilterLookupSortCol.Location = new System.Drawing.Point(258, 84);
            spFilterLookupSortCol.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            spFilterLookupSortCol.Minimum = new decimal(new int[] { 9, 0, 0, int.MinValue });
            spFilterLookupSortCol.Name = "spFilterLookupSortCol";
            spFilterLookupSortCol.Size = new System.Drawing.Size(54, 22);
            spFilterLookupSortCol.TabIndex = 114;
            toolTip1.SetToolTip(spFilterLookupSortCol, resources.GetString("spFilterLookupSortCol.ToolTip"));
            // 
            // lbFilterLookupSortCol
            // 
            lbFilterLookupSortCol.AccessibleDescription = "TableColumnIndex";
            lbFilterLookupSortCol.AutoSize = true;
            lbFilterLookupSortCol.Location = new System.Drawing.Point(143, 84);
            lbFilterLookupSortCol.Name = "lbFilterLookupSortCol";
            lbFilterLookupSortCol.Size = new System.Drawing.Size(92, 17);
            lbFilterLookupSortCol.TabIndex = 113;
            lbFilterLookupSortCol.Text = "Column Index";
            lbFilterLookupSortCol.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(lbFilterLookupSortCol, resources.GetString("lbFilterLookupSortCol.ToolTip"));
            // 
            // ckFilterLookupSortCol
            // 
            ckFilterLookupSortCol.AccessibleDescription = "DataSorting";
            ckFilterLookupSortCol.AutoSize = true;
            ckFilterLookupSortCol.Location = new System.Drawing.Point(21, 84);
            ckFilterLookupSortCol.Margin = new Padding(4);
            ckFilterLookupSortCol.Name = "ckFilterLookupSortCol";
            ckFilterLookupSortCol.Size = new System.Drawing.Size(75, 21);
            ckFilterLookupSortCol.TabIndex = 112;
            ckFilterLookupSortCol.Text = "Sorting";
            ckFilterLookupSortCol.UseVisualStyleBackColor = true;
            ckFilterLookupSortCol.CheckedChanged += ckFilterLookupSortCol_CheckedChanged;
            // 
            // txFilterLookupTopRows
            // 
            txFilterLookupTopRows.Location = new System.Drawing.Point(238, 54);
            txFilterLookupTopRows.Margin = new Padding(4);
            txFilterLookupTopRows.Name = "txFilterLookupTopRows";
            txFilterLookupTopRows.Size = new System.Drawing.Size(74, 22);
            txFilterLookupTopRows.TabIndex = 111;
            // 
            // ckFilterLookupTopRows
            // 
            ckFilterLookupTopRows.AccessibleDescription = "RowsShowFirstN";
            ckFilterLookupTopRows.AutoSize = true;
            ckFilterLookupTopRows.Location = new System.Drawing.Point(21, 55);
            ckFilterLookupTopRows.Margin = new Padding(4);
            ckFilterLookupTopRows.Name = "ckFilterLookupTopRows";
            ckFilterLookupTopRows.Size = new System.Drawing.Size(146, 21);
            ckFilterLookupTopRows.TabIndex = 110;
            ckFilterLookupTopRows.Text = "Show first (n) rows";
            toolTip1.SetToolTip(ckFilterLookupTopRows, resources.GetString("ckFilterLookupTopRows.ToolTip"));
            ckFilterLookupTopRows.UseVisualStyleBackColor = true;
            ckFilterLookupTopRows.CheckedChanged += ckFilterLookupTopRows_CheckedChanged;
            // 
            // cbFilterLookupType
            // 
            cbFilterLookupType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbFilterLookupType.FormattingEnabled = true;
            cbFilterLookupType.Location = new System.Drawing.Point(21, 23);
            cbFilterLookupType.Margin = new Padding(4);
            cbFilterLookupType.Name = "cbFilterLookupType";
            cbFilterLookupType.Size = new System.Drawing.Size(132, 24);
            cbFilterLookupType.TabIndex = 109;
            cbFilterLookupType.SelectedIndexChanged += cbFilterLookupType_SelectedIndexChanged;
            // 
            // tvTableFields
            // 
            tvTableFields.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            tvTableFields.Location = new System.Drawing.Point(538, 14);
            tvTableFields.Margin = new Padding(4);
            tvTableFields.Name = "tvTableFields";
            tvTableFields.Size = new System.Drawing.Size(472, 121);
            tvTableFields.TabIndex = 21;
            toolTip1.SetToolTip(tvTableFields, "Select the fields that need to display in the lookup alongside the current field.");
            tvTableFields.AfterCheck += tvTableFields_AfterCheck;
            // 
            // label4
            // 
            label4.AccessibleDescription = "FilterRestrictions";
            label4.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(634, 24);
            label4.Margin = new Padding(4, 0, 4, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(117, 17);
            label4.TabIndex = 106;
            label4.Text = "Filter Restrictions";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbFilterRestrictions
            // 
            cbFilterRestrictions.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbFilterRestrictions.DropDownStyle = ComboBoxStyle.DropDownList;
            cbFilterRestrictions.FormattingEnabled = true;
            cbFilterRestrictions.Location = new System.Drawing.Point(759, 20);
            cbFilterRestrictions.Margin = new Padding(4);
            cbFilterRestrictions.Name = "cbFilterRestrictions";
            cbFilterRestrictions.Size = new System.Drawing.Size(271, 24);
            cbFilterRestrictions.TabIndex = 105;
            // 
            // ckFilterAllowBlank
            // 
            ckFilterAllowBlank.AccessibleDescription = "FilterAllowBlanks";
            ckFilterAllowBlank.AutoSize = true;
            ckFilterAllowBlank.Location = new System.Drawing.Point(262, 23);
            ckFilterAllowBlank.Margin = new Padding(4);
            ckFilterAllowBlank.Name = "ckFilterAllowBlank";
            ckFilterAllowBlank.Size = new System.Drawing.Size(108, 21);
            ckFilterAllowBlank.TabIndex = 104;
            ckFilterAllowBlank.Text = "Allow Blanks";
            toolTip1.SetToolTip(ckFilterAllowBlank, resources.GetString("ckFilterAllowBlank.ToolTip"));
            ckFilterAllowBlank.UseVisualStyleBackColor = true;
            // 
            // ckFilterSuppress
            // 
            ckFilterSuppress.AccessibleDescription = "SqlSuppress";
            ckFilterSuppress.AutoSize = true;
            ckFilterSuppress.Location = new System.Drawing.Point(20, 23);
            ckFilterSuppress.Margin = new Padding(4);
            ckFilterSuppress.Name = "ckFilterSuppress";
            ckFilterSuppress.Size = new System.Drawing.Size(122, 21);
            ckFilterSuppress.TabIndex = 103;
            ckFilterSuppress.Text = "Suppress SQL";
            toolTip1.SetToolTip(ckFilterSuppress, "This will stop any filter values in the appearing in the SQL where clause.\r\nThis is handy when you have a prompt only filter whose value drives state value logic in some custom SQL.");
            ckFilterSuppress.UseVisualStyleBackColor = true;
            // 
            // gpOther
            // 
            gpOther.AccessibleDescription = "Other";
            gpOther.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gpOther.BackColor = System.Drawing.Color.FromArgb(220, 255, 220);
            gpOther.Controls.Add(txTestDataValues);
            gpOther.Controls.Add(label18);
            gpOther.Controls.Add(txHideCondition);
            gpOther.Controls.Add(label3);
            gpOther.Controls.Add(txDescriptionExt);
            gpOther.Controls.Add(label2);
            gpOther.Controls.Add(label1);
            gpOther.Controls.Add(txComments);
            gpOther.Location = new System.Drawing.Point(7, 297);
            gpOther.Margin = new Padding(4);
            gpOther.Name = "gpOther";
            gpOther.Padding = new Padding(4);
            gpOther.Size = new System.Drawing.Size(394, 455);
            gpOther.TabIndex = 106;
            gpOther.TabStop = false;
            gpOther.Text = "Other";
            // 
            // txTestDataValues
            // 
            txTestDataValues.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txTestDataValues.Location = new System.Drawing.Point(19, 327);
            txTestDataValues.Margin = new Padding(4);
            txTestDataValues.Name = "txTestDataValues";
            txTestDataValues.Size = new System.Drawing.Size(366, 22);
            txTestDataValues.TabIndex = 107;
            // 
            // label18
            // 
            label18.AccessibleDescription = "DataCreateTest";
            label18.AutoSize = true;
            label18.Location = new System.Drawing.Point(16, 307);
            label18.Margin = new Padding(4, 0, 4, 0);
            label18.Name = "label18";
            label18.Size = new System.Drawing.Size(116, 17);
            label18.TabIndex = 106;
            label18.Text = "Create Test Data";
            label18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label18, resources.GetString("label18.ToolTip"));
            // 
            // txHideCondition
            // 
            txHideCondition.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txHideCondition.Location = new System.Drawing.Point(20, 231);
            txHideCondition.Margin = new Padding(4);
            txHideCondition.Multiline = true;
            txHideCondition.Name = "txHideCondition";
            txHideCondition.Size = new System.Drawing.Size(366, 72);
            txHideCondition.TabIndex = 105;
            // 
            // label3
            // 
            label3.AccessibleDescription = "HideCondition";
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(17, 211);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(100, 17);
            label3.TabIndex = 104;
            label3.Text = "Hide Condition";
            label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label3, "Conditionaly hide the field using state values or some other logic.\r\n\r\ne.g.  Hide field if in Writeback mode\r\n\r\n{?Filter.Mode}=\"Writeback\"\r\n");
            // 
            // txDescriptionExt
            // 
            txDescriptionExt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txDescriptionExt.Location = new System.Drawing.Point(20, 42);
            txDescriptionExt.Margin = new Padding(4);
            txDescriptionExt.Multiline = true;
            txDescriptionExt.Name = "txDescriptionExt";
            txDescriptionExt.Size = new System.Drawing.Size(366, 91);
            txDescriptionExt.TabIndex = 103;
            // 
            // label2
            // 
            label2.AccessibleDescription = "DescriptionExt";
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(16, 22);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(142, 17);
            label2.TabIndex = 102;
            label2.Text = "Description Extended";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label2, resources.GetString("label2.ToolTip"));
            // 
            // label1
            // 
            label1.AccessibleDescription = "Comments";
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(16, 139);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(74, 17);
            label1.TabIndex = 101;
            label1.Text = "Comments";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txComments
            // 
            txComments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txComments.Location = new System.Drawing.Point(20, 159);
            txComments.Margin = new Padding(4);
            txComments.Multiline = true;
            txComments.Name = "txComments";
            txComments.Size = new System.Drawing.Size(366, 45);
            txComments.TabIndex = 0;
            // 
            // txWritebackFieldsInTab
            // 
            txWritebackFieldsInTab.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txWritebackFieldsInTab.Location = new System.Drawing.Point(377, 219);
            txWritebackFieldsInTab.Margin = new Padding(3, 2, 3, 2);
            txWritebackFieldsInTab.Name = "txWritebackFieldsInTab";
            txWritebackFieldsInTab.Size = new System.Drawing.Size(283, 22);
            txWritebackFieldsInTab.TabIndex = 108;
            // 
            // label5
            // 
            label5.AccessibleDescription = "BrowserTabAdd";
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(374, 199);
            label5.Margin = new Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(103, 17);
            label5.TabIndex = 107;
            label5.Text = "Add a new Tab";
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label5, "Create a Tab in the Data Entry Form.\r\nAll Fields after this field will be displayed in this Tab until another Tab is defined.");
            // 
            // ckAllowWriteback
            // 
            ckAllowWriteback.AccessibleDescription = "WritebackAllow";
            ckAllowWriteback.AutoSize = true;
            ckAllowWriteback.Location = new System.Drawing.Point(11, 22);
            ckAllowWriteback.Margin = new Padding(4);
            ckAllowWriteback.Name = "ckAllowWriteback";
            ckAllowWriteback.Size = new System.Drawing.Size(129, 21);
            ckAllowWriteback.TabIndex = 106;
            ckAllowWriteback.Text = "Allow Writeback";
            ckAllowWriteback.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBox3.Controls.Add(groupBox1);
            groupBox3.Controls.Add(gpFilters);
            groupBox3.Controls.Add(gpOther);
            groupBox3.Controls.Add(gpOutputs);
            groupBox3.Location = new System.Drawing.Point(4, 4);
            groupBox3.Margin = new Padding(4);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(4);
            groupBox3.Size = new System.Drawing.Size(1082, 760);
            groupBox3.TabIndex = 107;
            groupBox3.TabStop = false;
            // 
            // groupBox1
            // 
            groupBox1.AccessibleDescription = "Writeback";
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            groupBox1.BackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            groupBox1.Controls.Add(cbWritebackSuppressTabFocusCondittion);
            groupBox1.Controls.Add(ckWritebackSuppressTabFocus);
            groupBox1.Controls.Add(btWritebackColumnWidthSet);
            groupBox1.Controls.Add(txWritebackColumnXOffset);
            groupBox1.Controls.Add(ckWritebackColumnXOffset);
            groupBox1.Controls.Add(txWritebackReadonlyCond);
            groupBox1.Controls.Add(label10);
            groupBox1.Controls.Add(txWritebackColumnPosition);
            groupBox1.Controls.Add(cbWritebackFieldIsCalculatedColor);
            groupBox1.Controls.Add(label17);
            groupBox1.Controls.Add(label15);
            groupBox1.Controls.Add(btWritebackFieldOnChange);
            groupBox1.Controls.Add(txWritebackFieldsInFrame);
            groupBox1.Controls.Add(label13);
            groupBox1.Controls.Add(label12);
            groupBox1.Controls.Add(txWritebackAllowableCharacters);
            groupBox1.Controls.Add(label11);
            groupBox1.Controls.Add(grWritebackFieldIsCalculated);
            groupBox1.Controls.Add(txWritebackColumnWidth);
            groupBox1.Controls.Add(ckWritebackColumnWidth);
            groupBox1.Controls.Add(cbWritebackDisplayFormat);
            groupBox1.Controls.Add(label9);
            groupBox1.Controls.Add(cbWritebackInputStyle);
            groupBox1.Controls.Add(label8);
            groupBox1.Controls.Add(txWritebackDefaultValue);
            groupBox1.Controls.Add(ckWritebackHideLookupButton);
            groupBox1.Controls.Add(ckWritebackShowFullList);
            groupBox1.Controls.Add(txWritebackFieldCustomSQLValidation);
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(txWritebackPlaceHolder);
            groupBox1.Controls.Add(label14);
            groupBox1.Controls.Add(ckWritebackRequired);
            groupBox1.Controls.Add(ckWritebackReadonly);
            groupBox1.Controls.Add(ckAllowWriteback);
            groupBox1.Controls.Add(txWritebackFieldsInTab);
            groupBox1.Controls.Add(label5);
            groupBox1.Location = new System.Drawing.Point(408, 297);
            groupBox1.Margin = new Padding(3, 2, 3, 2);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(3, 2, 3, 2);
            groupBox1.Size = new System.Drawing.Size(666, 455);
            groupBox1.TabIndex = 107;
            groupBox1.TabStop = false;
            groupBox1.Text = "Writeback";
            // 
            // cbWritebackSuppressTabFocusCondittion
            // 
            cbWritebackSuppressTabFocusCondittion.FormattingEnabled = true;
            cbWritebackSuppressTabFocusCondittion.Items.AddRange(new object[] { "##IF({_User.IsAdmin}=0) -1 ## ELSE 0 ##ENDIF", "##IF({=Company::AnalysisReq}=0)-1##ELSE0##ENDIF" });
            cbWritebackSuppressTabFocusCondittion.Location = new System.Drawing.Point(159, 101);
            cbWritebackSuppressTabFocusCondittion.Name = "cbWritebackSuppressTabFocusCondittion";
            cbWritebackSuppressTabFocusCondittion.Size = new System.Drawing.Size(156, 24);
            cbWritebackSuppressTabFocusCondittion.TabIndex = 147;
            toolTip1.SetToolTip(cbWritebackSuppressTabFocusCondittion, resources.GetString("cbWritebackSuppressTabFocusCondittion.ToolTip"));
            // 
            // ckWritebackSuppressTabFocus
            // 
            ckWritebackSuppressTabFocus.AccessibleDescription = "";
            ckWritebackSuppressTabFocus.AutoSize = true;
            ckWritebackSuppressTabFocus.Location = new System.Drawing.Point(159, 76);
            ckWritebackSuppressTabFocus.Margin = new Padding(4);
            ckWritebackSuppressTabFocus.Name = "ckWritebackSuppressTabFocus";
            ckWritebackSuppressTabFocus.Size = new System.Drawing.Size(119, 21);
            ckWritebackSuppressTabFocus.TabIndex = 146;
            ckWritebackSuppressTabFocus.Text = "Suppress Tab";
            toolTip1.SetToolTip(ckWritebackSuppressTabFocus, "Suppress Tab navigation focus in Web Channel Input Forms\r\n");
            ckWritebackSuppressTabFocus.UseVisualStyleBackColor = true;
            ckWritebackSuppressTabFocus.CheckedChanged += ckWritebackSuppressTabFocus_CheckedChanged;
            // 
            // btWritebackColumnWidthSet
            // 
            btWritebackColumnWidthSet.AccessibleDescription = "Set";
            btWritebackColumnWidthSet.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btWritebackColumnWidthSet.Location = new System.Drawing.Point(265, 160);
            btWritebackColumnWidthSet.Name = "btWritebackColumnWidthSet";
            btWritebackColumnWidthSet.Size = new System.Drawing.Size(65, 24);
            btWritebackColumnWidthSet.TabIndex = 145;
            btWritebackColumnWidthSet.TabStop = false;
            btWritebackColumnWidthSet.Text = "Set";
            toolTip1.SetToolTip(btWritebackColumnWidthSet, "Globally set the all fields with the same code to this Width.");
            btWritebackColumnWidthSet.UseVisualStyleBackColor = true;
            btWritebackColumnWidthSet.Click += btWritebackColumnWidthSet_Click;
            // 
            // txWritebackColumnXOffset
            // 
            txWritebackColumnXOffset.Location = new System.Drawing.Point(159, 190);
            txWritebackColumnXOffset.Margin = new Padding(3, 2, 3, 2);
            txWritebackColumnXOffset.Name = "txWritebackColumnXOffset";
            txWritebackColumnXOffset.Size = new System.Drawing.Size(96, 22);
            txWritebackColumnXOffset.TabIndex = 144;
            // 
            // ckWritebackColumnXOffset
            // 
            ckWritebackColumnXOffset.AccessibleDescription = "OffsetX";
            ckWritebackColumnXOffset.AutoSize = true;
            ckWritebackColumnXOffset.Location = new System.Drawing.Point(12, 191);
            ckWritebackColumnXOffset.Margin = new Padding(4);
            ckWritebackColumnXOffset.Name = "ckWritebackColumnXOffset";
            ckWritebackColumnXOffset.Size = new System.Drawing.Size(81, 21);
            ckWritebackColumnXOffset.TabIndex = 143;
            ckWritebackColumnXOffset.Text = "Offset X";
            toolTip1.SetToolTip(ckWritebackColumnXOffset, "Adjust the field column position in Data Entry Forms to the left or right.\r\nEnter the pixels to adjust the position by. e.g. -50, 50 etc\r\n");
            ckWritebackColumnXOffset.UseVisualStyleBackColor = true;
            ckWritebackColumnXOffset.CheckedChanged += ckWritebackColumnXOffset_CheckedChanged;
            // 
            // txWritebackReadonlyCond
            // 
            txWritebackReadonlyCond.FormattingEnabled = true;
            txWritebackReadonlyCond.Items.AddRange(new object[] { "{_User.IsAdmin}=0", "{_User.IsAdmin}=0 AND {=Perm-AppLevel::IsAdmin^1}=0" });
            txWritebackReadonlyCond.Location = new System.Drawing.Point(158, 49);
            txWritebackReadonlyCond.Name = "txWritebackReadonlyCond";
            txWritebackReadonlyCond.Size = new System.Drawing.Size(156, 24);
            txWritebackReadonlyCond.TabIndex = 142;
            toolTip1.SetToolTip(txWritebackReadonlyCond, resources.GetString("txWritebackReadonlyCond.ToolTip"));
            // 
            // label10
            // 
            label10.AccessibleDescription = "CSSStyling";
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(8, 314);
            label10.Margin = new Padding(4, 0, 4, 0);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(81, 17);
            label10.TabIndex = 131;
            label10.Text = "CSS Styling";
            label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label10, resources.GetString("label10.ToolTip"));
            // 
            // txWritebackColumnPosition
            // 
            txWritebackColumnPosition.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txWritebackColumnPosition.DropDownStyle = ComboBoxStyle.DropDownList;
            txWritebackColumnPosition.FormattingEnabled = true;
            txWritebackColumnPosition.Items.AddRange(new object[] { "", "Column 1", "Column 2", "Column 3", "Column 4" });
            txWritebackColumnPosition.Location = new System.Drawing.Point(377, 359);
            txWritebackColumnPosition.Name = "txWritebackColumnPosition";
            txWritebackColumnPosition.Size = new System.Drawing.Size(283, 24);
            txWritebackColumnPosition.TabIndex = 140;
            // 
            // cbWritebackFieldIsCalculatedColor
            // 
            cbWritebackFieldIsCalculatedColor.FormattingEnabled = true;
            cbWritebackFieldIsCalculatedColor.Items.AddRange(new object[] { "lightcyan", "lightyellow", "lightpink", "lightgreen", "#ffeb3b", "#dcf3c2", "#c3edf3", "background-color:lightyellow;color:black;font-weight:bold;", "background-color:lightyellow;color:red;font-weight:bold;" });
            cbWritebackFieldIsCalculatedColor.Location = new System.Drawing.Point(11, 334);
            cbWritebackFieldIsCalculatedColor.Name = "cbWritebackFieldIsCalculatedColor";
            cbWritebackFieldIsCalculatedColor.Size = new System.Drawing.Size(277, 24);
            cbWritebackFieldIsCalculatedColor.TabIndex = 129;
            // 
            // label17
            // 
            label17.AccessibleDescription = "TableColumnIndex";
            label17.AutoSize = true;
            label17.Location = new System.Drawing.Point(374, 339);
            label17.Margin = new Padding(4, 0, 4, 0);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(92, 17);
            label17.TabIndex = 139;
            label17.Text = "Column Index";
            label17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label17, resources.GetString("label17.ToolTip"));
            // 
            // label15
            // 
            label15.AccessibleDescription = "InputChanged";
            label15.AutoSize = true;
            label15.Location = new System.Drawing.Point(8, 279);
            label15.Margin = new Padding(4, 0, 4, 0);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(100, 17);
            label15.TabIndex = 138;
            label15.Text = "Input Changed";
            label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btWritebackFieldOnChange
            // 
            btWritebackFieldOnChange.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btWritebackFieldOnChange.Location = new System.Drawing.Point(153, 279);
            btWritebackFieldOnChange.Name = "btWritebackFieldOnChange";
            btWritebackFieldOnChange.Size = new System.Drawing.Size(96, 24);
            btWritebackFieldOnChange.TabIndex = 137;
            btWritebackFieldOnChange.Text = "JavaScript";
            toolTip1.SetToolTip(btWritebackFieldOnChange, resources.GetString("btWritebackFieldOnChange.ToolTip"));
            btWritebackFieldOnChange.UseVisualStyleBackColor = true;
            btWritebackFieldOnChange.Click += btWritebackFieldOnChange_Click;
            // 
            // txWritebackFieldsInFrame
            // 
            txWritebackFieldsInFrame.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txWritebackFieldsInFrame.Location = new System.Drawing.Point(377, 267);
            txWritebackFieldsInFrame.Margin = new Padding(3, 2, 3, 2);
            txWritebackFieldsInFrame.Name = "txWritebackFieldsInFrame";
            txWritebackFieldsInFrame.Size = new System.Drawing.Size(283, 22);
            txWritebackFieldsInFrame.TabIndex = 136;
            // 
            // label13
            // 
            label13.AccessibleDescription = "FieldAddFrameGroup";
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(374, 247);
            label13.Margin = new Padding(4, 0, 4, 0);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(133, 17);
            label13.TabIndex = 135;
            label13.Text = "Add a Frame Group";
            label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label13, "Create a Data Entry Form Frame Group around the fields.\r\n\r\nAll Fields after this field will be displayed in this Frame until another Frame is defined or a Frame label with ! is detected\r\n");
            // 
            // label12
            // 
            label12.AccessibleDescription = "SqlCustomValidation";
            label12.AutoSize = true;
            label12.Location = new System.Drawing.Point(8, 366);
            label12.Margin = new Padding(4, 0, 4, 0);
            label12.Name = "label12";
            label12.Size = new System.Drawing.Size(153, 17);
            label12.TabIndex = 134;
            label12.Text = "Custom Validation SQL";
            label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label12, resources.GetString("label12.ToolTip"));
            // 
            // txWritebackAllowableCharacters
            // 
            txWritebackAllowableCharacters.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txWritebackAllowableCharacters.FormattingEnabled = true;
            txWritebackAllowableCharacters.Items.AddRange(new object[] { "<EMAIL>", "<PHONE>", "<ALPHA>", "<ALPHANUMERIC>", "<NUMBERS>", "<CODE>", "<CODE_MINUS>", @"<CODE_MINUS_UNDER>  ", "^[a-zA-Z]+$", "(@)(.+)$", "^[a-zA-Z0-9---_-_]+$", @"^\d+$" });
            txWritebackAllowableCharacters.Location = new System.Drawing.Point(377, 312);
            txWritebackAllowableCharacters.Name = "txWritebackAllowableCharacters";
            txWritebackAllowableCharacters.Size = new System.Drawing.Size(283, 24);
            txWritebackAllowableCharacters.TabIndex = 133;
            toolTip1.SetToolTip(txWritebackAllowableCharacters, resources.GetString("txWritebackAllowableCharacters.ToolTip"));
            // 
            // label11
            // 
            label11.AccessibleDescription = "AllowableCharacters";
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(374, 292);
            label11.Margin = new Padding(4, 0, 4, 0);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(140, 17);
            label11.TabIndex = 132;
            label11.Text = "Allowable Characters";
            label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label11, "Control what patterns and characters can be entered during writeback\r\n\r\n");
            // 
            // grWritebackFieldIsCalculated
            // 
            grWritebackFieldIsCalculated.AccessibleDescription = "FieldIsCalculated";
            grWritebackFieldIsCalculated.Controls.Add(btWritebackFieldIsCustom);
            grWritebackFieldIsCalculated.Controls.Add(ckWritebackFieldIsCalculated);
            grWritebackFieldIsCalculated.Location = new System.Drawing.Point(6, 219);
            grWritebackFieldIsCalculated.Name = "grWritebackFieldIsCalculated";
            grWritebackFieldIsCalculated.Size = new System.Drawing.Size(303, 57);
            grWritebackFieldIsCalculated.TabIndex = 131;
            grWritebackFieldIsCalculated.TabStop = false;
            grWritebackFieldIsCalculated.Text = "Is Calculated";
            // 
            // btWritebackFieldIsCustom
            // 
            btWritebackFieldIsCustom.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btWritebackFieldIsCustom.Location = new System.Drawing.Point(147, 25);
            btWritebackFieldIsCustom.Name = "btWritebackFieldIsCustom";
            btWritebackFieldIsCustom.Size = new System.Drawing.Size(96, 24);
            btWritebackFieldIsCustom.TabIndex = 130;
            btWritebackFieldIsCustom.Text = "JavaScript";
            toolTip1.SetToolTip(btWritebackFieldIsCustom, resources.GetString("btWritebackFieldIsCustom.ToolTip"));
            btWritebackFieldIsCustom.UseVisualStyleBackColor = true;
            btWritebackFieldIsCustom.Click += btWritebackFieldIsCustom_Click;
            // 
            // ckWritebackFieldIsCalculated
            // 
            ckWritebackFieldIsCalculated.AccessibleDescription = "Enable";
            ckWritebackFieldIsCalculated.AutoSize = true;
            ckWritebackFieldIsCalculated.Location = new System.Drawing.Point(23, 25);
            ckWritebackFieldIsCalculated.Margin = new Padding(4);
            ckWritebackFieldIsCalculated.Name = "ckWritebackFieldIsCalculated";
            ckWritebackFieldIsCalculated.Size = new System.Drawing.Size(74, 21);
            ckWritebackFieldIsCalculated.TabIndex = 128;
            ckWritebackFieldIsCalculated.Text = "Enable";
            toolTip1.SetToolTip(ckWritebackFieldIsCalculated, resources.GetString("ckWritebackFieldIsCalculated.ToolTip"));
            ckWritebackFieldIsCalculated.UseVisualStyleBackColor = true;
            ckWritebackFieldIsCalculated.CheckedChanged += ckWritebackFieldIsCalculated_CheckedChanged;
            // 
            // txWritebackColumnWidth
            // 
            txWritebackColumnWidth.Location = new System.Drawing.Point(158, 160);
            txWritebackColumnWidth.Margin = new Padding(3, 2, 3, 2);
            txWritebackColumnWidth.Name = "txWritebackColumnWidth";
            txWritebackColumnWidth.Size = new System.Drawing.Size(96, 22);
            txWritebackColumnWidth.TabIndex = 127;
            // 
            // ckWritebackColumnWidth
            // 
            ckWritebackColumnWidth.AccessibleDescription = "SizeWidthSet";
            ckWritebackColumnWidth.AutoSize = true;
            ckWritebackColumnWidth.Location = new System.Drawing.Point(11, 161);
            ckWritebackColumnWidth.Margin = new Padding(4);
            ckWritebackColumnWidth.Name = "ckWritebackColumnWidth";
            ckWritebackColumnWidth.Size = new System.Drawing.Size(91, 21);
            ckWritebackColumnWidth.TabIndex = 126;
            ckWritebackColumnWidth.Text = "Set Width";
            toolTip1.SetToolTip(ckWritebackColumnWidth, "Grid Data Entry Column width in pixels and for \r\nData Entry Forms it sets the field input width\r\n");
            ckWritebackColumnWidth.UseVisualStyleBackColor = true;
            ckWritebackColumnWidth.CheckedChanged += ckWritebackColumnWidth_CheckedChanged;
            // 
            // cbWritebackDisplayFormat
            // 
            cbWritebackDisplayFormat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbWritebackDisplayFormat.FormattingEnabled = true;
            cbWritebackDisplayFormat.Items.AddRange(new object[] { "n", "n0", "n2", "c2", "p", "p2", "####", "#,##0", "#,##0.0", "#,##0.00", "#,##0.00;-#,##0.00[red]", "#,##0.00;(#,##0.00)", "#,##0.00;(#,##0.00)[red][nozero]", "$#,##0.00", "£#,##0.00", "EUR #,##0.00", "EUR #,##0;EUR (#,##0)[red][nozero]", "#,##0.0 kg", "yyyy/MM/dd", "yyyy-MM-dd", "yy/MMM/dd", "yy MMM dd", "yyyy MMMM dd", "MMM/dd", "MMM dd ddd", "dd/MM/yyyy", "dddd, MMMM d", "MM/dd/yy", "MMM/dd/yy", "MMM/dd/yyyy", "d/M/yyyy HH:mm:ss", "dd/M/yyyy h:mm tt", "HH:mm:ss", "h:mm tt" });
            cbWritebackDisplayFormat.Location = new System.Drawing.Point(377, 172);
            cbWritebackDisplayFormat.Name = "cbWritebackDisplayFormat";
            cbWritebackDisplayFormat.Size = new System.Drawing.Size(283, 24);
            cbWritebackDisplayFormat.TabIndex = 125;
            // 
            // label9
            // 
            label9.AccessibleDescription = "FormatDisplay";
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(374, 152);
            label9.Margin = new Padding(4, 0, 4, 0);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(102, 17);
            label9.TabIndex = 124;
            label9.Text = "Display Format";
            label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label9, "The format to use to display a number once it has been entered\r\n\r\n");
            // 
            // cbWritebackInputStyle
            // 
            cbWritebackInputStyle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbWritebackInputStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            cbWritebackInputStyle.FormattingEnabled = true;
            cbWritebackInputStyle.Location = new System.Drawing.Point(377, 125);
            cbWritebackInputStyle.Name = "cbWritebackInputStyle";
            cbWritebackInputStyle.Size = new System.Drawing.Size(283, 24);
            cbWritebackInputStyle.TabIndex = 123;
            toolTip1.SetToolTip(cbWritebackInputStyle, resources.GetString("cbWritebackInputStyle.ToolTip"));
            // 
            // label8
            // 
            label8.AccessibleDescription = "InputStyle";
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(374, 105);
            label8.Margin = new Padding(4, 0, 4, 0);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(74, 17);
            label8.TabIndex = 122;
            label8.Text = "Input Style";
            label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label8, "What input style to use on Data Entry Forms.\r\n\r\ne.g Radio Buttons, Dropdown lists, Number Spinners etc");
            // 
            // txWritebackDefaultValue
            // 
            txWritebackDefaultValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txWritebackDefaultValue.FormattingEnabled = true;
            txWritebackDefaultValue.Items.AddRange(new object[] { "DATE", "DATE -1d", "DATE now", "DATE oms", "DATE oys", "PERIOD", "PERIOD -1p", @"_Expression( ""T""+Format( ""yyMMdd-HHmmss"",Now()))", "_Expression( Guid() )", "_Expression( UserName() )", "_Expression( UserEmail() )", "{_User.Code}", "{_User.Email}" });
            txWritebackDefaultValue.Location = new System.Drawing.Point(377, 33);
            txWritebackDefaultValue.Name = "txWritebackDefaultValue";
            txWritebackDefaultValue.Size = new System.Drawing.Size(283, 24);
            txWritebackDefaultValue.TabIndex = 121;
            // 
            // ckWritebackHideLookupButton
            // 
            ckWritebackHideLookupButton.AccessibleDescription = "LookupHideButton";
            ckWritebackHideLookupButton.AutoSize = true;
            ckWritebackHideLookupButton.Location = new System.Drawing.Point(11, 132);
            ckWritebackHideLookupButton.Margin = new Padding(4);
            ckWritebackHideLookupButton.Name = "ckWritebackHideLookupButton";
            ckWritebackHideLookupButton.Size = new System.Drawing.Size(155, 21);
            ckWritebackHideLookupButton.TabIndex = 120;
            ckWritebackHideLookupButton.Text = "Hide Lookup Button";
            toolTip1.SetToolTip(ckWritebackHideLookupButton, "Hide Lookup button on Data Entry Forms\r\n\r\nGood for Question and Answer style forms.\r\n");
            ckWritebackHideLookupButton.UseVisualStyleBackColor = true;
            // 
            // ckWritebackShowFullList
            // 
            ckWritebackShowFullList.AccessibleDescription = "LookupShowFullList";
            ckWritebackShowFullList.AutoSize = true;
            ckWritebackShowFullList.Location = new System.Drawing.Point(11, 103);
            ckWritebackShowFullList.Margin = new Padding(4);
            ckWritebackShowFullList.Name = "ckWritebackShowFullList";
            ckWritebackShowFullList.Size = new System.Drawing.Size(116, 21);
            ckWritebackShowFullList.TabIndex = 118;
            ckWritebackShowFullList.Text = "Show Full List";
            toolTip1.SetToolTip(ckWritebackShowFullList, resources.GetString("ckWritebackShowFullList.ToolTip"));
            ckWritebackShowFullList.UseVisualStyleBackColor = true;
            // 
            // txWritebackFieldCustomSQLValidation
            // 
            txWritebackFieldCustomSQLValidation.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txWritebackFieldCustomSQLValidation.Location = new System.Drawing.Point(11, 390);
            txWritebackFieldCustomSQLValidation.Margin = new Padding(4);
            txWritebackFieldCustomSQLValidation.Multiline = true;
            txWritebackFieldCustomSQLValidation.Name = "txWritebackFieldCustomSQLValidation";
            txWritebackFieldCustomSQLValidation.Size = new System.Drawing.Size(650, 56);
            txWritebackFieldCustomSQLValidation.TabIndex = 117;
            // 
            // label6
            // 
            label6.AccessibleDescription = "DefaultValue";
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(374, 13);
            label6.Margin = new Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(93, 17);
            label6.TabIndex = 114;
            label6.Text = "Default Value";
            toolTip1.SetToolTip(label6, resources.GetString("label6.ToolTip"));
            // 
            // txWritebackPlaceHolder
            // 
            txWritebackPlaceHolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txWritebackPlaceHolder.Location = new System.Drawing.Point(377, 80);
            txWritebackPlaceHolder.Margin = new Padding(4, 3, 4, 3);
            txWritebackPlaceHolder.MaxLength = 500;
            txWritebackPlaceHolder.Name = "txWritebackPlaceHolder";
            txWritebackPlaceHolder.Size = new System.Drawing.Size(283, 22);
            txWritebackPlaceHolder.TabIndex = 113;
            // 
            // label14
            // 
            label14.AccessibleDescription = "InputPlaceHolder";
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(374, 60);
            label14.Margin = new Padding(4, 0, 4, 0);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(118, 17);
            label14.TabIndex = 112;
            label14.Text = "Input Placeholder";
            toolTip1.SetToolTip(label14, resources.GetString("label14.ToolTip"));
            // 
            // ckWritebackRequired
            // 
            ckWritebackRequired.AccessibleDescription = "Required";
            ckWritebackRequired.AutoSize = true;
            ckWritebackRequired.Location = new System.Drawing.Point(11, 76);
            ckWritebackRequired.Margin = new Padding(4);
            ckWritebackRequired.Name = "ckWritebackRequired";
            ckWritebackRequired.Size = new System.Drawing.Size(88, 21);
            ckWritebackRequired.TabIndex = 110;
            ckWritebackRequired.Text = "Required";
            toolTip1.SetToolTip(ckWritebackRequired, "The value can't be left blank");
            ckWritebackRequired.UseVisualStyleBackColor = true;
            ckWritebackRequired.CheckedChanged += ckWritebackRequired_CheckedChanged;
            // 
            // ckWritebackReadonly
            // 
            ckWritebackReadonly.AccessibleDescription = "Readonly";
            ckWritebackReadonly.AutoSize = true;
            ckWritebackReadonly.Location = new System.Drawing.Point(11, 49);
            ckWritebackReadonly.Margin = new Padding(4);
            ckWritebackReadonly.Name = "ckWritebackReadonly";
            ckWritebackReadonly.Size = new System.Drawing.Size(90, 21);
            ckWritebackReadonly.TabIndex = 109;
            ckWritebackReadonly.Text = "Readonly";
            toolTip1.SetToolTip(ckWritebackReadonly, "If you seed a writeback field with a default value you can show it to the user but prevent them from changing it.");
            ckWritebackReadonly.UseVisualStyleBackColor = true;
            ckWritebackReadonly.CheckedChanged += ckWritebackReadonly_CheckedChanged;
            // 
            // imageListMain
            // 
            imageListMain.ColorDepth = ColorDepth.Depth32Bit;
            imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // FoundryFieldAdvanced
            // 
            AccessibleDescription = "SettingsAdvanced";
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1098, 798);
            Controls.Add(groupBox3);
            Controls.Add(btCancel);
            Controls.Add(btOK);
            Margin = new Padding(4);
            Name = "FoundryFieldAdvanced";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Advanced";
            Load += FoundryFieldAdvanced_Load;
            gpOutputs.ResumeLayout(false);
            gpOutputs.PerformLayout();
            gpFilters.ResumeLayout(false);
            gpFilters.PerformLayout();
            gpFilterLookup.ResumeLayout(false);
            gpFilterLookup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)spFilterLookupSortCol).EndInit();
            gpOther.ResumeLayout(false);
            gpOther.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            grWritebackFieldIsCalculated.ResumeLayout(false);
            grWritebackFieldIsCalculated.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// This container is passed to the ImageList and ToolTip constructors, which makes Dispose
        /// responsible for releasing both.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.CheckBox ckOutputSuppress;
        private System.Windows.Forms.GroupBox gpOutputs;
        private System.Windows.Forms.GroupBox gpFilters;
        private System.Windows.Forms.CheckBox ckFilterSuppress;
        private System.Windows.Forms.CheckBox ckFilterAllowBlank;
        private System.Windows.Forms.GroupBox gpOther;
        private System.Windows.Forms.TextBox txDescriptionExt;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txComments;
        private System.Windows.Forms.TextBox txHideCondition;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbFilterRestrictions;
        private System.Windows.Forms.CheckBox ckAllowWriteback;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox ckOutputShowNulls;
        private System.Windows.Forms.ComboBox cbFieldOutputShowTotals;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox gpFilterLookup;
        /// <summary>
        /// Load adds four entries to this combo. The chosen index drives both the category stored
        /// by OK and whether the tree is enabled.
        /// </summary>
        private System.Windows.Forms.ComboBox cbFilterLookupType;
        /// <summary>
        /// Holds root-level checkbox nodes, one for each non-join field of the table, and each node
        /// is tagged with its Field.
        /// </summary>
        private System.Windows.Forms.TreeView tvTableFields;
        private System.Windows.Forms.ImageList imageListMain;
        private ToolTip toolTip1;
        private TextBox txWritebackFieldsInTab;
        private Label label5;
        private GroupBox groupBox1;
        private CheckBox ckWritebackReadonly;
        private CheckBox ckWritebackRequired;
        private Label label6;
        private TextBox txWritebackPlaceHolder;
        private Label label14;
        private TextBox txWritebackFieldCustomSQLValidation;
        private CheckBox ckWritebackShowFullList;
        private CheckBox ckWritebackHideLookupButton;
        private CheckBox ckOutputImageThumbnail;
        private ComboBox txWritebackDefaultValue;
        /// <summary>
        /// Load adds twelve entries to this combo. OK maps the selected index to at most one
        /// writeback input flag.
        /// </summary>
        private ComboBox cbWritebackInputStyle;
        private Label label8;
        private ComboBox cbWritebackDisplayFormat;
        private Label label9;
        private CheckBox ckWritebackColumnWidth;
        private TextBox txWritebackColumnWidth;
        private CheckBox ckWritebackFieldIsCalculated;
        private ComboBox cbWritebackFieldIsCalculatedColor;
        private Button btWritebackFieldIsCustom;
        private GroupBox grWritebackFieldIsCalculated;
        private Label label10;
        private ComboBox txWritebackAllowableCharacters;
        private Label label11;
        private Label label12;
        private TextBox txWritebackFieldsInFrame;
        private Label label13;
        private Button btWritebackFieldOnChange;
        private Label label15;
        /// <summary>
        /// A drop-down list of five fixed designer items. OK stores its SelectedIndex, 0 to 4, as
        /// columnPositionOverride.
        /// </summary>
        private ComboBox txWritebackColumnPosition;
        private Label label17;
        /// <summary>
        /// An editable combo whose Text is the read-only condition. It is enabled only while
        /// ckWritebackReadonly is checked.
        /// </summary>
        private ComboBox txWritebackReadonlyCond;
        private CheckBox ckFilterLookupSortCol;
        private TextBox txFilterLookupTopRows;
        private CheckBox ckFilterLookupTopRows;
        /// <summary>
        /// OK reads its Value only while ckFilterLookupSortCol is checked. Load writes it only when
        /// the stored sort column is non-zero.
        /// </summary>
        private NumericUpDown spFilterLookupSortCol;
        private Label lbFilterLookupSortCol;
        private Label label7;
        private TextBox txFilterLookupParams;
        private TextBox txTestDataValues;
        private Label label18;
        private TextBox txWritebackColumnXOffset;
        private CheckBox ckWritebackColumnXOffset;
        private Button btWritebackColumnWidthSet;
        private Label lbFilterLookupInheritTable;
        private Button btFilterLookupInheritTable;
        private CheckBox ckWritebackSuppressTabFocus;
        private CheckBox ckFilterLookupWildCardSearch;
        private CheckBox ckFilterLookupCascadeSuppress;
        /// <summary>
        /// An editable combo with preset condition strings. OK stores its trimmed Text, not a
        /// selected index.
        /// </summary>
        private ComboBox cbWritebackSuppressTabFocusCondittion;
    }
}
