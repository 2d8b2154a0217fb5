/*
 * Runs a single Windows Forms dialog that binds a worksheet button or shape to a stored query, a
 * destination table, a default cell and 26 query parameters. The constructor fills the button,
 * table and query lists from the active workbook and the Storage object. PopulateForm then loads
 * any saved binding for the chosen button from ButtonClickBindings storage into the fields and the
 * parameter grid. DoubleClickCallBack writes a double-clicked cell into whichever field has focus.
 * On OK the entries are packed into an array, the shape's OnAction is set and
 * Functions.mdSetButtonBindings stores them.
 */
using ExcelDna.Integration;
using galrarix.Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace galrarix.XLAddin
{
    class ButtonTableBinding : System.Windows.Forms.Form
    {
        #region Fields (4) 

        /// <summary>
        /// The one open dialog; set by InitInstance and cleared in the FormClosing handler.
        /// </summary>
        private static ButtonTableBinding _instance;
        /// <summary>
        /// Grid adapter wrapping parameters; rebuilt on every PopulateForm and reassigned to the
        /// grid after a double-click edit so the new value shows.
        /// </summary>
        private DictionaryPropertyGridAdapter _CustomType;
        private Storage _store;
        /// <summary>
        /// True while the constructor binds the combo boxes, so SelectedIndexChanged and
        /// PopulateForm do nothing until all lists are in place.
        /// </summary>
        private bool _formLoading;
        /// <summary>
        /// Parameter values keyed by the localized label plus a two-digit number, with the default
        /// text "Parameter 01" to "Parameter 26"; btnOK_Click rebuilds the same keys to read them
        /// back.
        /// </summary>
        private Dictionary<string, object> parameters;

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// Null whenever no dialog is open.
        /// </summary>
        internal static ButtonTableBinding Instance
        {
            get { return _instance; }
        }

        #endregion Properties 

        #region Constructors (1) 

        /// <summary>
        /// When a dialog is already open it is returned as is and store and ButtonName are ignored;
        /// otherwise a new one is built.
        /// </summary>
        internal static ButtonTableBinding InitInstance(Storage store, string ButtonName)
        {
            if (_instance == null) _instance = new ButtonTableBinding(store, ButtonName);
            return _instance;
        }

        #endregion Constructors 

        #region Methods (8) 

        /// <summary>
        /// Fills in the textbox with the highlighted cell reference.
        /// </summary>
        /// <param name="target">DoubleClickHandlerFunctionCallback</param>
        internal void DoubleClickCallBack(object target)
        {
            // A null target means the call came from a worksheet, so the calling range from
            // Caller() is used instead.
            Range myTarget;
            if (target == null)
            {
                myTarget = new Range(StaticCore.Excel.Caller());
            }
            else
            {
                myTarget = new Range(target);
            }
            // Strips the workbook and sheet prefix: for "[Book1]Sheet1!$A$1" the first Replace
            // removes everything through "!", leaving "$A$1", and the second then finds no
            // bracketed part left to remove.
            string targetAddress = myTarget.Address(true, true, true);
            string excelReference = targetAddress;
            targetAddress = targetAddress.Replace(excelReference.Substring(0, excelReference.IndexOf("!") + 1), "");
            targetAddress = targetAddress.Replace(excelReference.Substring(0, excelReference.IndexOf("]") + 1), "");
            // A named range is referenced by its name instead of its address, so the binding
            // follows the range if it moves.
            if (myTarget.Name != null)
            {
                targetAddress = myTarget.Name.NameKey;
            }

            try
            {
                // In the grid the value is stored as a formula such as "=$A$1" under the selected
                // row's label; the default-destination box gets the bare address instead.
                if (this.ActiveControl is PropertyGrid)
                {
                    PropertyGrid pg = (PropertyGrid)this.ActiveControl;
                    parameters[pg.SelectedGridItem.Label] = string.Format("={0}", targetAddress);
                    pg.SelectedObject = _CustomType;
                }
                else if (this.ActiveControl.Name == "txtDefaultDestination")
                {
                    this.ActiveControl.Text = string.Format("{0}", targetAddress);
                }
            }
            catch
            { }
        }

        private void PopulateTables()
        {
            // Lists the tables on the active cell's sheet; _tables is kept so PopulateForm can
            // append a stored table name that is not among them.
            ExcelCollection<ListObject> listObjects = new ExcelCollection<ListObject>(StaticCore.Excel.ActiveCell.Parent.ListObjectsCOMCollection);
            _tables = new List<string>();
            foreach (ListObject table in listObjects)
            {
                _tables.Add(table.Name);
            }
            cmbTableName.DataSource = _tables;

        }

        /// <summary>
        /// Returns a list of buttons in the current workbook
        /// </summary>
        /// <param name="wbk">The workbook to check for buttons</param>
        internal static List<Shape> GetWorkbookShapes(Workbook wbk)
        {
            List<Shape> shapeNames = new List<Shape>();
            foreach (Worksheet ws in wbk.Worksheets)
            {
                foreach(Shape s in ws.Shapes())
                {
                    // Only shapes with an OnAction macro are returned, so shapes without one never
                    // appear in the button list or in the name check of btnCreateButton_Click.
                    if ((s.OnAction != null))
                    {
                        shapeNames.Add(s);
                    }
                }
            }

            return shapeNames;
        }

        private void PopulateButtons()
        {
            cmbButtonName.DataSource = GetWorkbookShapes(StaticCore.Excel.ActiveWorkbook);
        }

        private void PopulateForm(string ButtonName)
        {
            // Skipped during construction; the constructor calls it itself once the lists are
            // bound.
            if (_formLoading)
            {
                return;
            }
            List<string> entry = null;
            // The dictionary is replaced, not cleared, and _CustomType is rebuilt below around the
            // new one.
            parameters = new Dictionary<string, object>();
            // With an empty button name no storage lookup is made and the text fields keep their
            // current values; only the parameter grid is reset.
            if (ButtonName != "")
            {

                // A saved binding is a serialized List<string>: destination cell, table name,
                // query name, then the parameter values in order.
                MemoryStream memoryStream = new MemoryStream();
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The binder limits deserialization to List<string>; any other type name in the
                // stream makes it throw SerializationException.
                binaryFormatter.Binder = new StringListBinder();

                if (_store.TryGetBinaryData(ButtonName, StorageType.ButtonClickBindings, memoryStream))       //Get the query name and the parameters                   
                {
                    // An empty stream leaves entry null, so the button is treated as having no
                    // saved binding.
                    if (memoryStream.Length != 0)
                    {
                        memoryStream.Position = 0;
                        entry = (List<string>)binaryFormatter.Deserialize(memoryStream);
                    }
                }
                memoryStream.Close();
                if (entry != null)
                {
                    txtDefaultDestination.Text = entry[0];
                    if (!_tables.Contains(entry[1]))            //Table name NO longer points anywhere and needs to be added to the list in order to be placed.
                    {
                        _tables.Add(entry[1]);
                        cmbTableName.Refresh();
                    }
                    cmbTableName.Text = entry[1];
                    if (entry[2] != null)
                    {
                        cmbQueryNames.Text = entry[2];
                    }
                }
                else
                {
                    cmbTableName.Text = "";
                    txtDefaultDestination.Text = "";
                }
            }

            // Always creates exactly 26 rows: stored values fill them from entry[3] onward and the
            // rest stay empty. For example a saved list of 5 strings sets Parameter 01 and 02 from
            // entry[3] and entry[4] and leaves 03 to 26 blank; stored values past the 26th are not
            // read.
            for (int i = 0; i < 26; i++)
            {
                if (entry == null)                                      //Add a parameter['i+1'] to the dictionarry and initialize the value to nothing
                {
                    parameters.Add(StaticCore.LanguageTextDefGet("DataParameter", "Parameter") + " " + string.Format("{0:D2}", i + 1), "");
                }
                else if (i + 3 < entry.Count)                           //Add a parameter['i+1'] to the dictionarry and initialize the value to the stored value   
                {
                    parameters.Add(StaticCore.LanguageTextDefGet("DataParameter", "Parameter") + " " + string.Format("{0:D2}", i + 1), entry[i + 3]);
                }
                else                                                    //We have more parameters defined in the dictionary and need to add some blanks and set the value to equal nothing so we can define all the parameters
                {
                    parameters.Add(StaticCore.LanguageTextDefGet("DataParameter", "Parameter") + " " + string.Format("{0:D2}", i + 1), "");
                }
            }

            _CustomType = new DictionaryPropertyGridAdapter(parameters, StaticCore.LanguageTextDefGet("ExcelButtonBindingDoubleClickToAddRef", "Double click on the spreadsheet to add cell reference or enter like =ContactID or =$A$1.  Named ranges are a prefered method of cell reference as they can be moved without breaking the bindings."));
            pgParameters.SelectedObject = _CustomType;
        }

        /// <summary>
        /// Only allows the stored list of strings to be read back from the binding data.
        /// </summary>
        private sealed class StringListBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on the type-name prefix only, so the assembly name is not checked.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.String,", StringComparison.Ordinal))
                {
                    return typeof(List<string>);
                }
                throw new SerializationException("Unexpected type in button binding data: " + typeName);
            }
        }
        #endregion Methods 

        #region Constructors (1) 

        /// <summary>
        /// Replaced by PopulateTables; PopulateForm appends stored table names missing from it.
        /// </summary>
        private List<string> _tables = new List<string>();

        private ButtonTableBinding(Storage store, string ButtonName)
        {
            // _formLoading stays true until the button, table and query lists are all bound, so
            // binding them does not run PopulateForm.
            _formLoading = true;
            InitializeComponent();
            Application.EnableVisualStyles();
            _store = store;
            PopulateButtons();
            PopulateTables();
            List<string> QueryNames = _store.GetStorageNames(StorageType.QueryCommand);
            cmbQueryNames.DataSource = QueryNames;
            _formLoading = false;
            // If the requested button is not already selected, setting Text selects it and the
            // SelectedIndexChanged handler loads its binding; otherwise PopulateForm is called
            // directly, so the form is loaded either way.
            if (cmbButtonName.Text
                != ButtonName && ButtonName != "")
            {
                cmbButtonName.Text = ButtonName;

            }
            else
                PopulateForm(ButtonName);
        }

        #endregion Constructors 

        #region GUI

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Rows 0 to 2 hold destination, table and query and rows 3 to 28 the 26 parameters,
            // the same layout PopulateForm reads back; row 29 stays null.
            Object[,] test = new object[30, 1];

            // All three fields are required before anything is written.
            if (txtDefaultDestination.Text == "" || cmbTableName.Text == "" || cmbQueryNames.Text == "")
            {
                MessageBox.Show(this, StaticCore.LanguageTextGet("ExcelButtonBindingDefaultDestTableQuery"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            test[0, 0] = txtDefaultDestination.Text;
            test[1, 0] = cmbTableName.Text;
            test[2, 0] = cmbQueryNames.Text;
            for (int i = 0; i < 26; i++)
            {
                test[i + 3, 0] = parameters[StaticCore.LanguageTextDefGet("DataParameter", "Parameter") + " " + string.Format("{0:D2}", i + 1)];
            }

            Shape selectedShape = cmbButtonName.SelectedItem as Shape;
            if (selectedShape != null)
            {
                // Assigning OnAction and reading it back checks that the shape took the macro; no
                // selection or a rejected assignment stops the save.
                selectedShape.OnAction = "mdButtonClick";
            }
            if (selectedShape == null || selectedShape.OnAction != "mdButtonClick")
            {
                MessageBox.Show(this, StaticCore.LanguageTextDefGet("ExcelButtonBindingUnableToBindObject", "Unable to bind to this Button or Shape.  Please choose another."), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Stored under the shape name shown in the combo box.
            Functions.mdSetButtonBindings(cmbButtonName.Text, test);
            this.Close();

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ButtonTableBinding_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clearing the singleton lets the next InitInstance build a fresh dialog with the
            // current store and button.
            _instance = null;
            StaticCore.ExcelIWin32Window.SetActiveWindow();
        }

        private void cmbButtonName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while the constructor binds the lists.
            if (!_formLoading)
            {
                PopulateForm(cmbButtonName.Text);
            }
        }

        private void pgParameters_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Add a Button to the spreadsheet
        /// </summary>
        private void btnCreateButton_Click(object sender, EventArgs e)
        {
            // Finds the lowest N from 1 for which no bound shape is named "Button N": with "Button
            // 1" and "Button 2" present the loop finds 1 and 2 taken and settles on 3. The
            // workbook shapes are re-read on each pass.
            string baseName = "Button";
            int nameNumber = 0;
            bool found;
            do
            {
                found = false;
                nameNumber++;
                foreach (Shape s in GetWorkbookShapes(StaticCore.Excel.ActiveWorkbook))
                {
                    if (s.Name.Equals($"{baseName} {nameNumber}"))
                    {
                        found = true;
                        break;
                    }
                }
            } while (found);
            // The new button is placed at the active cell's top-left corner on that cell's sheet
            // and gets the chosen name as both Name and AlternativeText.
            Shape myShape = new Shape(StaticCore.Excel.ActiveCell.Parent.AddButton(StaticCore.Excel.ActiveCell.Left, StaticCore.Excel.ActiveCell.Top));
            myShape.Name = $"{baseName} {nameNumber}";
            myShape.AlternativeText = $"{baseName} {nameNumber}";
            string buttonName = myShape.Name;
            PopulateButtons();
            // If the combo already shows this name, setting Text would raise no change event, so
            // the form is loaded directly.
            if (buttonName == cmbButtonName.Text)
            {
                PopulateForm(buttonName);
            }
            else
            {
                cmbButtonName.Text = buttonName;
            }
        }
        /// <summary>
        /// Help
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.XLButtonBinding);
        }

        #endregion GUI

        private void ButtonTableBinding_Load(object sender, EventArgs e)
        {

        }


        #region InitializeComponnent

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbtableName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbQueryNames;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.TextBox txtDefaultDestination;
        private System.Windows.Forms.PropertyGrid pgParameters;
        private System.Windows.Forms.ComboBox cmbButtonName;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ComboBox cmbTableName;
        private System.Windows.Forms.Button btnCreateButton;
        private Label label4;
        private System.Windows.Forms.Button btHelp;

        /// <summary>
        /// components owns toolTip1, so disposing it releases the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// cmbTableName keeps the editable default style so a table that does not exist yet can be
        /// typed, while the button and query combos are drop-down lists limited to their items.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ButtonTableBinding));
            label1 = new Label();
            lbtableName = new Label();
            label3 = new Label();
            txtDefaultDestination = new TextBox();
            label2 = new Label();
            cmbQueryNames = new ComboBox();
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            pgParameters = new PropertyGrid();
            cmbButtonName = new ComboBox();
            toolTip1 = new ToolTip(components);
            cmbTableName = new ComboBox();
            btnCreateButton = new System.Windows.Forms.Button();
            label4 = new Label();
            btHelp = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AccessibleDescription = "ExcelDefaultLocationCellRef";
            label1.AutoSize = true;
            label1.Location = new Point(12, 96);
            label1.Name = "label1";
            label1.Size = new Size(164, 13);
            label1.TabIndex = 0;
            label1.Text = "Default Location - Cell Reference";
            // 
            // lbtableName
            // 
            lbtableName.AccessibleDescription = "TableName";
            lbtableName.AutoSize = true;
            lbtableName.Location = new Point(12, 135);
            lbtableName.Name = "lbtableName";
            lbtableName.Size = new Size(65, 13);
            lbtableName.TabIndex = 1;
            lbtableName.Text = "Table Name";
            // 
            // label3
            // 
            label3.AccessibleDescription = "ButtonName";
            label3.AutoSize = true;
            label3.Location = new Point(12, 15);
            label3.Name = "label3";
            label3.Size = new Size(69, 13);
            label3.TabIndex = 2;
            label3.Text = "Button Name";
            // 
            // txtDefaultDestination
            // 
            txtDefaultDestination.AccessibleDescription = "|ExcelButtonBindingDefaultLocationHint";
            txtDefaultDestination.Location = new Point(12, 112);
            txtDefaultDestination.Name = "txtDefaultDestination";
            txtDefaultDestination.Size = new Size(205, 20);
            txtDefaultDestination.TabIndex = 4;
            toolTip1.SetToolTip(txtDefaultDestination, resources.GetString("txtDefaultDestination.ToolTip"));
            // 
            // label2
            // 
            label2.AccessibleDescription = "QueryName";
            label2.AutoSize = true;
            label2.Location = new Point(12, 55);
            label2.Name = "label2";
            label2.Size = new Size(66, 13);
            label2.TabIndex = 6;
            label2.Text = "Query Name";
            // 
            // cmbQueryNames
            // 
            cmbQueryNames.AccessibleDescription = "|ExcelButtonBindingQueryName";
            cmbQueryNames.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbQueryNames.FormattingEnabled = true;
            cmbQueryNames.Location = new Point(12, 72);
            cmbQueryNames.Name = "cmbQueryNames";
            cmbQueryNames.Size = new Size(205, 21);
            cmbQueryNames.TabIndex = 7;
            toolTip1.SetToolTip(cmbQueryNames, "The Query Name that will be excuted when the Button is clicked.  The Queries are created in Query Manager.");
            // 
            // btnOK
            // 
            btnOK.AccessibleDescription = "ButtonOK";
            btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(295, 178);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(86, 27);
            btnOK.TabIndex = 8;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.AccessibleDescription = "ButtonCancel";
            btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(389, 178);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(86, 27);
            btnCancel.TabIndex = 9;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // pgParameters
            // 
            pgParameters.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            pgParameters.Location = new Point(234, 31);
            pgParameters.Name = "pgParameters";
            pgParameters.PropertySort = PropertySort.Alphabetical;
            pgParameters.Size = new Size(241, 141);
            pgParameters.TabIndex = 10;
            pgParameters.ToolbarVisible = false;
            pgParameters.Click += pgParameters_Click;
            // 
            // cmbButtonName
            // 
            cmbButtonName.AccessibleDescription = "|ExcelButtonBindingNameObjectHint";
            cmbButtonName.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbButtonName.FormattingEnabled = true;
            cmbButtonName.Location = new Point(12, 31);
            cmbButtonName.Name = "cmbButtonName";
            cmbButtonName.Size = new Size(183, 21);
            cmbButtonName.TabIndex = 11;
            toolTip1.SetToolTip(cmbButtonName, "Name of the Shape to which the Table and Query will be bound.");
            cmbButtonName.SelectedIndexChanged += cmbButtonName_SelectedIndexChanged;
            // 
            // toolTip1
            // 
            toolTip1.ToolTipIcon = ToolTipIcon.Info;
            // 
            // cmbTableName
            // 
            cmbTableName.AccessibleDescription = "|ExcelButtonBindingTableNameHint";
            cmbTableName.FormattingEnabled = true;
            cmbTableName.Location = new Point(12, 151);
            cmbTableName.Name = "cmbTableName";
            cmbTableName.Size = new Size(205, 21);
            cmbTableName.TabIndex = 12;
            toolTip1.SetToolTip(cmbTableName, "The name of the Table that is the destination of the query. If the table does not yet exist you can type the table name otherwise choose an existing table.");
            // 
            // btnCreateButton
            // 
            btnCreateButton.Location = new Point(201, 31);
            btnCreateButton.Name = "btnCreateButton";
            btnCreateButton.Size = new Size(16, 23);
            btnCreateButton.TabIndex = 13;
            btnCreateButton.Text = "+";
            toolTip1.SetToolTip(btnCreateButton, "Add a new button at the location of the active cell.");
            btnCreateButton.UseVisualStyleBackColor = true;
            btnCreateButton.Click += btnCreateButton_Click;
            // 
            // label4
            // 
            label4.AccessibleDescription = "QueryParameters";
            label4.AutoSize = true;
            label4.Location = new Point(231, 15);
            label4.Name = "label4";
            label4.Size = new Size(91, 13);
            label4.TabIndex = 14;
            label4.Text = "Query Parameters";
            // 
            // btHelp
            // 
            btHelp.AccessibleDescription = "ButtonHelp";
            btHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            btHelp.Location = new Point(12, 178);
            btHelp.Name = "btHelp";
            btHelp.Size = new Size(88, 27);
            btHelp.TabIndex = 28;
            btHelp.Text = "&Help";
            btHelp.UseVisualStyleBackColor = true;
            btHelp.Click += btHelp_Click;
            // 
            // ButtonTableBinding
            // 
            AcceptButton = btnOK;
            AccessibleDescription = "ExcelButtonTableBinding";
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(487, 214);
            Controls.Add(btHelp);
            Controls.Add(label4);
            Controls.Add(btnCreateButton);
            Controls.Add(cmbTableName);
            Controls.Add(cmbButtonName);
            Controls.Add(pgParameters);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(cmbQueryNames);
            Controls.Add(label2);
            Controls.Add(txtDefaultDestination);
            Controls.Add(label3);
            Controls.Add(lbtableName);
            Controls.Add(label1);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ButtonTableBinding";
            Text = "Button Table Binding";
            FormClosing += ButtonTableBinding_FormClosing;
            Load += ButtonTableBinding_Load;
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion InitializeComponnent
    }
}
