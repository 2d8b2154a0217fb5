/*
 * Hosts a syntax-highlighting text box for editing expressions or XML, with a right-click menu and
 * keyboard shortcuts for clipboard, undo/redo, find, find-next, search-and-replace and font
 * choice. Assigning buffer picks the highlighting rules from xmlMode, applies the per-user font
 * saved in the registry, and then loads the text, so xmlMode must be set before buffer is
 * assigned. Right-clicks go to mouseDownRightClick when it is set; otherwise they build a menu
 * whose items are dispatched by name to ContextMenuEditor. The key handler also calls
 * ContextMenuEditor, passing the command name as sender and null args. The search fields hold the
 * last find and replace values between calls, so Find Next and the replace dialog reuse them.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Windows.Syntax;
using galrarix.Windows.Library;
using galrarix.Library;
using galrarix.Debug;


namespace galrarix.Windows.UserControls
{
    public partial class EditExpression : UserControl
    {
        /// <summary>
        /// Last search term and replacement, kept across commands; Find Next does nothing while
        /// _search is empty.
        /// </summary>
        public string _search = "", _replaceWith = "";
        /// <summary>
        /// Initial state of the "replace all" checkbox; true replaces every occurrence, false only
        /// the first.
        /// </summary>
        public bool _replaceAll = true;
        /// <summary>
        /// Read only inside the buffer setter, so changing it has no effect until buffer is
        /// assigned again.
        /// </summary>
        public bool xmlMode = false;
        /// <summary>
        /// When null, menu labels and prompt titles fall back to the English defaults written in
        /// this class.
        /// </summary>
        public Localization _localization = null;

        public delegate void MouseDownRightClick(object sender, MouseEventArgs e);
        /// <summary>
        /// When assigned, right-clicks are forwarded here and the built-in menu is never built;
        /// other mouse buttons are ignored in both cases.
        /// </summary>
        public MouseDownRightClick mouseDownRightClick = null;

        public EditExpression()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter returns the live box text, including user edits; each set re-registers
        /// highlighting rules and reloads the saved font before replacing the text.
        /// </summary>
        public string buffer
        {
            get { return highLightContent.Text; }
            set {
                if (xmlMode)
                {
                    highLightContent.SupportsXML();
                }
                else
                {
                    highLightContent.SupportsBasicSeperators();
                    highLightContent.SupportsExpressions();
                    highLightContent.SupportsMetaDataMarkUpScript();
                    highLightContent.SupportsStateValues();
                }
                // Any registry or font failure is swallowed, leaving the current font (Courier New
                // 9.75 from the designer on first use).
                try
                {
                    string regPath = "Software\\" + galrarix.Core.environment.projectName + "\\UserSettings";
                    object valueFontName = "";
                    object valueFontSize = 0;
                    // The font is changed only when a non-empty name is stored; the size lookup
                    // then defaults to 11 when absent.
                    if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.CurrentUser, regPath,
                      "ExpressionFontName", out valueFontName, "") &&
                      valueFontName.ToString().Length > 0)
                    {
                        galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.CurrentUser, regPath,
                          "ExpressionFontSize", out valueFontSize, 11);
                        float size = (float)galrarix.Library.Data.ValDouble(valueFontSize);
                        // Sizes outside 5 to 48 points are treated as invalid; for example, a
                        // stored 72 becomes 11.
                        if (size < 5.0f || size > 48.0f)
                            size = 11.0f;
                        highLightContent.Font = new System.Drawing.Font(
                          valueFontName.ToString(), size);
                    }
                } catch { }
                // Text is assigned only after the rules and font are in place.
                highLightContent.Text = value; 
            }
        }

        /// <summary>
        /// The default is used only when no localization object exists; otherwise GetText's result
        /// is returned for the key as is.
        /// </summary>
        private string LanguageTextGet(string text, string defaultText)
        {
            if (_localization == null)
                return defaultText;
            return _localization.GetText(text);
        }

        /// <summary>
        /// Only the right button does anything here.
        /// </summary>
        private void highLightContent_MouseDown(object sender, MouseEventArgs e)
        {
            if (mouseDownRightClick != null)
            {
                if (e.Button == MouseButtons.Right)
                    mouseDownRightClick(sender,e);
            }
            else
            {
                try
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        // The menu is created once, with ItemClicked hooked, and kept as this
                        // control's ContextMenuStrip; later clicks clear and refill its items, so
                        // the handler is attached only once.
                        ContextMenuStrip MenuData = this.ContextMenuStrip;
                        if (MenuData == null)
                        {
                            MenuData = new ContextMenuStrip();
                            MenuData.ItemClicked +=
                              new ToolStripItemClickedEventHandler(ContextMenuEditor);
                            this.ContextMenuStrip = MenuData;
                        }
                        MenuData.Items.Clear();
                        DpiScaling.ResizeMenu((Control)this, MenuData);
                        // Cut and Copy are offered only with a non-empty selection; every other
                        // entry is always added.
                        if (highLightContent.SelectedText.Length > 0)
                        {
                            galrarix.Windows.Library.Menu.ItemAdd(MenuData, "EditCut", LanguageTextGet("DataCut", "&Cut"), "Cut");
                            galrarix.Windows.Library.Menu.ItemAdd(MenuData, "EditCopy", LanguageTextGet("DataCopy", "&Copy"), "Copy");
                        }
                        galrarix.Windows.Library.Menu.ItemAdd(MenuData, "EditPaste", LanguageTextGet("DataPaste", "Paste"));
                        // Entries with an empty name, like this "--" one, match no case in
                        // ContextMenuEditor.
                        galrarix.Windows.Library.Menu.ItemAdd(MenuData, "", "--");
                        galrarix.Windows.Library.Menu.ItemAdd(MenuData, "EditUndo", LanguageTextGet("DataUndo", "&Undo"), "ArrowLeftBlue");
                        galrarix.Windows.Library.Menu.ItemAdd(MenuData, "EditRedo", LanguageTextGet("DataRedo", "&Redo"), "ArrowRightBlue");

                        galrarix.Windows.Library.Menu.ItemAdd(MenuData, "EditFind", LanguageTextGet("Find", "&Find"), "Find");
                        galrarix.Windows.Library.Menu.ItemAdd(MenuData, "EditFindNext", LanguageTextGet("FindNext", "Find &Next"));
                        galrarix.Windows.Library.Menu.ItemAdd(MenuData, "EditReplace", LanguageTextGet("SearchAndReplace", "Search and Replace"));

                        galrarix.Windows.Library.Menu.ItemAdd(MenuData, "", "--");
                        galrarix.Windows.Library.Menu.ItemAdd(MenuData, "FontSet", LanguageTextGet("Font", "&Font"));
                        // e.X and e.Y are relative to highLightContent, which is docked to fill
                        // this control from (0, 0), so they also place the menu correctly relative
                        // to this control.
                        MenuData.Show(this, e.X, e.Y);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are reported with the full type and method name instead of
                    // propagating.
                    Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            }
        }

        /// <summary>
        /// Dispatches a command by name. A menu click supplies the clicked item's name through e.
        /// The key handler passes the name as sender with e null, and FormatObject turns it into
        /// the string.
        /// </summary>
        private void ContextMenuEditor(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                string menuNameSelected = "";
                if (e != null)
                    menuNameSelected = e.ClickedItem.Name;
                else
                    menuNameSelected = galrarix.Library.Strings.FormatObject(sender);

                // The menu is closed before the command runs, so it is gone before any prompt or
                // dialog opens.
                if (this.ContextMenuStrip != null)
                    this.ContextMenuStrip.Close();
                switch (menuNameSelected)
                {
                    case "EditCopy":
                        // Copy and Cut do nothing without a selection; Paste, Undo and Redo are
                        // called unconditionally.
                        if (highLightContent.SelectedText.Length > 0)
                            highLightContent.Copy();
                        break;
                    case "EditCut":
                        if (highLightContent.SelectedText.Length > 0)
                            highLightContent.Cut();
                        break;
                    case "EditPaste":
                        highLightContent.Paste();
                        break;
                    case "EditUndo":
                        highLightContent.Undo();
                        break;
                    case "EditRedo":
                        highLightContent.Redo();
                        break;
                    case "EditFind":
                        using (InputPrompt inputForm = new InputPrompt())
                        {
                            inputForm._localization = _localization;
                            // _search is passed by ref, so the entered term becomes the one Find
                            // Next reuses.
                            if (inputForm.Display(LanguageTextGet("Find",
                              "Find"), LanguageTextGet("Text", "Text"), ref this._search, false, false)
                              && _search.Length > 0)
                            {
                                string text = highLightContent.Text;
                                int index = 0;
                                // The search starts one past the current selection start, so
                                // repeating it moves on instead of finding the same match. For
                                // example, a selection at 10 searches from 11. At position 0 with
                                // nothing selected, or at the last character, it searches from the
                                // top. There is no
                                // wrap-around: with no later match, the index is -1 and the
                                // selection stays put.
                                if ((highLightContent.SelectionStart > 0 || highLightContent.SelectionLength > 0) &&
                                  highLightContent.SelectionStart < text.Length - 1)
                                    index = text.IndexOf(_search, highLightContent.SelectionStart + 1);
                                else
                                    index = text.IndexOf(_search);
                                // A found match is selected with the full term's length, which
                                // lets the next search start just past its first character.
                                if (index >= 0)
                                {
                                    highLightContent.SelectionStart = index;
                                    highLightContent.SelectionLength = _search.Length;
                                }
                            }
                        }
                        break;
                    case "EditFindNext":
                        // Same search as Find, but without prompting, using the last term.
                        if (_search.Length > 0)
                        {
                            string text = highLightContent.Text;
                            int index = 0;
                            if ((highLightContent.SelectionStart > 0 || highLightContent.SelectionLength > 0) &&
                              highLightContent.SelectionStart < text.Length - 1)
                                index = text.IndexOf(_search, highLightContent.SelectionStart + 1);
                            else
                                index = text.IndexOf(_search);
                            if (index >= 0)
                            {
                                highLightContent.SelectionStart = index;
                                highLightContent.SelectionLength = _search.Length;
                            }
                        }
                        break;
                    case "EditReplace":
                        using (InputPrompt prompt = new InputPrompt())
                        {
                            // The dialog is seeded with the previous term, replacement and
                            // checkbox, and its values are stored back only when it returns true.
                            if (prompt.DisplayFindReplace(LanguageTextGet("SearchAndReplace",
                              "Search and Replace"), _search, _replaceWith, _replaceAll, _localization))
                            {
                                _search = prompt.txSearch.Text;
                                _replaceWith = prompt.txReplace.Text;
                                _replaceAll = prompt.ckReplaceAll.Checked;
                                // Nothing is replaced when the term is empty or equal to its
                                // replacement.
                                if (_search.Equals(_replaceWith) == false && _search.Length > 0)
                                {
                                    string text = highLightContent.Text;
                                    // The index is taken before replacing, so the selection covers
                                    // the first replacement; for example, in "a+b+b" with b
                                    // replaced by cc, index is 2 and the selection spans "cc" at 2
                                    // to 3.
                                    int index = text.IndexOf(_search);
                                    if (_replaceAll)
                                        text = text.Replace(_search, _replaceWith);
                                    else
                                        text = galrarix.Library.Strings.ReplaceFirst(
                                            text, _search, _replaceWith);
                                    // The whole text is reassigned rather than edited in place.
                                    highLightContent.Text = text;
                                    if (index >= 0)
                                    {
                                        highLightContent.SelectionStart = index;
                                        highLightContent.SelectionLength = _replaceWith.Length;
                                    }
                                    highLightContent.Refresh();
                                }
                            }
                        }
                        break;
                    case "FontSet":
                        try {
                            try {
                            // The dialog is preloaded with the current family and size; if that
                            // fails, the dialog still opens with its own font.
                            fontDialog1.Font = new Font(highLightContent.Font.FontFamily.Name,
                              highLightContent.Font.Size);
                            } catch { }
                            // On OK the name and size go to the same registry keys the buffer
                            // setter reads. That setter later resets a saved size outside 5 to 48
                            // to 11.
                            if (fontDialog1.ShowDialog() == DialogResult.OK)
                            {
                                string regPath = "Software\\" + galrarix.Core.environment.projectName + "\\UserSettings";
                                galrarix.Library.WinRegistry.RegCommit(galrarix.Library.WinRegistry.RegCatetory.CurrentUser,
                                  regPath, "ExpressionFontName", fontDialog1.Font.Name);
                                galrarix.Library.WinRegistry.RegCommit(galrarix.Library.WinRegistry.RegCatetory.CurrentUser,
                                  regPath, "ExpressionFontSize", fontDialog1.Font.Size);
                                // Only name and size are applied, so any style chosen in the
                                // dialog, such as bold, is dropped.
                                highLightContent.Font = new System.Drawing.Font(
                                  fontDialog1.Font.Name, fontDialog1.Font.Size);
                            }
                        }
                        catch {}
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Handles Ctrl shortcuts plus F3 alone. Z undoes, Y redoes, X cuts, C copies, P pastes, F
        /// finds, H or R replaces, and N or F3 runs Find Next. F3 without Ctrl enters the branch
        /// and falls through to the last test.
        /// </summary>
        private void highLightContent_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Control || e.KeyCode == Keys.F3)
                {
                    if (e.KeyCode == Keys.Z)
                        highLightContent.Undo();
                    else
                    if (e.KeyCode == Keys.Y)
                        highLightContent.Redo();
                    else
                    if (e.KeyCode == Keys.X)
                        highLightContent.Cut();
                    else
                    if (e.KeyCode == Keys.C)
                        highLightContent.Copy();
                    else
                    if (e.KeyCode == Keys.P)
                        highLightContent.Paste();
                    else
                    if (e.KeyCode == Keys.F)
                        ContextMenuEditor("EditFind", null);
                    else
                    if (e.KeyCode == Keys.H || e.KeyCode == Keys.R)
                        ContextMenuEditor("EditReplace", null);
                    else
                    if (e.KeyCode == Keys.F3 || e.KeyCode == Keys.N)
                        ContextMenuEditor("EditFindNext", null);
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
