/*
 * Form-designer event handlers for the query builder, advanced field settings, per-stage security
 * restrictions, workflow task lists, published report styling, custom schedule dates and field id
 * renaming. Security editing uses a working copy: DisplaySecurityRestrictChange clones the group
 * of the checked stage radio into _securityGroup. The add, remove, clear, paste and admin-exclude
 * handlers change the list view and then call DisplaySecurityGroupSaveChanges. That method
 * rebuilds _securityGroup from the list view and stores a fresh clone back into the same stage, so
 * the stage radios must not change between loading and saving. The find box shares the
 * _findUserOrGroupDisplayMode flag with tvFind_AfterSelect so that selections made while results
 * are filled are ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Types;
using galrarix.Engine;

namespace galrarix.Windows
{
  public partial class FormDesigner : Form
  {
    /// <summary>
    /// Opens the query builder for this form's data table and builds a default query the first time
    /// only; later clicks reuse the stored _queryItem, including any edits accepted in the dialog.
    /// </summary>
    private void btQueryBuilder_Click(Object sender, EventArgs e)
    {
      try
      {
        if (_queryItem == null)
        {
          // A new form that has not yet been applied or saved gets a warning and no query, so the
          // default query is only built for a saved form.
          if (_newMode && !_saveDone)
          {
            MessageBox.Show(LanguageTextGet("ApplyOrSaveBeforeUseFunc"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }

          // The query starts in Summary mode against the table code of the form, and one Between
          // filter is added for each field that is enabled and marked to filter by default.
          _queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Summary, "System", _formItem.DatamodelTableCodeGet());
          galrarix.Query.Command.FilterItem FilterItem = null;
          foreach (galrarix.FormDesigner.FieldItem _fldItem in _formItem.fields)
          {
            if (_fldItem.enabled && _fldItem.lookup.filterByDefault)
            {
              string valDefaultFrom = _fldItem.lookup.filterDefaultFrom;
              string valDefaultTo = _fldItem.lookup.filterDefaultTo;

              // When both default bounds are empty, mandatory fields, fields with a value list and
              // non-nullable fields get "<ALL>" as the lower bound; other fields keep two empty
              // bounds.
              if (valDefaultFrom.Length == 0 && valDefaultTo.Length == 0)
              {
                try
                {
                  if (_fldItem.attr.isMandatory)
                  {
                    valDefaultFrom = "<ALL>"; // It's compulsory to have something in a mandatory field so, just show everything
                  }
                  else if (_fldItem.lookup.valueList != null)
                  {
                    valDefaultFrom = "<ALL>";
                  }
                  else if (!_fldItem.attr.isNullable)
                  {
                    valDefaultFrom = "<ALL>";
                  }
                }
                catch
                {
                  // ignore
                }
              }

              // The filter path is the field's data model code prefixed with "/", and the same
              // code becomes the filter name. For example, a field code of Amount gives path
              // "/Amount" and name "Amount".
              FilterItem = new galrarix.Query.Command.FilterItem("/" + _fldItem.DatamodelFieldCode(true), galrarix.Query.Command.FilterOperator.Between, valDefaultFrom, valDefaultTo);
              // Fields flagged as single-value filters get FilterBehaviour.None on their filter;
              // the others keep the behaviour the FilterItem constructor sets.
              if (_fldItem.lookup.filterIsSingle)
              {
                FilterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.None;
              }
              FilterItem.name = _fldItem.DatamodelFieldCode(true);
              _queryItem.filter.Add(FilterItem);
            }
          }

          // Every default query also filters the creation date between the expressions "DATE -10y"
          // and "DATE 1d", under the name SubDate.
          FilterItem = new galrarix.Query.Command.FilterItem("/SubCreatedDate", galrarix.Query.Command.FilterOperator.Between, "DATE -10y", "DATE 1d");
          FilterItem.name = "SubDate";
          _queryItem.filter.Add(FilterItem);

          // Three outputs are added in a fixed order: SubID, SubCode and SubCreatedDate, with
          // SubID first as the identifier column.
          _queryItem.output.Add(new galrarix.Query.Command.OutputItem("/SubID", galrarix.Query.Command.OutputFunction.None, "SubID")); // identifier always on 1st column
          _queryItem.output.Add(new galrarix.Query.Command.OutputItem("/SubCode", galrarix.Query.Command.OutputFunction.None, "SubCode"));
          _queryItem.output.Add(new galrarix.Query.Command.OutputItem("/SubCreatedDate", galrarix.Query.Command.OutputFunction.None, "SubDate"));
        }

        // Presentation
        UserControls.QueryDefineAdditionalModes queryAdditional = new UserControls.QueryDefineAdditionalModes();

        // Restrict to admin
        queryAdditional.securityRolesSuppress = true;

        _gateway.server.user.GetCurrentUserCode(_userSessionID);

        queryAdditional.title = Text;

        // The dialog gets the current query. The stored query is replaced only when the dialog
        // returns OK; a cancel keeps the previous _queryItem.
        using (Query.QueryMain QueryBuilder = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, _queryItem, queryAdditional))
        {
          if (QueryBuilder.ShowDialog(this) == DialogResult.OK)
          {
            _queryItem = QueryBuilder._queryItem;
          }
        }

        GC.Collect();
      }
      catch
      {
      }
    }

    /// <summary>
    /// Ticking "every day" disables the weekday, month-day and month groups, and unticking enables
    /// all three again.
    /// </summary>
    private void ckFormScheduleEveryday_CheckedChanged(object sender, EventArgs e)
    {
      gpFormScheduleWeekdays.Enabled = !ckFormScheduleEveryday.Checked;
      gpFormScheduleMonthDays.Enabled = !ckFormScheduleEveryday.Checked;
      gpFormScheduleMonth.Enabled = !ckFormScheduleEveryday.Checked;
    }

    /// <summary>
    /// Opens the advanced settings dialog for the selected field, then refreshes the field's row.
    /// Nothing happens while _DisplayField is set or while no form or field is selected.
    /// </summary>
    private void btFieldAdvanced_Click(object sender, EventArgs e)
    {
      if (_DisplayField || _formItem == null || _fieldItem == null)
      {
        return;
      }

      try
      {
        // Records whether the field already had a tab before the dialog, so the code below can
        // tell when a tab was newly added.
        bool valCheckTab = _fieldItem.attr.groupTab.Length > 0;

        FormDesignerAdvanced DesignerAdvanced = new FormDesignerAdvanced(_userSessionID, _serviceCode, _gateway, _formItem, _fieldItem, this, _localization);
        if (DesignerAdvanced.ShowDialog() == DialogResult.OK)
        {
          Application.DoEvents();

          // MAKE FORM BIGGER IF NEEDED AFTER ADDING 1ST TAB

          try
          {
            // The form height is raised only when three things hold: the field had no tab before,
            // it has one now, and the form height is still 0.
            if (!valCheckTab && _fieldItem.attr.groupTab.Length > 0 && _formItem.attr.formHeight == 0)
            {
              int valCountTabsInForm = 0;
              foreach (galrarix.FormDesigner.FieldItem _fieldItemTmp in _formItem.fields)
              {
                if (_fieldItemTmp.attr.groupTab.Length > 0)
                {
                  valCountTabsInForm++;
                }
              }

              // A count of exactly one means this field holds the only tab in the form. The height
              // is then set to 600 in the checkbox, the spinner and the form attributes together.
              // If two fields already use tabs, the count is 2 and the height is left alone.
              if (valCountTabsInForm == 1)
              {
                ckFormDefaultHeight.Checked = true;
                spFormDefaultHeight.Value = new decimal(600);
                _formItem.attr.formHeight = 600;
              }
            }
          }
          catch
          {
            // ignore
          }

          // After the dialog, the data type, attributes, tab and frame cells of the field row are
          // redrawn from the edited _fieldItem.
          HighlightButtonDisplay();
          DisplayFieldRefresh("dataType", _fieldItem.DataTypeDisplay());
          DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
          DisplayFieldRefresh("groupTab", _fieldItem.attr.groupTab);
          DisplayFieldRefresh("groupFrame", _fieldItem.attr.groupFrame);
          Application.DoEvents();

          GC.Collect();
        }
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void lvFields_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    private void tabSecurity_Click(object sender, EventArgs e)
    {
      DisplaySecurityUserDetails();
    }

    private void opFormSecurityStageCreate_CheckedChanged(object sender, EventArgs e)
    {
      DisplaySecurityRestrictChange();
    }

    private void opFormSecurityStageReview_CheckedChanged(object sender, EventArgs e)
    {
      DisplaySecurityRestrictChange();
    }

    private void opFormSecurityStageApproval1_CheckedChanged(object sender, EventArgs e)
    {
      DisplaySecurityRestrictChange();
    }

    private void opFormSecurityStageApproval2_CheckedChanged(object sender, EventArgs e)
    {
      DisplaySecurityRestrictChange();
    }

    private void opFormSecurityStageApproval3_CheckedChanged(object sender, EventArgs e)
    {
      DisplaySecurityRestrictChange();
    }

    /// <summary>
    /// Loads the restriction group for the checked stage radio into _securityGroup as a clone, so
    /// edits stay off the stored group until DisplaySecurityGroupSaveChanges writes them back.
    /// Nothing happens while _DisplayField is set or while no form is loaded.
    /// </summary>
    public void DisplaySecurityRestrictChange()
    {
      if (_DisplayField || _formItem == null)
      {
        return;
      }
      try
      {
        // If no stage radio is checked, _securityGroup stays null. The details are then shown for
        // a null group, and the add, save, copy and paste handlers return early.
        _securityGroup = null;

        HighlightButtonDisplay();

        if (opFormSecurityStageCreate.Checked)
        {
          _securityGroup = _formItem.security.restrictSubmit.Clone();
        }
        else if (opFormSecurityStageReview.Checked)
        {
          _securityGroup = _formItem.security.restrictReview.Clone();
        }
        else if (opFormSecurityStageApproval1.Checked)
        {
          _securityGroup = _formItem.security.restrictApprove1.Clone();
        }
        else if (opFormSecurityStageApproval2.Checked)
        {
          _securityGroup = _formItem.security.restrictApprove2.Clone();
        }
        else if (opFormSecurityStageApproval3.Checked)
        {
          _securityGroup = _formItem.security.restrictApprove3.Clone();
        }

        DisplaySecurityRestrictDetails();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void tcMain_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        // Selecting the Security tab reloads the working copy for the checked stage. Selecting the
        // Other tab recomputes the three web channel URLs each time.
        if (tcMain.SelectedTab.Name.Equals("tabSecurity"))
        {
          DisplaySecurityRestrictChange();
        }
        else if (tcMain.SelectedTab.Name.Equals("tabOther"))
        {
          txWebChannelUrlEntryForm.Text = UrlEntryFormGet();
          txWebChannelUrlGrid.Text = UrlGridGet();
          txWebChannelUrlDashPage.Text = UrlDashGet();
        }
      }
      catch
      {
        // ignore
      }
    }

    /// <summary>
    /// Adds the node selected in the security tree to the restriction list, then saves. Tags of
    /// type UserGroup.Item add group entries and tags of type User.Item add user entries; other
    /// nodes add nothing.
    /// </summary>
    private void btSecurityRestrictAdd_Click(object sender, EventArgs e)
    {
      try
      {
        if (_securityGroup == null)
        {
          return;
        }

        if (tvSecurityList.SelectedNode == null)
        {
          return;
        }

        if (tvSecurityList.SelectedNode.Tag is Types.UserGroup.Item)
        {
          Types.UserGroup.Item userGroupItem = (Types.UserGroup.Item)tvSecurityList.SelectedNode.Tag;

          foreach (ListViewItem lvItem in lvSecurityRestrict.Items)
          {
            galrarix.FormDesigner.SecurityRestrictItem securityRestrictItem = lvItem.Tag as galrarix.FormDesigner.SecurityRestrictItem;
            // A group counts as already listed only when an entry has the same ID and the Group
            // category; an existing match returns before the save.
            if (securityRestrictItem != null && securityRestrictItem.ID.Equals(userGroupItem.ID) && securityRestrictItem.category == galrarix.FormDesigner.SecurityRestrictItem.Category.Group)
            {
              // Already exists
              return;
            }
          }

          // New one
          ListViewItem NewElement = lvSecurityRestrict.Items.Add(userGroupItem.GetNodeDescription());
          NewElement.Tag = new galrarix.FormDesigner.SecurityRestrictItem(galrarix.FormDesigner.SecurityRestrictItem.Category.Group, userGroupItem.ID);
          NewElement.ImageKey = "UserGroup";
        }

        if (tvSecurityList.SelectedNode.Tag is Types.User.Item)
        {
          Types.User.Item UserItem = (Types.User.Item)tvSecurityList.SelectedNode.Tag;

          foreach (ListViewItem lvItem in lvSecurityRestrict.Items)
          {
            galrarix.FormDesigner.SecurityRestrictItem _securityRestrictItem = lvItem.Tag as galrarix.FormDesigner.SecurityRestrictItem;
            // The user check matches on ID alone, whatever the category of the entry.
            if (_securityRestrictItem != null && _securityRestrictItem.ID.Equals(UserItem.ID))
            {
              // Already exists
              return;
            }
          }

          {
            // New one
            ListViewItem _newElement = lvSecurityRestrict.Items.Add(UserItem.GetNodeDescription());
            _newElement.Tag = new galrarix.FormDesigner.SecurityRestrictItem(galrarix.FormDesigner.SecurityRestrictItem.Category.User, UserItem.ID);
            _newElement.ImageKey = "User";
            // A user code containing a backslash gets the UserWindows image; other users get the
            // plain User image.
            if (UserItem.code.Contains(@"\"))
            {
              _newElement.ImageKey = "UserWindows";
            }
          }
        }

        DisplaySecurityGroupSaveChanges();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    /// <summary>
    /// Rebuilds the working group from the list view and stores a clone of it in the stage whose
    /// radio is checked. The restrict list, both display lists and the admin-exclude flag are all
    /// recomputed each time, so the list view is the single source for them.
    /// </summary>
    private void DisplaySecurityGroupSaveChanges()
    {
      if (_securityGroup == null)
      {
        return;
      }

      _securityGroup.restrict.Clear();
      _securityGroup.groupDisplayList = "";
      _securityGroup.userDisplayList = "";
      _securityGroup.adminExclude = ckSecurityAdminExclude.Checked;

      foreach (ListViewItem lvItem in lvSecurityRestrict.Items)
      {
        galrarix.FormDesigner.SecurityRestrictItem securityRestrictItem = lvItem.Tag as galrarix.FormDesigner.SecurityRestrictItem;
        if (securityRestrictItem != null)
        {
          // show display to user
          string sItem = lvItem.Text;
          // Only the text before the first " / " is kept for display: MidZ is given start 0 and
          // the separator index, and the result is trimmed. For example, "Sales / Regional"
          // becomes "Sales".
          if (sItem.Contains(" / "))
          {
            sItem = galrarix.Library.Strings.MidZ(sItem, 0, sItem.IndexOf(" / ")).Trim();
          }
          // Groups are written in parentheses and users as plain text, both joined by "; ". Two
          // groups Sales and Ops give "(Sales); (Ops)".
          if (securityRestrictItem.category == galrarix.FormDesigner.SecurityRestrictItem.Category.Group)
          {
            if (_securityGroup.groupDisplayList.Length == 0)
            {
              _securityGroup.groupDisplayList += "(" + sItem + ")";
            }
            else
            {
              _securityGroup.groupDisplayList += "; (" + sItem + ")";
            }
          }
          else
          {
            if (_securityGroup.userDisplayList.Length == 0)
            {
              _securityGroup.userDisplayList += sItem;
            }
            else
            {
              _securityGroup.userDisplayList += "; " + sItem;
            }
          }

          // keep record
          _securityGroup.restrict.Add(securityRestrictItem);
        }
      }

      // show * on more info forms
      if (_securityGroup.adminExclude)
      {
        // With admin exclusion on, each non-empty display list gets a "*; " prefix, so "(Sales)"
        // becomes "*; (Sales)". An empty list stays empty.
        if (_securityGroup.userDisplayList.Length > 0)
        {
          _securityGroup.userDisplayList = "*; " + _securityGroup.userDisplayList;
        }
        if (_securityGroup.groupDisplayList.Length > 0)
        {
          _securityGroup.groupDisplayList = "*; " + _securityGroup.groupDisplayList;
        }
      }

      // save in memory
      galrarix.FormDesigner.SecurityGroupItem workArea = _securityGroup.Clone();
      // The stored stage receives a clone, so later edits to _securityGroup do not reach the form
      // until the next save.
      if (opFormSecurityStageCreate.Checked)
      {
        _formItem.security.restrictSubmit = workArea;
      }
      else if (opFormSecurityStageReview.Checked)
      {
        _formItem.security.restrictReview = workArea;
      }
      else if (opFormSecurityStageApproval1.Checked)
      {
        _formItem.security.restrictApprove1 = workArea;
      }
      else if (opFormSecurityStageApproval2.Checked)
      {
        _formItem.security.restrictApprove2 = workArea;
      }
      else if (opFormSecurityStageApproval3.Checked)
      {
        _formItem.security.restrictApprove3 = workArea;
      }

      HighlightButtonDisplay();
    }

    /// <summary>
    /// Double-clicking a tree node adds it the same way as the Add button.
    /// </summary>
    private void tvSecurityList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      try
      {
        btSecurityRestrictAdd_Click(null, null);
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    /// <summary>
    /// Removes only the first selected entry, then saves the rest of the list to the stage.
    /// </summary>
    private void btSecurityRestrictRemove_Click(object sender, EventArgs e)
    {
      try
      {
        if (lvSecurityRestrict.SelectedItems.Count < 1)
        {
          return;
        }

        lvSecurityRestrict.Items.Remove(lvSecurityRestrict.SelectedItems[0]);

        DisplaySecurityGroupSaveChanges();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void lvSecurityRestrict_DoubleClick(object sender, EventArgs e)
    {
      try
      {
        btSecurityRestrictRemove_Click(null, null);
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    /// <summary>
    /// Empties the list view and the working group and then saves. The stage therefore ends with no
    /// restrictions, and its admin-exclude flag is taken from the checkbox.
    /// </summary>
    private void btSecurityRestrictClearAll_Click(object sender, EventArgs e)
    {
      try
      {
        if (_securityGroup == null)
        {
          return;
        }

        lvSecurityRestrict.Items.Clear();
        _securityGroup.restrict.Clear();
        _securityGroup.userDisplayList = "";
        _securityGroup.groupDisplayList = "";

        DisplaySecurityGroupSaveChanges();

        HighlightButtonDisplay();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    /// <summary>
    /// Copies a clone of the working group to _securityGroupCopy, marks the copy button green and
    /// shows the paste button. The copy stays available across stage changes.
    /// </summary>
    private void btUserGroupListCopy_Click(object sender, EventArgs e)
    {
      try
      {
        // Display to user
        if (_securityGroup == null)
        {
          return;
        }

        // Copy
        _securityGroupCopy = _securityGroup.Clone();

        // Display button green
        btUserGroupListCopy.BackColor = Color.LightGreen;

        // Show paste button
        btUserGroupListPaste.Visible = true;
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    /// <summary>
    /// Pasting needs a current group and a copy with at least one entry. Only the restrict list is
    /// taken from the copy; the display lists and admin-exclude flag come from the save that
    /// follows.
    /// </summary>
    private void btUserGroupListPaste_Click(object sender, EventArgs e)
    {
      try
      {
        // Display to user
        if (_securityGroup == null || _securityGroupCopy == null || _securityGroupCopy.restrict.Count == 0)
        {
          return;
        }

        // Paste
        _securityGroup.restrict = _securityGroupCopy.Clone().restrict;

        // Refresh details before updating
        lvSecurityRestrict.Tag = "REFRESH";
        // The list Tag is set to "REFRESH" before the details are redrawn from the pasted restrict
        // list. The save then rebuilds the group from that redrawn list view.
        DisplaySecurityRestrictDetails();

        // Save
        DisplaySecurityGroupSaveChanges();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void ckSecurityAdminExclude_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        // While _displaySecurtityMode is set, changes to the checkbox are not saved into the
        // stage.
        if (_securityGroup == null || _displaySecurtityMode)
        {
          return;
        }
        DisplaySecurityGroupSaveChanges();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    /// <summary>
    /// A search runs only from two characters up. Shorter text hides the results but keeps the
    /// typed text, because the clear handler is passed the text box as sender.
    /// </summary>
    private void txFindUserOrGroup_TextChanged(object sender, EventArgs e)
    {
      try
      {
        if (txFindUserOrGroup.Text.Length > 1)
        {
          // The flag stays set while FindExecute fills the results tree, so tvFind_AfterSelect
          // ignores selections made during filling. The finally block clears it on success and on
          // error.
          _findUserOrGroupDisplayMode = true;
          btFindUserOrGroupClear.Visible = true;
          galrarix.Windows.Library.TreeView.FindExecute(tvSecurityList, tvFind, txFindUserOrGroup.Text, true);
        }
        else
        {
          btFindUserOrGroupClear_Click(sender, null);
        }
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
      finally
      {
        _findUserOrGroupDisplayMode = false;
      }
    }

    private void btFindUserOrGroupClear_Click(object sender, EventArgs e)
    {
      try
      {
        tvFind.Visible = false;
        btFindUserOrGroupClear.Visible = false;
        _findUserOrGroupDisplayMode = false;
        // Clearing the text here would fire TextChanged again, so the text is only blanked when
        // the caller is not a text box, for example the clear button.
        if (!(sender is TextBoxBase)) // THIS PREVENTS COMPLETE CLEAR WHILE USING LOOKUP
        {
          txFindUserOrGroup.Text = "";
        }
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void tvFind_AfterSelect(object sender, TreeViewEventArgs e)
    {
      try
      {
        if (_findUserOrGroupDisplayMode)
        {
          return;
        }

        if (tvFind.SelectedNode != null && tvFind.SelectedNode.Tag != null)
        {
          // Each result node holds its matching node of tvSecurityList in its Tag. Selecting that
          // node makes the Add handler, which reads tvSecurityList.SelectedNode, act on the found
          // user or group.
          TreeNode nodeList = (TreeNode)tvFind.SelectedNode.Tag;
          nodeList.EnsureVisible();
          tvSecurityList.SelectedNode = nodeList;
        }
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void tvFind_DoubleClick(object sender, EventArgs e)
    {
      try
      {
        // Relies on AfterSelect having already moved the tree selection to the found node.
        btSecurityRestrictAdd_Click(sender, null);
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    /// <summary>
    /// Picks a scheduler task and appends its code to the comma-separated list for the create
    /// stage. The four handlers that follow do the same for review and approval stages 1 to 3.
    /// </summary>
    private void btFormWorkflowAllowCreateTasks_Click(object sender, EventArgs e)
    {
      try
      {
        galrarix.Windows.Lookup.Scheduler _scheduler = new galrarix.Windows.Lookup.Scheduler(_gateway, _userSessionID, _serviceCode, true, false);
        if (_scheduler.ShowDialog() == DialogResult.OK)
        {
          // The duplicate test wraps the list in commas, strips spaces and compares in upper case.
          // For example, text "T1, t2" becomes ",T1,T2,", so picking "t2" matches ",T2," and
          // nothing is added.
          if (("," + txFormWorkflowAllowCreateTasks.Text.ToUpper().Replace(" ", "") + ",").Contains("," + _scheduler._taskCode.ToUpper() + ","))
          {
            return;
          }
          // A new code is joined with "," without a space, and no separator is added when the list
          // is empty.
          if (txFormWorkflowAllowCreateTasks.Text.Length > 0)
          {
            txFormWorkflowAllowCreateTasks.Text += ",";
          }
          txFormWorkflowAllowCreateTasks.Text += _scheduler._taskCode;
        }

        GC.Collect();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void btFormWorkflowAllowReviewTasks_Click(object sender, EventArgs e)
    {
      try
      {
        galrarix.Windows.Lookup.Scheduler _scheduler = new galrarix.Windows.Lookup.Scheduler(_gateway, _userSessionID, _serviceCode, true, false);
        if (_scheduler.ShowDialog() == DialogResult.OK)
        {
          if (("," + txFormWorkflowAllowReviewTasks.Text.ToUpper().Replace(" ", "") + ",").Contains("," + _scheduler._taskCode.ToUpper() + ","))
          {
            return;
          }
          if (txFormWorkflowAllowReviewTasks.Text.Length > 0)
          {
            txFormWorkflowAllowReviewTasks.Text += ",";
          }
          txFormWorkflowAllowReviewTasks.Text += _scheduler._taskCode;
        }

        GC.Collect();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void btFormWorkflowAllowApproval1Tasks_Click(object sender, EventArgs e)
    {
      try
      {
        galrarix.Windows.Lookup.Scheduler _scheduler = new galrarix.Windows.Lookup.Scheduler(_gateway, _userSessionID, _serviceCode, true, false);
        if (_scheduler.ShowDialog() == DialogResult.OK)
        {
          if (("," + txFormWorkflowAllowApproval1Tasks.Text.ToUpper().Replace(" ", "") + ",").Contains("," + _scheduler._taskCode.ToUpper() + ","))
          {
            return;
          }
          if (txFormWorkflowAllowApproval1Tasks.Text.Length > 0)
          {
            txFormWorkflowAllowApproval1Tasks.Text += ",";
          }
          txFormWorkflowAllowApproval1Tasks.Text += _scheduler._taskCode;
        }

        GC.Collect();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void btFormWorkflowAllowApproval2Tasks_Click(object sender, EventArgs e)
    {
      try
      {
        galrarix.Windows.Lookup.Scheduler _scheduler = new galrarix.Windows.Lookup.Scheduler(_gateway, _userSessionID, _serviceCode, true, false);
        if (_scheduler.ShowDialog() == DialogResult.OK)
        {
          if (("," + txFormWorkflowAllowApproval2Tasks.Text.ToUpper().Replace(" ", "") + ",").Contains("," + _scheduler._taskCode.ToUpper() + ","))
          {
            return;
          }
          if (txFormWorkflowAllowApproval2Tasks.Text.Length > 0)
          {
            txFormWorkflowAllowApproval2Tasks.Text += ",";
          }
          txFormWorkflowAllowApproval2Tasks.Text += _scheduler._taskCode;
        }

        GC.Collect();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void btFormWorkflowAllowApproval3Tasks_Click(object sender, EventArgs e)
    {
      try
      {
        galrarix.Windows.Lookup.Scheduler _scheduler = new galrarix.Windows.Lookup.Scheduler(_gateway, _userSessionID, _serviceCode, true, false);
        if (_scheduler.ShowDialog() == DialogResult.OK)
        {
          if (("," + txFormWorkflowAllowApproval3Tasks.Text.ToUpper().Replace(" ", "") + ",").Contains("," + _scheduler._taskCode.ToUpper() + ","))
          {
            return;
          }
          if (txFormWorkflowAllowApproval3Tasks.Text.Length > 0)
          {
            txFormWorkflowAllowApproval3Tasks.Text += ",";
          }
          txFormWorkflowAllowApproval3Tasks.Text += _scheduler._taskCode;
        }

        GC.Collect();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void btFormInheritPublishedReportStyling_Click(object sender, EventArgs e)
    {
      try
      {
        // The local _queryItem hides the field of the same name, so the query builder's stored
        // query is not touched here. It is a Reference query on the Publisher table in the current
        // service.
        galrarix.Query.Command.Item _queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, "System", "Publisher");
        _queryItem.serviceCode = _serviceCode;
        // One In filter on /UniqueCode is seeded with the trimmed text box value before
        // validation, so the lookup opens with the current entry.
        _queryItem.filter.Add(new galrarix.Query.Command.FilterItem("/UniqueCode", galrarix.Query.Command.FilterOperator.In));
        _queryItem.filter.items[0].items.Add(new galrarix.Query.Command.FilterValue(txFormInheritPublishedReportStyling.Text.Trim()));
        _gateway.query.Validate(_userSessionID, ref _queryItem, galrarix.Query.ValidLevel.Product, galrarix.Query.ValidDetails.None);

        Lookup.Generic LookupObject = new galrarix.Windows.Lookup.Generic(_gateway);
        if (LookupObject.Display(_userSessionID, _queryItem, 0, Lookup.Generic.DisplayMode.Auto))
        {
          string result, caption, widthList, widthResult;
          // The text box is updated only when the lookup reports a selection. The value is read
          // back from the first filter's display values; caption and widths are unused.
          galrarix.Query.Library.Filter.GetDisplayWindowValues(_queryItem.filter.items[0], _queryItem.mode, out result, out caption, out widthList, out widthResult);
          txFormInheritPublishedReportStyling.Text = result;
        }

        GC.Collect();
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    /// <summary>
    /// Builds the full custom schedule string from the listed dates plus the picked date and passes
    /// it to DisplayScheduleCustom. For example, listed D1 and D2 with D3 picked give "CUSTOM: D1,
    /// D2, D3".
    /// </summary>
    private void btFormScheduleCustomDatesAdd_Click(object sender, EventArgs e)
    {
      try
      {
        string sResult = "";
        foreach (ListViewItem lvItem in lvFormScheduleCustomDatesList.Items)
        {
          if (lvItem.Tag is System.DateTime)
          {
            DateTime valDate = (DateTime)lvItem.Tag;
            // Both sides go through ValDate before comparing. A match shows an already-exists
            // message and stops before anything is displayed.
            if (galrarix.Library.Data.ValDate(valDate).Equals(galrarix.Library.Data.ValDate(dtFormScheduleCustomDatesPick.Value)))
            {
              MessageBox.Show(LanguageTextGet("ItemAlreadyExists", valDate.ToString()), gpFormScheduleCustomDates.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
              return;
            }

            if (sResult.Length > 0)
            {
              sResult += ", ";
            }
            sResult += galrarix.Library.Strings.FormatObject(valDate);
          }
        }

        if (sResult.Length > 0)
        {
          sResult += ", ";
        }
        sResult = "CUSTOM: " + sResult + galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDate(dtFormScheduleCustomDatesPick.Value));
        DisplayScheduleCustom(sResult);
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    /// <summary>
    /// Rebuilds the custom string from every listed date except the one matching the picker. Dates
    /// are compared through ValDate, as in the add handler.
    /// </summary>
    private void btFormScheduleCustomDatesRemove_Click(object sender, EventArgs e)
    {
      try
      {
        string sResult = "";
        bool valFound = false;
        foreach (ListViewItem lvItem in lvFormScheduleCustomDatesList.Items)
        {
          if (lvItem.Tag is System.DateTime)
          {
            DateTime valDate = (DateTime)lvItem.Tag;
            if (galrarix.Library.Data.ValDate(valDate).Equals(galrarix.Library.Data.ValDate(dtFormScheduleCustomDatesPick.Value)))
            {
              valFound = true;
            }
            else
            {
              if (sResult.Length > 0)
              {
                sResult += ", ";
              }
              sResult += galrarix.Library.Strings.FormatObject(valDate);
            }
          }
        }

        // The "CUSTOM: " prefix is added only when dates remain, so removing the last date passes
        // an empty string to DisplayScheduleCustom.
        if (sResult.Length > 0)
        {
          sResult = "CUSTOM: " + sResult;
        }

        // When the picked date is not in the list, a message is shown and the schedule is left
        // unchanged.
        if (!valFound)
        {
          MessageBox.Show(LanguageTextGet("ItemNotFound") + "\r\n" + dtFormScheduleCustomDatesPick.Value.ToString(), gpFormScheduleCustomDates.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          return;
        }
        DisplayScheduleCustom(sResult);
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void lvFormScheduleCustomDatesList_KeyUp(object sender, KeyEventArgs e)
    {
      try
      {
        // The Delete key copies the selected item's date into the picker and then runs the remove
        // handler, which removes by the picker value. The cast throws if the Tag is not a
        // DateTime, and the catch below logs it.
        if (e.KeyCode == Keys.Delete && lvFormScheduleCustomDatesList.SelectedItems.Count > 0)
        {
          dtFormScheduleCustomDatesPick.Value = (DateTime)lvFormScheduleCustomDatesList.SelectedItems[0].Tag;
          Application.DoEvents();
          btFormScheduleCustomDatesRemove_Click(null, null);
        }
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }

    private void lvFormScheduleCustomDatesList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
      try
      {
        if (lvFormScheduleCustomDatesList.SelectedItems.Count > 0)
        {
          // Selecting a list item puts its date into the picker, so the Add and Remove buttons
          // then act on that date.
          dtFormScheduleCustomDatesPick.Value = (DateTime)lvFormScheduleCustomDatesList.SelectedItems[0].Tag;
          Application.DoEvents();
        }
      }
      catch
      {
        // ignore
      }
    }

    //
    // PRIMARY KEY
    //

    private void txFieldIdEdit_Click(object sender, EventArgs e)
    {
      // Renames the selected field's id after two confirmations. Every check compares against
      // idOriginal, which holds the id from before the first rename.
      try
      {
        if (_formItem == null || _fieldItem == null)
        {
          return;
        }

        // idOriginal is filled only when empty, so repeated renames still prompt with, and compare
        // against, the first id.
        if (_fieldItem.idOriginal.Length == 0)
        {
          _fieldItem.idOriginal = _fieldItem.id;
        }

        // Warn before starting
        if (MessageBox.Show(LanguageTextGet("ReportCodeChangeAreYouSure"), lbFieldID.Text + ": " + _fieldItem.idOriginal, MessageBoxButtons.YesNo) != DialogResult.Yes)
        {
          return;
        }

        // Show the value
        InputPrompt _prompt = new InputPrompt(_localization);
        string sNewId = _fieldItem.idOriginal;
        if (_prompt.Display(lbFieldID.Text + ": " + _fieldItem.idOriginal, LanguageTextGet("AssignNewId"), ref sNewId, false))
        {
          // Groom new id
          string valNewId = galrarix.Library.Strings.CodeGroomForInvalidChars(sNewId);

          // Same id
          if (valNewId.Equals(_fieldItem.idOriginal, StringComparison.OrdinalIgnoreCase))
          {
            return;
          }

          // Ids must be 3 to 15 characters after grooming. "AB" is rejected as too short and a
          // 16-character code as too long.
          if (valNewId.Length < 3)
          {
            MessageBox.Show(LanguageTextGet("CodeLengthIsTooShortMinIs", "3"), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }
          if (valNewId.Length > 15)
          {
            MessageBox.Show(LanguageTextGet("CodeLengthIsTooLongMaxIs", "15"), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }

          // Extra confirm
          if (MessageBox.Show(LanguageTextGet("CodeChangeConfirm", _fieldItem.idOriginal, valNewId), LanguageTextGet("FieldId"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
          {
            return;
          }

          // Duplicate field check
          foreach (galrarix.FormDesigner.FieldItem _fi in _formItem.fields)
          {
            // Duplicates are checked against every field's original code and against the current id of every other field.
            if (_fi.idOriginal.Equals(valNewId, StringComparison.OrdinalIgnoreCase) || (_fi != _fieldItem && _fi.id.Equals(valNewId, StringComparison.OrdinalIgnoreCase)))
            {
              MessageBox.Show(LanguageTextGet("ItemAlreadyExists", valNewId), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
              return;
            }
          }

          // Update
          _fieldItem.id = valNewId;

          // Display
          txFieldId.Text = valNewId;
          // The field list is redrawn with the new id, and the id box turns yellow to mark the
          // change.
          DisplayFieldsAll(_fieldItem.id);
          txFieldId.BackColor = Color.Yellow;
        }
      }
      catch (Exception err)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, err.Message);
      }
    }
  }
}
