/*
 * Hosts an ActiveReports page-report designer in a Windows Forms dialog, with file, export, cancel
 * and close commands. Opening a report passes it through DataSourceInsert, which rewrites the
 * report XML as text so it uses the default data source and data sets held in the public string
 * fields, then reloads it. Every export saves the current designer content to an in-memory XML
 * string and gives it to a Render object configured by RenderGet from _publishItem. Closing the
 * form always copies the designer content into _rdlx; OnExit sets DialogResult to OK and OnCancel
 * sets it to Abort, so the caller can tell the two apart.
 */
using galrarix.Debug;
using galrarix.Library;
using System;
using System.Data;
using System.Linq;
using System.Web;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Configuration;
using GrapeCity.ActiveReports.Design;
using GrapeCity.ActiveReports.Design.Toolbox;

namespace galrarix.AR.Library
{
    public partial class DesignerForm : Form
    {
        /// <summary>
        /// Optional translator for UI text; when null, LanguageTextGet returns its keys unchanged.
        /// </summary>
        Localization _localization;
        /// <summary>
        /// Publish settings; when it or its pageDesigner is null, exports fall back to default
        /// Render options and an empty title and author.
        /// </summary>
        public galrarix.Query.Publish.Item _publishItem;

        /// <summary>
        /// Looks up the display text for a key, or returns the key itself when no localization was
        /// supplied.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        /// <summary>
        /// Without localization, joins the key and p1 with one space; ("A", "B") gives "A B", while
        /// an empty or null p1 leaves just "A", because the leading space is trimmed away.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null) return text + (" " + p1).TrimStart();
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Report XML captured from the designer when the form closes, whether it closed through
        /// Close or Cancel.
        /// </summary>
        public string _rdlx = "";
        /// <summary>
        /// Report XML that OnNew loads as the default template; its ReportParameters, DataSources
        /// and DataSets blocks are copied when the template is declined.
        /// </summary>
        public string _rdlxNewTemplate = "";
        /// <summary>
        /// Data set XML that DataSourceInsert puts first inside the DataSets element.
        /// </summary>
        public string _dataSetsDefault = "";
        /// <summary>
        /// A complete DataSources element that DataSourceInsert writes into the report; any other
        /// data sources are inserted only if it contains a "&lt;/DataSources&gt;" closing tag.
        /// </summary>
        public string _dataSourceDefault = "";
        /// <summary>
        /// Used as the suggested file name in every save-file export dialog, after
        /// CodeGroomForInvalidChars.
        /// </summary>
        public string _titleCode = "";

