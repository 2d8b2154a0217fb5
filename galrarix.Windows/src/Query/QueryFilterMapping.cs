/*
 * Edits the filter-mapping items that the gateway holds for one service code: a list view shows
 * the items and a details panel edits the selected one. Display loads the list into _list and adds
 * one row per item through DisplayRow. Selecting a row sets _editItem, and DisplayRowEdit copies
 * its fields into the controls while _editDisplayMode keeps the change handlers quiet. Those
 * handlers write each edit back into _editItem and repaint the selected row with
 * DisplayRowRefresh. Before the edited item changes, DisplayRowSave commits it through the
 * gateway, but only when its text form differs from the _editBeforeItem snapshot. The Shown
 * handler checks access once, and export and import move chosen items to and from a file.
 */
namespace galrarix.Windows.Query {
  public partial class QueryFilterMapping : System.Windows.Forms.Form {

    /// <summary>
    /// When this path is non-empty at Shown, import reads it directly instead of opening the file
    /// dialog. Shown clears it at the end, so later Import clicks ask for a file again.
    /// </summary>
    public string _openFile = "";
    /// <summary>
    /// The item the details panel edits. It is the same object that sits in _list and in the row's
    /// Tag, so handler edits change the list entry and the row's source at once. It stays public
    /// for a caller to read after the form closes.
    /// </summary>
    public galrarix.Query.FilterMap.Item _editItem;
    /// <summary>
    /// Clone taken by DisplayRowEdit when editing starts. DisplayRowSave compares the live item
    /// against it to skip commits when nothing changed.
    /// </summary>
    private galrarix.Query.FilterMap.Item _editBeforeItem;
    /// <summary>
    /// True only while DisplayRowEdit fills the controls. The change handlers return early while it
    /// is set, so the partly filled controls are not copied back into _editItem.
    /// </summary>
    private bool _editDisplayMode;
    /// <summary>
    /// Item list last read from the gateway, plus any items added locally by New or Clone. Display
    /// replaces it on every reload.
    /// </summary>
    private galrarix.Query.FilterMap.List _list;
    private System.Guid _userSessionID;
    private galrarix.Gateway.Main _gateway;
    private string _serviceCode;
    private Localization _localization;
    public bool _addNew;
    /// <summary>
    /// When set, Shown relabels the close button as OK, shows Cancel and swaps the two buttons'
    /// positions.
    /// </summary>
    public bool _selectMode;

    /// <summary>
    /// Cached "System" product item used for the permission test. It is reused while the service
    /// code matches _accessDeniedServiceCode.
    /// </summary>
    private galrarix.Types.Product.Item _userPermissionsSystemProductTypeItem;
    private bool _accessDenied;
    /// <summary>
    /// Service code the cached permissions item was fetched for. It starts empty, so the first
    /// check with any other code fetches again.
    /// </summary>
    private string _accessDeniedServiceCode = "";
    private bool _isAdmin;
    /// <summary>
    /// Makes the Shown handler's setup run once, even if the form is shown more than once.
    /// </summary>
    private bool _shownDone;

    /// <summary>
    /// Builds the controls only. _gateway, _localization and the session fields stay unset, yet
    /// most handlers, Shown among them, call through _gateway.
    /// </summary>
    public QueryFilterMapping() {
      this.InitializeComponent();
    }

    /// <summary>
    /// Opens the form for plain browsing. No item is preselected, so Shown loads the list without
    /// selecting a row.
    /// </summary>
    public QueryFilterMapping(System.Guid userSessionID, string serviceCode, galrarix.Gateway.Main gateway, Localization localization) {
      this.InitializeComponent();
      this._gateway = gateway;
      this._userSessionID = userSessionID;
      this._serviceCode = serviceCode;
      this._localization = localization;
    }

    /// <summary>
    /// Opens the form on a given item. If addNew is true, Shown commits newItem to the server
    /// before editing it. If it is false, Shown only tries to select the row whose code matches.
    /// </summary>
    public QueryFilterMapping(System.Guid userSessionID, string serviceCode, galrarix.Query.FilterMap.Item newItem, bool addNew, bool selectMode, galrarix.Gateway.Main gateway, Localization localization) {
      this.InitializeComponent();
      this._gateway = gateway;
      this._userSessionID = userSessionID;
      this._serviceCode = serviceCode;
      this._localization = localization;
      this._editItem = newItem;
      this._addNew = addNew;
      this._selectMode = selectMode;
    }

    /// <summary>
    /// Sets _accessDenied, which starts false on every call. Permissions are fetched again only
    /// when nothing is cached or the service code has changed. If the gateway lookup fails, if no
    /// item comes back, or if an exception is swallowed, the method returns with access still
    /// allowed.
    /// </summary>
    private void SecurityCheckAccess() {
      try {
        this._accessDenied = false;
        if (this._userPermissionsSystemProductTypeItem == null || !this._accessDeniedServiceCode.Equals(this._serviceCode)) {
          if (!this._gateway.schema.product.GetItem(this._userSessionID, this._serviceCode, "System", out this._userPermissionsSystemProductTypeItem)) {
            return;
          }
          // Records which service code the cached item belongs to, so the next call can reuse it.
          this._accessDeniedServiceCode = this._serviceCode;
        }
        if (this._userPermissionsSystemProductTypeItem == null) {
          return;
        }
        // Access is denied only when Permissions(26) returns false and the user is not an admin.
        // _isAdmin must already be set, which Shown does just before calling this.
        if (!this._userPermissionsSystemProductTypeItem.Permissions(26) && !this._isAdmin) {
          this._accessDenied = true;
        }
      } catch { }
    }

