/*
 * Lays out the expression picker and fills its tree with references to the query's outputs and
 * named filters. Double-clicking a node inserts the node's string Tag, either into targetTextBox
 * or at the caret of the expression box. This works in the function tree and in the find tree that
 * takes its place. OK copies the expression text into _result before closing.
 */
using System;
using System.Windows.Forms;
using galrarix.Query.Command;

namespace galrarix.Windows.Lookup
{
  /// <summary>
  /// Layout of the expression picker (expression box over a function tree, find box, OK/Cancel)
  /// and the list of references it offers: the query's outputs as {%name} and its named filters
  /// as {@name}.
  /// </summary>
  public partial class ExpressionFunctions : Form
  {
    private void InitializeComponent()
    {
      components    = new System.ComponentModel.Container();
      imageListMain = new System.Windows.Forms.ImageList(components);
      lbExpression  = new Label();
      txExpression  = new TextBox();
      LbFind        = new Label();
      txFind        = new TextBox();
      btFindClose   = new Button();
      tvFunctions   = new System.Windows.Forms.TreeView();
      tvFind        = new System.Windows.Forms.TreeView();
      btOK          = new Button();
      btCancel      = new Button();
      SuspendLayout();

      imageListMain.ColorDepth = ColorDepth.Depth32Bit;
      imageListMain.ImageSize  = new System.Drawing.Size(16, 16);

      lbExpression.Location = new System.Drawing.Point(8, 8);
      lbExpression.Size     = new System.Drawing.Size(464, 18);
      lbExpression.Text     = "Expression";
      lbExpression.Name     = "lbExpression";

      txExpression.Location  = new System.Drawing.Point(8, 28);
      txExpression.Size      = new System.Drawing.Size(464, 60);
      txExpression.Multiline = true;
      txExpression.Anchor    = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      txExpression.Name      = "txExpression";

      LbFind.Location = new System.Drawing.Point(8, 97);
      LbFind.Size     = new System.Drawing.Size(40, 18);
      LbFind.Text     = "Find:";
      LbFind.Name     = "LbFind";

      txFind.Location     = new System.Drawing.Point(50, 94);
      txFind.Size         = new System.Drawing.Size(392, 22);
      txFind.Anchor       = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      txFind.Name         = "txFind";
      txFind.TextChanged += txFind_TextChanged;

      btFindClose.Location = new System.Drawing.Point(446, 93);
      btFindClose.Size     = new System.Drawing.Size(26, 24);
      btFindClose.Text     = "&X";
      btFindClose.Visible  = false;
      btFindClose.Anchor   = AnchorStyles.Top | AnchorStyles.Right;
      btFindClose.Name     = "btFindClose";
      btFindClose.Click   += btFindClose_Click;

      tvFunctions.Location              = new System.Drawing.Point(8, 122);
      tvFunctions.Size                  = new System.Drawing.Size(464, 300);
      tvFunctions.Anchor                = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      tvFunctions.HideSelection         = false;
      tvFunctions.Name                  = "tvFunctions";
      tvFunctions.NodeMouseDoubleClick += tvFunctions_NodeMouseDoubleClick;

      tvFind.Location              = tvFunctions.Location;
      tvFind.Size                  = tvFunctions.Size;
      tvFind.Anchor                = tvFunctions.Anchor;
      tvFind.Visible               = false;
      tvFind.Name                  = "tvFind";
      tvFind.NodeMouseDoubleClick += tvFunctions_NodeMouseDoubleClick;

      btOK.Location = new System.Drawing.Point(316, 430);
      btOK.Size     = new System.Drawing.Size(75, 28);
      btOK.Text     = "&OK";
      btOK.Anchor   = AnchorStyles.Bottom | AnchorStyles.Right;
      btOK.Name     = "btOK";
      btOK.Click   += btOK_Click;

      btCancel.Location     = new System.Drawing.Point(397, 430);
      btCancel.Size         = new System.Drawing.Size(75, 28);
      btCancel.Text         = "&Cancel";
      btCancel.Anchor       = AnchorStyles.Bottom | AnchorStyles.Right;
      btCancel.DialogResult = DialogResult.Cancel;
      btCancel.Name         = "btCancel";

      AcceptButton  = btOK;
      CancelButton  = btCancel;
      ClientSize    = new System.Drawing.Size(480, 466);
      Controls.AddRange(new Control[] { lbExpression, txExpression, LbFind, txFind, btFindClose, tvFind, tvFunctions, btOK, btCancel });
      MinimizeBox   = false;
      MaximizeBox   = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text          = "Expression";
      Name          = "ExpressionFunctions";
      Load         += LookupExpressionFunctions_Load;
      Shown        += LookupExpressionFunctions_Shown;
      ResumeLayout(false);
      PerformLayout();
    }

    /// <summary>
    /// Fills the tree with the references an expression can use. withValues adds the current
    /// filter values to the filter captions.
    /// </summary>
    public void GetBasicFunctionList(System.Windows.Forms.TreeView tree, bool withValues)
    {
      // Without a query nothing is added, not even the folders.
      if (_queryItem == null) return;
      TreeNode outputs = tree.Nodes.Add(LanguageTextGet("Outputs"));
      Windows.Library.TreeView.NodeIconSet(outputs, "Folder");
      foreach (OutputItem outputItem in _queryItem.output.items)
      {
        // The output being edited (_outputItem) and unnamed outputs are skipped, so an expression
        // cannot refer to its own output.
        if (outputItem == _outputItem || outputItem.name.Length == 0) continue;
        ExpressionNodeAdd(outputs, galrarix.Query.Library.Output.GetDescription(_queryItem, outputItem), "{%" + outputItem.name + "}");
      }
      TreeNode filters = tree.Nodes.Add(LanguageTextGet("Filters"));
      Windows.Library.TreeView.NodeIconSet(filters, "Folder");
      foreach (FilterItem filterItem in _queryItem.filter.items)
      {
        if (filterItem.name.Length == 0) continue;
        string caption = filterItem.name;
        // With values, a filter named Region whose first value is North shows as Region = North,
        // while the inserted text stays {@Region}.
        if (withValues && filterItem.items.Count > 0) caption += " = " + filterItem.items[0].value;
        ExpressionNodeAdd(filters, caption, "{@" + filterItem.name + "}");
      }
      outputs.Expand();
      filters.Expand();
    }

    private void tvFunctions_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      // Folder nodes and nodes without a non-empty string Tag insert nothing.
      if (e.Node == null || !(e.Node.Tag is string syntax) || syntax.Length == 0) return;
      if (targetTextBox != null)
      {
        targetTextBox.SelectedText = syntax;
        return;
      }
      int pos = txExpression.SelectionStart;
      // The caret position is clamped to the text length: with text A+, caret 2 and syntax
      // {%Total}, the result is A+{%Total} and the caret moves to 10.
      txExpression.Text = txExpression.Text.Insert(Math.Min(pos, txExpression.Text.Length), syntax);
      txExpression.SelectionStart = pos + syntax.Length;
      txExpression.Focus();
    }

    private void btFindClose_Click(object sender, EventArgs e)
    {
      tvFind.Visible      = false;
      tvFunctions.Visible = true;
      btFindClose.Visible = false;
      if (txFind.Text.Length > 1) txFind.Text = "";
    }

    private void btOK_Click(object sender, EventArgs e)
    {
      _result      = txExpression.Text;
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}
