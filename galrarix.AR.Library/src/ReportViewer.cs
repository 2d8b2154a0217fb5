/*
 * Shows an RDLX page report in an ActiveReports viewer window and offers a right-click menu for
 * filtering, refreshing, exporting and creating a desktop shortcut. The constructor stores the
 * report definition and its metadata. Load sets the icon, caption and translation. Shown builds
 * the context menu once, then parses the RDLX text into a PageReport and loads it into the viewer.
 * Each export handler asks for a target and then builds a Render through RenderGet, which copies
 * the public _option fields, so those fields must be set before the user picks an export.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GrapeCity.ActiveReports;
using GrapeCity.ActiveReports.Document;
using GrapeCity.ActiveReports.Export.Pdf;
using GrapeCity.ActiveReports.Export.Pdf.Section;
using GrapeCity.ActiveReports.Export.Image;
using GrapeCity.ActiveReports.Export.Word.Section;

using galrarix.Query.Command;
using galrarix.Types;


namespace galrarix.AR.Library
{
    /// <summary>
    /// Form hosting the viewer; most handlers catch their exceptions and report them through the
    /// shared error log instead of letting them escape to the message loop.
    /// </summary>
    public class ReportViewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Stays null with the parameterless constructor, in which case LanguageTextGet returns the
        /// keys unchanged.
        /// </summary>
        Localization _localization = null;


        /// <summary>
        /// Only its filter is read, in Shown, to decide whether the Filter menu entry appears.
        /// </summary>
        public galrarix.Query.Command.Item _queryItem;

        /// <summary>
        /// Report definition text; it is parsed for display and is also passed to every Render
        /// conversion, so exports re-render from this text rather than from the document shown in
        /// the viewer.
        /// </summary>
        public string _rdlx = "";
        /// <summary>
        /// An empty title is replaced by _uniqueCode on Load; the result is the caption, the export
        /// title and the shortcut name.
        /// </summary>
        public string _title = "";
        public string _author = "";
        /// <summary>
        /// Initial file name offered in every save dialog.
        /// </summary>
        public string _saveAsFileName = "";
        /// <summary>
        /// Placed after /publisherViewer on the desktop shortcut's command line.
        /// </summary>
        public string _uniqueCode = "";
        /// <summary>
        /// When true, the Filter entry is left out even if visible filter items exist.
        /// </summary>
        public bool _suppressFilterRetry = false;

        /// <summary>
        /// Read by RenderGet at each export, so a change made after the form is shown applies to
        /// the next export.
        /// </summary>
        public string _optionPassword = "";
        public bool _optionAllowEdit = true;
        public bool _optionAllowPrint = true;
        public bool _optionShowGrid = true;
        public bool _optionAutoHeight = true;

        
        /// <summary>
        /// When true, Excel export uses multiple sheets without asking; when false, the user is
        /// asked each time.
        /// </summary>
        public bool _optionMultipleSheets = false;
        
        /// <summary>
        /// These choose which extension is listed first and used as the default in the save
        /// dialogs; the extension of the chosen file then overrides the value on the Render.
        /// </summary>
        public bool _optionUseXlsx = true;
        public bool _optionUseDocx = true;

        public string _optionSheetName = "";
        public string _optionCompanyName = "";
        public string _optionCompatibility = "";
        public string _optionWordFormat = "";




        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            else return _localization.GetText(text);
        }
        /// <summary>
        /// Without localization, p1 is appended after a space that TrimStart drops when p1 is empty
        /// or null: ("Saved","a.pdf") gives "Saved a.pdf", ("Saved","") gives "Saved".
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null) return text + (" " + p1).TrimStart();
            else return _localization.GetText(text, p1);
        }

        public ReportViewer()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stores the arguments only; nothing is parsed or loaded until Shown.
        /// </summary>
        public ReportViewer(Localization localization, galrarix.Query.Command.Item queryItem, string rdlx, string uniqueCode, string title, string author, string saveAsFileName)
        {
            InitializeComponent();
            _localization = localization;

            _rdlx = rdlx;
            _title = title;
            _author = author;
            _queryItem = queryItem;
            _saveAsFileName = saveAsFileName;
            _uniqueCode = uniqueCode;
        }
        private void ReportViewer_Load(object sender, EventArgs e)
        {
            try
            {
                this.Icon = galrarix.Library.Icons.GetIcon("Form_Blue");

                // Falls back to the unique code so the caption and shortcut name are never blank.
                if (_title.Length == 0)
                {
                    _title = _uniqueCode;
                }
                this.Text = _title;


                // Translates the form's controls through the localization object.
                _localization.TranslateWinForm(this, null);

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Subscribed in Shown but supplies no data, so the report must resolve its own data
        /// sources.
        /// </summary>
        private void reportdesigner_LocateDataSource(object sender, LocateDataSourceEventArgs args)
        {
        }

        /// <summary>
        /// Guards Shown so the menu is built, the report loaded and the LocateDataSource handler
        /// subscribed only once per form instance.
        /// </summary>
        bool _shownDone = false;
        private void ReportViewer_Shown(object sender, EventArgs e)
        {
            try
            {
                if (_shownDone) return; _shownDone = true;
                this.viewer1.LocateDataSource += new GrapeCity.ActiveReports.LocateDataSourceEventHandler(this.reportdesigner_LocateDataSource);


                // Replaces any existing viewer context menu; entries appear in the order they are
                // added below.
                viewer1.ContextMenu = new ContextMenu();

                
                
                // Any failure while inspecting the filter, such as a null _queryItem, is swallowed
                // so that the rest of the menu is still built.
                try
                {
                    bool existsFooter = false;
                    // The Filter entry is offered only when at least one filter item is neither hidden
                    // nor an active sub-query; a null filter or an empty item list
                    // leaves it out.
                    if (_queryItem.filter != null && _queryItem.filter.items.Count > 0)
                    {
                        foreach (FilterItem filterItem in _queryItem.filter.items)
                        {
                            // The two nested ifs act as one AND: the item must not be hidden and
                            // must not be an active sub-query.
                            if (filterItem.attributes.behaviour != FilterBehaviour.Hide)
                            if (!filterItem.attributes.SubQueryActive())
                            {
                                existsFooter = true;
                                break;
                            }
                        }
                    }
                    if (existsFooter)
                    {
                        if (!_suppressFilterRetry)
                        {
                            MenuItem menuItemFilter = new MenuItem(LanguageTextGet("Filter"), new System.EventHandler(this.OnFilter));
                            viewer1.ContextMenu.MenuItems.Add(menuItemFilter);
                        }
                    }
                }
                catch
                {
                }

                MenuItem menuItemRefresh= new MenuItem(LanguageTextGet("RefreshDisplay"), new System.EventHandler(this.OnRefresh));
                viewer1.ContextMenu.MenuItems.Add(menuItemRefresh);
                
                // Parent entry whose submenu lists PDF, Excel, Word, TIFF image and HTML in that
                // order.
                MenuItem menuItemSaveAs = new MenuItem(LanguageTextGet("SaveAs"), new System.EventHandler(this.OnExportPDF));
                menuItemSaveAs.MenuItems.Add(LanguageTextGet("FormatPDF"), new System.EventHandler(this.OnExportPDF)); ;
                menuItemSaveAs.MenuItems.Add(LanguageTextGet("ExcelWorkbook"), new System.EventHandler(this.OnExportExcel)); ;
                menuItemSaveAs.MenuItems.Add(LanguageTextGet("OfficeWord"), new System.EventHandler(this.OnExportWord)); ;
                menuItemSaveAs.MenuItems.Add(LanguageTextGet("DataImagesPictures"), new System.EventHandler(this.OnExportImage));
                menuItemSaveAs.MenuItems.Add(LanguageTextGet("FormatHTML"), new System.EventHandler(this.OnExportHtml));
                viewer1.ContextMenu.MenuItems.Add(menuItemSaveAs);

                
                MenuItem menuItemDesktopShortcut = new MenuItem(LanguageTextGet("WindowsDesktopShortcutCreate"), new System.EventHandler(this.OnDesktopShortCut));
                viewer1.ContextMenu.MenuItems.Add(menuItemDesktopShortcut);


                // Processes pending window messages so the form can paint before the possibly slow
                // report parse.
                System.Windows.Forms.Application.DoEvents();

                // The configuration provider is set on the report before the PageDocument is built
                // from it.
                PageReport report = new PageReport(new StringReader(_rdlx));
                report.ConfigurationProvider = new PrivateConfig();
                PageDocument document = new PageDocument(report);

                // Load the report into the control.
                this.viewer1.LoadDocument(document);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        #region MainFormMenu
        /// <summary>
        /// Closing with Retry distinguishes a filter request from an ordinary close of the viewer.
        /// </summary>
        private void OnFilter(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.Retry;
                this.Close();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        
        private void OnRefresh(object sender, EventArgs e)
        {
            try
            {
                this.viewer1.Refresh();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Builds a command line that reopens this report by its unique code; with an active
        /// instance coded A1 and unique code R7 the arguments become "/instance:A1 /publisherViewer
        /// R7" and the title gains the prefix "A1: ".
        /// </summary>
        private void OnDesktopShortCut(object sender, EventArgs e)
        {
            try
            {
                string cmdParametersRunExisting = "/publisherViewer " + _uniqueCode;
                

                string shortCutTitle = _title;
                // If the instance check throws, the shortcut keeps the plain title and arguments.
                try
                {
                    if (App.instance.Active())
                    {
                        shortCutTitle = App.instance.code + ": " + shortCutTitle;
                        cmdParametersRunExisting = "/instance:" + App.instance.code + " /publisherViewer " + _uniqueCode;
                        
                    }
                }
                catch { }
                // No separator is inserted, so the images directory value must already end with
                // one.
                string imageFilePath = Core.environment.directory.serviceResourcesImages + "Form_Blue_big.ico";

                galrarix.Library.Misc.CreateDesktopShortCut(shortCutTitle, _title, galrarix.Library.Misc.ApplicationsGetLocation(), cmdParametersRunExisting, imageFilePath);

                MessageBox.Show(LanguageTextGet("DoneJob"), LanguageTextGet("WindowsDesktopShortcutCreate"));
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Builds a fresh Render for each export with this form's current options; if that throws,
        /// a Render with its own default options is returned instead.
        /// </summary>
        private Render RenderGet()
        {
            try
            {
                Render renderer = new Render()
                {
                    _optionPassword = _optionPassword,
                    _optionAllowEdit = _optionAllowEdit,
                    _optionAllowPrint = _optionAllowPrint,
                    _optionAutoHeight = _optionAutoHeight,
                    _optionShowGrid = _optionShowGrid,
                    _optionMultipleSheets = _optionMultipleSheets,

                    _optionUseXlsx = _optionUseXlsx,
                    _optionUseDocx = _optionUseDocx,

                    _optionSheetName = _optionSheetName,
                    _optionCompanyName = _optionCompanyName,
                    _optionCompatibility = _optionCompatibility,
                    _optionWordFormat = _optionWordFormat
                };
                return renderer;
            }
            catch
            {
                return new Render();
            }
        }

        /// <summary>
        /// PDF export writes the file chosen in the dialog, passing the title and author along with
        /// two empty strings.
        /// </summary>
        private void OnExportPDF(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog sf = new SaveFileDialog())
                {
                    sf.Title = LanguageTextGet("DataExport");
                    sf.Filter = "pdf files|*.pdf";
                    sf.DefaultExt = ".pdf";
                    sf.FileName = _saveAsFileName;
                    sf.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                    if (sf.ShowDialog() == DialogResult.OK)
                    {
                        Render renderer = RenderGet();
                        renderer.ConvertToPdfAsFile(_rdlx, _title, _author, "", "", sf.FileName);
                    }

                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        private void OnExportWord(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog sf = new SaveFileDialog())
                {
                    sf.Title = LanguageTextGet("DataExport");

                    if (_optionUseDocx)
                    {
                        sf.Filter = "docx |*.docx|doc |*.doc";
                        sf.DefaultExt = ".docx";
                    }
                    else
                    {
                        sf.Filter = "doc |*.doc|docx |*.docx";
                        sf.DefaultExt = ".doc";
                    }

                    sf.FileName = _saveAsFileName;
                    sf.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                    if (sf.ShowDialog() == DialogResult.OK)
                    {
                        Render renderer = RenderGet();

                        // Any name not ending in ".doc", compared in lower case, gives DOCX:
                        // "r.DOC" gives false and "r.docx" gives true.
                        renderer._optionUseDocx = !sf.FileName.ToLower().EndsWith(".doc");

                        renderer.ConvertToWordAsFile(_rdlx, _title, _author, sf.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        private void OnExportExcel(object sender, EventArgs e)
        {
            try
            {
                // Cancel in the question aborts before any dialog opens; Yes selects multiple
                // sheets and No a single sheet.
                bool useMultiWorksheets = _optionMultipleSheets;
                if (!_optionMultipleSheets)
                {
                    var eval = MessageBox.Show(LanguageTextGet("ExcelSheetCreateMuliple"), LanguageTextGet("ExcelWorkbook"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (eval == DialogResult.Cancel) return;
                    if (eval == DialogResult.No) useMultiWorksheets = false; else useMultiWorksheets = true;
                }
                
                using (SaveFileDialog sf = new SaveFileDialog())
                {
                    sf.Title = LanguageTextGet("DataExport");
                    sf.FileName = _saveAsFileName;
                    
                    if (_optionUseXlsx)
                    {
                        sf.Filter = "xlsx |*.xlsx|xls |*.xls";
                        sf.DefaultExt = ".xlsx";
                    }
                    else
                    {
                        sf.Filter = "xls |*.xls|xlsx |*.xlsx";
                        sf.DefaultExt = ".xls";
                    }
                    
                    
                    sf.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                    if (sf.ShowDialog() == DialogResult.OK)
                    {
                        Render renderer = RenderGet();

                        // Same rule as Word: only a name ending in ".xls" in lower case turns XLSX
                        // off, so "r.xlsx" stays XLSX.
                        renderer._optionUseXlsx = !sf.FileName.ToLower().EndsWith(".xls");

                        renderer.ConvertToExcelAsFile(_rdlx, _title, _author, useMultiWorksheets, sf.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Image export always writes a TIFF file.
        /// </summary>
        private void OnExportImage(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog sf = new SaveFileDialog())
                {
                    sf.Title = LanguageTextGet("DataExport");
                    sf.Filter = "tiff files|*.tiff";
                    sf.DefaultExt = ".tiff";
                    sf.FileName = _saveAsFileName;
                    sf.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                    if (sf.ShowDialog() == DialogResult.OK)
                    {
                        Render renderer = RenderGet();
                        renderer.ConvertToImageAsFile(_rdlx, sf.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Uses the form's single folder dialog, so a path picked earlier stays on the component
        /// for later calls; the export writes Index.html into the chosen folder and the returned
        /// file name is not used.
        /// </summary>
        private void OnExportHtml(object sender, EventArgs e)
        {
            try
            {
                folderBrowserDialog1.Description = LanguageTextGet("DataExport") + " HTML";
                folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
                folderBrowserDialog1.ShowNewFolderButton = true;
                if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
                string path = folderBrowserDialog1.SelectedPath;

                Render renderer = RenderGet();
                string filename="";
                renderer.ConvertToHml(_rdlx, "", path, true, true, _title, "", "", "", "Index.html", out filename);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Disposes the viewer on close and nulls the field so Dispose does not touch it again;
        /// GC.Collect forces collection of what the viewer released, and any error here is ignored.
        /// </summary>
        private void ReportViewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (this.viewer1 != null)
                {
                    this.viewer1.Dispose();
                    this.viewer1 = null;
                    GC.Collect();
                }
            }
            catch { }
        }

        #region Dispose
        /// <summary>
        /// Disposes the viewer only when FormClosed has not already done so and nulled the field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (this.viewer1 != null))
            {
                this.viewer1.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Designer generated code

        /// <summary>
        /// Designer container; InitializeComponent never assigns it, so the first check in Dispose
        /// is false unless other code fills it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.viewer1 = new GrapeCity.ActiveReports.Viewer.Win.Viewer();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // viewer1
            // 
            this.viewer1.CurrentPage = 0;
            this.viewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewer1.Location = new System.Drawing.Point(0, 0);
            this.viewer1.Name = "viewer1";
            this.viewer1.PreviewPages = 0;
            this.viewer1.Sidebar.ParametersPanel.ContextMenu = null;
            this.viewer1.Sidebar.ParametersPanel.Width = 180;
            this.viewer1.Sidebar.SearchPanel.ContextMenu = null;
            this.viewer1.Sidebar.SearchPanel.Width = 180;
            this.viewer1.Sidebar.ThumbnailsPanel.ContextMenu = null;
            this.viewer1.Sidebar.ThumbnailsPanel.Width = 180;
            this.viewer1.Sidebar.TocPanel.ContextMenu = null;
            this.viewer1.Sidebar.TocPanel.Width = 180;
            this.viewer1.Sidebar.Width = 180;
            this.viewer1.Size = new System.Drawing.Size(816, 529);
            this.viewer1.TabIndex = 1;
            // 
            // ReportViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(816, 529);
            this.Controls.Add(this.viewer1);
            this.Name = "ReportViewer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ReportViewer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ReportViewer_FormClosed);
            this.Load += new System.EventHandler(this.ReportViewer_Load);
            this.Shown += new System.EventHandler(this.ReportViewer_Shown);
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Fill-docked report viewer; it becomes null after the form closes, so code running after
        /// FormClosed must not rely on it.
        /// </summary>
        private GrapeCity.ActiveReports.Viewer.Win.Viewer viewer1;
        /// <summary>
        /// Folder picker used only by the HTML export.
        /// </summary>
        private FolderBrowserDialog folderBrowserDialog1;
    }
}
