/*
 * Drives the form that defines a writeback: it binds the fields of a chosen table to Excel
 * references, stores the definition in the workbook or a file, and runs it against the sheet. The
 * user moves through it in order: a product (from a constructor or the product button), an
 * optional company value, then a table; picking the table builds the field, option and
 * processing-option bindings shown in the three property grids. All handlers share one mutable
 * `_writeback`, which open, load and product changes replace wholesale. `prepareAfterLoad`
 * re-validates any loaded definition and rebuilds the grids from it. Excel selections reach the
 * focused control through `SetUIExcelReference`, from cell double-clicks or the context menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using galrarix.Library;
using galrarix.Windows.Lookup;
using galrarix.Types.Writeback;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Server;
using galrarix.XLAddin;
using galrarix.XLAddin.Forms;
using galrarix.XLAddin.Types;
using Command = galrarix.Query.Command;
using Lookup = galrarix.Windows.Lookup;
using List = galrarix.Windows.Lookup.List;
using QueryMode = galrarix.Query.QueryMode;
using Reference = galrarix.XLAddin.Types.Reference;

namespace galrarix.XLAddin.Forms
{
    public partial class WriteBack : Form
    {
        /// <summary>
        /// Product chosen by the lookup or loaded through validation; the table, company and query
        /// buttons read its service code, unique code and super field.
        /// </summary>
        private galrarix.Types.Product.Item _productTypeItem;
        /// <summary>
        /// Table chosen for the writeback; null until a table is picked or a loaded definition
        /// validates, which `btnToggleMandatory_Click` checks before rebuilding the grid.
        /// </summary>
        private galrarix.Types.Table.Item _table;
        /// <summary>
        /// Query returned by validation in `prepareAfterLoad`; the company-fix path copies its
        /// first filter into a new lookup query and writes the user's pick back into it.
        /// </summary>
        private galrarix.Query.Command.Item _query;
        /// <summary>
        /// Definition being edited; every grid adapter wraps its binding lists, so replacing this
        /// object means the grids must be rebuilt too.
        /// </summary>
        private galrarix.XLAddin.Types.Writeback _writeback;
        /// <summary>
        /// Grid view flags for the fields tab; turning one on resets the other, so at most one is
        /// set after either toggle.
        /// </summary>
        private bool _hideunmapped = false;
        private bool _showMandatory = false;

        #region ctor
        /// <summary>
        /// Base constructor, chained by the others, so the named-range list and double-click hook
        /// are set up in every case.
        /// </summary>
        public WriteBack()
        {
            InitializeComponent();
            // Starts with an empty definition so text-change handlers that write into `_writeback`
            // have a target before any product is chosen.
            _writeback = new galrarix.XLAddin.Types.Writeback();      

            // Subscribed for the form's lifetime and removed in `OnFormClosed`; without the
            // removal a closed form would still receive double-clicks.
            Commands.DoubleClick += new EventHandler(Commands_DoubleClick);

            // Fills the company combo with the active workbook's names, each prefixed with '=' so
            // picking one stores a formula in the company box.
            Names _xlNames = StaticCore.Excel.ActiveWorkbook.Names;
            var interopNamesCount = _xlNames.Count;
            IEnumerator _en = _xlNames.GetEnumerator();
            List<string> _list = new List<string>();
            
            while (_en.MoveNext()) {
                Name _interop_name = new Name(_en.Current);
                //Add valid ranges to lookup list, we need to ignore function named ranges from listing
                if (!_interop_name.NameKey.StartsWith("_xlfn."))
                {
                    _list.Add(String.Format("={0}", _interop_name.NameKey));
                }
            }
            cmbCompanyNamedRangeLookup.Items.AddRange(_list.ToArray());
        }

        /// <summary>
        /// Opens a stored writeback by name: the two-argument constructor sets up the product
        /// first, then the stored definition replaces that `_writeback` and is validated and shown.
        /// </summary>
        public WriteBack(string serviceCode, string productCode, string writebackName):this(serviceCode, productCode)
        {
            Storage _database =StaticCore.Excel.ActiveWorkbook.Storage;
            _writeback = WritebackHelper.Deserialise(_database, writebackName);
            prepareAfterLoad(writebackName);                
        }

        /// <summary>
        /// Looks up the product; when the lookup fails the form keeps the empty definition and
        /// shows no product.
        /// </summary>
        public WriteBack(string serviceCode, string productCode):this()
        {
            if (StaticCore.Gateway().schema.product.GetItem(StaticCore.UserSessionID, serviceCode, productCode, out _productTypeItem))
            {
                // A fresh definition carrying only the product and service codes; the table and
                // bindings come later from `btnTable_Click`.
                _writeback = new galrarix.XLAddin.Types.Writeback();
                _writeback.ProductCode = _productTypeItem.code;
                _writeback.ServiceCode = _productTypeItem.serviceCode;
                
                _table = null;
                SetProductUI();
                List<string> _existingNames = StaticCore.Excel.ActiveWorkbook.Storage.GetStorageNames(StorageType.WriteBack);
                string _baseName = "Writeback";

                // Proposes the first unused default name, e.g. with Writeback1 and Writeback2
                // stored it picks Writeback3; if all 999 are taken the name box stays as it was.
                for (int i = 1; i < 1000; i++)
                {
                    if (!_existingNames.Contains(_baseName + i.ToString()))
                    {
                        txtWriteBackName.Text = _baseName + i.ToString();
                        break;
                    }
                }
            }

            // The closing check is attached only here, so a form built with the parameterless
            // constructor alone closes without prompting.
            this.FormClosing += new FormClosingEventHandler(WriteBack_FormClosing);
        }

        /// <summary>
        /// Asks before closing: an empty name gets a Yes/No prompt, and a chosen table with unsaved
        /// changes gets Yes/No/Cancel.
        /// </summary>
        void WriteBack_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (txtWriteBackName.Text.Trim().Equals(String.Empty))
            {                
                // With an empty name, Yes lets the form close and No cancels the close; nothing is
                // saved on this path.
                if (MessageBox.Show(this, StaticCore.LanguageTextDefGet("DataSaveExitWithoutSavingConfirm", "Do you wish to save this before exiting?"), StaticCore.LanguageTextGet("WritebackNameIsEmpty"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    e.Cancel = false;
                    return;
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
            }

            // The change check runs only once a table has been picked, since before that there are
            // no bindings to lose.
            if (!txtTable.Text.Equals(string.Empty))
            {
                // if no changes made check
                if (!WritebackHelper.CompareWritebackAsEqual(StaticCore.Excel.ActiveWorkbook.Storage, txtWriteBackName.Text, _writeback))
                {
                    // Yes saves under the current name and closes, No closes without saving,
                    // Cancel keeps the form open.
                    switch (MessageBox.Show(this, StaticCore.LanguageTextGet("DataSaveExitSaveConfirm"), StaticCore.LanguageTextGet("Writeback"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    {
                        case DialogResult.Cancel:
                            e.Cancel = true;
                            break;

                        case DialogResult.No:
                            e.Cancel = false;
                            break;

                        case DialogResult.Yes:
                            saveToolStripMenuItem_Click(null, null);
                            e.Cancel = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Routes a chosen Excel reference to whichever control has focus; any other focused
        /// control ignores it.
        /// </summary>
        private void SetReferenceonActiveControl(string reference, Range r)
        {

            switch (this.ActiveControl.Name)
            {
                case "txtSuperField":
                    // A reference containing ':' (a table column or whole-column form) is replaced
                    // by the range's own address in the company and service boxes.
                    if (reference.Contains(":"))
                    {
                        txtSuperField.Text = "=" + r._Address;
                    }
                    else
                    {
                        txtSuperField.Text = reference;
                    }
                    break;
                case "txtServiceCode":
                    if (reference.Contains(":"))
                    {
                        txtServiceCode.Text = "=" + r._Address;
                    }
                    else
                    {
                        txtServiceCode.Text = reference;
                    }
                    break;

                // The field grid keeps the given reference unless it already holds it; option
                // grids always take the first cell's address.
                case "pgFields":
                    SetPropertyGridValue(reference, r, false);
                    break;
                case "pgProcessingOptions":
                case "pgOptions":
                    SetPropertyGridValue(reference, r, true);
                    break;
            }

        }

        /// <summary>
        /// Writes into the selected grid property when it is an editable property row; category
        /// rows and read-only rows are left alone.
        /// </summary>
        private void SetPropertyGridValue(string reference, Range r, bool DefaultToCell)
        {
            PropertyGrid _pgActiveControl = this.ActiveControl as PropertyGrid;

            if (_pgActiveControl.SelectedObject != null)
            {
                if ( _pgActiveControl.SelectedGridItem.GridItemType == GridItemType.Property && !_pgActiveControl.SelectedGridItem.PropertyDescriptor.IsReadOnly)
                {
                    // Choosing the same reference twice switches to the cell form: a value of
                    // "=A:A" picked again as "=A:A" becomes "=" plus the first cell's address.
                    if (_pgActiveControl.SelectedGridItem.PropertyDescriptor.GetValue(null).ToString() == reference || DefaultToCell )
                    {
                        _pgActiveControl.SelectedGridItem.PropertyDescriptor.SetValue(null, "=" + r.Cells().First()._Address);
                    }
                    else
                    {
                        _pgActiveControl.SelectedGridItem.PropertyDescriptor.SetValue(null, reference);
                    }
                    // Refresh makes the grid re-read the descriptor so the new value shows at
                    // once.
                    _pgActiveControl.Refresh();
                }
            }
        }

        /// <summary>
        /// Overloads that funnel into `_SetUIExcelReference`; the two-argument one passes neither
        /// the current-column nor the forced-autobind flag.
        /// </summary>
        private void SetUIExcelReference(Range r, bool RelativeReference, bool currentColumn, bool autobindtable)
        {
            _SetUIExcelReference(r, RelativeReference, currentColumn, autobindtable);
        }

        private void SetUIExcelReference(Range r, bool RelativeReference)
        {
            _SetUIExcelReference(r, RelativeReference, false, false);
        }

        /// <summary>
        /// Picks the reference form from the selection: a named range wins, then a single table
        /// column, then whole column, else the plain address.
        /// </summary>
        private void _SetUIExcelReference(Range r, bool RelativeReference, bool currentColumn, bool autobindtableforce)
        {
            try
            {
                if (r.Name != null)
                {
                    // A selection that is a named range passes "=" plus the name, with the range
                    // the name refers to.
                    this.SetReferenceonActiveControl("=" + r.Name.NameKey, r.Name.RefersToRange);
                }
                else if (r.ListObject != null && r.Columns.Count == 1)
                {
                    // For a one-column table selection the result decides between binding every
                    // column and mapping just this one; current-column mode forces the single
                    // mapping.
                    var dialogResult = true;
                    if (currentColumn) dialogResult = false;
                    // Forced autobind skips the confirmation; otherwise the user is asked whether
                    // to bind all table columns.
                    if (dialogResult && !autobindtableforce)
                    {
                        dialogResult = MessageBox.Show(StaticCore.LanguageTextGet("WritebackAutoBindExcelTableConfirm"), StaticCore.LanguageTextGet("Writeback"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                    }
                    if (dialogResult)
                    {
                        foreach (ListColumn lc in r.ListObject.ListColumnCollection)
                        {
                            foreach (galrarix.XLAddin.Types.WriteBackColumnBinding cb in _writeback.ColumnBindings)
                            {
                                //if is a binding which doesn't already have an excel reference and the binding description = listobject
                                if (!cb.bindingReference.ReferenceValue.StartsWith("=") && cb.displayItem.description == lc.Name && cb.displayItem.visible && !cb.displayItem.isHidden)
                                {
                                    // If the binding description is an excel autoformula, we need to be careful with TableColumn references
                                    // '[sell_qty] ]     ' - bad
                                    // '[sell_qty '] '   - good
                                    //http://msdn.microsoft.com/en-us/library/ee264276.aspx
                                    //http://www.add-in-express.com/docs/net-excel-developers-tips.php#tip27
                                    string _temp = lc.Name;
                                    // Escapes structured-reference specials with a leading quote,
                                    // e.g. column "Qty#" in table "Sales Data" gives
                                    // "=Sales_Data[Qty'#]"; quotes are doubled first so the added
                                    // quotes are not doubled again.
                                    _temp = _temp.Replace("\'", "\'\'");        // single quote is \'\'
                                    _temp = _temp.Replace("@", "\'@");          // @ is \'@  (used for this-row-referencing)
                                    _temp = _temp.Replace("[", "\'[");          // [ is \'[
                                    _temp = _temp.Replace("]", "\']");          // ] is \']
                                    _temp = _temp.Replace("#", "\'#");          // # is \'#
                                    // Spaces and '/' in the table name become underscores here.
                                    cb.bindingReference.ReferenceValue = "=" + r.ListObject.Name.Replace(' ', '_').Replace('/', '_') + "[" + _temp + "]";
                                }
                            }
                        }
                        // Only the fields grid is refreshed because only `ColumnBindings` were
                        // changed.
                        pgFields.Refresh();
                    }
                    else
                    {
                        foreach (ListColumn lc in r.ListObject.ListColumnCollection)
                        {
                            // Finds the table column whose sheet column matches the selection and
                            // maps just that one, escaped the same way; only spaces in the table
                            // name are replaced on this path.
                            if (lc.Range.Column == r.Column)
                            {
                                string _columnname = lc.Name;
                                _columnname = _columnname.Replace("\'", "\'\'");        
                                _columnname = _columnname.Replace("@", "\'@");          
                                _columnname = _columnname.Replace("[", "\'[");         
                                _columnname = _columnname.Replace("]", "\']");         
                                _columnname = _columnname.Replace("#", "\'#");         
                                this.SetReferenceonActiveControl("=" + r.ListObject.Name.Replace(' ', '_') + "[" + _columnname + "]", r);
                                break;
                            }
                        }
                    }
                }
                else if ((r.Rows.Count == 1 && r.Columns.Count == 1) || (r.Columns.Count>1 && r.Rows.Count>1))
                {
                    string _excelref = WritebackHelper.GetStandardExcelColumnName(r.Column);
                    this.SetReferenceonActiveControl("=" + _excelref + ":" + _excelref, r);
                }
                else
                {
                    // Remaining shapes (one row or one column spanning several cells) keep their
                    // address; relative mode strips every '$', e.g. "$B$2:$B$9" becomes "=B2:B9".
                    if (RelativeReference)
                    {
                        this.SetReferenceonActiveControl("=" + r._Address.Replace("$", ""), r);
                    }
                    else
                    {
                        this.SetReferenceonActiveControl("=" + r._Address, r);
                    }
                }
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName +"." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }
        #endregion
        #region Range Events
        /// <summary>
        /// Double-clicking a cell sends that cell as an absolute reference to the focused control.
        /// </summary>
        private void Commands_DoubleClick(object sender, EventArgs e)
        {
            Range _r = ((RangeEventArgs)e).Range;
            this.SetUIExcelReference(_r, false);
        }

        #endregion
        #region Form
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Hands focus back to the Excel window and detaches the double-click handler before
            // the base close work runs.
            StaticCore.ExcelIWin32Window.SetActiveWindow();
            Commands.DoubleClick -= Commands_DoubleClick;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Choosing a product discards the whole current definition, including the table and all
        /// bindings.
        /// </summary>
        private void btnProduct_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Windows.Lookup.Product _f = new galrarix.Windows.Lookup.Product(StaticCore.Gateway(), StaticCore.UserSessionID);

                if (_f.ShowDialog() == DialogResult.OK)
                {
                    this._productTypeItem = _f.productTypeItem;

                    // set product code and service code
                    _writeback = new galrarix.XLAddin.Types.Writeback();
                    _writeback.ProductCode = _productTypeItem.code;
                    _writeback.ServiceCode = _productTypeItem.serviceCode;
                    

                    // reset writeback definition
                    _table = null;

                    // Refreshes the product, service and company boxes and empties the grids, so a
                    // table must be picked again.
                    this.SetProductUI();
                }
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName +"." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Shows the product and fills the service code and company value, preferring values
        /// already in `_writeback` over the product's defaults.
        /// </summary>
        private void SetProductUI()
        {
            this.txtProduct.Text = _productTypeItem.codeUnique + " / " + _productTypeItem.description;

            if (_writeback != null && _writeback.ServiceCode != null  && _writeback.ServiceCode.Length > 0)
            {
                txtServiceCode.Text = this._writeback.ServiceCode;
            }
            else
            {
                this.txtServiceCode.Text = _productTypeItem.serviceCode;
            }

            // With a super field, its description labels the company box and the stored value or
            // the filter's default value fills it, and the company controls are enabled.
            if (_productTypeItem.superField.active)
            {
                this.lbSuperField.Text = _productTypeItem.superField.field.description;

                if (_writeback != null && 
                    _writeback.SuperFieldValue != null &&
                    _writeback.SuperFieldValue.Length > 0)
                {
                    this.txtSuperField.Text = this._writeback.SuperFieldValue;
                }
                else
                {
                    this.txtSuperField.Text = _productTypeItem.superField.field.behaviour.filter.defaultValue1;
                }

                this.btnSuperField.Enabled = true;
                this.txtSuperField.Enabled = true;
                this.lbSuperField.Enabled = true;
                cmbCompanyNamedRangeLookup.Enabled = true;
            }
            else
            {
                // Without a super field the company value is cleared and the table button enabled
                // at once, since no company has to be chosen first.
                _writeback.SuperFieldValue = "";
                this.lbSuperField.Text = StaticCore.LanguageTextGet("Company");
                this.txtSuperFieldResolved.Text = "";
                this.txtSuperField.Text = "";
                this.txtSuperField.Enabled = false;
                this.lbSuperField.Enabled = false;

                cmbCompanyNamedRangeLookup.Enabled = false;
                this.btnTable.Enabled = true;
            }

            // Clears all three grids and the table name because any earlier bindings belong to a
            // table that is no longer selected.
            this.pgFields.SelectedObject = null;
            this.pgOptions.SelectedObject = null;
            this.pgProcessingOptions.SelectedObject = null;
            this.txtTable.Text = null;

        }

        /// <summary>
        /// Lets the user pick a company value through a lookup filtered on the product's super
        /// field, then stores it and enables table selection.
        /// </summary>
        private void btnSuperField_Click(object sender, EventArgs e)
        {
            try
            {
                if (!this.txtSuperField.Enabled) { return; }

                Command.Item _query_new;

                // The service code comes from the definition's possibly formula-based value; an
                // empty result falls back to the product's own code.
                string _service_code = WritebackHelper.GetEvaluatedServiceCode(_writeback);
                if (string.IsNullOrEmpty(_service_code))
                {
                    _service_code = _productTypeItem.serviceCode;
                }

               _query_new = new Command.Item(Query.QueryMode.Lookup, _service_code, _productTypeItem.codeUnique);

                Command.FilterItem _filter;

                // Seeds the lookup with the current evaluated company so the dialog opens on it.
                _filter = new Command.FilterItem(_productTypeItem.superField.field.code, Command.FilterOperator.Equal, WritebackHelper.GetEvaluatedSuperField(_writeback));
                _query_new.filter.Add(_filter);

                galrarix.Windows.Lookup.DynamicList DynamicList = new DynamicList(StaticCore.Gateway());
                DynamicList.showALL = false;
                // Cancelling the lookup leaves the company box and definition unchanged.
                if (!DynamicList.Display(StaticCore.UserSessionID, _query_new, 0))
                {
                    return;
                }

                _query_new = DynamicList._queryItem;
               
                // The chosen value is read from the first value of the first filter in the query
                // the dialog returns.
                txtSuperField.Text = _query_new.filter.items[0].items[0].value;
                _writeback.SuperFieldValue = this.txtSuperField.Text;
                this.btnTable.Enabled = true;
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName +"." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }

        /// <summary>
        /// Picks a table and rebuilds every binding list from the server's display list for that
        /// table.
        /// </summary>
        private void btnTable_Click(object sender, EventArgs e)
        {
            string _service_code = WritebackHelper.GetEvaluatedServiceCode(_writeback);
            if (string.IsNullOrEmpty(_service_code))
            {
                _service_code = _productTypeItem.serviceCode;
            }

            Command.Item _query_new;

            _query_new = new Command.Item(QueryMode.Lookup, _service_code, _productTypeItem.codeUnique, "");

            // Products with a super field filter the table lookup by the evaluated company value.
            if (_productTypeItem.superField.active)
            {

                Command.FilterItem _filter;
                _filter = new Command.FilterItem(_productTypeItem.superField.field.code, Command.FilterOperator.Equal, WritebackHelper.GetEvaluatedSuperField(_writeback));
                _query_new.filter.Add(_filter);
            }


            // Validation at product level may adjust the query by reference; a failure stops
            // before any dialog is shown.
            if (!StaticCore.Gateway().query.Validate(StaticCore.UserSessionID, ref _query_new, galrarix.Query.ValidLevel.Product))
            {
                return;
            }

            galrarix.Windows.Lookup.Table _f = new galrarix.Windows.Lookup.Table(StaticCore.Gateway(), StaticCore.UserSessionID, _query_new);

            if (_f.ShowDialog() == DialogResult.OK)
            {
                // Both binding lists are replaced before the display list is read, so the old
                // bindings are gone from this point.
                this._writeback.ColumnBindings = new List<WriteBackColumnBinding>();
                this._writeback.OptionBindings = new List<WriteBackColumnBinding>();
                _query_new.tableCode = _f.tableTypeItem.code;
                _table = _f.tableTypeItem;

                galrarix.Types.Writeback.DisplayList _displaylist;

                if (!StaticCore.Gateway().writeback.GetDisplayList(StaticCore.UserSessionID, _query_new, out _displaylist))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Failed to get Display List");
                    return;
                }

            // This check follows the assignment of `_table`, because it reads the chosen table's
            // behaviour.
            if (!this._table.behaviour.allowWriteBack)
                {
                    System.Windows.Forms.MessageBox.Show(StaticCore.LanguageTextGet("WritebackTableUserPermissionsDenied"), StaticCore.LanguageTextGet("SecurityPermissions"));
                    return;
                }

                this.txtTable.Text = _f.tableTypeItem.description;
                this._writeback.Table = _f.tableTypeItem.code;

                // The first visible unique field becomes the driver; every other field starts as a
                // non-driver reference holding its default value.
                bool hasDriver = false;

                foreach (galrarix.Types.Writeback.DisplayItem _item in _displaylist.items)
                {
                    if (_item.category == galrarix.Types.Writeback.DisplayItem.Category.Field)
                    {
                        Reference _excelreference;
                        if (_item.isUnique && !hasDriver && _item.visible)
                        {
                            hasDriver = true;
                            _excelreference = new Reference(_item.defaultValue, true);
                        }
                        else
                        {
                            _excelreference = new Reference(_item.defaultValue, false);
                        }


                        // When the item has a real field behind it, that field's code path is
                        // stored instead of the display item's own path.
                        string _codePath = _item.codePath;
                        if (_item.realFieldItem != null) _codePath = _item.realFieldItem.codePath;
                        this._writeback.ColumnBindings.Add(new WriteBackColumnBinding()
                        {
                            fieldCode = _codePath,
                            bindingReference = _excelreference,
                            displayItem = _item,
                            version = 2

                        });
                    }
                }

                // With no visible unique field the first binding is made the driver instead, so
                // the list starts with one driver.
                if (!hasDriver)
                {
                    this._writeback.ColumnBindings[0].bindingReference.driver = true;
                }

                // Option bindings come from the display list's options; they are never drivers and
                // carry no version value.
                foreach (galrarix.Types.Writeback.DisplayItem _item in _displaylist.options)
                {
                    if (_item.category == galrarix.Types.Writeback.DisplayItem.Category.Field)
                    {
                        this._writeback.OptionBindings.Add(new WriteBackColumnBinding()
                        {
                            fieldCode = _item.codePath,
                            bindingReference = new Reference(_item.defaultValue, false),
                            displayItem = _item

                        });
                    }
                }

                bool isUpdate = false;

                // Asks the server whether this product defaults to update, which shapes the
                // default processing options.
                isUpdate = StaticCore.Gateway().schema.product.WritebackDefaultIsUpdate(StaticCore.UserSessionID, _service_code, _productTypeItem.codeUnique);

                this.pgFields.SelectedObject = new WriteBackPropertyGridAdapter(this._writeback.ColumnBindings, this.txtTable.Text, StaticCore._localization);
                this.pgOptions.SelectedObject = new WriteBackPropertyGridAdapter(this._writeback.OptionBindings, this.txtTable.Text, StaticCore._localization);

                // Processing options are rebuilt from scratch here, so earlier processing settings
                // are not carried over.
                this._writeback.ProcessOptions = WritebackHelper.CreateDisplayItemForProcessOptions(null, StaticCore._localization,isUpdate);
                pgProcessingOptions.SelectedObject = new WriteBackPropertyGridAdapter(this._writeback.ProcessOptions, StaticCore.LanguageTextDefGet("ProcessingOptions", "Processing Options"), StaticCore._localization);

            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenWritebackDialog();
        }

        /// <summary>
        /// Lists the writebacks stored in the active workbook and loads the chosen one into the
        /// form.
        /// </summary>
        private void OpenWritebackDialog()
        {
            Storage _loc = StaticCore.Excel.ActiveWorkbook.Storage;
            List<Lookup.Item> _itemlist = new List<Lookup.Item>();
            List<string> _writebackslist = _loc.GetStorageNames(StorageType.WriteBack);
            foreach (string _name in _writebackslist)
            {
                Lookup.Item _item = new Lookup.Item(_name, _name, StaticCore.LanguageTextDefGet("DataModelSolutions", "Solutions"), "");
                _itemlist.Add(_item);
            }
            Lookup.List _lookup = new List(StaticCore.LanguageTextGet("Writeback"), _itemlist,null, StaticCore._localization);

            if (_lookup.ShowDialog(this) == DialogResult.OK)
            {
                // Replaces the current definition with the stored one; `prepareAfterLoad` then
                // validates it and rebuilds the grids.
                _writeback = WritebackHelper.Deserialise(_loc, _lookup._currentItem.code);
                prepareAfterLoad(_lookup._currentItem.code);

            }
        }

        /// <summary>
        /// Validates the loaded definition, offering to fix an invalid literal company, then
        /// refreshes the boxes and grids from it.
        /// </summary>
        public void prepareAfterLoad(string writebackName)
        {
            if (_writeback == null)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Writeback is null.");
                return;
            }
            string _errorstring;
            Worksheet _activeSheet = new Worksheet(StaticCore.Excel.ActiveSheet);
            DisplayList _displaylist;
            while (true)
            {
                // Validation also supplies the product, table, query and display list that the
                // rest of this method and the grids rely on.
                if (WritebackHelper.Validate(_writeback, out _productTypeItem, out _table, out _query, out _displaylist, out _errorstring, _activeSheet, StaticCore._localization))
                {
                    break;
                }
                else
                {
                    // Could show the context menu for the field code mis-match
                    // which allows selection of a new company using lookup
                    if (!(_writeback.SuperFieldValue.StartsWith("=")) && _errorstring.ToLower().Contains("invalid:"))
                    {
                        if (_errorstring.ToLower().Contains("company") || _errorstring.ToLower().Contains("bus"))
                        {
                            try
                            {
                                if (MessageBox.Show(StaticCore.LanguageTextDefGet("FilterValueInvalidFixBySelecting", "Invalid company do you want to fix it?") + "\r\n\r\n" + _errorstring, StaticCore.LanguageTextDefGet("Error", "Error"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error) == DialogResult.Yes)
                                {
                                    galrarix.Windows.Lookup.Generic _lookupListView = new Generic(StaticCore.Gateway());

                                    // Builds a lookup on the validated query's service and
                                    // product, reusing its first filter but emptied and set to
                                    // Equal with one blank value.
                                    Command.Item _queryTemp = new Command.Item(QueryMode.Lookup, this._query.serviceCode, this._query.productCode, "");
                                    _queryTemp.filter.Add(_query.filter.items[0]);
                                    _queryTemp.filter.items[0].items.Clear();

                                    _queryTemp.filter.items[0].op = Query.Command.FilterOperator.Equal;
                                    _queryTemp.filter.items[0].items.Add(new Query.Command.FilterValue(""));
                                    if (_lookupListView.Display(StaticCore.UserSessionID, _queryTemp,0,Generic.DisplayMode.Auto))
                                    {
                                        // The picked filter replaces the query's first filter and
                                        // its first value becomes the company, then the loop
                                        // validates again.
                                        this._query.filter.items[0] = _queryTemp.filter.items[0].Clone(true);
                                        this._writeback.SuperFieldValue = _queryTemp.filter.items[0].items[0].value;
                                        continue;
                                    }
                                }
                            }
                            catch
                            {
                                // catch if it failes
                            }
                            // Declining, cancelling the lookup or an exception ends here without
                            // showing the grids.
                            return;
                        }
                    }
                    // Every other validation failure is shown as an error and stops the load.
                    MessageBox.Show(_errorstring, StaticCore.LanguageTextDefGet("Error", "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // `SetProductUI` clears the grids and table box, so the table and grids are filled
            // again after it.
            this.SetProductUI();
            if (_productTypeItem.superField.active)
            {
                this.txtSuperField.Text = _writeback.SuperFieldValue;
            }
            this.txtTable.Text       = _table.description;
            this.txtWriteBackName.Text = writebackName;

            // Bindings are reconciled with the current display list so removed fields drop out and
            // new ones are added.
            this._writeback.ColumnBindings = WritebackHelper.PruneRemovedMergeNewFields(_displaylist, this._writeback.ColumnBindings);
            this._writeback.OptionBindings = WritebackHelper.PruneRemovedMergeNewOptionsFields(_displaylist, this._writeback.OptionBindings);

            this.pgFields.SelectedObject  = new WriteBackPropertyGridAdapter(this._writeback.ColumnBindings, this.txtTable.Text, StaticCore._localization);
            this.pgOptions.SelectedObject = new WriteBackPropertyGridAdapter(this._writeback.OptionBindings, this.txtTable.Text, StaticCore._localization);

            this.pgProcessingOptions.SelectedObject = new WriteBackPropertyGridAdapter(this._writeback.ProcessOptions, StaticCore.LanguageTextDefGet("ProcessingOptions", "Processing Options"), StaticCore._localization);
        }
        #endregion

        #region Save / Delete
        /// <summary>
        /// Stores the current definition in the workbook under the name in the box; an empty name
        /// saves nothing.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtWriteBackName.Text.Length == 0 )
                    return;
                Storage _database = StaticCore.Excel.ActiveWorkbook.Storage;
                WritebackHelper.Serialise(_database, txtWriteBackName.Text, _writeback);
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName +"." + MethodBase.GetCurrentMethod().Name, err.Message);
            }
        }
        #endregion

        #region SuperField

        /// <summary>
        /// Every edit is written straight into the definition; a '=' value is evaluated and shown
        /// in the resolved box, while a literal leaves that box as it was.
        /// </summary>
        private void txtSuperField_TextChanged(object sender, EventArgs e)
        {
            _writeback.SuperFieldValue = txtSuperField.Text;
            if (_writeback.SuperFieldValue.StartsWith("="))
            {
               // Evaluation goes through the active cell's Parent, so it is resolved against the
               // sheet holding the active cell.
               txtSuperFieldResolved.Text = StaticCore.Excel.ActiveCell.Parent.Evaluate(_writeback.SuperFieldValue).ToString();
            }
            this.btnTable.Enabled = true;
        }
        #endregion

        /// <summary>
        /// Opens a value lookup for the selected binding and stores the picked value as its
        /// reference.
        /// </summary>
        private void ShowLookup()
        {
            try
            {

                // adding a FltValue filter for the relevant writeback fields
                galrarix.Windows.Lookup.Generic _lookupListView = new Generic(StaticCore.Gateway());
                string _errorstring = "";
                Worksheet _activeSheet = new Worksheet(StaticCore.Excel.ActiveSheet);
                DisplayList _displaylist;
                galrarix.Query.Command.Item _localquery;
                // Validation is redone to get a current query; a failure shows its message and
                // opens nothing.
                if (!WritebackHelper.Validate(_writeback, out _productTypeItem, out _table, out _localquery, out _displaylist, out _errorstring, _activeSheet, StaticCore._localization))
                {
                    System.Windows.Forms.MessageBox.Show(_errorstring);
                    return;
                }
                int _filteridialog = 0;
                galrarix.XLAddin.Types.WriteBackColumnBinding cb;

                // The binding comes from the fields grid on the first tab and from the options
                // grid otherwise; a selected row that is not a binding throws and is swallowed.
                if (tabControl1.SelectedIndex == 0)
                {
                    cb = ((WriteBackColumnBindingPropertyDescirptor)this.pgFields.SelectedGridItem.PropertyDescriptor).columnBinding;
                }
                else
                {
                    cb = ((WriteBackColumnBindingPropertyDescirptor)this.pgOptions.SelectedGridItem.PropertyDescriptor).columnBinding;
                }

                galrarix.Query.Command.Item _querytemp = _localquery.Clone(false);
                string[] _bindingsplit = cb.displayItem.codePath.Split('/');
                string _bindingpath = cb.displayItem.codePath;

                // A path like "/Cust/name" on a query for table "Ord" splits into "", "Cust",
                // "name", so the lookup switches to table "Cust" and the filter path becomes
                // "/name".
                if (cb.displayItem.codePath.StartsWith("/") && _bindingsplit.Length > 2 && !cb.displayItem.codePath.StartsWith("/" + _querytemp.tableCode + "/"))
                {
                    _querytemp.tableCode = _bindingsplit[1];
                    _bindingpath = _bindingpath.Replace("/" + _querytemp.tableCode + "/", "/");
                    // When the table code contains '*', it is passed through `MidZ` with the index
                    // of the first '*'.
                    if (_querytemp.tableCode.Contains("*"))
                    {
                        _querytemp.tableCode = _querytemp.tableCode.MidZ(0, _querytemp.tableCode.IndexOf("*"));
                    }
                    //foreign lookups may have options set
                    if (cb.displayItem.lookupParams != null && cb.displayItem.lookupParams.Length > 0)
                    {
                        // A foreign binding's lookup parameters become the query's hints,
                        // replacing any options the clone carried.
                        _querytemp.options = new Command.Options();
                       _querytemp.options.hints = "<LookupParams>" + cb.displayItem.lookupParams + "</LookupParams>";
                    }
                }

                if (_querytemp.options == null)
                {
                    _querytemp.options = new Command.Options();
                }
                // The writeback-context hint is added once, even when the query already carries
                // other hints.
                if (!_querytemp.options.hints.Contains("<WritebackContext/>"))
                {
                    _querytemp.options.hints += "<WritebackContext/>";
                }

                // The new filter is last, so its index is the filter count minus one; clearing the
                // outputs leaves only the filter for the lookup.
                _querytemp.filter.Add(new Command.FilterItem (_bindingpath, Command.FilterOperator.Equal, "<ALL>"));
                _querytemp.output.Clear();
                _filteridialog = _querytemp.filter.items.Count-1;

                if (!StaticCore.Gateway().query.Validate(StaticCore.UserSessionID, ref _querytemp, galrarix.Query.ValidLevel.FiltersAll, galrarix.Query.ValidDetails.None))
                {
                    System.Windows.Forms.MessageBox.Show(_localquery.status.message);
                    return;
                }

                if (_lookupListView.Display(StaticCore.UserSessionID, _querytemp, _filteridialog, Generic.DisplayMode.Value, false))
                {
                    string _uidialog, _groupiddialog, _valuedialog, _valuedisplaydialog;
                    // The display window values are read from that same filter, and only the plain
                    // value is stored in the binding.
                    galrarix.Query.Library.Filter.GetDisplayWindowValues(_querytemp.filter.items[_filteridialog], _querytemp.mode, out _uidialog, out _groupiddialog, out _valuedialog, out _valuedisplaydialog);

                  cb.bindingReference.ReferenceValue=_valuedialog;
                    // Only the fields grid is refreshed, even when the binding came from the
                    // options tab.
                    pgFields.Refresh();
                }

            }
            catch (Exception err)
            {
            }
        }

        private void validateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            updateProcessingOptionsBindingReferences();
            galrarix.Types.Writeback.DataList _datalist = new DataList();
            int _errornumber = 0;
            WritebackHelper.Process(
                _writeback,
                StaticCore.Excel.ActiveCell.Parent,
                 true,
                out _errornumber,
                out _datalist,StaticCore._localization);
        }

        private void validatePostToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            updateProcessingOptionsBindingReferences();
            galrarix.Types.Writeback.DataList _datalist = new DataList();
            int _errornumber = 0;
            WritebackHelper.Process(
                _writeback,
                StaticCore.Excel.ActiveCell.Parent,
                false,
                out _errornumber,
                out _datalist,StaticCore._localization);
        }

        /// <summary>
        /// Runs the writeback with `false` as the third argument; Validate and Preview pass `true`.
        /// Processing options are copied back first.
        /// </summary>
        private void btnValidatePost_Click(object sender, EventArgs e)
        {
            updateProcessingOptionsBindingReferences();
            galrarix.Types.Writeback.DataList _datalist = new DataList();
            int _errornumber = 0;
            WritebackHelper.Process(
                _writeback,
                StaticCore.Excel.ActiveCell.Parent,
                false,
                out _errornumber,
                out _datalist,StaticCore._localization);
        }

        private void driverToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MakeFieldDriver();
        }
        /// <summary>
        /// Toggles the driver on the selected field: all bindings are cleared first, so at most one
        /// field is a driver, and toggling the current driver leaves none.
        /// </summary>
        private void MakeFieldDriver()
        {
            try
            {
                WriteBackColumnBinding _cb = ((WriteBackColumnBindingPropertyDescirptor)this.pgFields.SelectedGridItem.PropertyDescriptor).columnBinding;
                // The new state is read before the reset, e.g. a selected field that was the
                // driver ends as false while all others are false too.
                bool _isDriver = !_cb.bindingReference.driver;

                foreach (WriteBackColumnBinding cb_1 in this._writeback.ColumnBindings)
                {
                    cb_1.bindingReference.driver = false;
                }

                _cb.bindingReference.driver = _isDriver;
                this.pgFields.Refresh();
            }
            catch (Exception err)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName +"." + MethodBase.GetCurrentMethod().Name, err.Message); ;
            }
        }

        /// <summary>
        /// Prepares the context menu for the grid it opened on; the driver item appears only on the
        /// fields grid.
        /// </summary>
        private void contextMenu_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                PropertyGrid _pgObj = ((ContextMenuStrip)sender).SourceControl as PropertyGrid;
                
                if (_pgObj.SelectedObject == null)
                {
                    return ;
                }
                driverToolStripMenuItem.Visible = (_pgObj.Name == "pgFields");

                // Tags carry the selected binding; a selected row that is not a binding makes the
                // cast throw, and the catch hides the driver item.
                WriteBackColumnBinding _cb = ((WriteBackColumnBindingPropertyDescirptor)_pgObj.SelectedGridItem.PropertyDescriptor).columnBinding;
                driverToolStripMenuItem.Checked = _cb.bindingReference.driver;
                driverToolStripMenuItem.Tag = _cb;
                lookupToolStripMenuItem.Tag = _cb;
            }
            catch (Exception err)
            {
                driverToolStripMenuItem.Visible = false;
            }
        }

        private void lookupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowLookup();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.XL);
        }

        /// <summary>
        /// Runs `Process` with `true`, the same flag as Preview, and discards the returned data
        /// list and error count.
        /// </summary>
        private void btnValidate_Click(object sender, EventArgs e)
        {
            updateProcessingOptionsBindingReferences();
            galrarix.Types.Writeback.DataList _datalist = new DataList();
            int _errornumber;
            WritebackHelper.Process(
                _writeback,
                StaticCore.Excel.ActiveCell.Parent,
                true,
                out _errornumber,
                out _datalist,StaticCore._localization);
        }

        /// <summary>
        /// Copies each processing option's reference from the grid's list into the definition's
        /// list, matched by field code with the first match used.
        /// </summary>
        private void updateProcessingOptionsBindingReferences()
        {
                try
                {
                    // When no processing grid object is loaded, the null cast makes this throw and
                    // nothing is copied.
                    foreach (galrarix.XLAddin.Types.WriteBackColumnBinding _popgItem in ((List<galrarix.XLAddin.Types.WriteBackColumnBinding>)((WriteBackPropertyGridAdapter)this.pgProcessingOptions.SelectedObject).GetPropertyOwner(null)))
                    {
                        foreach (galrarix.XLAddin.Types.WriteBackColumnBinding _cb in _writeback.ProcessOptions)
                        {
                            if (_popgItem.fieldCode == _cb.fieldCode)
                            {
                                _cb.bindingReference = _popgItem.bindingReference;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
        }

        /// <summary>
        /// Uses the current Excel selection as an absolute reference; when the selection cannot be
        /// wrapped as a range nothing happens.
        /// </summary>
        private void useSelectRangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Range _r;
           
            try
            {
                _r = new Range(StaticCore.Excel.Selection);
            }
            catch
            {
                return;
            }

            this.SetUIExcelReference(_r, false);
        }

        /// <summary>
        /// Deletes a stored writeback after confirmation, preselecting the one named in the box;
        /// the form's loaded definition and name box are left unchanged.
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<Lookup.Item> _itemlist = new List<Lookup.Item>();
            Storage _loc = StaticCore.Excel.ActiveWorkbook.Storage;
            List<string> _writebackslist = _loc.GetStorageNames(StorageType.WriteBack);
            Lookup.Item _selecteditem = null;

            foreach (string _name in _writebackslist)
            {
                Lookup.Item _item = new Lookup.Item(_name, _name, StaticCore.LanguageTextDefGet("DataModelSolutions", "Solutions"), "");
                
                if (_name.Equals(txtWriteBackName.Text)) _selecteditem = _item;
                
                _itemlist.Add(_item);
            }

            Lookup.List _lookup = new List(StaticCore.LanguageTextDefGet("Writeback", "Writeback"), _itemlist, _selecteditem, StaticCore._localization);

            if (_lookup.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    if (MessageBox.Show(StaticCore.LanguageTextGet("DeleteItemCodeConfirm", _lookup._currentItem.code), StaticCore.LanguageTextGet("Delete"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        _loc.Delete(_lookup._currentItem.code, StorageType.WriteBack);
                    }
                }
                catch
                {
                }
            }
        }

        private void txtSuperFieldResolved_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs validation and shows the resulting data list and error count only when `Process`
        /// reports success.
        /// </summary>
        private void btnValidatePreview_Click(object sender, EventArgs e)
        {
            updateProcessingOptionsBindingReferences();
            galrarix.Types.Writeback.DataList _datalist = new DataList();
            int _errornumber;
            if (WritebackHelper.Process(
                _writeback,
                StaticCore.Excel.ActiveCell.Parent,
                true,
                out _errornumber,
                out _datalist, StaticCore._localization))
            {
                WritebackPreview _wbPreview = new WritebackPreview(_datalist, _errornumber);
                _wbPreview.ShowDialog(this);
            }
        }

        /// <summary>
        /// Same as the absolute menu item but strips '$' from the address when the plain-address
        /// form applies.
        /// </summary>
        private void useSelectedRangeRelative(object sender, EventArgs e)
        {
            Range _r;
            try
            {
                _r = new Range(StaticCore.Excel.Selection);
            }
            catch
            {
                return;
            }

            this.SetUIExcelReference(_r, true);
        }

        private void pgFields_PropertySortChanged(object sender, EventArgs e)
        {

        }

        private void btnWritebackName_Click(object sender, EventArgs e)
        {
            OpenWritebackDialog();
        }

        /// <summary>
        /// Loads a definition from a binary file; the file name minus its extension becomes the
        /// writeback name, e.g. "Sales.mdwb" gives "Sales".
        /// </summary>
        private void fileToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            OpenFileDialog _ofd = new OpenFileDialog();
            _ofd.DefaultExt = "mdwb";
            _ofd.Filter = StaticCore.LanguageTextGet("Writeback") + " (*.mdwb)|*.mdwb|"+StaticCore.LanguageTextGet("FilesAll")+" (*.*)|*.*";
            _ofd.FilterIndex = 1;
            if (_ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    byte[] _buf = System.IO.File.ReadAllBytes(_ofd.FileName);
                    // The file's bytes are read through `Serialize.XmlBinaryRead`; any read or
                    // load error is shown with its message.
                    _writeback = (galrarix.XLAddin.Types.Writeback) Serialize.XmlBinaryRead(_buf, typeof(galrarix.XLAddin.Types.Writeback),true);
                    System.IO.FileInfo _fileinfo = new System.IO.FileInfo(_ofd.FileName);
                    prepareAfterLoad(_fileinfo.Name.Replace(_fileinfo.Extension, ""));

                }
                catch (Exception err)
                {
                    MessageBox.Show("Error: Could not read file from disk\r\n" + err.Message, StaticCore.LanguageTextGet("Error"));
                }
            }
        }

        /// <summary>
        /// Writes the current definition to a binary file, prompting before creating or
        /// overwriting; errors are swallowed.
        /// </summary>
        private void fileToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog _sfd = new SaveFileDialog();
                _sfd.CreatePrompt = true;
                _sfd.OverwritePrompt = true;
                _sfd.DefaultExt = "mdwb";
                _sfd.Filter = StaticCore.LanguageTextGet("Writeback") + " (*.mdwb)|*.mdwb|" + StaticCore.LanguageTextGet("FilesAll") + " (*.*)|*.*";

                if (_sfd.ShowDialog() == DialogResult.OK)
                {
                    System.IO.File.WriteAllBytes(_sfd.FileName, Serialize.XmlBinaryWrite(_writeback, true));
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Translates the form and menu texts only when a gateway is already available; each menu
        /// text uses its built-in default when no translation exists.
        /// </summary>
        private void WriteBack_Load(object sender, EventArgs e)
        {
            try
            {
                if (StaticCore.Gateway(false) != null)
                {
                    StaticCore.LanguageClassCheck();

                    if (StaticCore._localization != null) StaticCore._localization.TranslateWinForm(this, toolTip1);
                    lookupToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("Lookup", "Lookup");
                    driverToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("WritebackDriver", "Driver");
                    useSelectRangeToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("ExcelUseSelectedRangeAbsoluteAddress", "Use Selected Range Absolute Address");
                    toolStripMenuItem1.Text = StaticCore.LanguageTextDefGet("ExcelUseSelectedRangeRelativeAddress", "Use Selected Range Relative Address");
                    fileToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("File", "File");
                    openToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("ItemOpen", "Open");
                    workbookToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("ExcelWorkbook2", "Workbook");
                    fileToolStripMenuItem1.Text =StaticCore.LanguageTextDefGet("File", "File");
                    saveToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("Save", "Save");
                    workbookToolStripMenuItem1.Text = StaticCore.LanguageTextDefGet("ExcelWorkbook2", "Workbook");
                    fileToolStripMenuItem2.Text = StaticCore.LanguageTextDefGet("File", "File");
                    deleteToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("Delete", "Delete");
                    macroButtonsToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("FormButtons", "Buttons");
                    createWritebackToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("WritebackExecute", "Execute Writeback");
                    writebackValidateToolStripMenuItem.Text =StaticCore.LanguageTextDefGet("WritebackValidate","Validate Writeback");
                    activeDataEntryToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("DataEntryActive", "Active Data Entry");
                    toolStripMenuItem2.Text = StaticCore.LanguageTextDefGet("DataEntryActiveEdit", "Active Data Entry Edit");
                    editWritebackToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("WritebackEdit","Edit Writeback");
                    allToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("FilterValuesAll","All");
                    fileXMLToolStripMenuItem1.Text = StaticCore.LanguageTextDefGet("FileXML","XML File");
                    fileXMLToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("FileXML","XML File");
                    mapSelectedTableColumnToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("MapSelectedTableColumn", "Map Selected Table Column"); ;
                    autobindAllTableColumnsToolStripMenuItem.Text = StaticCore.LanguageTextDefGet("AutobindAllTableColumns", "Autobind All Table Columns");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves the definition as XML text through `Serialize.XmlStringWrite`, with the same
        /// prompts and error handling as the binary save.
        /// </summary>
        private void fileXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog _sfd = new SaveFileDialog();
                _sfd.CreatePrompt = true;
                _sfd.OverwritePrompt = true;
                _sfd.DefaultExt = "mdwbxml";
                _sfd.Filter = StaticCore.LanguageTextGet("Writeback") + " (*.mdwbxml)|*.mdwbxml|" + StaticCore.LanguageTextGet("FilesAll") + " (*.*)|*.*";

                if (_sfd.ShowDialog() == DialogResult.OK)
                {
                    System.IO.File.WriteAllText(_sfd.FileName, Serialize.XmlStringWrite(_writeback));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// XML counterpart of the binary open; the name again comes from the file name without its
        /// extension.
        /// </summary>
        private void fileXMLToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            OpenFileDialog _ofd = new OpenFileDialog();
            _ofd.DefaultExt = "mdwbxml";
            _ofd.Filter = StaticCore.LanguageTextGet("Writeback") + " (*.mdwbxml)|*.mdwbxml|" + StaticCore.LanguageTextGet("FilesAll") + " (*.*)|*.*";
            _ofd.FilterIndex = 1;
            if (_ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string _xmlBuf = System.IO.File.ReadAllText(_ofd.FileName);

                    _writeback = (galrarix.XLAddin.Types.Writeback)Serialize.XmlStringRead(_xmlBuf, typeof(galrarix.XLAddin.Types.Writeback));
                    System.IO.FileInfo _fileinfo = new System.IO.FileInfo(_ofd.FileName);
                    prepareAfterLoad(_fileinfo.Name.Replace(_fileinfo.Extension, ""));
                }
                catch (Exception err)
                {
                    MessageBox.Show("Error: Could not read file from disk\r\n" + err.Message, StaticCore.LanguageTextGet("Error"));
                }
            }
        }

        /// <summary>
        /// Adds a macro button named after the writeback to the active sheet, or duplicates the
        /// last one with that name when it already exists.
        /// </summary>
        private void CreateShape(string Text, string OnAction)
        {
            Worksheet _column = new Worksheet(StaticCore.Excel.ActiveSheet);

            string _name = txtWriteBackName.Text;
            int _length = 32;
            // Names longer than 32 characters are refused with a message, and an empty name adds
            // nothing.
            if (_name.Length > _length)
            {
                MessageBox.Show(_name + " : " + StaticCore.LanguageTextGet("CodeLengthIsTooLongMaxIs", _length.ToString()));
                return;
            }

            if (string.IsNullOrEmpty(_name)) return;

            Shape _shape = _column.Shapes().Where(o => o.Name == _name).LastOrDefault();
            if (_shape == null)
            {
                // A new shape goes at (20, 20) with size 84.05 by 50 and takes the writeback's
                // name, so later calls find it.
                _shape = _column.AddShape(Addin.ShapeType.defaultShape, 20, 20, 84.05f, 50);
                _shape.Name = txtWriteBackName.Text;
                _shape.Text = Text;
                _shape.OnAction = OnAction;
            }
            else
            {
                Shape _shape2 = _shape.Duplicate();
                // The copy sits to the right with a gap of a tenth of the width, e.g. Left 20 and
                // Width 84.05 give 20 + 84.05 + 8.405 = 112.455.
                _shape2.Left = _shape.Left + _shape.Width + _shape.Width * .1f;
                _shape2.Top = _shape.Top;
                _shape2.Text = Text;
                _shape2.OnAction = OnAction;
            }
        }

        private void txtWriteBackName_TextChanged(object sender, EventArgs e)
        {
        }

        private void writebackValidateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateShape(StaticCore.LanguageTextDefGet("WritebackValidate", "Validate Writeback"), "mdWritebackValidate");
        }

        private void activeDataEntryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateShape(StaticCore.LanguageTextDefGet("DataEntryActive", "Active Data Entry"), "mdShowActiveDataEntry");
        }

        private void createWritebackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateShape(StaticCore.LanguageTextDefGet("WritebackExecute", "Execute Writeback"), "mdWriteback");
        }

        /// <summary>
        /// Adds all four buttons in turn; the first call creates the named shape when none exists
        /// and each later call finds one and takes the duplicate branch.
        /// </summary>
        private void allToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateShape(StaticCore.LanguageTextDefGet("WritebackExecute", "Execute Writeback"), "mdWriteback");
            CreateShape(StaticCore.LanguageTextDefGet("DataEntryActive", "Active Data Entry"), "mdShowActiveDataEntry");
            CreateShape(StaticCore.LanguageTextDefGet("WritebackValidate", "Validate Writeback"), "mdWritebackValidate");
            CreateShape(StaticCore.LanguageTextDefGet("WritebackEdit", "Edit Writeback"), "mdShowWriteback");
        }

        private void editWritebackToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateShape(StaticCore.LanguageTextDefGet("WritebackEdit", "Edit Writeback"), "mdShowWriteback");
        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            CreateShape(StaticCore.LanguageTextDefGet("DataEntryActiveEdit", "Active Data Entry Edit"), "mdShowActiveDataEntryEdit");
        }

        /// <summary>
        /// Keeps the definition's service code in step with the box and shows a '=' value evaluated
        /// against the active cell's Parent.
        /// </summary>
        private void txtServiceCode_TextChanged(object sender, EventArgs e)
        {
            this._writeback.ServiceCode = this.txtServiceCode.Text;
            if (this._writeback.ServiceCode.StartsWith("="))
            {
                this.txtServiceCodeResolved.Text = StaticCore.Excel.ActiveCell.Parent.Evaluate(this._writeback.ServiceCode).ToString();
            }

        }

        private void writebackCellToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateShape(StaticCore.LanguageTextDefGet("WritebackHelper","Writeback Helper"), "mdWritebackHelper");
        }

        /// <summary>
        /// Setting the company box text raises its change handler, which stores the chosen name and
        /// evaluates it.
        /// </summary>
        private void cmbCompanyNamedRangeLookup_SelectedValueChanged(object sender, EventArgs e)
        {
            txtSuperField.Text = cmbCompanyNamedRangeLookup.SelectedItem.ToString();
        }

        // Sorting and filtering

        private void btnOrdinal_Click(object sender, EventArgs e)
        {
            this.pgFields.PropertySort = PropertySort.NoSort;
        }

        private void btnSortCat_Click(object sender, EventArgs e)
        {
            this.pgFields.PropertySort = PropertySort.Categorized;
        }

        private void btnAlphaSortAsc_Click(object sender, EventArgs e)
        {
            this.pgFields.PropertySort = PropertySort.Alphabetical;
        }

        /// <summary>
        /// Finds the next field whose label contains the search text (ignoring case) after the
        /// selected row, wrapping to the first match.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            try
            {
                GridItemCollection gridItems = GetAllGridEntries(this.pgFields);
                string currentLabel = (this.pgFields.SelectedGridItem).Label;
                int currentItemIndex = 0;

                int itemIndex = 0;
                bool continueSearch = true;

                // Locates the selected row by label; if none matches, the index equals the item
                // count, so only the wrap-around search can select.
                foreach (GridItem _item in gridItems)
                {
                    if (_item.Label.Equals(currentLabel)) break;
                    currentItemIndex++;
                }

                foreach (GridItem _item in gridItems)
                {
                    // E.g. rows A, Qty, B, Qty2 with Qty selected and text "qty" select Qty2; with
                    // Qty2 selected nothing follows, so the wrap picks Qty.
                    if (_item.Label.ToLower().Contains(this.txtFilter.Text.ToLower()) && itemIndex > currentItemIndex)
                    {
                        this.pgFields.SelectedGridItem = _item;
                        continueSearch = false;
                        break;
                    }
                    itemIndex++;
                }

                if (continueSearch)
                {
                    foreach (GridItem _item in gridItems)
                    {
                        if (_item.Label.ToLower().Contains(this.txtFilter.Text.ToLower()))
                        {
                            this.pgFields.SelectedGridItem = _item;
                            break;
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns every entry the grid holds by reading its non-public "gridView" field and
        /// calling that object's non-public GetAllGridEntries by reflection.
        /// </summary>
        public static System.Windows.Forms.GridItemCollection GetAllGridEntries(System.Windows.Forms.PropertyGrid grid)
        {
            if (grid == null)
            {
                throw new System.ArgumentNullException("grid");
            }

            object value = grid.GetType().GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid);

            return (GridItemCollection)value.GetType().InvokeMember("GetAllGridEntries", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null,
                                                        value, null);
        }

        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Flips the unmapped filter, switches off the mandatory view, and rebuilds the fields grid
        /// with both flags.
        /// </summary>
        private void btnHideUnmapped_Click(object sender, EventArgs e)
        {
            try
            {
                _hideunmapped = !_hideunmapped;
                this._showMandatory = false;

                // Uses `_table.description`, so with no table picked this throws and the catch
                // leaves the grid as it was.
                this.pgFields.SelectedObject = new WriteBackPropertyGridAdapter(this._writeback.ColumnBindings, this._table.description, StaticCore._localization, this._hideunmapped, this._showMandatory);
                this.pgFields.Refresh();

            }
            catch
            {
            }
        }

        private void btnLookup_Click(object sender, EventArgs e)
        {
            ShowLookup();
        }

        private void btnDriver_Click(object sender, EventArgs e)
        {
            MakeFieldDriver();
        }

        /// <summary>
        /// Flips the mandatory view and switches off the unmapped filter; without a table nothing
        /// happens.
        /// </summary>
        private void btnToggleMandatory_Click(object sender, EventArgs e)
        {
            if (this._table == null) return;
            this._showMandatory = !this._showMandatory;
            this._hideunmapped = false;
            this.pgFields.SelectedObject = new WriteBackPropertyGridAdapter(this._writeback.ColumnBindings, this._table.description, StaticCore._localization, this._hideunmapped, this._showMandatory);
            this.pgFields.Refresh();
        }

        private void autobindAllTableColumnsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Range _r;

            try
            {
                _r = new Range(StaticCore.Excel.Selection);
            }
            catch
            {
                return;
            }

            // Forced autobind binds every matching column of the selected table column's table
            // without asking.
            this.SetUIExcelReference(_r, false, false, true);
        }

        private void mapSelectedTableColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Range _r;

            try
            {
                _r = new Range(StaticCore.Excel.Selection);
            }
            catch
            {
                return;
            }

            // Current-column mode maps only the selected table column to the focused control, with
            // no confirmation prompt.
            this.SetUIExcelReference(_r, false, true, false);
        }
    }
}
