/*
 * Shows a modal form of radio buttons, one per scheduler action kind, and hands the chosen kind
 * back through the public _actionType field. The constructor stores the starting kind and an
 * optional Localization. Load then translates the form and checks the button that matches the
 * kind. OK maps the checked button back to an enum value, and Shown applies DPI scaling once. The
 * Load switch and the OK if-chain are two hand-kept tables, and they must pair the same kinds with
 * the same buttons, or reopening a step and pressing OK would change its kind.
 */
#region Using Directives

using galrarix.Library;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace galrarix.Windows.Scheduler
{
    /// <summary>
    /// Modal picker for the kind of a scheduler action. The result is returned through _actionType
    /// and DialogResult, and the caller keeps its old kind unless the result is OK.
    /// </summary>
    public class SchedulerActionType : Form
    {
        #region Variables

        /// <summary>
        /// Stays null when the parameterless constructor is used. LanguageTextGet copes with that,
        /// but the Load handler relies on its catch.
        /// </summary>
        Localization _localization = null;

        /// <summary>
        /// The caller reads this after ShowDialog. It is only overwritten on OK, so after Cancel it
        /// still holds the kind passed in.
        /// </summary>
        public galrarix.Types.Scheduler.TaskActionItem.Type _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.None;

        /// <summary>
        /// Guards the one-time layout adjustment in Shown.
        /// </summary>
        bool _displayDone = false;

        #endregion

        #region Controls

        /// <summary>
        /// Created on the first line of InitializeComponent and passed to the ToolTip and ImageList
        /// constructors, which ties their lifetime to this container.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// The label fields are the bold column headings. This file's code sets them only in
        /// InitializeComponent.
        /// </summary>
        private Label label2;
        /// <summary>
        /// Each opAction button's enum value comes only from the paired entries in btOK_Click and
        /// the Load switch, not from its field name, Text or AccessibleDescription.
        /// </summary>
        private RadioButton opActionFileCopy;
        private RadioButton opActionFileExists;
        private RadioButton opActionFileDelete;
        /// <summary>
        /// Pairs with the enum value FileZip, and opActionFileDecompress pairs with FileUnZip, so a
        /// search by enum name will not find these two buttons.
        /// </summary>
        private RadioButton opActionFileCompress;
        private RadioButton opActionFileDecompress;
        private RadioButton opActionFileWait;
        private Label label3;
        private RadioButton opActionQuery;
        private RadioButton opActionQueryCombinations;
        private RadioButton opActionQueryCombinationsEnd;
        private RadioButton opActionPublisherCache;
        private RadioButton opActionPublisherSaveAs;
        private Label label4;
        /// <summary>
        /// Pairs with SellarenlisedQueryTable, and opActionMqDatabase pairs with
        /// SellarenlisedQueryDatabase.
        /// </summary>
        private RadioButton opActionMqTable;
        private Label label5;
        private RadioButton opActionMqDatabase;
        private RadioButton opActionFolderDelete;
        private Label label6;
        private RadioButton opActionFolderCreate;
        private RadioButton opActionFolderCopy;
        private RadioButton opActionFolderCompress;
        private RadioButton opActionFolderDecompress;
        private RadioButton opActionNodeJs;
        private Label label7;
        private RadioButton opActionJavaScript;
        private RadioButton opActionPowerShell;
        private RadioButton opActionSQL;
        private RadioButton opActionCommandLine;
        /// <summary>
        /// Pairs with WordSaveAs, and opActionOfficeExcel pairs with ExcelSaveAs.
        /// </summary>
        private RadioButton opActionOfficeWord;
        private Label label8;
        private RadioButton opActionOfficeExcel;
        private RadioButton opActionMqttServer;
        private Label label9;
        private RadioButton opActionEmail;
        private RadioButton opActionFTP;
        private RadioButton opActionMqttClient;
        private RadioButton opActionWebHooks;
        private RadioButton opActionGotoAction;
        private Label label10;
        private RadioButton opActionWait;
        /// <summary>
        /// Pairs with the enum value Task.
        /// </summary>
        private RadioButton opActionTaskExecute;
        private RadioButton opActionLogMessage;
        private RadioButton opActionExit;
        private RadioButton opActionWebPageSaveAs;
        private Label label11;
        private RadioButton opActionPdfMerge;
        private RadioButton opActionProcess;
        private RadioButton opActionBackup;
        /// <summary>
        /// Sits in the Miscellaneous column. The Load switch checks it for None and also for any
        /// kind that has no button of its own.
        /// </summary>
        private RadioButton opActionNone;
        private RadioButton opActionWriteback;
        private Label label12;
        /// <summary>
        /// Anchored bottom-right, and Shown passes it to the DPI fix as the reference control. It
        /// is not the form's AcceptButton, so Enter presses it only when it has focus.
        /// </summary>
        private Button btOK;
        /// <summary>
        /// Its AutoPopDelay of 25000 ms keeps the long, multi-line tips visible for 25 seconds.
        /// Load passes it to TranslateWinForm together with the form.
        /// </summary>
        private ToolTip toolTip1;
        /// <summary>
        /// Holds 16x16 images at 32-bit colour depth. Its contents come from the library call at
        /// the start of Load.
        /// </summary>
        private ImageList imageListMain;
        private RadioButton opActionMicrosoftTeams;
        private RadioButton opActionOfficeRunAsService;
        private RadioButton opActionFileRename;
        private RadioButton opActionFileMove;
        private RadioButton opActionOCR;
        private Label label1;
        private RadioButton opActionFileToText;
        private RadioButton opActionUserSync;
        /// <summary>
        /// Not set as the form's CancelButton, so Escape does not press it. Closing through the
        /// title bar still makes ShowDialog return Cancel.
        /// </summary>
        private Button btCancel;

        #endregion

        /// <summary>
        /// Kept for the designer. The dialog opens with None selected and without translation.
        /// </summary>
        public SchedulerActionType()
        {
            // Leaves _localization null and _actionType at None. Load therefore checks
            // opActionNone, and its translation call throws into the catch.
            InitializeComponent();
        }
        /// <summary>
        /// actionType decides which button starts checked. localization is used to translate the
        /// form's text and tooltips in Load.
        /// </summary>
        public SchedulerActionType(galrarix.Types.Scheduler.TaskActionItem.Type actionType, Localization localization)
        {
            // InitializeComponent runs first because it creates every control and wires the Load
            // and Shown handlers. The assignments have no null check, so a null localization
            // behaves exactly like the parameterless constructor.
            InitializeComponent(); _localization = localization;

            // Assigned after InitializeComponent. Nothing reads it until Load, which performs the
            // preselection.
            _actionType = actionType;
        }

        /// <summary>
        /// Translates a single text key, or returns it unchanged when no Localization was supplied.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            // Without a Localization object the key is shown as it is. Callers must pass text that
            // reads well untranslated.
            if (_localization == null) { return text; }

            // Hands the key to Localization. What comes back for an unknown key depends on that
            // class.
            return _localization.GetText(text);
        }
        /// <summary>
        /// Translates a key that takes one parameter. Without a Localization object it builds a
        /// plain "key parameter" string instead.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            // The fallback appends p1 after one space, and TrimStart drops that space when p1 is
            // empty or null. For example, "Copy" with "a.txt" gives "Copy a.txt", while "Copy"
            // with "" or null gives "Copy".
            if (_localization == null) { return text + (" " + p1).TrimStart(); }

                // Passes p1 straight to the one-parameter GetText overload. The space-joining
                // fallback above applies only when no Localization was given.
                return _localization.GetText(text, p1);
        }
        /// <summary>
        /// Maps the checked button back to its enum value. This mirrors the switch in the Load
        /// handler, and the two must stay one-to-one.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            // Every radio button is added straight to the form, so they form one group and at most
            // one is checked. The order of the branches therefore does not matter. If none is
            // checked, _actionType keeps the value passed to the constructor.
            if      (opActionNone.Checked)                   { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.None; }
            else if (opActionFileCopy.Checked)               { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FileCopy; }
            else if (opActionFileExists.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FileExists; }
            else if (opActionFileRename.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FileRename; }
            else if (opActionFileMove.Checked)               { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FileMove; }
            else if (opActionFileDelete.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FileDelete; }
            else if (opActionFileCompress.Checked)           { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FileZip; }
            else if (opActionFileDecompress.Checked)         { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FileUnZip; }
            else if (opActionFileWait.Checked)               { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FileWait; }
            else if (opActionQuery.Checked)                  { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.Query; }
            else if (opActionQueryCombinations.Checked)      { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.QueryCombinations; }
            else if (opActionQueryCombinationsEnd.Checked)   { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.QueryCombinationsEnd; }
            else if (opActionPublisherCache.Checked)         { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.PublisherCache; }
            else if (opActionPublisherSaveAs.Checked)        { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.PublisherSaveAs; }
            else if (opActionMqTable.Checked)                { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.SellarenlisedQueryTable; }
            else if (opActionMqDatabase.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.SellarenlisedQueryDatabase; }
            else if (opActionFolderDelete.Checked)           { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FolderDelete; }
            else if (opActionFolderCreate.Checked)           { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FolderCreate; }
            else if (opActionFolderCopy.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FolderCopy; }
            else if (opActionFolderCompress.Checked)         { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FolderZip; }
            else if (opActionFolderDecompress.Checked)       { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FolderUnZip; }
            else if (opActionNodeJs.Checked)                 { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.NodeJs; }
            else if (opActionJavaScript.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.JavaScript; }
            else if (opActionPowerShell.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.PowerShell; }
            else if (opActionSQL.Checked)                    { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.SQL; }
            else if (opActionCommandLine.Checked)            { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.CommandLine; }
            else if (opActionOfficeWord.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.WordSaveAs; }
            else if (opActionOfficeExcel.Checked)            { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.ExcelSaveAs; }
            else if (opActionOfficeRunAsService.Checked)     { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.OfficeAsService; }
            else if (opActionEmail.Checked)                  { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.Email; }
            else if (opActionFTP.Checked)                    { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FTP; }
            else if (opActionMicrosoftTeams.Checked)         { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.MicrosoftTeams; }
            else if (opActionMqttServer.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.MqttServer; }
            else if (opActionMqttClient.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.MqttClient; }
            else if (opActionWebHooks.Checked)               { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.WebHooks; }
            else if (opActionGotoAction.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.GotoAction; }
            else if (opActionWait.Checked)                   { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.Wait; }
            else if (opActionTaskExecute.Checked)            { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.Task; }
            else if (opActionLogMessage.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.LogMessage; }
            else if (opActionExit.Checked)                   { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.Exit; }
            else if (opActionProcess.Checked)                { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.Process; }
            else if (opActionWebPageSaveAs.Checked)          { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.WebPageSaveAs; }
            else if (opActionPdfMerge.Checked)               { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.PdfMerge; }
            else if (opActionBackup.Checked)                 { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.Backup; }
            else if (opActionOCR.Checked)                    { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.OCR; }
            else if (opActionFileToText.Checked)             { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.FileToText; }
            else if (opActionUserSync.Checked)               { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.UserSync; }
            else if (opActionWriteback.Checked)              { _actionType = galrarix.Types.Scheduler.TaskActionItem.Type.Writeback; }

            // DialogResult is set before Close so that ShowDialog returns OK. Closing by any other
            // route gives Cancel, and the field is left as it was.
            this.DialogResult = DialogResult.OK;

            // Close hides a form shown with ShowDialog but does not dispose it, so the caller can
            // still read _actionType afterwards. A form opened with Show would be disposed by
            // Close instead.
            this.Close();
        }
        /// <summary>
        /// Loads the shared images, translates the form, sets the icon, and then checks the button
        /// for the current kind.
        /// </summary>
        private void SchedulerActionType_Load(object sender, EventArgs e)
        {
            // Failures here are cosmetic for this dialog and are ignored on purpose, so the dialog
            // still opens.
            try
            {
                // Fills the form's 16x16 image list from the shared library before translation,
                // which may look images up.
                galrarix.Windows.Library.ImageList.Load(imageListMain);

                // With the parameterless constructor _localization is null. This call then throws,
                // the catch swallows it, and the form keeps its designer text. The icon line below
                // is skipped as well in that case.
                _localization.TranslateWinForm(this, toolTip1);

                // Reached only when both calls above succeed. Otherwise the form keeps the default
                // icon, because InitializeComponent assigns none.
                this.Icon = galrarix.Library.Icons.GetIcon("Worker");
            }
            catch { }

            // Preselection runs outside the try, so it still happens when loading images,
            // translating or setting the icon throws. Every enum value handled here must also have
            // a branch in btOK_Click, or reopening and pressing OK changes the step's kind.
            switch (_actionType)
            {
                // Setting Checked on one button clears any other checked button, because they all
                // share the form as parent. Only one case runs, so exactly one button ends up
                // checked.
                case galrarix.Types.Scheduler.TaskActionItem.Type.None:                 { opActionNone.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FileCopy:                { opActionFileCopy.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FileExists:              { opActionFileExists.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FileRename:              { opActionFileRename.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FileMove:                { opActionFileMove.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FileDelete:              { opActionFileDelete.Checked = true; } break;
                // The names differ here: FileZip checks opActionFileCompress, and the FileUnZip
                // case below checks opActionFileDecompress.
                case galrarix.Types.Scheduler.TaskActionItem.Type.FileZip:            { opActionFileCompress.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FileUnZip:          { opActionFileDecompress.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FileWait:                { opActionFileWait.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.Query:                   { opActionQuery.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.QueryCombinations:       { opActionQueryCombinations.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.QueryCombinationsEnd:    { opActionQueryCombinationsEnd.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.PublisherCache:          { opActionPublisherCache.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.PublisherSaveAs:         { opActionPublisherSaveAs.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.SellarenlisedQueryTable:  { opActionMqTable.Checked = true; } break;
                // For example, a step of kind SellarenlisedQueryDatabase checks opActionMqDatabase
                // here. Pressing OK then finds opActionMqDatabase.Checked and writes
                // SellarenlisedQueryDatabase back, so the round trip keeps the kind.
                case galrarix.Types.Scheduler.TaskActionItem.Type.SellarenlisedQueryDatabase: { opActionMqDatabase.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FolderDelete:            { opActionFolderDelete.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FolderCreate:            { opActionFolderCreate.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FolderCopy:              { opActionFolderCopy.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FolderZip:          { opActionFolderCompress.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FolderUnZip:        { opActionFolderDecompress.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.NodeJs:                  { opActionNodeJs.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.JavaScript:              { opActionJavaScript.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.PowerShell:              { opActionPowerShell.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.SQL:            { opActionSQL.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.CommandLine:      { opActionCommandLine.Checked = true; } break;
                // The Office column pairs WordSaveAs with opActionOfficeWord, ExcelSaveAs with
                // opActionOfficeExcel, and OfficeAsService with opActionOfficeRunAsService.
                case galrarix.Types.Scheduler.TaskActionItem.Type.WordSaveAs:              { opActionOfficeWord.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.ExcelSaveAs:           { opActionOfficeExcel.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.OfficeAsService:      { opActionOfficeRunAsService.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.Email:                   { opActionEmail.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FTP:                     { opActionFTP.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.MicrosoftTeams:      { opActionMicrosoftTeams.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.MqttServer:              { opActionMqttServer.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.MqttClient:              { opActionMqttClient.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.WebHooks:                { opActionWebHooks.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.GotoAction:              { opActionGotoAction.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.Wait:                    { opActionWait.Checked = true; } break;
                // The enum value Task checks opActionTaskExecute, the "Execute Task" button in the
                // Flow Control column.
                case galrarix.Types.Scheduler.TaskActionItem.Type.Task:     { opActionTaskExecute.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.LogMessage:              { opActionLogMessage.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.Exit:                    { opActionExit.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.Process:                 { opActionProcess.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.WebPageSaveAs:           { opActionWebPageSaveAs.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.PdfMerge:          { opActionPdfMerge.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.Backup:                  { opActionBackup.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.OCR:     { opActionOCR.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.FileToText:              { opActionFileToText.Checked = true; } break;
                case galrarix.Types.Scheduler.TaskActionItem.Type.UserSync:        { opActionUserSync.Checked = true; } break;
                // A kind that reaches the default below checks opActionNone. Pressing OK then
                // matches the first branch in btOK_Click and stores None, so the original kind is
                // replaced by None.
                case galrarix.Types.Scheduler.TaskActionItem.Type.Writeback:               { opActionWriteback.Checked = true; } break;
                // Any value without a button of its own shows None. Pressing OK then turns it into
                // Unknown, so an added enum value needs a case here and a branch in btOK_Click.
                default:                                         { opActionNone.Checked = true; } break;
            }
        }
        /// <summary>
        /// Fixes DPI scaling once, using btOK as the reference control.
        /// </summary>
        private void SchedulerActionType_Shown(object sender, EventArgs e)
        {
            // Shown normally fires once, but the flag keeps the DPI adjustment from being applied
            // twice. Scaling the layout a second time would enlarge it again.
            if (_displayDone) { return; }

            // The flag is set before scaling runs, so if WindowsDPIScaleFix throws, a later Shown
            // event will not try it again.
            _displayDone = true;

            // Scaling happens in Shown rather than Load, so the controls already have their final
            // translated text and AutoSize sizes.
            DpiScaling.WindowsDPIScaleFix(this, btOK, null);
        }
        /// <summary>
        /// Leaves _actionType untouched, so the caller sees the original kind.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            // Set in code because the designer leaves btCancel's own DialogResult property at its
            // default.
            DialogResult = DialogResult.Cancel;
            // Ends ShowDialog with the Cancel result set on the previous line.
            Close();
        }

        /// <summary>
        /// components owns the tooltip and the image list, so disposing it releases them together
        /// with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null only if InitializeComponent did not reach its first line. When
            // disposing is false, managed objects are not touched, following the standard dispose
            // pattern.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal releases the form's child controls, including every radio button,
            // label and button, together with the window handle.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// All radio buttons sit directly on the form rather than in group boxes. That is what
        /// keeps the selection exclusive across the Files, Folders, Query and other columns. Moving
        /// any of them into a panel would split them into a separate group.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SchedulerActionType));
            this.label2 = new Label();
            this.opActionFileCopy = new RadioButton();
            this.opActionFileExists = new RadioButton();
            this.opActionFileDelete = new RadioButton();
            this.opActionFileCompress = new RadioButton();
            this.opActionFileDecompress = new RadioButton();
            this.opActionFileWait = new RadioButton();
            this.label3 = new Label();
            this.opActionQuery = new RadioButton();
            this.opActionQueryCombinations = new RadioButton();
            this.opActionQueryCombinationsEnd = new RadioButton();
            this.opActionPublisherCache = new RadioButton();
            this.opActionPublisherSaveAs = new RadioButton();
            this.label4 = new Label();
            this.opActionMqTable = new RadioButton();
            this.label5 = new Label();
            this.opActionMqDatabase = new RadioButton();
            this.opActionFolderDelete = new RadioButton();
            this.label6 = new Label();
            this.opActionFolderCreate = new RadioButton();
            this.opActionFolderCopy = new RadioButton();
            this.opActionFolderCompress = new RadioButton();
            this.opActionFolderDecompress = new RadioButton();
            this.opActionNodeJs = new RadioButton();
            this.label7 = new Label();
            this.opActionJavaScript = new RadioButton();
            this.opActionPowerShell = new RadioButton();
            this.opActionSQL = new RadioButton();
            this.opActionCommandLine = new RadioButton();
            this.opActionOfficeWord = new RadioButton();
            this.label8 = new Label();
            this.opActionOfficeExcel = new RadioButton();
            this.opActionMqttServer = new RadioButton();
            this.label9 = new Label();
            this.opActionEmail = new RadioButton();
            this.opActionFTP = new RadioButton();
            this.opActionMqttClient = new RadioButton();
            this.opActionWebHooks = new RadioButton();
            this.opActionGotoAction = new RadioButton();
            this.label10 = new Label();
            this.opActionWait = new RadioButton();
            this.opActionTaskExecute = new RadioButton();
            this.opActionLogMessage = new RadioButton();
            this.opActionExit = new RadioButton();
            this.opActionWebPageSaveAs = new RadioButton();
            this.label11 = new Label();
            this.opActionPdfMerge = new RadioButton();
            this.opActionProcess = new RadioButton();
            this.opActionBackup = new RadioButton();
            this.opActionNone = new RadioButton();
            this.opActionWriteback = new RadioButton();
            this.label12 = new Label();
            this.btOK = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.opActionMicrosoftTeams = new RadioButton();
            this.opActionOfficeRunAsService = new RadioButton();
            this.opActionOCR = new RadioButton();
            this.opActionFileToText = new RadioButton();
            this.opActionUserSync = new RadioButton();
            this.imageListMain = new ImageList(this.components);
            this.opActionFileRename = new RadioButton();
            this.opActionFileMove = new RadioButton();
            this.label1 = new Label();
            this.btCancel = new Button();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "Files";
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(589, 9);
            this.label2.Name = "label2";
            this.label2.Size = new Size(55, 24);
            this.label2.TabIndex = 3;
            this.label2.Text = "Files";
            // 
            // opActionFileCopy
            // 
            this.opActionFileCopy.AccessibleDescription = "FileCopy";
            this.opActionFileCopy.AutoSize = true;
            this.opActionFileCopy.Location = new Point(589, 45);
            this.opActionFileCopy.Name = "opActionFileCopy";
            this.opActionFileCopy.Size = new Size(87, 21);
            this.opActionFileCopy.TabIndex = 4;
            this.opActionFileCopy.TabStop = true;
            this.opActionFileCopy.Text = "File Copy";
            this.opActionFileCopy.UseVisualStyleBackColor = true;
            // 
            // opActionFileExists
            // 
            this.opActionFileExists.AccessibleDescription = "FileExists";
            this.opActionFileExists.AutoSize = true;
            this.opActionFileExists.Location = new Point(589, 72);
            this.opActionFileExists.Name = "opActionFileExists";
            this.opActionFileExists.Size = new Size(91, 21);
            this.opActionFileExists.TabIndex = 5;
            this.opActionFileExists.TabStop = true;
            this.opActionFileExists.Text = "File Exists";
            this.opActionFileExists.UseVisualStyleBackColor = true;
            // 
            // opActionFileDelete
            // 
            this.opActionFileDelete.AccessibleDescription = "FileDelete";
            this.opActionFileDelete.AutoSize = true;
            this.opActionFileDelete.Location = new Point(589, 153);
            this.opActionFileDelete.Name = "opActionFileDelete";
            this.opActionFileDelete.Size = new Size(96, 21);
            this.opActionFileDelete.TabIndex = 6;
            this.opActionFileDelete.TabStop = true;
            this.opActionFileDelete.Text = "File Delete";
            this.opActionFileDelete.UseVisualStyleBackColor = true;
            // 
            // opActionFileCompress
            // 
            this.opActionFileCompress.AccessibleDescription = "FileCompress";
            this.opActionFileCompress.AutoSize = true;
            this.opActionFileCompress.Location = new Point(589, 180);
            this.opActionFileCompress.Name = "opActionFileCompress";
            this.opActionFileCompress.Size = new Size(118, 21);
            this.opActionFileCompress.TabIndex = 7;
            this.opActionFileCompress.TabStop = true;
            this.opActionFileCompress.Text = "File Compress";
            this.opActionFileCompress.UseVisualStyleBackColor = true;
            // 
            // opActionFileDecompress
            // 
            this.opActionFileDecompress.AccessibleDescription = "FileDecompress";
            this.opActionFileDecompress.AutoSize = true;
            this.opActionFileDecompress.Location = new Point(589, 207);
            this.opActionFileDecompress.Name = "opActionFileDecompress";
            this.opActionFileDecompress.Size = new Size(134, 21);
            this.opActionFileDecompress.TabIndex = 8;
            this.opActionFileDecompress.TabStop = true;
            this.opActionFileDecompress.Text = "File Decompress";
            this.opActionFileDecompress.UseVisualStyleBackColor = true;
            // 
            // opActionFileWait
            // 
            this.opActionFileWait.AccessibleDescription = "FileWait";
            this.opActionFileWait.AutoSize = true;
            this.opActionFileWait.Location = new Point(589, 234);
            this.opActionFileWait.Name = "opActionFileWait";
            this.opActionFileWait.Size = new Size(83, 21);
            this.opActionFileWait.TabIndex = 9;
            this.opActionFileWait.TabStop = true;
            this.opActionFileWait.Text = "File Wait";
            this.opActionFileWait.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AccessibleDescription = "Query";
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new Point(18, 9);
            this.label3.Name = "label3";
            this.label3.Size = new Size(67, 24);
            this.label3.TabIndex = 10;
            this.label3.Text = "Query";
            // 
            // opActionQuery
            // 
            this.opActionQuery.AccessibleDescription = "Query";
            this.opActionQuery.AutoSize = true;
            this.opActionQuery.Location = new Point(18, 43);
            this.opActionQuery.Name = "opActionQuery";
            this.opActionQuery.Size = new Size(68, 21);
            this.opActionQuery.TabIndex = 11;
            this.opActionQuery.TabStop = true;
            this.opActionQuery.Text = "Query";
            this.toolTip1.SetToolTip(this.opActionQuery, resources.GetString("opActionQuery.ToolTip"));
            this.opActionQuery.UseVisualStyleBackColor = true;
            // 
            // opActionQueryCombinations
            // 
            this.opActionQueryCombinations.AccessibleDescription = "QueryCombinations";
            this.opActionQueryCombinations.AutoSize = true;
            this.opActionQueryCombinations.Location = new Point(18, 70);
            this.opActionQueryCombinations.Name = "opActionQueryCombinations";
            this.opActionQueryCombinations.Size = new Size(157, 21);
            this.opActionQueryCombinations.TabIndex = 12;
            this.opActionQueryCombinations.TabStop = true;
            this.opActionQueryCombinations.Text = "Query Combinations";
            this.toolTip1.SetToolTip(this.opActionQueryCombinations, resources.GetString("opActionQueryCombinations.ToolTip"));
            this.opActionQueryCombinations.UseVisualStyleBackColor = true;
            // 
            // opActionQueryCombinationsEnd
            // 
            this.opActionQueryCombinationsEnd.AccessibleDescription = "QueryCombinationsEnd";
            this.opActionQueryCombinationsEnd.AutoSize = true;
            this.opActionQueryCombinationsEnd.Location = new Point(18, 97);
            this.opActionQueryCombinationsEnd.Name = "opActionQueryCombinationsEnd";
            this.opActionQueryCombinationsEnd.Size = new Size(186, 21);
            this.opActionQueryCombinationsEnd.TabIndex = 13;
            this.opActionQueryCombinationsEnd.TabStop = true;
            this.opActionQueryCombinationsEnd.Text = "Query Combinations End";
            this.toolTip1.SetToolTip(this.opActionQueryCombinationsEnd, "Mark the end of a Query Combinations Loop\r\n\r\nThis is important when there are Actions that need to be\r\noutside of the loop and are executed only after the loop exits.\r\n");
            this.opActionQueryCombinationsEnd.UseVisualStyleBackColor = true;
            // 
            // opActionPublisherCache
            // 
            this.opActionPublisherCache.AccessibleDescription = "PublisherCache";
            this.opActionPublisherCache.AutoSize = true;
            this.opActionPublisherCache.Location = new Point(18, 194);
            this.opActionPublisherCache.Name = "opActionPublisherCache";
            this.opActionPublisherCache.Size = new Size(132, 21);
            this.opActionPublisherCache.TabIndex = 16;
            this.opActionPublisherCache.TabStop = true;
            this.opActionPublisherCache.Text = "Publisher Cache";
            this.toolTip1.SetToolTip(this.opActionPublisherCache, resources.GetString("opActionPublisherCache.ToolTip"));
            this.opActionPublisherCache.UseVisualStyleBackColor = true;
            // 
            // opActionPublisherSaveAs
            // 
            this.opActionPublisherSaveAs.AccessibleDescription = "PublisherSaveAs";
            this.opActionPublisherSaveAs.AutoSize = true;
            this.opActionPublisherSaveAs.Location = new Point(18, 167);
            this.opActionPublisherSaveAs.Name = "opActionPublisherSaveAs";
            this.opActionPublisherSaveAs.Size = new Size(124, 21);
            this.opActionPublisherSaveAs.TabIndex = 15;
            this.opActionPublisherSaveAs.TabStop = true;
            this.opActionPublisherSaveAs.Text = "Publisher Save";
            this.toolTip1.SetToolTip(this.opActionPublisherSaveAs, resources.GetString("opActionPublisherSaveAs.ToolTip"));
            this.opActionPublisherSaveAs.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AccessibleDescription = "Publisher";
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new Point(18, 133);
            this.label4.Name = "label4";
            this.label4.Size = new Size(98, 24);
            this.label4.TabIndex = 14;
            this.label4.Text = "Publisher";
            // 
            // opActionMqTable
            // 
            this.opActionMqTable.AccessibleDescription = "SellarenlisedQueryTable";
            this.opActionMqTable.AutoSize = true;
            this.opActionMqTable.Location = new Point(18, 303);
            this.opActionMqTable.Name = "opActionMqTable";
            this.opActionMqTable.Size = new Size(188, 21);
            this.opActionMqTable.TabIndex = 18;
            this.opActionMqTable.TabStop = true;
            this.opActionMqTable.Text = "Sellarenlised Query Table";
            this.toolTip1.SetToolTip(this.opActionMqTable, resources.GetString("opActionMqTable.ToolTip"));
            this.opActionMqTable.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AccessibleDescription = "SellarenlisedQueries";
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new Point(18, 238);
            this.label5.Name = "label5";
            this.label5.Size = new Size(202, 24);
            this.label5.TabIndex = 19;
            this.label5.Text = "Sellarenlised Queries";
            // 
            // opActionMqDatabase
            // 
            this.opActionMqDatabase.AccessibleDescription = "SellarenlisedQueryDatabase";
            this.opActionMqDatabase.AutoSize = true;
            this.opActionMqDatabase.Location = new Point(18, 272);
            this.opActionMqDatabase.Name = "opActionMqDatabase";
            this.opActionMqDatabase.Size = new Size(213, 21);
            this.opActionMqDatabase.TabIndex = 17;
            this.opActionMqDatabase.TabStop = true;
            this.opActionMqDatabase.Text = "Sellarenlised Query Database";
            this.toolTip1.SetToolTip(this.opActionMqDatabase, "Force all the Sellarenlised Tables to refresh their data.");
            this.opActionMqDatabase.UseVisualStyleBackColor = true;
            // 
            // opActionFolderDelete
            // 
            this.opActionFolderDelete.AccessibleDescription = "FolderDelete2";
            this.opActionFolderDelete.AutoSize = true;
            this.opActionFolderDelete.Location = new Point(589, 328);
            this.opActionFolderDelete.Name = "opActionFolderDelete";
            this.opActionFolderDelete.Size = new Size(114, 21);
            this.opActionFolderDelete.TabIndex = 21;
            this.opActionFolderDelete.TabStop = true;
            this.opActionFolderDelete.Text = "Folder Delete";
            this.opActionFolderDelete.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AccessibleDescription = "Folders";
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new Point(589, 271);
            this.label6.Name = "label6";
            this.label6.Size = new Size(81, 24);
            this.label6.TabIndex = 22;
            this.label6.Text = "Folders";
            // 
            // opActionFolderCreate
            // 
            this.opActionFolderCreate.AccessibleDescription = "FolderCreate2";
            this.opActionFolderCreate.AutoSize = true;
            this.opActionFolderCreate.Location = new Point(589, 301);
            this.opActionFolderCreate.Name = "opActionFolderCreate";
            this.opActionFolderCreate.Size = new Size(115, 21);
            this.opActionFolderCreate.TabIndex = 20;
            this.opActionFolderCreate.TabStop = true;
            this.opActionFolderCreate.Text = "Folder Create";
            this.opActionFolderCreate.UseVisualStyleBackColor = true;
            // 
            // opActionFolderCopy
            // 
            this.opActionFolderCopy.AccessibleDescription = "FolderCopy";
            this.opActionFolderCopy.AutoSize = true;
            this.opActionFolderCopy.Location = new Point(589, 355);
            this.opActionFolderCopy.Name = "opActionFolderCopy";
            this.opActionFolderCopy.Size = new Size(105, 21);
            this.opActionFolderCopy.TabIndex = 23;
            this.opActionFolderCopy.TabStop = true;
            this.opActionFolderCopy.Text = "Folder Copy";
            this.opActionFolderCopy.UseVisualStyleBackColor = true;
            // 
            // opActionFolderCompress
            // 
            this.opActionFolderCompress.AccessibleDescription = "FolderCompress";
            this.opActionFolderCompress.AutoSize = true;
            this.opActionFolderCompress.Location = new Point(589, 382);
            this.opActionFolderCompress.Name = "opActionFolderCompress";
            this.opActionFolderCompress.Size = new Size(136, 21);
            this.opActionFolderCompress.TabIndex = 24;
            this.opActionFolderCompress.TabStop = true;
            this.opActionFolderCompress.Text = "Folder Compress";
            this.opActionFolderCompress.UseVisualStyleBackColor = true;
            // 
            // opActionFolderDecompress
            // 
            this.opActionFolderDecompress.AccessibleDescription = "FolderDecompress";
            this.opActionFolderDecompress.AutoSize = true;
            this.opActionFolderDecompress.Location = new Point(589, 409);
            this.opActionFolderDecompress.Name = "opActionFolderDecompress";
            this.opActionFolderDecompress.Size = new Size(152, 21);
            this.opActionFolderDecompress.TabIndex = 25;
            this.opActionFolderDecompress.TabStop = true;
            this.opActionFolderDecompress.Text = "Folder Decompress";
            this.opActionFolderDecompress.UseVisualStyleBackColor = true;
            // 
            // opActionNodeJs
            // 
            this.opActionNodeJs.AutoSize = true;
            this.opActionNodeJs.Location = new Point(806, 357);
            this.opActionNodeJs.Name = "opActionNodeJs";
            this.opActionNodeJs.Size = new Size(77, 21);
            this.opActionNodeJs.TabIndex = 27;
            this.opActionNodeJs.TabStop = true;
            this.opActionNodeJs.Text = "NodeJs";
            this.toolTip1.SetToolTip(this.opActionNodeJs, resources.GetString("opActionNodeJs.ToolTip"));
            this.opActionNodeJs.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AccessibleDescription = "ProgramScript";
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new Point(806, 219);
            this.label7.Name = "label7";
            this.label7.Size = new Size(63, 24);
            this.label7.TabIndex = 28;
            this.label7.Text = "Script";
            // 
            // opActionJavaScript
            // 
            this.opActionJavaScript.AutoSize = true;
            this.opActionJavaScript.Location = new Point(806, 276);
            this.opActionJavaScript.Name = "opActionJavaScript";
            this.opActionJavaScript.Size = new Size(95, 21);
            this.opActionJavaScript.TabIndex = 26;
            this.opActionJavaScript.TabStop = true;
            this.opActionJavaScript.Text = "JavaScript";
            this.toolTip1.SetToolTip(this.opActionJavaScript, resources.GetString("opActionJavaScript.ToolTip"));
            this.opActionJavaScript.UseVisualStyleBackColor = true;
            // 
            // opActionPowerShell
            // 
            this.opActionPowerShell.AutoSize = true;
            this.opActionPowerShell.Location = new Point(806, 330);
            this.opActionPowerShell.Name = "opActionPowerShell";
            this.opActionPowerShell.Size = new Size(99, 21);
            this.opActionPowerShell.TabIndex = 29;
            this.opActionPowerShell.TabStop = true;
            this.opActionPowerShell.Text = "PowerShell";
            this.toolTip1.SetToolTip(this.opActionPowerShell, resources.GetString("opActionPowerShell.ToolTip"));
            this.opActionPowerShell.UseVisualStyleBackColor = true;
            // 
            // opActionSQL
            // 
            this.opActionSQL.AccessibleDescription = "SQLStatement";
            this.opActionSQL.AutoSize = true;
            this.opActionSQL.Location = new Point(806, 249);
            this.opActionSQL.Name = "opActionSQL";
            this.opActionSQL.Size = new Size(125, 21);
            this.opActionSQL.TabIndex = 30;
            this.opActionSQL.TabStop = true;
            this.opActionSQL.Text = "SQL Statement";
            this.opActionSQL.UseVisualStyleBackColor = true;
            // 
            // opActionCommandLine
            // 
            this.opActionCommandLine.AccessibleDescription = "WindowsCommandLine";
            this.opActionCommandLine.AutoSize = true;
            this.opActionCommandLine.Location = new Point(806, 303);
            this.opActionCommandLine.Name = "opActionCommandLine";
            this.opActionCommandLine.Size = new Size(123, 21);
            this.opActionCommandLine.TabIndex = 31;
            this.opActionCommandLine.TabStop = true;
            this.opActionCommandLine.Text = "Command Line";
            this.toolTip1.SetToolTip(this.opActionCommandLine, resources.GetString("opActionCommandLine.ToolTip"));
            this.opActionCommandLine.UseVisualStyleBackColor = true;
            // 
            // opActionOfficeWord
            // 
            this.opActionOfficeWord.AccessibleDescription = "OfficeWord";
            this.opActionOfficeWord.AutoSize = true;
            this.opActionOfficeWord.Location = new Point(287, 285);
            this.opActionOfficeWord.Name = "opActionOfficeWord";
            this.opActionOfficeWord.Size = new Size(104, 21);
            this.opActionOfficeWord.TabIndex = 33;
            this.opActionOfficeWord.TabStop = true;
            this.opActionOfficeWord.Text = "Office Word";
            this.toolTip1.SetToolTip(this.opActionOfficeWord, resources.GetString("opActionOfficeWord.ToolTip"));
            this.opActionOfficeWord.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new Point(287, 222);
            this.label8.Name = "label8";
            this.label8.Size = new Size(154, 24);
            this.label8.TabIndex = 34;
            this.label8.Text = "Microsoft Office";
            // 
            // opActionOfficeExcel
            // 
            this.opActionOfficeExcel.AccessibleDescription = "ExcelWorkbook";
            this.opActionOfficeExcel.AutoSize = true;
            this.opActionOfficeExcel.Location = new Point(287, 256);
            this.opActionOfficeExcel.Name = "opActionOfficeExcel";
            this.opActionOfficeExcel.Size = new Size(130, 21);
            this.opActionOfficeExcel.TabIndex = 32;
            this.opActionOfficeExcel.TabStop = true;
            this.opActionOfficeExcel.Text = "Excel Workbook";
            this.toolTip1.SetToolTip(this.opActionOfficeExcel, resources.GetString("opActionOfficeExcel.ToolTip"));
            this.opActionOfficeExcel.UseVisualStyleBackColor = true;
            // 
            // opActionMqttServer
            // 
            this.opActionMqttServer.AccessibleDescription = "MqttServer";
            this.opActionMqttServer.AutoSize = true;
            this.opActionMqttServer.Location = new Point(287, 70);
            this.opActionMqttServer.Name = "opActionMqttServer";
            this.opActionMqttServer.Size = new Size(115, 21);
            this.opActionMqttServer.TabIndex = 36;
            this.opActionMqttServer.TabStop = true;
            this.opActionMqttServer.Text = "MQTT Server";
            this.toolTip1.SetToolTip(this.opActionMqttServer, resources.GetString("opActionMqttServer.ToolTip"));
            this.opActionMqttServer.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AccessibleDescription = "Communications";
            this.label9.AutoSize = true;
            this.label9.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new Point(287, 9);
            this.label9.Name = "label9";
            this.label9.Size = new Size(165, 24);
            this.label9.TabIndex = 37;
            this.label9.Text = "Communications";
            // 
            // opActionEmail
            // 
            this.opActionEmail.AccessibleDescription = "Email";
            this.opActionEmail.AutoSize = true;
            this.opActionEmail.Location = new Point(287, 43);
            this.opActionEmail.Name = "opActionEmail";
            this.opActionEmail.Size = new Size(63, 21);
            this.opActionEmail.TabIndex = 35;
            this.opActionEmail.TabStop = true;
            this.opActionEmail.Text = "Email";
            this.toolTip1.SetToolTip(this.opActionEmail, resources.GetString("opActionEmail.ToolTip"));
            this.opActionEmail.UseVisualStyleBackColor = true;
            // 
            // opActionFTP
            // 
            this.opActionFTP.AccessibleDescription = "";
            this.opActionFTP.AutoSize = true;
            this.opActionFTP.Location = new Point(287, 124);
            this.opActionFTP.Name = "opActionFTP";
            this.opActionFTP.Size = new Size(149, 21);
            this.opActionFTP.TabIndex = 38;
            this.opActionFTP.TabStop = true;
            this.opActionFTP.Text = "FTP / FTPS / SFTP";
            this.toolTip1.SetToolTip(this.opActionFTP, "File Transfer Protocol (FTP) is a client/server protocol used for transferring \r\nfiles to or exchanging files with a host computer.\r\n\r\nFor example\r\n\r\nDownload or Upload files to a FTP or SFTP Server\r\n");
            this.opActionFTP.UseVisualStyleBackColor = true;
            // 
            // opActionMqttClient
            // 
            this.opActionMqttClient.AccessibleDescription = "MqttClient";
            this.opActionMqttClient.AutoSize = true;
            this.opActionMqttClient.Location = new Point(287, 97);
            this.opActionMqttClient.Name = "opActionMqttClient";
            this.opActionMqttClient.Size = new Size(108, 21);
            this.opActionMqttClient.TabIndex = 39;
            this.opActionMqttClient.TabStop = true;
            this.opActionMqttClient.Text = "MQTT Client";
            this.toolTip1.SetToolTip(this.opActionMqttClient, resources.GetString("opActionMqttClient.ToolTip"));
            this.opActionMqttClient.UseVisualStyleBackColor = true;
            // 
            // opActionWebHooks
            // 
            this.opActionWebHooks.AccessibleDescription = "";
            this.opActionWebHooks.AutoSize = true;
            this.opActionWebHooks.Location = new Point(287, 151);
            this.opActionWebHooks.Name = "opActionWebHooks";
            this.opActionWebHooks.Size = new Size(96, 21);
            this.opActionWebHooks.TabIndex = 40;
            this.opActionWebHooks.TabStop = true;
            this.opActionWebHooks.Text = "Webhooks";
            this.toolTip1.SetToolTip(this.opActionWebHooks, resources.GetString("opActionWebHooks.ToolTip"));
            this.opActionWebHooks.UseVisualStyleBackColor = true;
            // 
            // opActionGotoAction
            // 
            this.opActionGotoAction.AccessibleDescription = "ActionGoto";
            this.opActionGotoAction.AutoSize = true;
            this.opActionGotoAction.Location = new Point(806, 97);
            this.opActionGotoAction.Name = "opActionGotoAction";
            this.opActionGotoAction.Size = new Size(103, 21);
            this.opActionGotoAction.TabIndex = 42;
            this.opActionGotoAction.TabStop = true;
            this.opActionGotoAction.Text = "Goto Action";
            this.toolTip1.SetToolTip(this.opActionGotoAction, resources.GetString("opActionGotoAction.ToolTip"));
            this.opActionGotoAction.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AccessibleDescription = "FlowControl";
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new Point(806, 9);
            this.label10.Name = "label10";
            this.label10.Size = new Size(128, 24);
            this.label10.TabIndex = 43;
            this.label10.Text = "Flow Control";
            // 
            // opActionWait
            // 
            this.opActionWait.AccessibleDescription = "Wait";
            this.opActionWait.AutoSize = true;
            this.opActionWait.Location = new Point(806, 70);
            this.opActionWait.Name = "opActionWait";
            this.opActionWait.Size = new Size(57, 21);
            this.opActionWait.TabIndex = 41;
            this.opActionWait.TabStop = true;
            this.opActionWait.Text = "Wait";
            this.toolTip1.SetToolTip(this.opActionWait, resources.GetString("opActionWait.ToolTip"));
            this.opActionWait.UseVisualStyleBackColor = true;
            // 
            // opActionTaskExecute
            // 
            this.opActionTaskExecute.AccessibleDescription = "ScheduleTaskExecute";
            this.opActionTaskExecute.AutoSize = true;
            this.opActionTaskExecute.Location = new Point(806, 124);
            this.opActionTaskExecute.Name = "opActionTaskExecute";
            this.opActionTaskExecute.Size = new Size(114, 21);
            this.opActionTaskExecute.TabIndex = 44;
            this.opActionTaskExecute.TabStop = true;
            this.opActionTaskExecute.Text = "Execute Task";
            this.toolTip1.SetToolTip(this.opActionTaskExecute, resources.GetString("opActionTaskExecute.ToolTip"));
            this.opActionTaskExecute.UseVisualStyleBackColor = true;
            // 
            // opActionLogMessage
            // 
            this.opActionLogMessage.AccessibleDescription = "LogMessage";
            this.opActionLogMessage.AutoSize = true;
            this.opActionLogMessage.Location = new Point(806, 43);
            this.opActionLogMessage.Name = "opActionLogMessage";
            this.opActionLogMessage.Size = new Size(114, 21);
            this.opActionLogMessage.TabIndex = 45;
            this.opActionLogMessage.TabStop = true;
            this.opActionLogMessage.Text = "Log Message";
            this.toolTip1.SetToolTip(this.opActionLogMessage, resources.GetString("opActionLogMessage.ToolTip"));
            this.opActionLogMessage.UseVisualStyleBackColor = true;
            // 
            // opActionExit
            // 
            this.opActionExit.AccessibleDescription = "Exit";
            this.opActionExit.AutoSize = true;
            this.opActionExit.Location = new Point(806, 178);
            this.opActionExit.Name = "opActionExit";
            this.opActionExit.Size = new Size(51, 21);
            this.opActionExit.TabIndex = 46;
            this.opActionExit.TabStop = true;
            this.opActionExit.Text = "Exit";
            this.toolTip1.SetToolTip(this.opActionExit, resources.GetString("opActionExit.ToolTip"));
            this.opActionExit.UseVisualStyleBackColor = true;
            // 
            // opActionWebPageSaveAs
            // 
            this.opActionWebPageSaveAs.AccessibleDescription = "WebPageSaveAs";
            this.opActionWebPageSaveAs.AutoSize = true;
            this.opActionWebPageSaveAs.Location = new Point(287, 405);
            this.opActionWebPageSaveAs.Name = "opActionWebPageSaveAs";
            this.opActionWebPageSaveAs.Size = new Size(151, 21);
            this.opActionWebPageSaveAs.TabIndex = 48;
            this.opActionWebPageSaveAs.TabStop = true;
            this.opActionWebPageSaveAs.Text = "Web Page Save As";
            this.toolTip1.SetToolTip(this.opActionWebPageSaveAs, resources.GetString("opActionWebPageSaveAs.ToolTip"));
            this.opActionWebPageSaveAs.UseVisualStyleBackColor = true;
            // 
            // label11
            // 
            this.label11.AccessibleDescription = "ItemsMiscellaneous";
            this.label11.AutoSize = true;
            this.label11.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label11.Location = new Point(806, 402);
            this.label11.Name = "label11";
            this.label11.Size = new Size(144, 24);
            this.label11.TabIndex = 49;
            this.label11.Text = "Miscellaneous";
            // 
            // opActionPdfMerge
            // 
            this.opActionPdfMerge.AccessibleDescription = "FormatPDFMerge";
            this.opActionPdfMerge.AutoSize = true;
            this.opActionPdfMerge.Location = new Point(287, 378);
            this.opActionPdfMerge.Name = "opActionPdfMerge";
            this.opActionPdfMerge.Size = new Size(100, 21);
            this.opActionPdfMerge.TabIndex = 47;
            this.opActionPdfMerge.TabStop = true;
            this.opActionPdfMerge.Text = "PDF Merge";
            this.toolTip1.SetToolTip(this.opActionPdfMerge, resources.GetString("opActionPdfMerge.ToolTip"));
            this.opActionPdfMerge.UseVisualStyleBackColor = true;
            // 
            // opActionProcess
            // 
            this.opActionProcess.AccessibleDescription = "Process";
            this.opActionProcess.AutoSize = true;
            this.opActionProcess.Location = new Point(806, 151);
            this.opActionProcess.Name = "opActionProcess";
            this.opActionProcess.Size = new Size(80, 21);
            this.opActionProcess.TabIndex = 50;
            this.opActionProcess.TabStop = true;
            this.opActionProcess.Text = "Process";
            this.toolTip1.SetToolTip(this.opActionProcess, "Call a Datamodel Process with parameters\r\n");
            this.opActionProcess.UseVisualStyleBackColor = true;
            // 
            // opActionBackup
            // 
            this.opActionBackup.AccessibleDescription = "Backup";
            this.opActionBackup.AutoSize = true;
            this.opActionBackup.Location = new Point(806, 457);
            this.opActionBackup.Name = "opActionBackup";
            this.opActionBackup.Size = new Size(76, 21);
            this.opActionBackup.TabIndex = 51;
            this.opActionBackup.TabStop = true;
            this.opActionBackup.Text = "Backup";
            this.toolTip1.SetToolTip(this.opActionBackup, resources.GetString("opActionBackup.ToolTip"));
            this.opActionBackup.UseVisualStyleBackColor = true;
            // 
            // opActionNone
            // 
            this.opActionNone.AccessibleDescription = "FunctionNone";
            this.opActionNone.AutoSize = true;
            this.opActionNone.Location = new Point(806, 430);
            this.opActionNone.Name = "opActionNone";
            this.opActionNone.Size = new Size(63, 21);
            this.opActionNone.TabIndex = 52;
            this.opActionNone.TabStop = true;
            this.opActionNone.Text = "None";
            this.opActionNone.UseVisualStyleBackColor = true;
            // 
            // opActionWriteback
            // 
            this.opActionWriteback.AccessibleDescription = "Writeback";
            this.opActionWriteback.AutoSize = true;
            this.opActionWriteback.Location = new Point(18, 386);
            this.opActionWriteback.Name = "opActionWriteback";
            this.opActionWriteback.Size = new Size(92, 21);
            this.opActionWriteback.TabIndex = 53;
            this.opActionWriteback.TabStop = true;
            this.opActionWriteback.Text = "Writeback";
            this.toolTip1.SetToolTip(this.opActionWriteback, resources.GetString("opActionWriteback.ToolTip"));
            this.opActionWriteback.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            this.label12.AccessibleDescription = "Writeback";
            this.label12.AutoSize = true;
            this.label12.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new Point(18, 352);
            this.label12.Name = "label12";
            this.label12.Size = new Size(102, 24);
            this.label12.TabIndex = 54;
            this.label12.Text = "Writeback";
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btOK.Location = new Point(755, 530);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(127, 32);
            this.btOK.TabIndex = 55;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 25000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // opActionMicrosoftTeams
            // 
            this.opActionMicrosoftTeams.AccessibleDescription = "MsTeamsSendMessage";
            this.opActionMicrosoftTeams.AutoSize = true;
            this.opActionMicrosoftTeams.Location = new Point(287, 178);
            this.opActionMicrosoftTeams.Name = "opActionMicrosoftTeams";
            this.opActionMicrosoftTeams.Size = new Size(247, 21);
            this.opActionMicrosoftTeams.TabIndex = 56;
            this.opActionMicrosoftTeams.TabStop = true;
            this.opActionMicrosoftTeams.Text = "Microsoft Teams - Send Messages";
            this.toolTip1.SetToolTip(this.opActionMicrosoftTeams, "Send messages to Microsoft Teams");
            this.opActionMicrosoftTeams.UseVisualStyleBackColor = true;
            // 
            // opActionOfficeRunAsService
            // 
            this.opActionOfficeRunAsService.AccessibleDescription = "OfficeRunAsService";
            this.opActionOfficeRunAsService.AutoSize = true;
            this.opActionOfficeRunAsService.Location = new Point(287, 312);
            this.opActionOfficeRunAsService.Name = "opActionOfficeRunAsService";
            this.opActionOfficeRunAsService.Size = new Size(178, 21);
            this.opActionOfficeRunAsService.TabIndex = 57;
            this.opActionOfficeRunAsService.TabStop = true;
            this.opActionOfficeRunAsService.Text = "Run Office as a Service";
            this.toolTip1.SetToolTip(this.opActionOfficeRunAsService, resources.GetString("opActionOfficeRunAsService.ToolTip"));
            this.opActionOfficeRunAsService.UseVisualStyleBackColor = true;
            // 
            // opActionOCR
            // 
            this.opActionOCR.AccessibleDescription = "OCRImageorPDFtoText";
            this.opActionOCR.AutoSize = true;
            this.opActionOCR.Location = new Point(287, 432);
            this.opActionOCR.Name = "opActionOCR";
            this.opActionOCR.Size = new Size(196, 21);
            this.opActionOCR.TabIndex = 60;
            this.opActionOCR.TabStop = true;
            this.opActionOCR.Text = "OCR Image or PDF to Text";
            this.toolTip1.SetToolTip(this.opActionOCR, "Convert a Image or PDF file to Text or JSON");
            this.opActionOCR.UseVisualStyleBackColor = true;
            // 
            // opActionFileToText
            // 
            this.opActionFileToText.AccessibleDescription = "FileToText";
            this.opActionFileToText.AutoSize = true;
            this.opActionFileToText.Location = new Point(287, 459);
            this.opActionFileToText.Name = "opActionFileToText";
            this.opActionFileToText.Size = new Size(98, 21);
            this.opActionFileToText.TabIndex = 62;
            this.opActionFileToText.TabStop = true;
            this.opActionFileToText.Text = "File to Text";
            this.toolTip1.SetToolTip(this.opActionFileToText, "Convert a Office Word or HTML file to Text");
            this.opActionFileToText.UseVisualStyleBackColor = true;
            // 
            // opActionUserSync
            // 
            this.opActionUserSync.AccessibleDescription = "UsersSynchronize";
            this.opActionUserSync.AutoSize = true;
            this.opActionUserSync.Location = new Point(807, 484);
            this.opActionUserSync.Name = "opActionUserSync";
            this.opActionUserSync.Size = new Size(148, 21);
            this.opActionUserSync.TabIndex = 63;
            this.opActionUserSync.TabStop = true;
            this.opActionUserSync.Text = "Synchronize Users";
            this.toolTip1.SetToolTip(this.opActionUserSync, "Sync Site Setup Users manually.  \r\n\r\nUsed when LDAP sync is set to manual and refreshing the Users takes too long to auto sync frequently.");
            this.opActionUserSync.UseVisualStyleBackColor = true;
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new Size(16, 16);
            this.imageListMain.TransparentColor = Color.Transparent;
            // 
            // opActionFileRename
            // 
            this.opActionFileRename.AccessibleDescription = "FileRename";
            this.opActionFileRename.AutoSize = true;
            this.opActionFileRename.Location = new Point(589, 99);
            this.opActionFileRename.Name = "opActionFileRename";
            this.opActionFileRename.Size = new Size(108, 21);
            this.opActionFileRename.TabIndex = 58;
            this.opActionFileRename.TabStop = true;
            this.opActionFileRename.Text = "File Rename";
            this.opActionFileRename.UseVisualStyleBackColor = true;
            // 
            // opActionFileMove
            // 
            this.opActionFileMove.AccessibleDescription = "FileMove";
            this.opActionFileMove.AutoSize = true;
            this.opActionFileMove.Location = new Point(589, 126);
            this.opActionFileMove.Name = "opActionFileMove";
            this.opActionFileMove.Size = new Size(89, 21);
            this.opActionFileMove.TabIndex = 59;
            this.opActionFileMove.TabStop = true;
            this.opActionFileMove.Text = "File Move";
            this.opActionFileMove.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "Documents";
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 10.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new Point(287, 346);
            this.label1.Name = "label1";
            this.label1.Size = new Size(115, 24);
            this.label1.TabIndex = 61;
            this.label1.Text = "Documents";
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btCancel.Location = new Point(900, 530);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(127, 33);
            this.btCancel.TabIndex = 64;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // 
            // SchedulerActionType
            // 
            this.AccessibleDescription = "SchedulerActions";
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1039, 573);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.opActionUserSync);
            this.Controls.Add(this.opActionFileToText);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.opActionOCR);
            this.Controls.Add(this.opActionFileMove);
            this.Controls.Add(this.opActionFileRename);
            this.Controls.Add(this.opActionOfficeRunAsService);
            this.Controls.Add(this.opActionMicrosoftTeams);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.opActionWriteback);
            this.Controls.Add(this.opActionNone);
            this.Controls.Add(this.opActionBackup);
            this.Controls.Add(this.opActionProcess);
            this.Controls.Add(this.opActionWebPageSaveAs);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.opActionPdfMerge);
            this.Controls.Add(this.opActionExit);
            this.Controls.Add(this.opActionLogMessage);
            this.Controls.Add(this.opActionTaskExecute);
            this.Controls.Add(this.opActionGotoAction);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.opActionWait);
            this.Controls.Add(this.opActionWebHooks);
            this.Controls.Add(this.opActionMqttClient);
            this.Controls.Add(this.opActionFTP);
            this.Controls.Add(this.opActionMqttServer);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.opActionEmail);
            this.Controls.Add(this.opActionOfficeWord);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.opActionOfficeExcel);
            this.Controls.Add(this.opActionCommandLine);
            this.Controls.Add(this.opActionSQL);
            this.Controls.Add(this.opActionPowerShell);
            this.Controls.Add(this.opActionNodeJs);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.opActionJavaScript);
            this.Controls.Add(this.opActionFolderDecompress);
            this.Controls.Add(this.opActionFolderCompress);
            this.Controls.Add(this.opActionFolderCopy);
            this.Controls.Add(this.opActionFolderDelete);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.opActionFolderCreate);
            this.Controls.Add(this.opActionMqTable);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.opActionMqDatabase);
            this.Controls.Add(this.opActionPublisherCache);
            this.Controls.Add(this.opActionPublisherSaveAs);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.opActionQueryCombinationsEnd);
            this.Controls.Add(this.opActionQueryCombinations);
            this.Controls.Add(this.opActionQuery);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.opActionFileWait);
            this.Controls.Add(this.opActionFileDecompress);
            this.Controls.Add(this.opActionFileCompress);
            this.Controls.Add(this.opActionFileDelete);
            this.Controls.Add(this.opActionFileExists);
            this.Controls.Add(this.opActionFileCopy);
            this.Controls.Add(this.label2);
            this.Name = "SchedulerActionType";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Actions";
            this.Load += new EventHandler(this.SchedulerActionType_Load);
            this.Shown += new EventHandler(this.SchedulerActionType_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
