/*
 * Shows a modal dialog for editing one block of text. The text can be loaded from or saved to
 * files, given lookup references and resource tags, or edited as a grid of comma-separated rows.
 * Every constructor except the parameterless one runs InitializeComponent and then Display.
 * Display shows the text with normalized line endings and keeps the caller's original in _buffer.
 * Only OK copies the box back into _buffer, which GetBuffer returns. Public fields such as
 * _showGridEdit and _overrideReference can be set after the constructor has run Display, so the
 * Load and Shown handlers apply them again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;

namespace galrarix.Windows.Misc
{
    // ==================================================
    public class EditText : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        /// <summary>
        /// The editable copy of the text. It is kept apart from _buffer until OK copies it across.
        /// </summary>
        private TextBox txBuffer;
        /// <summary>
        /// Display shows the reference button when this is not None. The reference lookup itself is
        /// opened on a fixed category, not on this value.
        /// </summary>
        public Lookup.Reference.Category _category;
        /// <summary>
        /// Handed to the reference lookup before it is shown.
        /// </summary>
        public galrarix.Query.Command.Item _queryItem;
        /// <summary>
        /// Set only by the constructors that take it. When null, captions come from the fixed
        /// defaults in LanguageTextDefaultGet.
        /// </summary>
        Localization _localization;
        /// <summary>
        /// When true, the reference button is hidden even if a category is set. Display and the
        /// Load handler both check it.
        /// </summary>
        public bool _overrideReference;
        private System.Windows.Forms.Button btReference;
        /// <summary>
        /// Holds the text as passed in. It changes only when OK is pressed, so after Cancel
        /// GetBuffer returns the untouched input.
        /// </summary>
        public string _buffer = "";
        /// <summary>
        /// Reconfigured with title, filter and default name on every import, so earlier settings do
        /// not carry over.
        /// </summary>
        public OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog1;
        private Button btImport;
        private Button btExport;
        /// <summary>
        /// Public so callers can reach it. Its Text is also used as the grid editor's title.
        /// </summary>
        public System.Windows.Forms.Button btGridEdit;
        private ImageList imageListMain;
        /// <summary>
        /// Read in Display and again on Shown, so it can be set after the constructor has already
        /// run Display.
        /// </summary>
        public bool _showGridEdit = false;
        /// <summary>
        /// The embed-as-resource branch of import reads this item's resource list. SetOptions must
        /// have supplied an item before the user chooses to embed.
        /// </summary>
        public galrarix.Query.Publish.Item _publishItem = null;
        public galrarix.Gateway.Main _gateway = null;
        public Guid _userSessionId = Guid.Empty;
        public string _serviceCode = "";
        /// <summary>
        /// Owns imageListMain and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        // ==================================================
        public EditText()
        {
            // Display is not run here, so _buffer stays "" and the reference button keeps its
            // designer state, which is hidden.
            InitializeComponent();
        }
        /// <summary>
        /// The category must be stored before Display, because Display reads it to decide whether
        /// the reference button shows.
        /// </summary>
        public EditText(string title, Lookup.Reference.Category category, string buffer)
        {
            InitializeComponent();
            _category = category;
            Display(title, buffer);
        }
        public EditText(string title, Lookup.Reference.Category category, string buffer, Localization localization)
        {
            // Localization is stored before Display so that Display can translate the form.
            InitializeComponent();
            _category = category;
            _localization = localization;
            Display(title, buffer);
        }
        public EditText(string title, string buffer)
        {
            // No category is passed, so Display compares _category's default enum value against
            // None.
            InitializeComponent();
            Display(title, buffer);
        }
        public EditText(string title, string buffer, Localization localization)
        {
            InitializeComponent();
            _localization = localization;
            Display(title, buffer);
        }
        // --------------------------------------------------
        public void SetOptions(galrarix.Gateway.Main gateway, System.Guid userSessionID, string serviceCode, galrarix.Query.Publish.Item publishItem)
        {
            // Importing from publish resources and embedding a file as a resource both need the
            // publish item given here.
            _gateway = gateway;
            // Stored only. The picker dialogs opened from import use these values.
            _userSessionId = userSessionID;
            _serviceCode = serviceCode;
            _publishItem = publishItem;
        }
        // --------------------------------------------------
        private string LanguageTextDefaultGet(string text, string defaultValue)
        {
            // Without localization the default wins unless it is empty, e.g. ("DataImport",
            // "Import") gives "Import" and ("DataImportContent", "") gives "DataImportContent".
            // With localization the default is ignored.
            if (_localization == null)
            {
                if (defaultValue.Length == 0)
                {
                    return text;
                }
                else
                {
                    return defaultValue;
                }
            }
            else
            {
                // The key alone is passed to GetText. What comes back for an unknown key is
                // decided there.
                return _localization.GetText(text);
            }
        }
        // --------------------------------------------------
        public void Display(string title, string buffer)
        {
            this.Text = title;
            if (_localization != null)
            {
                // Translation runs over the whole form after the title is set.
                _localization.TranslateWinForm(this, null);
            }
            // The button starts hidden from the designer. This only ever reveals it, so nothing
            // here hides it again when the category is None.
            if (_category != Lookup.Reference.Category.None)
            {
                btReference.Visible = true;
            }
            // Checked after the category so that the override hides the button even when a
            // category is set.
            if (_overrideReference == true)
            {
                btReference.Visible = false;
            }
            btGridEdit.Visible = _showGridEdit;
            // Turns lone "\n" into "\r\n" without doubling existing pairs. Existing pairs are
            // parked in a placeholder first, e.g. "a\r\nb\nc" becomes "a\r\nb\r\nc".
            string buf1 = buffer.Replace("\r\n", "[_rn!]");
            buf1 = buf1.Replace("\n", "\r\n");
            buf1 = buf1.Replace("[_rn!]", "\r\n");
            // Raised before the text is assigned, so a long buffer is not cut at a lower limit.
            txBuffer.MaxLength = int.MaxValue;
            txBuffer.Text = buf1;
            try
            {
                // Places the caret at the start with nothing selected. Any failure is ignored,
                // since the text is already set.
                txBuffer.Select(0, 0);
            }
            catch
            {
            }
            // Keeps the caller's text, not the line-ending-normalized copy shown in the box.
            _buffer = buffer;
        }
        // --------------------------------------------------
        public string GetBuffer()
        {
            // Returns the caller's input unchanged unless OK was pressed. After OK it returns the
            // box text, which has "\r\n" line endings throughout.
            return _buffer;
        }
        // --------------------------------------------------
        private void btCancel_Click(object sender, System.EventArgs e)
        {
            // _buffer is left as it was, so GetBuffer still returns the original input.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
        // --------------------------------------------------
        private void btOK_Click(object sender, System.EventArgs e)
        {
            // Taken from the box, so the normalized line endings replace those of the input.
            _buffer = txBuffer.Text;
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
        // --------------------------------------------------
        private void btReference_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Always opens the lookup on the CustomHtml category, whatever _category holds.
                Lookup.Reference lookup = new Lookup.Reference(this.Text, Lookup.Reference.Category.CustomHtml, _localization);
                // Shares the query item with the lookup.
                lookup._queryItem = _queryItem;
                if (lookup.ShowDialog() == DialogResult.OK)
                {
                    // Replaces any selection with the reference and leaves the caret just after
                    // it, e.g. caret 10 and a 5-character result gives caret 15.
                    int selectLoc = txBuffer.SelectionStart;
                    // Replaces any selected text with the chosen reference.
                    txBuffer.SelectedText = lookup.result;
                    txBuffer.SelectionStart = selectLoc + lookup.result.Length;
                    txBuffer.SelectionLength = 0;
                }
                lookup = null;
            }
            catch (System.Exception ex)
            {
                // Reports the error with the class and method name and leaves the dialog open with
                // its text unchanged.
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        // --------------------------------------------------
        private void btImport_Click(object sender, EventArgs e)
        {
            try
            {
                // With existing resources, the user may first pick one. Any other outcome of that
                // picker falls through to the file dialog.
                if (_publishItem != null && _publishItem != null && _publishItem.resources != null && _publishItem.resources.items.Count > 0)
                {
                    // The picker is built from the same gateway, session, service code and publish
                    // item given to SetOptions.
                    Query.PublisherResources lookup = new Query.PublisherResources(_gateway, _userSessionId, _serviceCode, _publishItem, _localization, true);
                    // A pick with an empty code counts as no pick, so the file dialog opens
                    // instead.
                    if (lookup.ShowDialog() == DialogResult.OK && lookup._pubResourceItem != null && lookup._pubResourceItem.code.Length > 0)
                    {
                        if (txBuffer.SelectedText != null)
                        {
                            // Assigning SelectedText inserts the tag at the caret, replacing any
                            // selection.
                            txBuffer.SelectedText = "<ResourceImport=" + lookup._pubResourceItem.code + "/>";
                        }
                        else
                        {
                            txBuffer.Text += "<ResourceImport=" + lookup._pubResourceItem.code + "/>";
                        }
                        // Returning here skips the file dialog once a resource tag has been
                        // inserted.
                        return;
                    }
                }
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                openFileDialog.Title = LanguageTextDefaultGet("DataImport", "Import");
                openFileDialog.Filter = "All files (*.*)|*.*|Text(*.txt)|*.txt|HTML (*.html)|*.html|HTM (*.htm)|*.htm|JavaScript (*.js)|*.js";
                // Proposed as the default name. The first filter entry accepts all files.
                openFileDialog.FileName = "MyText.txt";
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // Surrounding spaces are removed from the chosen path before it is checked and
                // used.
                string fileName = openFileDialog.FileName.Trim();
                // A path that does not exist brings up an error message, and the text is left
                // unchanged.
                if (File.Exists(fileName) == false)
                {
                    MessageBox.Show("Invalid File" + "\r\n" + fileName, "Error");
                    return;
                }
                System.Windows.Forms.DialogResult result;
                // Yes embeds the file as a resource, No asks whether to link or import, and Cancel
                // stops with nothing changed.
                result = MessageBox.Show(LanguageTextDefaultGet("ResourceEmbedConfirm", "Embed as Resource?") + "\r\n\r\n" + fileName, LanguageTextDefaultGet("DataImportContent", ""), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                if (result == DialogResult.No)
                {
                    result = MessageBox.Show("Do you want to create a link to the file instead of importing it?", "Link or Import", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                    // Yes builds a link expression around the local path. No reads the file's
                    // content into the box.
                    if (result == DialogResult.Yes) //Create Link
                    {
                        // Replaces the whole buffer with the link expression rather than inserting
                        // at the caret.
                        txBuffer.Text = "{*Url.Include.File:{*Url.Root}/File/>>" + fileName + "}";
                        // Only informs the user. The link text is already in place.
                        MessageBox.Show("Please note, For this link to work the Jalranex Server must also be able to access this folder." + "\r\n" + "This can be done by creating a folder on the Server that is shared or by using network folders.", "Server File Access", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else //Import
                    {
                        // ReadAllText still honours a UTF byte order mark. Otherwise the system
                        // ANSI code page is used, and the file replaces the whole buffer.
                        txBuffer.Text = File.ReadAllText(fileName, System.Text.Encoding.Default);
                    }
                }
                else //Resource
                {
                    if (_publishItem.resources == null)
                    {
                        // Creates the list on first use so the new resource has somewhere to go.
                        _publishItem.resources = new galrarix.Query.Publish.ResourceList();
                    }
                    galrarix.Query.Publish.ResourceItem res = new galrarix.Query.Publish.ResourceItem();
                    // The resource is filled from the chosen file before it gets its code.
                    res.FileImport("", fileName);
                    // The resource code comes from the file name without its extension, with
                    // invalid characters removed.
                    res.code = galrarix.Library.Strings.CodeGroomForInvalidChars(System.IO.Path.GetFileNameWithoutExtension(fileName));
                    // The resource is added before the picker opens, so it stays in the publish
                    // item even if the picker is cancelled.
                    _publishItem.resources.items.Add(res);
                    // The picker opens again so the user chooses which resource to insert, which
                    // may be the new one or one that already existed.
                    Query.PublisherResources lookup = new Query.PublisherResources(_gateway, _userSessionId, _serviceCode, _publishItem, _localization, true);
                    // Same rule as above: without an OK and a non-empty code, nothing is inserted,
                    // although the new resource stays in the list.
                    if (lookup.ShowDialog() == DialogResult.OK && lookup._pubResourceItem != null && lookup._pubResourceItem.code.Length > 0)
                    {
                        if (txBuffer.SelectedText != null)
                        {
                            txBuffer.SelectedText = "<ResourceImport=" + lookup._pubResourceItem.code + "/>";
                        }
                        else
                        {
                            txBuffer.Text += "<ResourceImport=" + lookup._pubResourceItem.code + "/>";
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        // --------------------------------------------------
        private void btExport_Click(object sender, EventArgs e)
        {
            try
            { 
                // Captions come from the localization key "DataExport" or the default "Export".
                saveFileDialog1.Title = LanguageTextDefaultGet("DataExport", "Export");
                saveFileDialog1.FileName = "MyText.txt";
                // Cancelling the save dialog leaves everything as it was.
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The user may have chosen an existing file. It is removed before the write below.
                string fileName = saveFileDialog1.FileName;
                try
                {
                    // Errors while deleting are ignored. Any real problem surfaces from the write
                    // below.
                    File.Delete(fileName);
                }
                catch { }
                // Writes UTF-16 with a byte order mark.
                File.WriteAllText(fileName, txBuffer.Text, System.Text.Encoding.Unicode);
            }
            catch (System.Exception ex)
            {
                // Failures while writing are reported, and the box text is not affected.
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        // --------------------------------------------------
        private void btGridEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // The grid is built from the box as it stands now, not from _buffer.
                string text = txBuffer.Text;
                galrarix.Query.Data.Results results = new galrarix.Query.Data.Results();
                results.row = new galrarix.Query.Data.RowList();
                galrarix.Query.Data.RowItem item = new galrarix.Query.Data.RowItem();
                // --------------
                MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
                // --------------
                string fieldSeparator = ",";
                // Holds the widest record's field count. It stays -1 when the text has no records.
                int maxCol = -1;
                // Parses the buffer as comma-separated text. Spaces around fields are kept, and
                // empty text yields no rows.
                using (Microsoft.VisualBasic.FileIO.TextFieldParser parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(stream))
                {
                    parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                    // The only delimiter is a comma. The parser's default handling of quoted
                    // fields keeps a comma inside quotes, so a,"b,c" reads as two fields: a and
                    // b,c.
                    parser.SetDelimiters(fieldSeparator);
                    parser.TrimWhiteSpace = false;
                    // Counts records so that the first one can be marked as the header.
                    int r = 0;
                    while (!parser.EndOfData)
                    {
                        r++;
                        string[] fields = parser.ReadFields();
                        // Tracks the widest record, e.g. records of 2 and 5 fields give 5.
                        if (fields.Length > maxCol)
                        {
                            maxCol = fields.Length;
                        }
                        // Each record becomes one row whose cells keep the field order.
                        item = new galrarix.Query.Data.RowItem();
                        foreach (string field in fields)
                        {
                            item.cell.Add(new galrarix.Query.Data.CellItem(field));
                        }
                        // The first record is marked as the header row.
                        if (r == 1)
                        {
                            item.cat = "HEADER";
                        }
                        results.row.Add(item);
                    }
                }
                // Prefix for generated column names. It is also used below for header cells the
                // user left missing.
                string colNamePre = LanguageTextDefaultGet("ChartColumn", "Column") + " ";
                int colNum = maxCol;
                // Leaves spare columns for the user to add data, e.g. 3 fields give 20 columns and
                // 18 fields give 23. With no rows maxCol is -1, which also gives 20.
                if (colNum < 15) { colNum = 20; } else { colNum += 5; }
                for (int c = 1; c <= colNum; c++)
                {
                    // Each column gets a display name and a code, e.g. "Column 1" with "C1", up to
                    // colNum.
                    results.column.Add(new galrarix.Query.Data.ColumnItem(colNamePre + c.ToString(), "C" + c.ToString()));
                }
                // The rows are read back from the same results object after the dialog closes.
                InputValueList lookup = new InputValueList(btGridEdit.Text, results, true, true, _localization);
                // Cancelling the grid leaves the text box unchanged.
                if (lookup.ShowDialog() == DialogResult.OK)
                {
                    int maxRealCol = -1;
                    galrarix.Query.Data.RowItem headerRow = null;
                    // If no row is marked as header after editing, the first row takes that role.
                    if (results.row.items.Count >= 1 && results.row.items[0].cat.Equals("HEADER") == false)
                    {
                        bool headerFound = false;
                        foreach (galrarix.Query.Data.RowItem row in results.row.items)
                        {
                            if (row.cat.Equals("HEADER"))
                            {
                                headerFound = true;
                                break;
                            }
                        }
                        if (headerFound == false)
                        {
                            results.row.items[0].cat = "HEADER";
                        }
                    }
                    // maxRealCol becomes the highest column index holding non-blank text in any
                    // row. Trailing empty grid columns are therefore dropped from the output.
                    foreach (galrarix.Query.Data.RowItem r in results.row.items)
                    {
                        // Only the first row marked HEADER becomes the header. Any later HEADER
                        // rows are skipped by the data loop below and so are dropped from the
                        // output.
                        if (r.cat.Equals("HEADER") && headerRow == null)
                        {
                            headerRow = r;
                        }
                        // Only columns up to colNum are scanned, even if a row holds more cells.
                        for (int c = 0; c < colNum; c++)
                        {
                            // A cell counts as filled only if its formatted text still has
                            // characters after trimming, so cells holding only spaces are treated
                            // as blank.
                            if (c < r.cell.Count && r.cell[c].value != null && galrarix.Library.Strings.FormatObject(r.cell[c].value).Trim().Length > 0 && c > maxRealCol)
                            {
                                maxRealCol = c;
                            }
                        }
                    }
                    // All-blank data still produces one column.
                    if (maxRealCol < 0)
                    {
                        maxRealCol = 0;
                    }
                    string result = "";
                    string useValue = "";
                    string colValue = "";
                    // Fallback that marks the first row as the header when none has been chosen
                    // yet.
                    if (headerRow == null && results.row.items.Count >= 1)
                    {
                        headerRow = results.row.items[0];
                        headerRow.cat = "HEADER";
                    }
                    // With no rows at all, no header line is written and the box ends up empty.
                    if (headerRow != null)
                    {
                        int index = 0;
                        // Writes one name for each column up to maxRealCol, e.g. a maxRealCol of 2
                        // gives three quoted names.
                        for (int c = 0; c <= maxRealCol; c++)
                        {
                            // Fields are joined with " , ", spaces included.
                            if (index > 0) { useValue += " , "; }
                            if (c < headerRow.cell.Count)
                            {
                                colValue = galrarix.Library.Strings.FormatObject(headerRow.cell[c].value);
                            }
                            else
                            {
                                // Header cells missing from a short header row get the generated
                                // column name, e.g. "Column 4" for index 3.
                                colValue = colNamePre + (c + 1).ToString();
                            }
                            // Header names are always quoted. Embedded double quotes become single
                            // quotes so the quoting stays intact.
                            colValue = "\"" + colValue.Replace("\"", "'") + "\"";
                            useValue += colValue;
                            index++;
                        }
                        // The header line ends with "\r\n" like every data line.
                        result = useValue + "\r\n";
                    }
                    // Data rows are written in grid order, with every HEADER row left out.
                    foreach (galrarix.Query.Data.RowItem r in results.row.items)
                    {
                        if (r.cat.Equals("HEADER") == false)
                        {
                            useValue = "";
                            int index = 0;
                            bool addQuotes = false;
                            for (int c = 0; c <= maxRealCol; c++)
                            {
                                if (index > 0) { useValue += " , "; }
                                // A row shorter than maxRealCol is padded with empty values, so
                                // every line has as many fields as the header.
                                if (c < r.cell.Count)
                                {
                                    colValue = galrarix.Library.Strings.FormatObject(r.cell[c].value);
                                }
                                else
                                {
                                    colValue = "";
                                }
                                addQuotes = true;
                                // Whether a column is numeric is read from its header cell.
                                // Columns beyond the end of the header row are always quoted.
                                if (headerRow != null && c < headerRow.cell.Count)
                                {
                                    string buf1 = galrarix.Library.Strings.FormatObject(headerRow.cell[c].value).ToLower();
                                    // A header name containing ::int, ::num, ::dec or ::cur in any
                                    // letter case marks a numeric column whose values are written
                                    // unquoted.
                                    if (buf1.Contains("::int") || buf1.Contains("::num") || buf1.Contains("::dec") || buf1.Contains("::cur"))
                                    {
                                        addQuotes = false;
                                    }
                                }
                                if (addQuotes)
                                {
                                    // Values in text columns go through QuoteProtect with a
                                    // double-quote character.
                                    colValue = galrarix.Library.Data.QuoteProtect(colValue, "\"");
                                }
                                else
                                {
                                    // An unquoted value containing a comma would split into two
                                    // fields, so it is quoted after all.
                                    if (colValue.Contains(","))
                                    {
                                        colValue = galrarix.Library.Data.QuoteProtect(colValue.TrimEnd(), "\""); //If it is intended to be protected by quotes, removing Trailing Spaces will not allow an additional quote to be added
                                    }
                                    else
                                    {
                                        // Trailing spaces are trimmed from bare numeric values.
                                        colValue = colValue.TrimEnd();
                                    }
                                }
                                    useValue += colValue;
                                index++;
                            }
                            // The last row is skipped when nothing remains after removing quotes,
                            // "<null>", commas and spaces, e.g. the grid's empty new row. Blank
                            // rows elsewhere are kept.
                            if (results.row.items.IndexOf(r) != results.row.items.Count - 1 || useValue.Replace("\"", "").Replace("<null>", "").Replace(",", "").Trim().Length != 0)
                            {
                                // Each kept row ends with "\r\n", so the result ends with a line
                                // break.
                                result += useValue + "\r\n";
                            }
                        }
                    }
                    // Collapses doubled spaces around separators back to " , ", e.g. "\"a\"  ,
                    // \"b\"" becomes "\"a\" , \"b\"".
                    result = result.Replace("\"  ,  \"", "\" , \"");
                    result = result.Replace("\"  ,  ", "\" , ");
                    result = result.Replace("\" ,  ", "\" , ").Replace("\" ,  ", "\" , ");
                    // Each replacement runs twice because Replace makes one pass. For example, "
                    // ," followed by five spaces becomes " ," and three spaces after the first
                    // pass, then " , " after the second.
                    result = result.Replace(" ,   ", " , ").Replace(" ,   ", " , ");
                    // The rebuilt text replaces the whole box, which changes _buffer only if OK is
                    // pressed afterwards.
                    txBuffer.Text = result;
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        private void EditText_Load(object sender, EventArgs e)
        {
            try
            {
                // Failures while loading images are swallowed, so the dialog still opens without
                // icons.
                Windows.Library.ImageList.Load(imageListMain);
                // Every button uses keys looked up in the same image list. The icon sits to the
                // right of its caption.
                btExport.ImageList = imageListMain;
                btExport.ImageKey = "Export";
                btExport.ImageAlign = ContentAlignment.MiddleRight;
                btImport.ImageList = imageListMain;
                btImport.ImageKey = "Import";
                btImport.ImageAlign = ContentAlignment.MiddleRight;
                btReference.ImageList = imageListMain;
                btReference.ImageKey = "Attribute";
                btReference.ImageAlign = ContentAlignment.MiddleRight;
                btGridEdit.ImageList = imageListMain;
                btGridEdit.ImageKey = "Column";
                btGridEdit.ImageAlign = ContentAlignment.MiddleRight;
                btCancel.ImageList = imageListMain;
                btCancel.ImageKey = "Delete";
                btCancel.ImageAlign = ContentAlignment.MiddleRight;
                // Repeats the hide because _overrideReference may be set after the constructor ran
                // Display.
                if (_overrideReference == true)
                {
                    btReference.Visible = false;
                }
            }
            catch
            { }
        }
        private void EditText_Shown(object sender, EventArgs e)
        {
            // Applied again here so a value set after construction still takes effect.
            btGridEdit.Visible = _showGridEdit;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the controls. The text box is anchored on all sides so it grows with the form,
        /// and the buttons are anchored to the bottom. The reference button starts hidden, and
        /// Display relies on that. Cancel also carries DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txBuffer = new System.Windows.Forms.TextBox();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.btReference = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.btImport = new System.Windows.Forms.Button();
            this.btExport = new System.Windows.Forms.Button();
            this.btGridEdit = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // txBuffer
            // 
            this.txBuffer.AcceptsReturn = true;
            this.txBuffer.AcceptsTab = true;
            this.txBuffer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txBuffer.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txBuffer.Location = new System.Drawing.Point(3, 2);
            this.txBuffer.MaxLength = 0;
            this.txBuffer.Multiline = true;
            this.txBuffer.Name = "txBuffer";
            this.txBuffer.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txBuffer.Size = new System.Drawing.Size(971, 442);
            this.txBuffer.TabIndex = 0;
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(847, 452);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(117, 32);
            this.btCancel.TabIndex = 4;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(722, 452);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(117, 32);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btReference
            // 
            this.btReference.AccessibleDescription = "DataReferences";
            this.btReference.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btReference.Location = new System.Drawing.Point(15, 452);
            this.btReference.Name = "btReference";
            this.btReference.Size = new System.Drawing.Size(140, 32);
            this.btReference.TabIndex = 5;
            this.btReference.Text = "&Reference";
            this.btReference.UseVisualStyleBackColor = true;
            this.btReference.Visible = false;
            this.btReference.Click += new System.EventHandler(this.btReference_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // btImport
            // 
            this.btImport.AccessibleDescription = "DataImport";
            this.btImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btImport.Location = new System.Drawing.Point(342, 452);
            this.btImport.Name = "btImport";
            this.btImport.Size = new System.Drawing.Size(142, 32);
            this.btImport.TabIndex = 6;
            this.btImport.Text = "File &Import";
            this.btImport.UseVisualStyleBackColor = true;
            this.btImport.Click += new System.EventHandler(this.btImport_Click);
            // 
            // btExport
            // 
            this.btExport.AccessibleDescription = "DataExport";
            this.btExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btExport.Location = new System.Drawing.Point(490, 452);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(140, 32);
            this.btExport.TabIndex = 7;
            this.btExport.Text = "&Export to File";
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new System.EventHandler(this.btExport_Click);
            // 
            // btGridEdit
            // 
            this.btGridEdit.AccessibleDescription = "EntryGridEdit";
            this.btGridEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btGridEdit.Location = new System.Drawing.Point(175, 452);
            this.btGridEdit.Name = "btGridEdit";
            this.btGridEdit.Size = new System.Drawing.Size(158, 32);
            this.btGridEdit.TabIndex = 8;
            this.btGridEdit.Text = "Edit Grid";
            this.btGridEdit.UseVisualStyleBackColor = true;
            this.btGridEdit.Click += new System.EventHandler(this.btGridEdit_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // EditText
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(975, 490);
            this.Controls.Add(this.btGridEdit);
            this.Controls.Add(this.btExport);
            this.Controls.Add(this.btImport);
            this.Controls.Add(this.btReference);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.txBuffer);
            this.Name = "EditText";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Text";
            this.Load += new System.EventHandler(this.EditText_Load);
            this.Shown += new System.EventHandler(this.EditText_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
