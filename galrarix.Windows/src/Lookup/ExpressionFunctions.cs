/*
 * Shows a dialog with an editable expression box above a tree of functions, plus a search box that
 * fills a second tree with matches. Callers pass a query item and output item, and optionally a
 * title, the starting expression and a localization object. They must set the public mode fields
 * before the form is shown, because the Shown handler reads them to rearrange the layout. That
 * handler then loads the function tree, translates the form when localization is present and
 * places the caret at the end of the expression.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using galrarix.Windows;
using galrarix.Query.Command;
using galrarix.Schema;
using galrarix.Gateway;
using galrarix.Windows.Library;
using galrarix.Library;


namespace galrarix.Windows.Lookup
{
  #region ExpressionFunctions
  public partial class ExpressionFunctions : Form
  {
    public galrarix.Query.Command.Item               _queryItem;
    public OutputItem         _outputItem;
    /// <summary>
    /// Starts empty so the Length checks in the Shown handler still work when a constructor without
    /// a title or expression is used.
    /// </summary>
    public string             _result = "";
		public string             _title = "";
    /// <summary>
    /// When set, the Shown handler hides the expression box and its label and moves the function
    /// tree to the top.
    /// </summary>
    public  TextBox           targetTextBox;
    public  bool              _showDynamicOutputValue;
    public  bool              _reportingRowsMode;
    public  bool              _expressionWrapperSuppress;
    /// <summary>
    /// When not empty, it replaces the label text after translation has run.
    /// </summary>
    public  string            _expressionExample = "";
    public  bool              _scheduleTaskMode;
    public  bool              _formDesignerMode;
    public  bool              _conditional;
    /// <summary>
    /// Stays null in the two constructors without it, so the text helpers return untranslated text
    /// and no form translation happens.
    /// </summary>
    private Localization      _localization;
    public  string            _reportingRowsLineNames = "";
    public  bool              _taskJavaScriptPresent;
    public galrarix.Schema.GeneralList.List _customList = new galrarix.Schema.GeneralList.List();

    private System.ComponentModel.IContainer components;
    private Button            btFindClose;
    private Label             LbFind;
    private System.Windows.Forms.TreeView tvFind;
    private TextBox           txFind;
    private Button            btCancel;
    private Button            btOK;
    private System.Windows.Forms.TreeView tvFunctions;
    private System.Windows.Forms.ImageList imageListMain;
    private TextBox           txExpression;
    private Label             lbExpression;

    public ExpressionFunctions(galrarix.Query.Command.Item queryItem, OutputItem outputItem)
    {
      InitializeComponent();
      _queryItem  = queryItem;
      _outputItem = outputItem;
    }

    public ExpressionFunctions(galrarix.Query.Command.Item queryItem, OutputItem outputItem, Localization localization)
    {
      InitializeComponent();
      _queryItem    = queryItem;
      _outputItem   = outputItem;
      _localization = localization;
    }

    /// <summary>
    /// The current expression goes into the editor when the form is shown, and an empty title
    /// leaves the designer caption in place.
    /// </summary>
    public ExpressionFunctions(string title, string currentExpression, galrarix.Query.Command.Item queryItem, OutputItem outputItem)
    {
      InitializeComponent();
      _queryItem  = queryItem;
      _outputItem = outputItem;
      _result     = currentExpression;
			_title      = title;
    }

    public ExpressionFunctions(string title, string currentExpression, galrarix.Query.Command.Item queryItem, OutputItem outputItem, Localization localization)
    {
      InitializeComponent();
      _queryItem    = queryItem;
      _outputItem   = outputItem;
      _localization = localization;
      _result       = currentExpression;
			_title        = title;
    }

    #region LanguageText
    private string LanguageTextGet(string text)
    {
      if (_localization == null)
        return text;

      return _localization.GetText(text);
    }

    /// <summary>
    /// Without localization, " " + p1 is trimmed so an empty p1 adds nothing: ("Rows","5") gives
    /// "Rows 5" and ("Rows","") gives "Rows".
    /// </summary>
    private string LanguageTextGet(string text, string p1)
    {
      if (_localization == null)
        return text + (" " + p1).TrimStart();

      return _localization.GetText(text, p1);
    }
    /// <summary>
    /// The default is used only when there is no localization and it is not empty; with
    /// localization it is ignored.
    /// </summary>
    private string LanguageTextDefaultGet(string text, string defaultValue)
    {
      if (_localization == null)
      {
        if (defaultValue.Length == 0)
          return text;
        else
          return defaultValue;
      }

      return _localization.GetText(text);
    }
    #endregion

    private void LookupExpressionFunctions_Load(object sender, EventArgs e)
    {
    }

    private void LookupExpressionFunctions_Shown(object sender, EventArgs e)
    {
      try
      {
        DpiScaling.WindowsDPIScaleFix(this, btCancel, tvFunctions);

        try
        {
          // A failed icon lookup is swallowed so the dialog still opens.
          Icon = galrarix.Library.Icons.GetIcon("Expression");
        }
        catch
        {
        }

        if (_title.Length > 0)
          this.Text = _title;

        txExpression.Text = _result;

        if (targetTextBox != null)
        {
          txExpression.Visible = false;
          lbExpression.Visible = false;
          tvFunctions.Top      = 1;
        }

        // The editor grows by 50 and the tree starts 5 below the editor's new bottom and shrinks
        // by 50; if reporting-rows mode is also on, both steps run, so the editor grows by 100 in
        // total.
        if (_conditional)
        {
          lbExpression.Visible = false;
          txExpression.Height += 50;
          txExpression.ScrollBars = ScrollBars.Both;
          tvFunctions.Top        = txExpression.Top + txExpression.Height + 5;
          tvFunctions.Height     = tvFunctions.Height - 50;
        }

        if (_reportingRowsMode)
        {
          lbExpression.Visible   = false;
          txExpression.Height   += 50;
          txExpression.ScrollBars = ScrollBars.Both;
          tvFunctions.Top        = txExpression.Top + txExpression.Height + 5;
          tvFunctions.Height     = tvFunctions.Height - 50;
        }

        Windows.Library.ImageList.Load(imageListMain);
        tvFunctions.ImageList = imageListMain;
        tvFunctions.Nodes.Clear();
        GetBasicFunctionList(tvFunctions, false);

        if (_localization != null)
          _localization.TranslateWinForm(this, null);

        try
        {
          // Puts the caret after the existing text so typing appends; any failure is ignored.
          txExpression.SelectionStart = txExpression.Text.Length;
        }
        catch
        {
        }

        // Applied again after TranslateWinForm so the caller's title replaces any caption set
        // during translation.
        if (_title.Length > 0)
          this.Text = _title;

        if (_expressionExample.Length > 0)
          lbExpression.Text = _expressionExample;
      }

      catch (Exception err) { Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, err.Message); }
    }

    private void txFind_TextChanged(object sender, EventArgs e)
    {
      try
      {
        // Searching starts at two characters; shorter or cleared text closes the search through
        // btFindClose_Click with a null event argument.
        if (txFind.Text.Length > 1)
        {
          btFindClose.Visible = true;
          Windows.Library.TreeView.FindExecute(tvFunctions, tvFind, txFind.Text, true);
        }
        else
          btFindClose_Click(sender, null);
      }

      catch (Exception err) { Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, err.Message); }
    }

    /// <summary>
    /// The caption is what the tree shows, and the syntax is stored in Tag; the node is returned so
    /// callers can add children under it.
    /// </summary>
    public TreeNode ExpressionNodeAdd(TreeNode parentNode, string caption, string syntax)
    {
      TreeNode node = parentNode.Nodes.Add(caption);
      node.Tag = syntax;
      Windows.Library.TreeView.NodeIconSet(node, "Attribute");
      return node;
    }
  }
  #endregion
}