    #region Right Buttons
    /// <summary>
    /// Commits any pending edit unforced, then closes with OK.
    /// </summary>
    private void btOK_Click(object sender, System.EventArgs e) {
      try {
        this.DisplayRowSave(false);
        this.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.Close();
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Opens help for this form's topic.
    /// </summary>
    private void btHelp_Click(object sender, System.EventArgs e) {
      galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryFilterMapping, "querybuilderfiltermapping");
    }
    #endregion

    #region Side Buttons
    /// <summary>
    /// Adds a new item. The current item is saved first, so its edits are committed before
    /// _editItem is replaced.
    /// </summary>
    private void btSideNew_Click(object sender, System.EventArgs e) {
      try {
        if (this._list == null) {
          this._list = new galrarix.Query.FilterMap.List();
        }
        this.DisplayRowSave(false);
        this._editItem = new galrarix.Query.FilterMap.Item();
        // The code is "F" plus day, hour, minute, second and hundredths. For example, 14:03:25.67
        // on the 9th gives "F0914032567", which is 11 characters and fits the code box's
        // 20-character limit.
        this._editItem.code = "F" + System.DateTime.Now.ToString("ddHHmmssff"); ;
        this._editItem.orginalCodeUnique = this._editItem.codeUnique;
        this._editItem.version.lastModified = System.DateTime.UtcNow;
        this._editItem.author = this._gateway.server.user.GetCurrentUserCode(this._userSessionID);
        // Forced because the new item has no snapshot of its own to compare against. This commits
        // the item to the server before it joins the list and before DisplayRowEdit snapshots it.
        this.DisplayRowSave(true);
        this._list.items.Add(this._editItem);
        this.DisplayRowEdit();
        // Redraws from the local list without reloading and selects the new row by its code.
        this.Display(false, true);
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Saves pending edits, then deletes only when exactly one row is selected. MultiSelect is off
    /// in the designer, so one is the most there can be.
    /// </summary>
    private void btSideDelete_Click(object sender, System.EventArgs e) {
      try {
        this.DisplayRowSave(false);
        if (this.lvList.Items.Count > 0 && this.lvList.SelectedItems.Count == 1) {
          galrarix.Query.FilterMap.Item item = this.lvList.SelectedItems[0].Tag as galrarix.Query.FilterMap.Item;
          this.ItemDelete(item);
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Deletion goes through four steps. Null and permission checks come first, then a confirmation
    /// where only Yes goes on, because No and Cancel both return. Then comes local removal and the
    /// server delete. If the server delete fails, the message is shown, but the later Display(true,
    /// false) reloads the list from the server anyway.
    /// </summary>
    private void ItemDelete(galrarix.Query.FilterMap.Item item) {
      try {
        if (item == null) {
          return;
        }
        if (!this.PermssionsOK(item.codeUnique)) {
          return;
        }
        if (System.Windows.Forms.MessageBox.Show(this.LanguageTextGet("DeleteItemCodeConfirm", item.codeUnique), this.LanguageTextGet("Delete"), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes) {
          return;
        }
        this._list.items.Remove(item);
        string message;
        if (!this._gateway.query.FilterMapDelete(this._userSessionID, this._serviceCode, item.codeUnique, out message)) {
          System.Windows.Forms.MessageBox.Show(message, this.LanguageTextGet("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }
        // Clearing both references makes later DisplayRowSave calls return at once, so the deleted
        // item is not committed again.
        this._editItem = null;
        this._editBeforeItem = null;
        this.DisplayRowEditClear();
        this.Display(true, false);
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Saves pending edits, then reloads the list from the gateway. No row is reselected, because
    /// selectEditItem is false.
    /// </summary>
    private void btSideRefresh_Click(object sender, System.EventArgs e) {
      this.DisplayRowSave(false);
      this.Display(true, false);
    }
    /// <summary>
    /// Clones the selected row's item under a new generated code, following the same pattern as
    /// New. The forced save below commits the clone before DisplayRowEdit snapshots it.
    /// </summary>
    private void btSideClone_Click(object sender, System.EventArgs e) {
      try {
        this.DisplayRowSave(false);
        if (this.lvList.Items.Count > 0 && this.lvList.SelectedItems.Count == 1) {
          galrarix.Query.FilterMap.Item item = (this.lvList.SelectedItems[0].Tag as galrarix.Query.FilterMap.Item).Clone();
          item.code = "F" + System.DateTime.Now.ToString("ddHHmmssff");
          // This sets the original code from code. DisplayRowEdit then overwrites
          // orginalCodeUnique with codeUnique two steps later.
          item.orginalCodeUnique = item.code;
          item.author = this._gateway.server.user.GetCurrentUserCode(this._userSessionID);
          this._list.items.Add(item);
          this._editItem = item;
          this.DisplayRowSave(true);
          this.DisplayRowEdit();
          this.Display(false, true);
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Without localization, the lookup key itself is returned as the display text.
    /// </summary>
    private string LanguageTextGet(string text) {
      if (this._localization == null) {
        return text;
      } else {
        return this._localization.GetText(text);
      }
    }
    /// <summary>
    /// Without localization, p1 is appended after one space. For example, ("Delete", "X1") gives
    /// "Delete X1", while an empty p1 trims to nothing and leaves just "Delete".
    /// </summary>
    private string LanguageTextGet(string text, string p1) {
      if (this._localization == null) {
        return text + (" " + p1).TrimStart();
      } else {
        return this._localization.GetText(text, p1);
      }
    }
    #endregion

    /// <summary>
    /// Sets the panel caption to the translated "Details" text followed by " -  #[code]". It needs
    /// _editItem to be non-null.
    /// </summary>
    public void DisplayRowEditDetails() {
      this.gpDetails.Text = this.LanguageTextGet(this.gpDetails.AccessibleDescription) + " -  #[" + this._editItem.codeUnique + "]";
    }
    /// <summary>
    /// Loads _editItem into the details panel. It needs a non-null _editItem, and an exception here
    /// is only logged. Setting _editDisplayMode keeps the change handlers from writing the
    /// half-filled controls back, and finally always clears it.
    /// </summary>
    public void DisplayRowEdit() {
      try {
        this.gpDetails.Enabled = !this._accessDenied;
        this._editDisplayMode = true;
        // Resets the original code to the current one, so a later rename is measured from this
        // point in editing.
        this._editItem.orginalCodeUnique = this._editItem.codeUnique;
        // The snapshot that later unforced saves compare against. It is not refreshed after a
        // commit, so until the next DisplayRowEdit each unforced save that sees a difference
        // commits again.
        this._editBeforeItem = this._editItem.Clone();
        this.DisplayRowEditDetails();
        this.txCode.Text = galrarix.Library.Strings.CodeGroomForInvalidChars(this._editItem.code.Trim(), false, true);
        // Builds distinct drop-down entries by tracking bracketed names in a string. For example,
        // groups "Sales", "Sales" and "HR" add the entries Sales and HR and leave groups as
        // "[Sales][HR]".
        string groups = "";
        string categories = "";
        this.cbGroup.Items.Clear();
        this.cbCategory.Items.Clear();
        if (this._list != null) {
          foreach (galrarix.Query.FilterMap.Item item in this._list.items) {
            if (!groups.Contains("[" + item.group + "]")) {
              this.cbGroup.Items.Add(item.group);
              groups += "[" + item.group + "]";
            }
            if (!categories.Contains("[" + item.category + "]")) {
              this.cbCategory.Items.Add(item.category);
              categories += "[" + item.category + "]";
            }
          }
        }
        this.cbGroup.Text = galrarix.Library.Strings.CodeGroomForInvalidChars(this._editItem.group.Trim(), false, true);
        this.cbCategory.Text = this._editItem.category.Trim();
        this.txDescription.Text = this._editItem.description;
        this.txMapping.Text = galrarix.Library.Strings.GroomCrLfForTextBox(this._editItem.mapping);
        // Resets the warning tooltip and colour first, so a red state left from the previously
        // shown item does not carry over.
        this.toolTip1.SetToolTip(this.btMappingSystemProperties, "");
        this.btMappingSystemProperties.BackColor = this.btOK.BackColor;
        // Checks each {_SysProp:name} placeholder in the mapping, handling at most 200. Each block
        // found is removed from the working copy, every copy of it at once, so FindBlock moves on
        // to the next block and duplicates count once. A block is listed as missing when its name
        // is blank, or when GlobalValueFind returns the "!!!" default, meaning no value was found.
        if (this._editItem.mapping.Contains("{_SysProp:")) {
          try {
            string tBlock;
            string txtTempArea = this._editItem.mapping;
            string missingProps = "";
            for (int i = 0; i < 200; i++) {
              if (!galrarix.Library.Strings.FindBlock("{_SysProp:", "}", ref txtTempArea, out tBlock, out string propItem)) {
                break;
              }
              txtTempArea = txtTempArea.Replace(tBlock, "");
              propItem = galrarix.Library.Strings.GroomWhiteSpace(propItem);
              if (propItem.Length == 0) {
                missingProps += tBlock + "\r\n";
              } else {
                if (this._gateway.server.settings.GlobalValueFind(this._userSessionID, this._serviceCode, propItem, "!!!").Equals("!!!")) {
                  missingProps += tBlock + "\r\n";
                }
              }
            }
            // Any missing placeholder turns the button red, and its tooltip lists the blocks under
            // the translated "ItemNotFound" text.
            if (missingProps.Length > 0) {
              missingProps = this.LanguageTextGet("ItemNotFound") + "\r\n" + missingProps;
              this.toolTip1.SetToolTip(this.btMappingSystemProperties, missingProps);
              this.btMappingSystemProperties.BackColor = System.Drawing.Color.Red;
            }
          } catch { }
        }
        this.txCodePath.Text = galrarix.Library.Strings.GroomCrLfForTextBox(this._editItem.codePaths);
        this.toolTip1.SetToolTip(this.btCodePathSystemProperties, "");
        this.btCodePathSystemProperties.BackColor = this.btOK.BackColor;
        // Runs the same placeholder check as for the mapping, this time on the code paths, and
        // drives the second properties button.
        if (this._editItem.codePaths.Contains("{_SysProp:")) {
          try {
            string tBlock, propItem;
            string txtTempArea = this._editItem.codePaths;
            string missingProps = "";
            for (int i = 0; i < 200; i++) {
              if (!galrarix.Library.Strings.FindBlock("{_SysProp:", "}", ref txtTempArea, out tBlock, out propItem)) {
                break;
              }
              txtTempArea = txtTempArea.Replace(tBlock, "");
              propItem = galrarix.Library.Strings.GroomWhiteSpace(propItem);
              if (propItem.Length == 0) {
                missingProps += tBlock + "\r\n";
              } else {
                if (this._gateway.server.settings.GlobalValueFind(this._userSessionID, this._serviceCode, propItem, "!!!").Equals("!!!")) {
                  missingProps += tBlock + "\r\n";
                }
              }
            }
            if (missingProps.Length > 0) {
              missingProps = this.LanguageTextGet("ItemNotFound") + "\r\n" + missingProps;
              this.toolTip1.SetToolTip(this.btCodePathSystemProperties, missingProps);
              this.btCodePathSystemProperties.BackColor = System.Drawing.Color.Red;
            }
          } catch { }
        }        
        this.txAuthor.Text = this._editItem.author;
        this.lbLastModifiedBy.Text = this._editItem.modifiedBy;
        // The modified time is stored in UTC and shown in local time.
        this.lbLastModified.Text = this._editItem.version.lastModified.ToLocalTime().ToString();
        this.txVersionMajor.Text = this._editItem.version.major.ToString();
        this.txVersionMinor.Text = this._editItem.version.minor.ToString();
        this.txVersionRev.Text = this._editItem.version.build.ToString();
        this.ckEnabled.Checked = this._editItem.enabled;
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      } finally {
        // Cleared even after an exception, so the change handlers never stay disabled.
        this._editDisplayMode = false;
      }
    }
    /// <summary>
    /// Tests only the _accessDenied flag set at Shown. codeUnique appears only in the message box
    /// caption.
    /// </summary>
    public bool PermssionsOK(string codeUnique) {
      if (this._accessDenied) {
        System.Windows.Forms.MessageBox.Show(
          this.LanguageTextGet("SecurityAccessDeniedToData"),
          this.LanguageTextGet("ApplicationPerm") + ": " + codeUnique,
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Hand);
        return false;
      }
      return true;
    }
    /// <summary>
    /// Commits _editItem through the gateway. It does nothing when there is no item or access is
    /// denied. When not forced, it also skips if there is no snapshot or the item is unchanged. A
    /// failed commit shows the message and leaves the local edits in place.
    /// </summary>
    public void DisplayRowSave(bool forceSave) {
      try {
        if (this._editItem == null || this._accessDenied) {
          return;
        }
        if (!forceSave) {
          if (this._editBeforeItem == null) {
            return;
          }
          // Compares the text forms with CR and LF removed, so differences in line breaks from the
          // text-box grooming do not count as edits.
          if (this._editItem.ToString().Replace("\n", "").Replace("\r", "").Equals(this._editBeforeItem.ToString().Replace("\n", "").Replace("\r", ""))) {
            return;
          }
        }
        if (!this.PermssionsOK(this._editItem.codeUnique)) {
          return;
        }
        // Stamps the UTC time and the current user before the commit, so the server receives who
        // changed the item and when.
        this._editItem.version.lastModified = System.DateTime.UtcNow;
        this._editItem.modifiedBy = this._gateway.server.user.GetCurrentUserCode(this._userSessionID);
        string message;
        if (!this._gateway.query.FilterMapCommit(this._userSessionID, this._serviceCode, this._editItem, out message)) {
          System.Windows.Forms.MessageBox.Show(message, this.LanguageTextGet("Error") + ": " + this._editItem.codeUnique, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Rebuilds the list view. When getData is true, it reloads _list from the gateway and adds
    /// every row, ignoring the find text. When getData is false, it filters the local _list by the
    /// find text. Afterwards it can select the row matching _editItem.
    /// </summary>
    public void Display(bool getData, bool selectEditItem) {
      try {
        this.lvList.View = System.Windows.Forms.View.Details;
        this.lvList.FullRowSelect = true;
        this.lvList.HideSelection = false;
        this.lvList.Groups.Clear();
        this.lvList.ShowGroups = false;
        string message;
        string findBuffer = this.txFind.Text.ToLower();
        // Find text of one character or less counts as no filter. For example, "a" shows every
        // item, while "ab" filters.
        if (findBuffer.Length <= 1) {
          findBuffer = "";
        }
        bool show = false;
        this.lvList.Items.Clear();
        if (getData) {
          if (this._gateway.query.FilterMapListGet(this._userSessionID, this._serviceCode, out this._list, out message)) {
            foreach (galrarix.Query.FilterMap.Item item in this._list.items) {
              this.DisplayRow(item);
            }
          } else {
            // On a failed load, _list becomes an empty list, so later loops and lookups have
            // something to work on.
            this._list = new galrarix.Query.FilterMap.List();
            System.Windows.Forms.MessageBox.Show(message, this.LanguageTextGet("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
          }
        } else {
          if (this._list == null) {
            this._list = new galrarix.Query.FilterMap.List();
          }
          foreach (galrarix.Query.FilterMap.Item item in this._list.items) {
            show = true;
            // An item is shown when the lowercased find text appears in its group, code,
            // description, author, category, mapping or code paths.
            if (findBuffer.Length > 1) {
              show = false;
              if (item.group.ToLower().Contains(findBuffer)) {
                show = true;
              } else if (item.code.ToLower().Contains(findBuffer)) {
                show = true;
              } else if (item.description.ToLower().Contains(findBuffer)) {
                show = true;
              } else if (item.author.ToLower().Contains(findBuffer)) {
                show = true;
              } else if (item.category.ToLower().Contains(findBuffer)) {
                show = true;
              } else if (item.mapping.ToLower().Contains(findBuffer)) {
                show = true;
              } else if (item.codePaths.ToLower().Contains(findBuffer)) {
                show = true;
              }
            }
            if (show) {
              this.DisplayRow(item);
            }
          }
        }
        // Selects each row whose item code matches _editItem's code, ignoring case.
        if (selectEditItem && this._editItem != null && this._editItem.codeUnique.Length > 0) {
          for (int i = 0; i < this.lvList.Items.Count; i++) {
            galrarix.Query.FilterMap.Item itemEdit = this.lvList.Items[i].Tag as galrarix.Query.FilterMap.Item;
            if (itemEdit != null && itemEdit.codeUnique.Equals(this._editItem.codeUnique, System.StringComparison.OrdinalIgnoreCase)) {
              // Setting Selected raises lvList_SelectedIndexChanged, which saves the previous item
              // and loads this one into the panel.
              this.lvList.Items[i].Selected = true;
              this.lvList.Items[i].EnsureVisible();
            }
          }
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Adds one row for an item. The column order here must match the SubItems indices 1 to 7 that
    /// DisplayRowRefresh writes and the designer's column list. Tag stores the item itself, and the
    /// selection, delete, clone and select-matching code read it back.
    /// </summary>
    public void DisplayRow(galrarix.Query.FilterMap.Item item) {
      if (item == null) {
        return;
      }
      System.Windows.Forms.ListViewItem row = this.lvList.Items.Add(item.group);
      row.ImageKey = "";
      // The "Lookup" icon marks items whose code paths contain both '[' and ']'.
      if (item.codePaths.Contains("[") && item.codePaths.Contains("]")) {
        row.ImageKey = "Lookup";
      }      
      row.SubItems.Add(item.code);
      row.SubItems.Add(item.category);
      row.SubItems.Add(item.description);
      row.SubItems.Add(item.mapping);
      row.SubItems.Add(item.version.lastModified.ToLocalTime().ToString());
      row.SubItems.Add(item.version.ToString(false));
      row.SubItems.Add(item.author);
      // Disabled items are drawn gray. Enabled items are drawn red when their mapping is only
      // whitespace or their code is blank.
      if (!item.enabled) {
        row.ForeColor = System.Drawing.Color.Gray;
      } else if (galrarix.Library.Strings.GroomWhiteSpace(item.mapping).Length == 0 || item.code.Trim().Length == 0) {
        row.ForeColor = System.Drawing.Color.Red;
      }
      // A light cyan background marks mappings that contain '[', ']' and "::" together.
      if (item.mapping.Contains("[") && item.mapping.Contains("]") && item.mapping.Contains("::")) {
        row.BackColor = System.Drawing.Color.LightCyan;
      }
      row.Tag = item;
    }
    /// <summary>
    /// Blanks the main detail fields and disables the panel while no item is selected. The change
    /// handlers return early anyway, because _editItem is null by then.
    /// </summary>
    public void DisplayRowEditClear() {
      try {
        this.txCode.Text = "";
        this.cbGroup.Text = "";
        this.cbCategory.Text = "";
        this.txDescription.Text = "";
        this.txMapping.Text = "";
        this.txAuthor.Text = "";
        this.lbLastModified.Text = "";
        this.lbLastModifiedBy.Text = "";
        this.gpDetails.Enabled = false;
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Runs setup once when the form first appears. _isAdmin is read before SecurityCheckAccess
    /// because that check uses it. Denied users get the editing, import and export buttons disabled
    /// and the warning label shown. Every exception in this handler is swallowed.
    /// </summary>
    private void QueryFilterMapping_Shown(object sender, System.EventArgs e) {
      try {
        if (this._shownDone) {
          return;
        }
        this._shownDone = true;
        galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, this.btOK, this.gpDetails);
        galrarix.Library.DpiScaling.ResizeListViewColumns(this, this.lvList);
        this._isAdmin = this._gateway.server.user.GetCurrentUserIsAdmin(this._userSessionID);
        this.SecurityCheckAccess();
        if (this._accessDenied) {
          this.btApply.Enabled = false;
          this.btSideDelete.Enabled = false;
          this.btSideNew.Enabled = false;
          this.btSideClone.Enabled = false;
          this.btImport.Enabled = false;
          this.btExport.Enabled = false;
          this.gpDetails.Enabled = false;
          this.lbAccessDenied.Visible = true;
        } else {
          this.lbAccessDenied.Visible = false;
        }
        // With several sources active, the service code is resolved and shown in the title. For -1
        // or -99 it becomes empty, and otherwise it becomes the remote item's code. The access
        // check above used the code as passed in, while every later gateway call uses the value
        // set here.
        if (this._gateway.MultipleSourcesActive()) {
          int sourceIndex = this._gateway.getTarget(this._serviceCode);
          if (sourceIndex == -1) {
            this.Text = this._localization.GetText("FilterMapping") + " / " + this._localization.GetText("ConnectionLocal");
            this._serviceCode = "";
          } else if (sourceIndex == -99) {
            this.Text = this._localization.GetText("FilterMapping") + " /  Service Error";
            this._serviceCode = "";
          } else {
            this.Text = this._localization.GetText("FilterMapping") + " / " + this._gateway.coreRemote.items[sourceIndex].code + " - " + this._gateway.coreRemote.items[sourceIndex].description;
            this._serviceCode = this._gateway.coreRemote.items[sourceIndex].code;
          }
        }
        // For an added item: load the list, force-commit the passed item, open it in the panel,
        // then reload so its new row appears selected.
        if (this._editItem != null && this._addNew) {
          this.Display(true, false);
          this.DisplayRowSave(true);
          this.DisplayRowEdit();
          this.Display(true, true);
        } else if (this._editItem != null) {
          this.Display(true, true);
        } else {
          this.Display(true, false);
        }
        try {
          // Toggling TopMost with DoEvents brings the window forward before the import dialogs run
          // from the preset file.
          if (this._openFile.Length > 0) {
            this.TopMost = true;
            System.Windows.Forms.Application.DoEvents();
            this.TopMost = false;
            this.btImport_Click(null, null);
          }
        } catch { }
        // In select mode, the OK and Cancel buttons trade Left positions.
        if(this._selectMode){
          this.btOK.Text = this.LanguageTextGet("ButtonOK");
          this.btCancel.Visible = true;
          int leftValue=this.btCancel.Left;
          this.btCancel.Left = this.btOK.Left;
          this.btOK.Left = leftValue;
        }
        this._openFile = "";
      } catch { }
    }
    /// <summary>
    /// Loads the images and translates the form's text. The icon setup sits in its own try block,
    /// so a failed translation does not stop it. The image keys used here and in DisplayRow refer
    /// to entries that ImageList.Load puts into imageListMain.
    /// </summary>
    private void QueryFilterMapping_Load(object sender, System.EventArgs e) {
      try {
        galrarix.Windows.Library.ImageList.Load(this.imageListMain);
        this.lvList.SmallImageList = imageListMain;
        this._localization.TranslateWinForm(this, this.toolTip1);
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
      try {
        this.Icon = galrarix.Library.Icons.GetIcon("AddressBook");
        this.btSideNew.ImageList = this.imageListMain;
        this.btSideNew.ImageKey = "New";
        this.btSideDelete.ImageList = this.imageListMain;
        this.btSideDelete.ImageKey = "Delete";
        this.btSideClone.ImageList = this.imageListMain;
        this.btSideClone.ImageKey = "Copy";
        this.btSideRefresh.ImageList = this.imageListMain;
        this.btSideRefresh.ImageKey = "Refresh";
        this.btMappingSystemProperties.ImageList = this.imageListMain;
        this.btMappingSystemProperties.ImageKey = "Attribute";
        this.btCodePathSystemProperties.ImageList = this.imageListMain;
        this.btCodePathSystemProperties.ImageKey = "Attribute";
      } catch { }
    }
    /// <summary>
    /// Commits the current item only if it changed since its snapshot.
    /// </summary>
    private void btApply_Click(object sender, System.EventArgs e) {
      this.DisplayRowSave(false);
    }

    #region Controls Events
    /// <summary>
    /// Saves the previous item before switching, so its edits are committed while _editItem still
    /// points at it. With no selection, the panel is cleared and _editItem stays null.
    /// </summary>
    private void lvList_SelectedIndexChanged(object sender, System.EventArgs e) {
      try {
        this.DisplayRowSave(false);
        this._editItem = null;
        if (this.lvList.SelectedItems.Count > 0) {
          this._editItem = lvList.SelectedItems[0].Tag as galrarix.Query.FilterMap.Item;
          this.DisplayRowEdit();
        } else {
          this.DisplayRowEditClear();
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Repaints the selected row in place from _editItem after each edit, without rebuilding the
    /// list. The colour is reset to black first, so a row that was red or gray returns to normal
    /// once the item is fixed.
    /// </summary>
    public void DisplayRowRefresh() {
      try {
        this.DisplayRowEditDetails();
        if (this.lvList.SelectedItems.Count <= 0 || this._editItem == null) {
          return;
        }
        this.lvList.SelectedItems[0].ForeColor = System.Drawing.Color.Black;
        this.lvList.SelectedItems[0].Text = this._editItem.group;
        // SubItems 1 to 7 hold code, category, description, mapping, modified time, version and
        // author, matching the order in DisplayRow.
        this.lvList.SelectedItems[0].SubItems[1].Text = this._editItem.code;
        this.lvList.SelectedItems[0].SubItems[2].Text = this._editItem.category;
        this.lvList.SelectedItems[0].SubItems[3].Text = this._editItem.description;
        this.lvList.SelectedItems[0].SubItems[4].Text = this._editItem.mapping;
        this.lvList.SelectedItems[0].SubItems[5].Text = this._editItem.version.lastModified.ToLocalTime().ToString();
        this.lvList.SelectedItems[0].SubItems[6].Text = this._editItem.version.ToString();
        this.lvList.SelectedItems[0].SubItems[7].Text = this._editItem.author;
        this.lvList.SelectedItems[0].ImageKey = "";
        if (this._editItem.codePaths.Contains("[") && this._editItem.codePaths.Contains("]")) {
          this.lvList.SelectedItems[0].ImageKey = "Lookup";
        }
        if (!this._editItem.enabled) {
          this.lvList.SelectedItems[0].ForeColor = System.Drawing.Color.Gray;
        } else if (this._editItem.code.Length == 0 || galrarix.Library.Strings.GroomWhiteSpace(this._editItem.mapping).Length == 0) {
          this.lvList.SelectedItems[0].ForeColor = System.Drawing.Color.Red;
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    #endregion

    #region On Text Change Events
    /// <summary>
    /// Stores the code with invalid characters groomed out. If grooming changed it, the groomed
    /// text is written back into the box. That raises TextChanged again, and the second pass finds
    /// the two equal and stops.
    /// </summary>
    private void txCode_TextChanged(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        this._editItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(this.txCode.Text, false, true);
        this.DisplayRowRefresh();
        if (!this._editItem.code.Equals(this.txCode.Text)) {
          this.txCode.Text = this._editItem.code;
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// TextUpdate fires while the user types. SelectedIndexChanged forwards here, so picking an
    /// existing group takes the same path.
    /// </summary>
    private void cbGroup_TextUpdate(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        this._editItem.group = galrarix.Library.Strings.CodeGroomForInvalidChars(this.cbGroup.Text, false, true);
        this.DisplayRowRefresh();
        if (!this._editItem.group.Equals(this.cbGroup.Text)) {
          this.cbGroup.Text = this._editItem.group;
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    private void cbGroup_SelectedIndexChanged(object sender, System.EventArgs e) {
      this.cbGroup_TextUpdate(null, null);
    }
    private void cbCategory_TextUpdate(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        // Categories are only trimmed, not groomed like codes and groups.
        this._editItem.category = this.cbCategory.Text.Trim();
        this.DisplayRowRefresh();
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    private void cbCategory_SelectedIndexChanged(object sender, System.EventArgs e) {
      this.cbCategory_TextUpdate(null, null);
    }
    private void txDescription_TextChanged(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        this._editItem.description = this.txDescription.Text.Trim();
        this.DisplayRowRefresh();
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// The raw text is stored and the row repainted first. Only then does a whitespace-only mapping
    /// become empty, so the row can still show the raw text.
    /// </summary>
    private void txMapping_TextChanged(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        this._editItem.mapping = this.txMapping.Text;
        this.DisplayRowRefresh();
        if (galrarix.Library.Strings.GroomWhiteSpace(this._editItem.mapping).Length == 0) {
          this._editItem.mapping = "";
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    private void txVersionMajor_TextChanged(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        // The version boxes allow 4 characters each, and ValInt turns the text into the stored
        // number.
        this._editItem.version.major = galrarix.Library.Data.ValInt(this.txVersionMajor.Text);
        this.DisplayRowRefresh();
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    private void txVersionMinor_TextChanged(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        this._editItem.version.minor = galrarix.Library.Data.ValInt(this.txVersionMinor.Text);
        this.DisplayRowRefresh();
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    private void txVersionRev_TextChanged(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        this._editItem.version.build = galrarix.Library.Data.ValInt(this.txVersionRev.Text);
        this.DisplayRowRefresh();
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    private void txAuthor_TextChanged(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        this._editItem.author = this.txAuthor.Text.Trim();
        this.DisplayRowRefresh();
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    private void ckEnabled_CheckedChanged(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        this._editItem.enabled = this.ckEnabled.Checked;
        this.DisplayRowRefresh();
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    #endregion

    /// <summary>
    /// A single character is skipped to save a redraw, since Display would treat it as no filter
    /// anyway. Typing "ma" skips at "m" and filters at "ma", and deleting back to empty redraws
    /// every item.
    /// </summary>
    private void txFind_TextChanged(object sender, System.EventArgs e) {
      try {
        if (this.txFind.Text.Length == 1) {
          return;
        }
        this.Display(false, false);
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Clearing the box raises TextChanged, which redraws the full unfiltered list.
    /// </summary>
    private void btFindClose_Click(object sender, System.EventArgs e) {
      this.txFind.Text = "";
    }
    /// <summary>
    /// Edits the item's comments in a text dialog. This only updates _editItem, and nothing is
    /// committed here.
    /// </summary>
    private void btHistory_Click(object sender, System.EventArgs e) {
      try {
        galrarix.Windows.Misc.EditText window = new galrarix.Windows.Misc.EditText(this.LanguageTextGet("History"), this._editItem.comments, this._localization);
        if (window.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
          this._editItem.comments = window.GetBuffer();
        }
      } catch(System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Builds a detail query on "System"/"FilterMapping" that filters UniqueCode by "&lt;ALL&gt;"
    /// and outputs UniqueCode. It shows the query in a lookup with checkboxes and returns if the
    /// lookup returns false. It then executes the query, matches the result rows against the
    /// reloaded list and writes the matches to the chosen file.
    /// </summary>
    private void btExport_Click(object sender, System.EventArgs e) {
      try {
        galrarix.Query.Command.Item command = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, this._serviceCode, "System", "FilterMapping");
        command.filter.Add(new galrarix.Query.Command.FilterItem("/UniqueCode", galrarix.Query.Command.FilterOperator.Equal, "<ALL>"));
        command.output.Add(new galrarix.Query.Command.OutputItem("/UniqueCode"));
        this._gateway.query.Validate(this._userSessionID, ref command, galrarix.Query.ValidLevel.Product, galrarix.Query.ValidDetails.None);
        galrarix.Windows.Lookup.Generic lookup = new galrarix.Windows.Lookup.Generic(this._gateway, this._localization);
        lookup._showCheckBox = true;
        if (!lookup.Display(this._userSessionID, command, 0, galrarix.Windows.Lookup.Generic.DisplayMode.Auto, true)) {
          return;
        }
        galrarix.Query.Data.Results results;
        if (!this._gateway.query.Execute(this._userSessionID, command, true, out results)) {
          galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, command.status.message);
          return;
        }
        galrarix.Query.FilterMap.List listSelected = new galrarix.Query.FilterMap.List();
        // Reloads so the rows are matched against the server's current items, not local edits.
        this.Display(true, true);
        foreach (galrarix.Query.Data.RowItem row in results.row.items) {
          foreach (galrarix.Query.FilterMap.Item item in this._list.items) {
            // Compares the row's first cell, the UniqueCode output, with codeUnique exactly and
            // case-sensitively. The inner loop stops at the first match.
            if (item.codeUnique.Equals(row.cell[0].value.ToString())) {
              listSelected.Add(item);
              break;
            }
          }
        }
        // When nothing matched, a hint is shown and no file dialog opens.
        if (listSelected.items.Count <= 0) {
          System.Windows.Forms.MessageBox.Show(this.LanguageTextGet("ItemSelectMulipleHint"), this.LanguageTextGet("DataExportSelectedItems"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
          return;
        }
        this.saveFileDialog1.Title = this.LanguageTextGet("DataExportSelectedItems");
        this.saveFileDialog1.FileName = "Export.ftmlist";
        if (this.saveFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
          return;
        }
        string fileToSave = this.saveFileDialog1.FileName;
        try {
          listSelected.SerializeFileWrite(fileToSave);
        } catch (System.Exception ex) {
          System.Windows.Forms.MessageBox.Show(this.LanguageTextGet("FileSaveFailed", fileToSave) + "\r\n\r\n" + ex.Message, this.LanguageTextGet("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }
        System.Windows.Forms.MessageBox.Show(this.LanguageTextGet("DataExportNumberItems", listSelected.items.Count.ToString()), this.LanguageTextGet("DataExportSelectedItems"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Imports items from a file. It needs permission first, then reloads so _list matches the
    /// server. The user picks which file items to take from a checklist, and each chosen item is
    /// committed through the gateway.
    /// </summary>
    private void btImport_Click(object sender, System.EventArgs e) {
      try {
        string errorText = "";
        string sTemp = "";
        if (!this.PermssionsOK("")) {
          return;
        }
        this.Display(true, true);
        // A preset path from _openFile skips the file dialog.
        if (string.IsNullOrEmpty(_openFile)) {
          this.openFileDialog.Title = this.LanguageTextGet("DataImport");
          this.openFileDialog.Filter = this.LanguageTextGet("FilterMapping") + " (*.ftmlist)|*.ftmlist|" + this.LanguageTextGet("FilesAll") + " (*.*)|*.*";
          this.openFileDialog.FileName = "";
          if (this.openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
            return;
          }
          sTemp = this.openFileDialog.FileName;
        } else {
          sTemp = this._openFile;
        }
        galrarix.Query.FilterMap.List listSelected = new galrarix.Query.FilterMap.List();
        try {
          listSelected = listSelected.SerializeFileRead(sTemp);
        } catch (System.Exception ex) {
          // A read failure ends the import with a message that includes the exception text.
          System.Windows.Forms.MessageBox.Show("Failed to read export file " + sTemp + "\r\n\r\n" + ex.Message + "\r\nThis may be because the Export was created with a later version of the application", this.LanguageTextGet("Error"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
          return;
        }
        System.Collections.Generic.List<galrarix.Windows.Lookup.Item> importList = new System.Collections.Generic.List<galrarix.Windows.Lookup.Item>();
        for (int i = 0; i < listSelected.items.Count; i++) {
          // Each checklist entry is keyed by code, shows code, category, description, version and
          // author joined by " / ", and carries the file item as its tag.
          galrarix.Windows.Lookup.Item importItem = new galrarix.Windows.Lookup.Item(
            listSelected.items[i].codeUnique,
            listSelected.items[i].codeUnique + " / " + listSelected.items[i].category + " / " + listSelected.items[i].description + " / " + listSelected.items[i].version.ToString(true) + " / " + listSelected.items[i].author,
            "AddressBook",
            listSelected.items[i]
          );
          importList.Add(importItem);
        }
        galrarix.Windows.Lookup.List lookUpDisplay = new galrarix.Windows.Lookup.List(this.LanguageTextGet("DataImport"), importList, null, galrarix.Windows.Lookup.List.Mode.CheckList, this._localization);
        if (lookUpDisplay.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
          return;
        }
        for (int i = 0; i < importList.Count; i++) {
          if (importList[i].selected) {
            galrarix.Query.FilterMap.Item listItemExisting;
            galrarix.Query.FilterMap.Item importedItem = importList[i].tag as galrarix.Query.FilterMap.Item;
            if (importedItem != null) {
              // Looks the code up in the list just reloaded from the server.
              listItemExisting = this._list.Find(importedItem.codeUnique);
              if (listItemExisting != null) {
                // When existing.version.CompareTo(imported.version) is below zero, the user is
                // asked before continuing. Cancel ends the whole import, No skips this item, and
                // Yes commits it.
                if (listItemExisting.version.CompareTo(importedItem.version) < 0) {
                  switch (System.Windows.Forms.MessageBox.Show(this.LanguageTextGet("VersionIsOlderThanExisting") + "\r\n\r\n" + listItemExisting.version.ToString(true) + "\r\n" + importedItem.version.ToString(true) + "\r\n\r\n" + this.LanguageTextGet("ConfirmContinue"), importedItem.codeUnique + " / " + importedItem.description, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Exclamation)) {
                    case System.Windows.Forms.DialogResult.Cancel:
                      // Jumps out of both the switch and the loop to the reload.
                      goto EXITWHILE;
                    case System.Windows.Forms.DialogResult.No:
                      // Inside the switch, continue moves the for loop on to the next item.
                      continue;
                  }
                }
              }
              // On a commit failure, OK goes on to the next item and Cancel stops the loop.
              if (!this._gateway.query.FilterMapCommit(this._userSessionID, this._serviceCode, importedItem, out errorText)) {
                if (System.Windows.Forms.MessageBox.Show(
                  errorText,
                  this.LanguageTextGet("DataImport"),
                  System.Windows.Forms.MessageBoxButtons.OKCancel,
                  System.Windows.Forms.MessageBoxIcon.Hand) == System.Windows.Forms.DialogResult.Cancel) {
                  break;
                }
              }
            }
          }
        }
        // Reloads with the edit item selected. The finally block below reloads again without
        // selection, on success and on error alike.
        EXITWHILE:
        this.Display(true, true);

      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      } finally {
        this.Display(true, false);
      }
    }
    /// <summary>
    /// Stores the raw code paths and repaints the row, then works on the stored copy only.
    /// Whitespace-only text becomes empty. Otherwise runs of blank lines shrink: each pair of
    /// replacements turns up to four CRLFs, or four LFs, into one. For example, three CRLFs become
    /// two after the first pass and one after the second.
    /// </summary>
    private void txCodePath_TextChanged(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        this._editItem.codePaths = this.txCodePath.Text;
        this.DisplayRowRefresh();
        if (galrarix.Library.Strings.GroomWhiteSpace(this._editItem.codePaths).Length == 0) {
          this._editItem.codePaths = "";
        } else {
          this._editItem.codePaths = this._editItem.codePaths.Replace("\r\n\r\n", "\r\n").Replace("\r\n\r\n", "\r\n");
          this._editItem.codePaths = this._editItem.codePaths.Replace("\n\n", "\n").Replace("\n\n", "\n");
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Opens the current mapping in a plain-text editor window. When the window returns true, the
    /// result goes back into txMapping, and its TextChanged copies it into _editItem. A result that
    /// is only whitespace clears the box.
    /// </summary>
    private void btTextPopoutEdit_Click(object sender, System.EventArgs e) {
      try {
        if (this._editItem == null) {
          return;
        }
        System.Windows.Forms.Application.DoEvents();
        galrarix.Windows.Studio.EditSql window = new galrarix.Windows.Studio.EditSql(this._localization);
        window._showReferenceButton = false;
        window.forcePlainText = true;
        galrarix.Windows.Property.Grid.TypeEditorSqlParms editSqlParms = new galrarix.Windows.Property.Grid.TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(this.txMapping.Text));
        if (window.Display(this.LanguageTextGet("EditPopOut") + ": " + this._editItem.codeUniqueRef, galrarix.Windows.UserControls.EditSql.Category.None, editSqlParms)) {
          if (editSqlParms.sqlCommand.Trim().Length == 0) {
            this.txMapping.Text = "";
          } else {
            this.txMapping.Text = galrarix.Library.Strings.GroomCrLfForTextBox(editSqlParms.sqlCommand);
          }
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Closes with Cancel without saving. The button is visible only in select mode.
    /// </summary>
    private void btCancel_Click(object sender, System.EventArgs e) {
      this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.Close();
    }
    private void LbFind_Click(object sender, System.EventArgs e) {

    }

    /// <summary>
    /// Sorts by the clicked column and flips the direction on each click. A null column Tag means
    /// sort ascending and set "R". "R" means sort in reverse and clear it, so each column keeps its
    /// own toggle.
    /// </summary>
    private void lvList_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) {
      try {
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        System.Windows.Forms.Application.DoEvents();
        bool listReverse = false;
        if (this.lvList.Columns[e.Column].Tag != null) {
          listReverse = true;
          this.lvList.Columns[e.Column].Tag = null;
        } else {
          this.lvList.Columns[e.Column].Tag = "R";
        }
        this.lvList.ListViewItemSorter = new galrarix.Windows.Lookup.ListViewItemComparer(e.Column, listReverse);
        this.lvList.Sort();
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      } finally {
        this.Cursor = System.Windows.Forms.Cursors.Default;
      }
    }
    /// <summary>
    /// Inserts a "{_SysProp:code}" placeholder for the property picked in the dialog at the mapping
    /// caret, replacing any selection. It is skipped when the bare code already appears anywhere in
    /// the mapping. For example, code "Rate" is skipped if the text contains "Rate". The insert
    /// raises TextChanged, which stores the new mapping.
    /// </summary>
    private void btMappingSystemProperties_Click(object sender, System.EventArgs e) {
                  try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        galrarix.Windows.Misc.GlobalProperties window = new galrarix.Windows.Misc.GlobalProperties(this._gateway, this._userSessionID, this._serviceCode, this._localization, true);
        if (window.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
          if (window._updateItem != null) {
            string insertBuffer = window._updateItem.code.Trim();
            if (insertBuffer.Length > 0 && !this.txMapping.Text.Contains(insertBuffer)) {
              insertBuffer = "{_SysProp:" + insertBuffer + "}";
              int preInsertCursorPosition = this.txMapping.SelectionStart;
              this.txMapping.SelectedText = insertBuffer;
              // Moves the caret to just after the inserted placeholder and selects one character
              // there.
              this.txMapping.SelectionStart = preInsertCursorPosition + insertBuffer.Length;
              this.txMapping.SelectionLength = 1;
            }
          }
          this.DisplayRowRefresh();
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }
    /// <summary>
    /// Inserts the placeholder into the code paths the same way as the mapping button. Here the
    /// duplicate check looks for the whole "{_SysProp:code}" text instead of the bare code.
    /// </summary>
    private void btCodePathSystemProperties_Click(object sender, System.EventArgs e) {
      try {
        if (this._editDisplayMode || this._editItem == null) {
          return;
        }
        galrarix.Windows.Misc.GlobalProperties window = new galrarix.Windows.Misc.GlobalProperties(this._gateway, this._userSessionID, this._serviceCode, this._localization, true);
        if (window.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
          if (window._updateItem != null) {
            string insertBuffer = window._updateItem.code.Trim();
            if (insertBuffer.Length > 0) {
              insertBuffer = "{_SysProp:" + insertBuffer + "}";
              if (!this.txCodePath.Text.Contains(insertBuffer)) {
                int preInsertCursorPosition = this.txCodePath.SelectionStart;
                this.txCodePath.SelectedText = insertBuffer;
                this.txCodePath.SelectionStart = preInsertCursorPosition + insertBuffer.Length;
                this.txCodePath.SelectionLength = 1;
              }
            }
          }
          this.DisplayRowRefresh();
        }
      } catch (System.Exception ex) {
        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
      }
    }

  }
}