        /// <summary>
        /// Builds the controls before storing the localization; an error during construction is
        /// logged rather than thrown, which can leave the form partly built.
        /// </summary>
        public DesignerForm(Localization localization)
        {
            try
            {
                InitializeComponent();
                _localization = localization;
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void UnifiedDesignerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the given menu from scratch, so it can be called again without duplicating
        /// entries.
        /// </summary>
        private void CreateFileMenu(ToolStripDropDownItem fileMenu)
        {
            try
            {
                fileMenu.Text = "&" + LanguageTextGet("File");
                fileMenu.DropDownItems.Clear();

                fileMenu.DropDownItems.Add(new ToolStripMenuItem(LanguageTextGet("ButtonNew"), imageListMain.Images["New"], OnNew, Keys.N | Keys.Control));

                fileMenu.DropDownItems.Add(new ToolStripMenuItem(LanguageTextGet("ItemOpen"), imageListMain.Images["FolderOpen"], OnOpen, Keys.O | Keys.Control));

                fileMenu.DropDownItems.Add(new ToolStripSeparator());

                fileMenu.DropDownItems.Add(new ToolStripMenuItem(LanguageTextGet("Save"), imageListMain.Images["Save"], OnSave, Keys.S | Keys.Control));

                fileMenu.DropDownItems.Add(new ToolStripMenuItem(LanguageTextGet("SaveAs"), imageListMain.Images["SaveAs"], OnSaveAs));

                // Clicking the Export parent item itself runs the PDF export, the same as its
                // first sub-item.
                ToolStripMenuItem render = new ToolStripMenuItem(LanguageTextGet("DataExport"), null, OnExportPDF);
                fileMenu.DropDownItems.Add(render);

                render.DropDownItems.Add(LanguageTextGet("FormatPDF"), null, OnExportPDF);
                render.DropDownItems.Add(LanguageTextGet("ExcelWorkbook"), null, OnExportExcel);
                render.DropDownItems.Add(LanguageTextGet("OfficeWord"), null, OnExportWord);
                render.DropDownItems.Add(LanguageTextGet("DataImagesPictures"), null, OnExportImage);
                render.DropDownItems.Add(LanguageTextGet("FormatHTML"), null, OnExportHtml);

                fileMenu.DropDownItems.Add(new ToolStripSeparator());

                // Cancel and Close are added as ToolStripButtons inside the drop-down rather than
                // as menu items.
                fileMenu.DropDownItems.Add(new ToolStripButton(LanguageTextGet("ButtonCancel"), null, OnCancel));

                fileMenu.DropDownItems.Add(new ToolStripSeparator());

                fileMenu.DropDownItems.Add(new ToolStripButton(LanguageTextGet("ButtonClose"), null, OnExit));
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns a strip with Close, New, Open, Save and Cancel, in that order; on failure the
        /// error is logged and an empty strip is returned, so callers always receive a ToolStrip.
        /// </summary>
        private ToolStrip CreateReportToolbar()
        {
            try
            {
                ToolStripButton btnExit = new ToolStripButton(LanguageTextGet("ButtonClose")); btnExit.Click += this.OnExit;
                ToolStripButton btnCancel = new ToolStripButton(LanguageTextGet("ButtonCancel")); btnCancel.Click += this.OnCancel;
                ToolStripItem[] items = new ToolStripItem[]
                    {
                        btnExit,
                        CreateToolStripButton(LanguageTextGet("ButtonNew"),    imageListMain.Images["New"],    this.OnNew,   LanguageTextGet("ButtonNew")),
                        CreateToolStripButton(LanguageTextGet("ItemOpen"), imageListMain.Images["FolderOpen"], this.OnOpen, LanguageTextGet("ItemOpen")),
                        CreateToolStripButton(LanguageTextGet("Save"),     imageListMain.Images["Save"],    this.OnSave,   LanguageTextGet("Save")),
                        btnCancel
                    };

                return new ToolStrip(items);

            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return new ToolStrip();
            }
        }

        /// <summary>
        /// Saves the designer to XML, makes the default data source and data sets part of the
        /// report by string replacement, and reloads the result; returns false only if an exception
        /// occurs.
        /// </summary>
        private bool DataSourceInsert()
        {
            try
            {
                System.IO.MemoryStream ms = new MemoryStream();
                reportdesigner.SaveReport(ms);

                string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray());
                // Removes a literal "???" prefix in front of the root element or the XML
                // declaration before the text is edited.
                xml = xml.Replace("???<Report xmlns", "<Report xmlns");
                xml = xml.Replace("???<?xml version", "<?xml version");

                string xmlContent, xmlBlock;
                bool foundDataSets = false;
                bool foundDataSources = false;

                string dataSourcesReports = "";
                string dataSetsReports = "";
                bool modifyQ001 = false;

                // A case-insensitive search for the default data source definition; only when it
                // is missing are the report's other data sources and data sets collected to be
                // kept.
                if (!xml.ToLower().Contains("<DataSource Name=\"Jalranex\"".ToLower()))
                {
                    System.Windows.Forms.MessageBox.Show("This Report does not contain any DataSource References to Jalranex\r\nThe Jalranex DataSource will be added.", "DataSource", System.Windows.Forms.MessageBoxButtons.OK);

                    // Collect the report's other data sources and data sets to keep them beside the default
                    {
                        // Works on a copy so that blocks can be removed one by one without
                        // altering xml, which is still edited below.
                        string xml10 = xml;
                        for (int i = 1; i <= 20; i++)
                        {
                            // Each found block is removed from the copy so the next FindBlock call
                            // reaches the next one; at most 20 data sources are examined, and any
                            // that are not the default are kept and also turn off the Q001
                            // renaming below.
                            if (!Strings.FindBlock("<DataSource Name", "</DataSource>", ref xml10, out xmlBlock, out xmlContent)) break;
                            xml10 = xml10.Replace(xmlBlock, "");
                            if (!xmlBlock.ToLower().Contains("=\"Jalranex\"".ToLower()))
                            {
                                modifyQ001 = true;
                                dataSourcesReports += xmlBlock + "\r\n";
                            }
                        }

                        // At most 150 data sets are examined; those whose DataSourceName is not
                        // the default are kept, and those bound to the default are dropped because
                        // _dataSetsDefault replaces them.
                        for (int i = 1; i <= 150; i++)
                        {
                            if (!Strings.FindBlock("<DataSet Name", "</DataSet>", ref xml10, out xmlBlock, out xmlContent)) break;
                            xml10 = xml10.Replace(xmlBlock, "");

                            if (!xmlBlock.ToLower().Contains("<DataSourceName>Jalranex</DataSourceName>".ToLower()))
                            {
                                dataSetsReports += xmlBlock + "\r\n";
                            }
                        }
                    }
                }

                string dataSourceDefault = _dataSourceDefault;
                // Kept data sources go just before the closing tag of the default element; when
                // the default name was already present, nothing was collected and the existing
                // DataSources block is replaced by the default alone.
                if (dataSourcesReports.Length > 0) dataSourceDefault = dataSourceDefault.Replace("</DataSources>", dataSourcesReports + "</DataSources>");

                if (Strings.FindBlock("<DataSets>", "</DataSets>", ref xml, out xmlBlock, out xmlContent))
                {
                    // The whole DataSets element is replaced by the default data sets followed by
                    // the kept ones.
                    xml = xml.Replace(xmlBlock, "<DataSets>" + "\r\n" + _dataSetsDefault + dataSetsReports + "\r\n" + "</DataSets>" + "\r\n");
                    foundDataSets = true;
                }

                if (Strings.FindBlock("<DataSources>", "</DataSources>", ref xml, out xmlBlock, out xmlContent))
                {
                    xml = xml.Replace(xmlBlock, dataSourceDefault);
                    foundDataSources = true;
                }

                // When the report had neither element, both are inserted right after </Body>; if
                // there is no </Body> either, nothing is added.
                if (!foundDataSets && !foundDataSources)
                {
                    xml = xml.Replace("</Body>", "</Body>" + "\r\n" + dataSourceDefault + "\r\n" + "<DataSets>" + "\r\n" + _dataSetsDefault + dataSetsReports + "\r\n" + "</DataSets>" + "\r\n");
                }

                // Runs only when no other data source was kept and no element names Q001 yet; each
                // DataSetName, up to 20, is then pointed at Q001.
                if (!modifyQ001 && !xml.Contains("<DataSetName>Q001</DataSetName>"))
                {
                    for (int i = 0; i < 20; i++)
                    {
                        if (!Strings.FindBlock("<DataSetName>", "</DataSetName>", ref xml, out xmlBlock, out xmlContent)) break;
                        // The replacement uses a "[_" marker so FindBlock cannot match the
                        // rewritten element again; for example, <DataSetName>Sales</DataSetName>
                        // becomes the marker form, and the line after the loop turns every marker
                        // back into <DataSetName>Q001</DataSetName>.
                        xml = xml.Replace(xmlBlock, "[_DataSetName>Q001</DataSetName>");
                    }
                    xml = xml.Replace("[_DataSetName>Q001</DataSetName>", "<DataSetName>Q001</DataSetName>");
                }

                // Load
                ((PageReport)reportdesigner.Report).ConfigurationProvider = new PrivateConfig();
                // Starts an empty page report before loading the rewritten XML into the designer
                // from a UTF-8 stream.
                reportdesigner.NewReport(DesignerReportType.Page);
                reportdesigner.LoadReport(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));

                System.GC.Collect();

                return true;
            }
            catch (Exception ex)
            {
                // The caller, OnOpen, reacts to false by telling the user that the file could not
                // be given a data source.
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Does nothing when ConfirmSaveChanges returns false, which happens only when the user
        /// chooses Cancel.
        /// </summary>
        private void OnNew(object sender, EventArgs e)
        {
            try
            {
                if (ConfirmSaveChanges())
                {
                    // Adds the LocateDataSource handler again on each run of New.
                    reportdesigner.LocateDataSource += new LocateDataSourceEventHandler(this.reportdesigner_LocateDataSource);

                    reportdesigner.NewReport(DesignerReportType.Page);

                    if (MessageBox.Show("Use the default Report Template?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // Yes loads _rdlxNewTemplate as it stands; No starts from a blank page
                        // report and copies only the template's data pieces into it.
                        reportdesigner.LoadReport(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(_rdlxNewTemplate)));
                    }
                    else
                    {
                        System.IO.MemoryStream ms = new MemoryStream();
                        reportdesigner.SaveReport(ms);

                        string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                        string xmlContent;
                        string xmlBlock;

                        // Block order matters: ReportParameters goes after </Body> first,
                        // DataSources then goes after </Body> ahead of it, and DataSets goes after
                        // </DataSources>, giving Body, DataSources, DataSets, ReportParameters.
                        // DataSets is inserted only when a </DataSources> tag exists by then.
                        if (Strings.FindBlock("<ReportParameters>", "</ReportParameters>", ref _rdlxNewTemplate, out xmlBlock, out xmlContent))
                        {
                            xml = xml.Replace("</Body>", "</Body>" + "\r\n" + xmlBlock + "\r\n");
                        }
                        if (Strings.FindBlock("<DataSources>", "</DataSources>", ref _rdlxNewTemplate, out xmlBlock, out xmlContent))
                        {
                            xml = xml.Replace("</Body>", "</Body>" + "\r\n" + xmlBlock + "\r\n");
                        }
                        if (Strings.FindBlock("<DataSets>", "</DataSets>", ref _rdlxNewTemplate, out xmlBlock, out xmlContent))
                        {
                            xml = xml.Replace("</DataSources>", "</DataSources>" + "\r\n" + xmlBlock + "\r\n");
                        }

                        reportdesigner.LoadReport(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Lets the designer open a file, then always passes the loaded report through
        /// DataSourceInsert.
        /// </summary>
        private void OnOpen(object sender, EventArgs e)
        {
            try
            {
                if (ConfirmSaveChanges())
                {
                    reportdesigner.ExecuteAction(DesignerAction.Open);

                    // If Data Source is referenced within the Report then it is inserted
                    if (!DataSourceInsert())
                    {
                        System.Windows.Forms.MessageBox.Show("Looks like this file xml is not valid or is corrupt because the Data Source could not be set" + "\r\n" + "Please exit the designer and clear this design", "Error", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void OnSave(object sender, EventArgs e)
        {
            reportdesigner.ExecuteAction(DesignerAction.Save);
        }

        /// <summary>
        /// Copies all export options from _publishItem.pageDesigner when both are set; any
        /// exception yields a Render with default options instead of failing the export.
        /// </summary>
        private Render RenderGet()
        {
            try
            {
                Render render = new Render();
                if (_publishItem != null && _publishItem.pageDesigner != null)
                {
                    render._optionPassword = _publishItem.pageDesigner.password;
                    render._optionAllowEdit = _publishItem.pageDesigner.allowEdit;
                    render._optionAllowPrint = _publishItem.pageDesigner.allowPrint;
                    render._optionAutoHeight = _publishItem.pageDesigner.autoHeight;
                    render._optionShowGrid = _publishItem.pageDesigner.showGrid;
                    render._optionMultipleSheets = _publishItem.pageDesigner.multipleSheets;
                    render._optionUseXlsx = _publishItem.pageDesigner.useXlsx;
                    render._optionUseDocx = _publishItem.pageDesigner.useDocx;
                    render._optionSheetName = _publishItem.pageDesigner.sheetName;
                    render._optionCompanyName = _publishItem.pageDesigner.companyName;
                    render._optionCompatibility = _publishItem.pageDesigner.compatibility;
                    render._optionWordFormat = _publishItem.pageDesigner.wordFormat;
                }
                return render;
            }
            catch
            {
                return new Render();
            }
        }

        /// <summary>
        /// Exports the current designer content as it stands, including unsaved changes, because it
        /// is serialized from the designer rather than read from disk.
        /// </summary>
        private void OnExportPDF(object sender, System.EventArgs e)
        {
            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Title = LanguageTextGet("DataExport");
                    saveFileDialog.Filter = "pdf files|*.pdf";
                    saveFileDialog.DefaultExt = ".pdf";

                    saveFileDialog.FileName = Strings.CodeGroomForInvalidChars(_titleCode);
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        MemoryStream ms = new MemoryStream();
                        reportdesigner.SaveReport(ms);

                        string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                        Render render = RenderGet();
                        // _publishItem may be null. Title and author are then left empty.
                        render.ConvertToPdfAsFile(xml, _publishItem != null ? _publishItem.title : "", _publishItem != null ? _publishItem.author : "", "", "", saveFileDialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void OnExportWord(object sender, System.EventArgs e)
        {
            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Title = LanguageTextGet("DataExport");
                    // The publish setting only chooses which format the dialog offers first; the
                    // extension actually chosen decides the output format.
                    if (_publishItem != null && _publishItem.pageDesigner != null && _publishItem.pageDesigner.useDocx)
                    {
                        saveFileDialog.Filter = "docx |*.docx|doc |*.doc";
                        saveFileDialog.DefaultExt = ".docx";
                    }
                    else
                    {
                        saveFileDialog.Filter = "doc |*.doc|docx |*.docx";
                        saveFileDialog.DefaultExt = ".doc";
                    }

                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    saveFileDialog.FileName = Strings.CodeGroomForInvalidChars(_titleCode);

                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        MemoryStream ms = new MemoryStream();
                        reportdesigner.SaveReport(ms);

                        string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                        Render render = RenderGet();
                        // Any name not ending in .doc, in any letter case, gives docx: "r.DOC"
                        // gives false, while "r.docx" gives true.
                        render._optionUseDocx = !saveFileDialog.FileName.ToLower().EndsWith(".doc");
                        render.ConvertToWordAsFile(xml, _publishItem != null ? _publishItem.title : "", _publishItem != null ? _publishItem.author : "", saveFileDialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Uses multiple sheets when the publish settings ask for it; otherwise asks the user,
        /// where Yes means multiple sheets, No means one sheet and Cancel ends the export before
        /// any dialog appears.
        /// </summary>
        private void OnExportExcel(object sender, System.EventArgs e)
        {
            try
            {
                bool multipleSheets = _publishItem != null && _publishItem.pageDesigner != null && _publishItem.pageDesigner.multipleSheets;

                if (!multipleSheets)
                {
                    DialogResult dialogResult = MessageBox.Show(LanguageTextGet("ExcelSheetCreateMuliple"), LanguageTextGet("ExcelWorkbook"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    if (dialogResult == DialogResult.Cancel) return;

                    if (dialogResult == DialogResult.No)
                    {
                        multipleSheets = false;
                    }
                    else
                    {
                        multipleSheets = true;
                    }
                }

                using (SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Title = LanguageTextGet("DataExport"),
                    Filter = "xlsx |*.xlsx|xls |*.xls"
                })
                {
                    if (_publishItem != null && _publishItem.pageDesigner != null && _publishItem.pageDesigner.useXlsx)
                    {
                        saveFileDialog.DefaultExt = ".xlsx";
                    }
                    else
                    {
                        saveFileDialog.DefaultExt = ".xls";
                    }

                    saveFileDialog.FileName = Strings.CodeGroomForInvalidChars(_titleCode);
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        MemoryStream ms = new MemoryStream();
                        reportdesigner.SaveReport(ms);

                        string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                        Render render = RenderGet();
                        // As with Word, the chosen extension wins over the setting: "r.xls" gives
                        // false and "r.xlsx" gives true, because ".xlsx" does not end with ".xls".
                        render._optionUseXlsx = !saveFileDialog.FileName.ToLower().EndsWith(".xls");
                        render.ConvertToExcelAsFile(xml, _publishItem != null ? _publishItem.title : "", _publishItem != null ? _publishItem.author : "", multipleSheets, saveFileDialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    
        /// <summary>
        /// Saves the report as a TIFF image file; the Render options from RenderGet are not passed
        /// any title or author here.
        /// </summary>
        private void OnExportImage(object sender, System.EventArgs e)
        {
            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Title = LanguageTextGet("DataExport");
                    saveFileDialog.Filter = "tiff |*.tiff";
                    saveFileDialog.DefaultExt = ".tiff";

                    saveFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                    saveFileDialog.FileName = Strings.CodeGroomForInvalidChars(_titleCode);

                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        MemoryStream ms = new MemoryStream();
                        reportdesigner.SaveReport(ms);

                        string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                        Render render = RenderGet();

                        render.ConvertToImageAsFile(xml, saveFileDialog.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Writes HTML output into a folder the user picks, with Index.html as the main page; the
        /// HTML text returned through the out parameter is discarded.
        /// </summary>
        private void OnExportHtml(object sender, System.EventArgs e)
        {
            try
            {
                folderBrowserDialog1.Description = LanguageTextGet("DataExport") + " HTML";
                folderBrowserDialog1.RootFolder = Environment.SpecialFolder.Personal;

                folderBrowserDialog1.ShowNewFolderButton = true;

                if (folderBrowserDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                string folderPathOutput = folderBrowserDialog1.SelectedPath;

                MemoryStream ms = new MemoryStream();
                reportdesigner.SaveReport(ms);

                string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray());

                Render render = RenderGet();

                string htmlTextOutNotUsed;
                render.ConvertToHml(xml, "", folderPathOutput, true, true, "", "", "", "", "Index.html", out htmlTextOutNotUsed);

            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens help for the page layout topic; any error is ignored so that help cannot interrupt
        /// the designer.
        /// </summary>
        private void OnHelp(object sender, System.EventArgs e)
        {
            try
            {
                galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryPublishLayout, "page");
            }
            catch
            {
            }

        }

        private void OnSaveAs(object sender, EventArgs e)
        {
            reportdesigner.ExecuteAction(DesignerAction.Save);
        }

        /// <summary>
        /// The OK result together with the _rdlx captured on closing lets the caller accept the
        /// edited report.
        /// </summary>
        private void OnExit(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void OnCancel(object sender, EventArgs e)
        {
            // Asks for confirmation only when there are unsaved changes; declining keeps the form
            // open.
            if (reportdesigner.IsDirty) if (MessageBox.Show(LanguageTextGet("ConfirmContinue"), LanguageTextGet("ButtonCancel"), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.OK) return;

            this.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.Close();
        }

        /// <summary>
        /// Returns false only when the user cancels; No, a declined save dialog and any logged
        /// exception all return true, so the caller goes on and the changes are lost.
        /// </summary>
        private bool ConfirmSaveChanges()
        {
            try
            {
                if (reportdesigner.IsDirty)
                {
                    DialogResult answer = System.Windows.Forms.MessageBox.Show("Report has been changed. Do you wish to save it?", "", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
                    if (answer == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return false;
                    }
                    else if (answer == System.Windows.Forms.DialogResult.Yes)
                    {
                        using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                        {
                            saveFileDialog.Filter = "rdlx files|*.rdlx";
                            saveFileDialog.DefaultExt = ".rdlx";

                            // The dialog starts two folders above the executable's own folder,
                            // because the first Parent of the executable path is that folder.
                            saveFileDialog.InitialDirectory = new System.IO.DirectoryInfo(System.Windows.Forms.Application.ExecutablePath).Parent.Parent.Parent.FullName;

                            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // Saves straight to the chosen file rather than through the
                                // designer's Save action.
                                reportdesigner.SaveReport(new FileInfo(saveFileDialog.FileName));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Walks the list from last to first, joining each strip to the same row of the top panel.
        /// </summary>
        private void AppendToolStrips(int row, IList<ToolStrip> toolStrips)
        {
            ToolStripPanel panel = toolStripContainer1.TopToolStripPanel;

            for (int i = toolStrips.Count; --i >= 0;)
            {
                panel.Join(toolStrips[i], row);
            }
        }

        /// <summary>
        /// Shows only the image; the text stays available as the tooltip.
        /// </summary>
        private static ToolStripButton CreateToolStripButton(string text, Image image, EventHandler handler, string toolTip)
        {
            return new ToolStripButton(text, image, handler)
            {
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                ToolTipText = toolTip,
                DoubleClickEnabled = true
            };
        }

        private void reporttoolbox_ToolClick(object sender, ToolClickEventArgs e)
        {

        }

        /// <summary>
        /// Runs on every close, including Close and Cancel, so _rdlx always holds the last designer
        /// content; a failure is logged and leaves _rdlx unchanged.
        /// </summary>
        private void DesignerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                System.IO.MemoryStream ms = new MemoryStream();
                reportdesigner.SaveReport(ms);
                _rdlx = System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        /// <summary>
        /// Forces a garbage collection each time the designer passes validation; any error is
        /// ignored.
        /// </summary>
        private void reportdesigner_Validated(object sender, EventArgs e)
        {
            try
            {
                GC.Collect();
            }
            catch { }
        }

        #region components

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the designer and report explorer directly as well as the components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && reportdesigner != null)
            {
                reportdesigner.Dispose();
            }
            if (disposing && reportExplorer != null)
            {
                reportExplorer.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Builds nested split panels: the tool strip area above, then the toolbox, then the
        /// designer beside the report explorer stacked over a property grid that the designer
        /// drives.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesignerForm));
            toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            MainContainer = new System.Windows.Forms.SplitContainer();
            bodyContainer = new System.Windows.Forms.SplitContainer();
            reporttoolbox = new GrapeCity.ActiveReports.Design.Toolbox.Toolbox();
            designerexplorerpropertygridContainer = new System.Windows.Forms.SplitContainer();
            reportdesigner = new GrapeCity.ActiveReports.Design.Designer();
            reportpropertyGrid = new System.Windows.Forms.PropertyGrid();
            explorerpropertygridContainer = new System.Windows.Forms.SplitContainer();
            reportExplorer = new GrapeCity.ActiveReports.Design.ReportExplorer.ReportExplorer();
            folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            imageListMain = new System.Windows.Forms.ImageList(components);
            toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)MainContainer).BeginInit();
            MainContainer.Panel1.SuspendLayout();
            MainContainer.Panel2.SuspendLayout();
            MainContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)bodyContainer).BeginInit();
            bodyContainer.Panel1.SuspendLayout();
            bodyContainer.Panel2.SuspendLayout();
            bodyContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)reporttoolbox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)designerexplorerpropertygridContainer).BeginInit();
            designerexplorerpropertygridContainer.Panel1.SuspendLayout();
            designerexplorerpropertygridContainer.Panel2.SuspendLayout();
            designerexplorerpropertygridContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)explorerpropertygridContainer).BeginInit();
            explorerpropertygridContainer.Panel1.SuspendLayout();
            explorerpropertygridContainer.Panel2.SuspendLayout();
            explorerpropertygridContainer.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            resources.ApplyResources(toolStripContainer1, "toolStripContainer1");
            toolStripContainer1.Name = "toolStripContainer1";

            resources.ApplyResources(MainContainer, "MainContainer");
            MainContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            MainContainer.Name = "MainContainer";
            MainContainer.Panel1.Controls.Add(toolStripContainer1);
            MainContainer.Panel2.Controls.Add(bodyContainer);

            resources.ApplyResources(bodyContainer, "bodyContainer");
            bodyContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            bodyContainer.Name = "bodyContainer";
            bodyContainer.Panel1.Controls.Add(reporttoolbox);
            bodyContainer.Panel2.Controls.Add(designerexplorerpropertygridContainer);

            reporttoolbox.DesignerHost = null;
            resources.ApplyResources(reporttoolbox, "reporttoolbox");
            reporttoolbox.Name = "reporttoolbox";
            reporttoolbox.ToolClick += new System.EventHandler<GrapeCity.ActiveReports.Design.Toolbox.ToolClickEventArgs>(reporttoolbox_ToolClick);

            resources.ApplyResources(designerexplorerpropertygridContainer, "designerexplorerpropertygridContainer");
            designerexplorerpropertygridContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            designerexplorerpropertygridContainer.Name = "designerexplorerpropertygridContainer";
            designerexplorerpropertygridContainer.Panel1.Controls.Add(reportdesigner);
            designerexplorerpropertygridContainer.Panel2.Controls.Add(explorerpropertygridContainer);

            resources.ApplyResources(reportdesigner, "reportdesigner");
            reportdesigner.IsDirty = false;
            reportdesigner.LockControls = false;
            reportdesigner.Name = "reportdesigner";
            reportdesigner.PreviewPages = 10;
            reportdesigner.PromptUser = true;
            reportdesigner.PropertyGrid = reportpropertyGrid;
            reportdesigner.ReportPartsDirectory = "C:\\Users\\jdoe\\Documents\\GrapeCity Reports Library";
            reportdesigner.ReportTabsVisible = true;
            reportdesigner.ShowDataSourceIcon = true;
            reportdesigner.Toolbox = null;
            reportdesigner.ToolBoxItem = null;
            reportdesigner.Validated += new System.EventHandler(reportdesigner_Validated);

            resources.ApplyResources(reportpropertyGrid, "reportpropertyGrid");
            reportpropertyGrid.LineColor = System.Drawing.SystemColors.ControlDark;
            reportpropertyGrid.Name = "reportpropertyGrid";

            resources.ApplyResources(explorerpropertygridContainer, "explorerpropertygridContainer");
            explorerpropertygridContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            explorerpropertygridContainer.Name = "explorerpropertygridContainer";
            explorerpropertygridContainer.Panel1.Controls.Add(reportExplorer);
            explorerpropertygridContainer.Panel2.Controls.Add(reportpropertyGrid);

            resources.ApplyResources(reportExplorer, "reportExplorer");
            reportExplorer.Name = "reportExplorer";
            reportExplorer.ReportDesigner = null;

            imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(imageListMain, "imageListMain");
            imageListMain.TransparentColor = System.Drawing.Color.Transparent;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(MainContainer);
            Name = "DesignerForm";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(DesignerForm_FormClosing);
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(UnifiedDesignerForm_FormClosed);
            Load += new System.EventHandler(UnifiedDesignerForm_Load);
            toolStripContainer1.ResumeLayout(false);
            toolStripContainer1.PerformLayout();
            MainContainer.Panel1.ResumeLayout(false);
            MainContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)MainContainer).EndInit();
            MainContainer.ResumeLayout(false);
            bodyContainer.Panel1.ResumeLayout(false);
            bodyContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)bodyContainer).EndInit();
            bodyContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)reporttoolbox).EndInit();
            designerexplorerpropertygridContainer.Panel1.ResumeLayout(false);
            designerexplorerpropertygridContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)designerexplorerpropertygridContainer).EndInit();
            designerexplorerpropertygridContainer.ResumeLayout(false);
            explorerpropertygridContainer.Panel1.ResumeLayout(false);
            explorerpropertygridContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)explorerpropertygridContainer).EndInit();
            explorerpropertygridContainer.ResumeLayout(false);

            ResumeLayout(false);
        }

        private SplitContainer MainContainer;
        private ToolStripContainer toolStripContainer1;
        private SplitContainer bodyContainer;
        private Toolbox reporttoolbox;
        private SplitContainer designerexplorerpropertygridContainer;
        /// <summary>
        /// Every command, export and the closing handler works on the report held by this designer.
        /// </summary>
        private Designer reportdesigner;
        private SplitContainer explorerpropertygridContainer;
        private GrapeCity.ActiveReports.Design.ReportExplorer.ReportExplorer reportExplorer;
        private PropertyGrid reportpropertyGrid;
        private FolderBrowserDialog folderBrowserDialog1;
        private ImageList imageListMain;

        #endregion

    }

}
