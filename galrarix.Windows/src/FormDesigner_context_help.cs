/*
 * Event handlers for the form designer window. They copy what the user picks or types into the
 * form being edited (`_formItem`) and the currently selected field (`_fieldItem`), and they show
 * or hide the controls that depend on each choice. Most edits that change field attributes end by
 * calling `DisplayFieldRefresh` with `DisplayFieldAttrGet`, so the attribute view stays in step
 * with the item. Handlers guard on null items or on the `_DisplayField` and `_displayFieldJoin`
 * flags, so events raised while either flag is set change nothing. Exceptions are usually routed
 * to `Log.ShowError` with the class and method name, though some handlers catch them and ignore
 * them.
 */
using Jint;
using galrarix.Debug;
using galrarix.FormDesigner;
using galrarix.Library;
using galrarix.Query;
using galrarix.Schema;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows
{
	/// <summary>
	/// Summary description for FormDesigner.
	/// </summary>
	public partial class FormDesigner : System.Windows.Forms.Form
	{
		#region Form Card 1
		/// <summary>
		/// Renames the form's id after two confirmations. Only `id` changes, while `idOriginal`
		/// keeps the old value for the prompts and comparisons. The new id is cleaned of invalid
		/// characters first and is then rejected if it matches the current id ignoring case, has
		/// fewer than 3 or more than 50 characters, or already exists on the server.
		/// </summary>
		private void btFormIdEdit_Click(object sender, System.EventArgs e)
		{
			try
			{
                if (this._formItem == null) { return; }
                if (MessageBox.Show(LanguageTextGet("ReportCodeChangeAreYouSure"), lbFormId.Text + ": " + this._formItem.idOriginal, MessageBoxButtons.YesNo) != DialogResult.Yes) { return; }
                InputPrompt ip = new InputPrompt(this._localization);
                string nID = this._formItem.idOriginal;

                if (ip.Display(lbFormId.Text + ": " + this._formItem.idOriginal, LanguageTextGet("AssignNewId"), ref nID, false))
				{
                    // The length checks below apply to the cleaned value, not to what was typed,
                    // so removing characters can push a valid-looking input under 3.
                    nID = Strings.CodeGroomForInvalidChars(nID);
                    if (nID.Equals(this._formItem.idOriginal, StringComparison.OrdinalIgnoreCase)) { return; }
					if(nID.Length < 3) 
					{ 
						MessageBox.Show(LanguageTextGet("CodeLengthIsTooShortMinIs", "3"), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning); 
						return;
					}
					if(nID.Length > 50) 
					{ 
						MessageBox.Show(LanguageTextGet("CodeLengthIsTooLongMaxIs", "50"), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning); 
						return;
					}
					if(MessageBox.Show(LanguageTextGet("CodeChangeConfirm", this._formItem.idOriginal, nID), LanguageTextGet("FormID"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) 
					{
						return;
					}
                    FormItem fcurrent;
					// The lookup runs against the service through the gateway, so a clash with any
					// stored form blocks the rename, not just one in this window.
					if (this._gateway.formDesigner.Find(_userSessionID, _serviceCode, nID, false, false, false, out fcurrent))
					{ 
						MessageBox.Show(LanguageTextGet("ItemAlreadyExists", nID), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning); 
						return;
					}
                    this._formItem.id = nID;
                    // The displayed id carries an "FM" prefix that the stored id does not, and the
                    // yellow background marks the box as changed.
                    txFormId.Text = "FM" + nID;
					txFormId.BackColor = System.Drawing.Color.Yellow; 
				}

			}
			catch(System.Exception er)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
			}
		}
		#endregion
		#region Field Card 2
		private void cbFieldIncomplete_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.cbFieldIncomplete_TextChanged(sender, e);
		}

		/// <summary>
		/// Stores the trimmed "incomplete" check text on the field. Both this and the
		/// SelectedIndexChanged handler above go through here, so picking from the list and typing
		/// behave the same.
		/// </summary>
		private void cbFieldIncomplete_TextChanged(object sender, System.EventArgs e)
		{
			if (this._DisplayField || this._fieldViewItem == null) { return; }
			try
			{
                this._fieldItem.attr.checkIncomplete = this.cbFieldIncomplete.Text.Trim();
                // For `<in>` lists, removes spaces next to commas and turns "|" into ",". For
                // example, "a, b|c" becomes "a,b,c". Each replacement runs twice, so up to two
                // spaces on one side of a comma are removed.
                if (this._fieldItem.attr.checkIncomplete.Contains("<in>")) { this._fieldItem.attr.checkIncomplete = this._fieldItem.attr.checkIncomplete.Replace(", ", ",").Replace(", ", ",").Replace(" ,", ",").Replace(" ,", ",").Replace("|", ","); }
                this.DisplayFieldRefresh("attributes", DisplayFieldAttrGet(this._fieldItem));

			}
			catch(System.Exception er)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
			}
		}

		private void cbFieldFlagged_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.cbFieldFlagged_TextChanged(sender, e);
		}

		/// <summary>
		/// Same flow as the incomplete check above, applied to the "flagged" check text.
		/// </summary>
		private void cbFieldFlagged_TextChanged(object sender, System.EventArgs e)
		{
			if (this._DisplayField || this._fieldViewItem == null) { return; }
			try
			{
                this._fieldItem.attr.checkFlagged = this.cbFieldFlagged.Text.Trim();
                if (this._fieldItem.attr.checkFlagged.Contains("<in>")) { this._fieldItem.attr.checkFlagged = this._fieldItem.attr.checkFlagged.Replace(", ", ",").Replace(", ", ",").Replace(" ,", ",").Replace(" ,", ",").Replace("|", ","); }
				this.DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));

			}
			catch(System.Exception er)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
			}
		}
		#endregion
		#region Reference Lookups
		/// <summary>
		/// Each lookup button below passes the current text box value to `ReferenceValueLookup` by
		/// reference and writes the result back only when the lookup returns true. Cancelling
		/// leaves the text unchanged.
		/// </summary>
		private void btFormTitleLookup_Click(object sender, System.EventArgs e)
		{
			string ID = txFormTitle.Text;
			if(this.ReferenceValueLookup(false, ref ID)) { txFormTitle.Text = ID; }
		}

		private void btFormDescriptionLookup_Click(object sender, System.EventArgs e)
		{
			string ID = txFormDescription.Text;
			if(this.ReferenceValueLookup(false, ref ID)) { txFormDescription.Text = ID; }
		}

		private void btFormCommentsLookup_Click(object sender, System.EventArgs e)
		{
			string ID = txFormComments.Text;
			if(this.ReferenceValueLookup(false, ref ID)) { txFormComments.Text = ID; }
		}

		private void btFormHeaderLookup_Click(object sender, System.EventArgs e)
		{
			string ID = txFormHeader.Text;
			if(this.ReferenceValueLookup(false, ref ID)) { txFormHeader.Text = ID; }
		}

		private void btFormFooterLookup_Click(object sender, System.EventArgs e)
		{
			string ID = txFormFooter.Text;
			if(this.ReferenceValueLookup(false, ref ID)) { txFormFooter.Text = ID; }
		}

		private void btFormSubmitMessageLookup_Click(object sender, System.EventArgs e)
		{
			string ID = txFormSubmitMessage.Text;
			if(this.ReferenceValueLookup(false, ref ID)) { txFormSubmitMessage.Text = ID; }
		}

		private void btFormRedirectURLLookup_Click(object sender, System.EventArgs e)
		{
			string ID = txFormRedirectURL.Text;
			if(this.ReferenceValueLookup(false, ref ID)) { txFormRedirectURL.Text = ID; }
		}
		/// <summary>
		/// Lookup for the form link URL text box, using the same pattern as the other form-level
		/// lookups.
		/// </summary>
		private void button5_Click(object sender, EventArgs e)
		{
			string ID = txFormLinkUrl.Text;
			if(this.ReferenceValueLookup(false, ref ID)) { txFormLinkUrl.Text = ID; }
		}
		#endregion
		#region card 3
		/// <summary>
		/// Each font size spinner is editable only while its "override" checkbox is ticked.
		/// </summary>
		private void ckFormFontSizeDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			this.spFormFontSizeDefault.Enabled = this.ckFormFontSizeDefault.Checked;
		}

		private void ckFormTitleFontSize_CheckedChanged(object sender, System.EventArgs e)
		{
			this.spFormTitleFontSize.Enabled = this.ckFormTitleFontSize.Checked;
		}

		private void ckFormDescFontSize_CheckedChanged(object sender, System.EventArgs e)
		{
			this.spFormDescFontSize.Enabled = this.ckFormDescFontSize.Checked;
		}
		#endregion
		#region Field Card 4
		/// <summary>
		/// Inserts a new field of data type "Join". The order numbers are normalised first with
		/// `FieldOrderSet` so the shifting below works on a clean sequence.
		/// </summary>
		private void btSideJoinAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
				int order = 0;
				this._formItem.FieldOrderSet();

				// With a field selected, the new item takes that field's order and every later
				// field moves up by one. For example, with orders 1,2,3 and field 2 selected,
				// field 3 becomes 4 and the new item gets 2. `Sort` and `FieldOrderSet` then
				// settle the final sequence.
				if(this._fieldItem != null)
				{ 
                    order = this._fieldItem.order;
                    foreach(FieldItem f in this._formItem.fields) { if(f.order > order){ f.order = f.order + 1; } } // order +1
				} 
				else { 
                    // With no field selected, the fields are renumbered 1..n and the new item gets
                    // n+1. For example, three fields become 1,2,3 and the new item gets 4, so it
                    // lands at the end.
                    order = 0;
                    foreach (FieldItem f in this._formItem.fields) { order++; f.order = order; }
                    order++;
				};
                this._fieldItem = new FieldItem();
				this._fieldItem.order = order;
				this._fieldItem.dataType = "Join";
				
				// Re-seeds the new id while it clashes with an existing field id. The loop is
				// capped at 100 rounds, and the item is added after the loop ends either way.
				for(int a = 0; a < 100; a++)
				{
					bool found = false;
                    foreach (FieldItem f in this._formItem.fields)
					{ 
						if(f.id.Equals(this._fieldItem.id))
						{
							this._fieldItem.IdUniqueSeed();
							found = true;
						}
					}
					if(!found) { break;}
				}
				this._fieldItem.caption = "";
				
                // Adding the field, sorting, renumbering and redisplaying happen in that order, so
                // the display selects the new field by id in its final position.
                this._formItem.fields.Add(_fieldItem);
                this._formItem.fields.Sort();
                this._formItem.FieldOrderSet();
				this.DisplayFieldsAll(_fieldItem.id);
			}
			catch(System.Exception er)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
			}
		}

		#region Join Tables
		/// <summary>
		/// Opens a table lookup dialog for the join target. If no table has been chosen yet, the
		/// query lists tables whose `/mode` is not `&lt;ALL&gt;` and outputs `/UseNam`. Otherwise
		/// the dialog opens on the current table code. Any exception is swallowed.
		/// </summary>
		private void btFieldJoinTableSelect_Click(object sender, System.EventArgs e)
        {
            try
            {
                galrarix.Query.Command.Item cmd = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Lookup, "System", "UserAcc");
                if (_fieldItem.join.tableCode.Length == 0)
                {
                    cmd.filter.Add(new galrarix.Query.Command.FilterItem("/mode", galrarix.Query.Command.FilterOperator.NotEqual, "<ALL>"));
                    cmd.output.Add(new galrarix.Query.Command.OutputItem("/UseNam"));
                }
                else { cmd.tableCode = _fieldItem.join.tableCode; }

                galrarix.Windows.Lookup.Table dlg = new galrarix.Windows.Lookup.Table(_gateway, _userSessionID, _localization, cmd);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The comparison is ordinal and case-sensitive, so a code differing only in
                    // case counts as a change and clears the mappings.
                    bool changed = !_fieldItem.join.tableCode.Equals(dlg.tableTypeItem.code);
                    _fieldItem.join.tableCode = dlg.tableTypeItem.code;
                    _fieldItem.join.tableDescription = dlg.tableTypeItem.description;
                    _fieldItem.join.tableID = dlg.tableTypeItem.ID;

                    // clear mapping values for changed tables
                    if (changed) { _fieldItem.join.columns.Clear(); }
                    // Redraws the join card so the combo boxes reflect the new table and any
                    // cleared mappings.
                    DisplayFieldJoin();
                }

            }
            catch { }

		}

		/// <summary>
		/// Writes one row of the join column mapping from its three combo boxes into
		/// `_fieldItem.join.columns[index]`. The edit is ignored while `_displayFieldJoin` is set,
		/// and also when no source column is selected.
		/// </summary>
		private void FieldJoinColumnDetailsSave(int index, System.Windows.Forms.ComboBox from, System.Windows.Forms.ComboBox to, System.Windows.Forms.ComboBox op)
		{
			try
			{
				if(this._fieldItem == null || this._displayFieldJoin) { return; }
				Schema.GeneralList.Item fromItem = null;
				if(from.SelectedItem != null) { fromItem = from.SelectedItem as Schema.GeneralList.Item; }
				Schema.GeneralList.Item toItem = null;
				if(to.SelectedItem != null) { toItem = to.SelectedItem as Schema.GeneralList.Item; }

				if(fromItem == null) { return; }

				string operation = op.Text;

				// Appends blank entries until `index` is a valid position, so editing row 3 before
				// rows 1 and 2 still has somewhere to store it.
				if(index > this._fieldItem.join.columns.Count - 1)
				{ 
					// not enough columns, add 
					for(int a = this._fieldItem.join.columns.Count - 1 ; a <= index ; a++)
					{
						this._fieldItem.join.columns.Add(new FieldItemJoinColumnItem());
					}
				}
				FieldItemJoinColumnItem item = this._fieldItem.join.columns[index];

				// A source with an empty code resets the source and clears the operator, so a row
				// without a source carries no operator.
				if(fromItem != null && fromItem.code.Length > 0)
				{
					item.source.code = fromItem.code;
					item.source.description = fromItem.description;
					item.source.ID = fromItem.ID;
					item.source.dataType = "";
					item.source.sqlTable = "";
					item.op = operation.Trim();
				}
				else
				{
					item.source.code = "";
					item.source.description = "";
					item.source.ID = Guid.Empty;
					item.op = "";
				}

				if(toItem != null)
				{
					item.target.code = toItem.code;
					item.target.description = toItem.description;
					item.target.ID = toItem.ID;
					// The target's data type comes from the list item's `other2`. The SQL table
					// name is taken from the `[mdFormData` ... `]` block in `other3` when
					// `FindBlock` finds one, and stays empty otherwise.
					item.target.dataType = toItem.other2;
					item.target.sqlTable = "";
					string tableName; string pid;
					if (Strings.FindBlock("[mdFormData", "]", ref toItem.other3, out tableName, out pid)) { item.target.sqlTable = tableName;  }
				}
				else 
				{
					item.target.code = "";
					item.target.description = "";
					item.target.ID = Guid.Empty;
					item.target.dataType = "";
					item.target.sqlTable = "";				
				}
				this.DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));

			}
			catch(System.Exception er)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
			}
		}

        /// <summary>
        /// Join rows on screen are numbered 2 to 7 and map to column indexes 0 to 5. A change in
        /// the from, operator or to box of a row saves that whole row.
        /// </summary>
        private void cbFieldJoinFrom2_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(0, this.cbFieldJoinFrom2, this.cbFieldJoinTo2, this.cbFieldJoinOp2); }
        private void cbFieldJoinFrom3_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(1, this.cbFieldJoinFrom3, this.cbFieldJoinTo3, this.cbFieldJoinOp3); }
        private void cbFieldJoinFrom4_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(2, this.cbFieldJoinFrom4, this.cbFieldJoinTo4, this.cbFieldJoinOp4); }
        private void cbFieldJoinFrom5_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(3, this.cbFieldJoinFrom5, this.cbFieldJoinTo5, this.cbFieldJoinOp5); }
        private void cbFieldJoinFrom6_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(4, this.cbFieldJoinFrom6, this.cbFieldJoinTo6, this.cbFieldJoinOp6); }
        private void cbFieldJoinFrom7_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(5, this.cbFieldJoinFrom7, this.cbFieldJoinTo7, this.cbFieldJoinOp7); }
        private void cbFieldJoinOp2_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(0, this.cbFieldJoinFrom2, this.cbFieldJoinTo2, this.cbFieldJoinOp2); }
        private void cbFieldJoinOp3_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(1, this.cbFieldJoinFrom3, this.cbFieldJoinTo3, this.cbFieldJoinOp3); }
        private void cbFieldJoinOp4_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(2, this.cbFieldJoinFrom4, this.cbFieldJoinTo4, this.cbFieldJoinOp4); }
        private void cbFieldJoinOp5_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(3, this.cbFieldJoinFrom5, this.cbFieldJoinTo5, this.cbFieldJoinOp5); }
        private void cbFieldJoinOp6_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(4, this.cbFieldJoinFrom6, this.cbFieldJoinTo6, this.cbFieldJoinOp6); }
        private void cbFieldJoinOp7_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(5, this.cbFieldJoinFrom7, this.cbFieldJoinTo7, this.cbFieldJoinOp7); }
        private void cbFieldJoinTo2_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(0, this.cbFieldJoinFrom2, this.cbFieldJoinTo2, this.cbFieldJoinOp2); }
        private void cbFieldJoinTo3_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(1, this.cbFieldJoinFrom3, this.cbFieldJoinTo3, this.cbFieldJoinOp3); }
        private void cbFieldJoinTo4_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(2, this.cbFieldJoinFrom4, this.cbFieldJoinTo4, this.cbFieldJoinOp4); }
        private void cbFieldJoinTo5_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(3, this.cbFieldJoinFrom5, this.cbFieldJoinTo5, this.cbFieldJoinOp5); }
        private void cbFieldJoinTo6_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(4, this.cbFieldJoinFrom6, this.cbFieldJoinTo6, this.cbFieldJoinOp6); }
        private void cbFieldJoinTo7_SelectedIndexChanged(object sender, EventArgs e) { this.FieldJoinColumnDetailsSave(5, this.cbFieldJoinFrom7, this.cbFieldJoinTo7, this.cbFieldJoinOp7); }

        /// <summary>
        /// Copies the writeback validation checkbox straight onto the current field's join
        /// settings, doing nothing when no field is selected.
        /// </summary>
        private void ckFieldLookupWritebackValidation_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (_fieldItem == null) { return; }
                _fieldItem.join.writebackValidation = ckFieldLookupWritebackValidation.Checked;
            }
            catch { }
        }

        #endregion
        #endregion
        #region Card 5 Scheduling
        /// <summary>
        /// The records-per-day spinner is usable only while its limit checkbox is ticked.
        /// </summary>
        private void ckFormScheduleLimitRecordsPerDay_CheckedChanged(object sender, System.EventArgs e)
		{
			this.spFormScheduleLimitRecordsPerDay.Enabled = this.ckFormScheduleLimitRecordsPerDay.Checked;
		}

        /// <summary>
        /// Field-level lookups pass true as the first argument, unlike the form-level lookups,
        /// which pass false. The result is written back only on success.
        /// </summary>
        private void btFieldDescriptionLookup_Click(object sender, EventArgs e)
        {
            string ID = txFieldDescription.Text;
            if (this.ReferenceValueLookup(true, ref ID)) { txFieldDescription.Text = ID; }
        }

        private void btFieldCommentsButton_Click(object sender, EventArgs e)
        {
            string ID = txFieldComments.Text;
            if (this.ReferenceValueLookup(true, ref ID)) { txFieldComments.Text = ID; }
        }
        #endregion
        #region Scheduling Holiday

        /// <summary>
        /// Adds the picked date to the date label list as a line of the form `yyyy-MM-dd=&lt;month
        /// name&gt;`. New lines are prepended, so the newest appears at the top.
        /// </summary>
        private void btFormScheduleDateLablesAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
                DateTime dt = Data.ValDate(this.dtFormScheduleDateLablesPick.Value);
                string dts = dt.ToString("yyyy-MM-dd");
                // The duplicate test is a plain substring search on the `yyyy-MM-dd` text anywhere
                // in the box, so the date is rejected if it already appears in any line.
                if (this.txFormScheduleDateLablesList.Text.Contains(dts)) { MessageBox.Show(LanguageTextGet("ItemAlreadyExists", dt.ToShortDateString()), this.gpFormScheduleDateLablesList.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); return; }
				// Leading whitespace is trimmed before prepending, so repeated adds do not leave
				// blank lines at the top.
				this.txFormScheduleDateLablesList.Text = this.txFormScheduleDateLablesList.Text.TrimStart();
                this.txFormScheduleDateLablesList.Text = dts + "=" + dt.ToString("MMMM") + "\r\n" + this.txFormScheduleDateLablesList.Text;
            }
			catch(System.Exception er)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
			}
		}

		/// <summary>
		/// Removes the entry for the picked date by locating the block from the date text up to the
		/// next newline and deleting the text `FindBlock` returns for it. If no block is found, the
		/// user is told the item was not found.
		/// </summary>
		private void btFormScheduleDateLablesRemove_Click(object sender, System.EventArgs e)
		{
			try
			{
                DateTime dt = Data.ValDate(this.dtFormScheduleDateLablesPick.Value);
                string dts = dt.ToString("yyyy-MM-dd");

                string text = this.txFormScheduleDateLablesList.Text.TrimStart();
                string ans; string cookie;
                if (Strings.FindBlock(dts, "\n", ref text, out cookie, out ans)) { text = text.Replace(cookie, ""); this.txFormScheduleDateLablesList.Text = text; }
				else { MessageBox.Show(LanguageTextGet("ItemNotFound", dt.ToShortDateString()), this.gpFormScheduleDateLablesList.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }
			}
			catch(System.Exception er)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
			}
		}
        #endregion
        #region Scheduling Mode Changes

        private void opFormScheduleModeNone_CheckedChanged(object sender, System.EventArgs e)
		{
			this.FormScheduleModeChanged();
		}

		private void opFormScheduleModeScheduled_CheckedChanged(object sender, System.EventArgs e)
		{
			this.FormScheduleModeChanged();
		}

		private void opFormScheduleModeCustom_CheckedChanged(object sender, System.EventArgs e)
		{
			this.FormScheduleModeChanged();
		}

		/// <summary>
		/// Shows the date and limit group boxes that match the selected schedule mode. The custom
		/// dates group is moved onto the scheduled dates group's position, and the limit-none group
		/// onto the limit group's, so each pair shares one place on the card.
		/// </summary>
		private void FormScheduleModeChanged()
		{
			if(this._formItem == null) { return; }
			try
			{	
				this.gpFormScheduleCustomDates.Top = this.gpFormScheduleScheduledDates.Top;
				this.gpFormScheduleCustomDates.Left = this.gpFormScheduleScheduledDates.Left;
				this.gpFormScheduleLimitModeNone.Top = this.gpFormScheduleLimit.Top;
				this.gpFormScheduleLimitModeNone.Left = this.gpFormScheduleLimit.Left;
				// Both limit groups are hidden first. If none of the three options is checked,
				// they stay hidden.
				this.gpFormScheduleLimitModeNone.Visible = false;
				this.gpFormScheduleLimit.Visible = false;


				// In "none" mode the scheduled dates group stays visible but disabled, and the
				// limit-none group replaces the limit group.
				if(this.opFormScheduleModeNone.Checked)
				{
					this.gpFormScheduleScheduledDates.Visible = true;
					this.gpFormScheduleScheduledDates.Enabled = false;
					this.gpFormScheduleCustomDates.Visible = false;
					this.gpFormScheduleLimitModeNone.Visible = true;
					this.gpFormScheduleLimit.Visible = false;
				}
		
				else if(this.opFormScheduleModeScheduled.Checked)
				{
					this.gpFormScheduleScheduledDates.Visible = true;
					this.gpFormScheduleScheduledDates.Enabled = true;
					this.gpFormScheduleCustomDates.Visible = false;
					this.gpFormScheduleLimitModeNone.Visible = false;
					this.gpFormScheduleLimit.Visible = true;
					// Re-runs the everyday checkbox handler with null sender and arguments now
					// that the group is enabled. That handler must accept nulls.
					this.ckFormScheduleEveryday_CheckedChanged(null, null);
				}

				else if(this.opFormScheduleModeCustom.Checked)
				{
					this.gpFormScheduleScheduledDates.Visible = false;
					this.gpFormScheduleScheduledDates.Enabled = false;
					this.gpFormScheduleCustomDates.Visible = true;
					this.gpFormScheduleCustomDates.Enabled = true;
					this.gpFormScheduleLimitModeNone.Visible = false;
					this.gpFormScheduleLimit.Visible = true;
				}

			}
			catch(System.Exception er)
			{
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
			}
		}
        #endregion
        #region sql join tables
        /// <summary>
        /// Stores the chosen SQL join type text on the current field's join, doing nothing when no
        /// field is selected. Errors are ignored.
        /// </summary>
        private void cbFieldJoinSqlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._fieldItem == null) { return; }
                this._fieldItem.join.sqlJoinType = cbFieldJoinSqlType.Text;
            }
            catch { }
        }

        /// <summary>
        /// Stores whether the join drives the lookup. Like the other join settings it is written
        /// straight to `_fieldItem.join`, with no attribute refresh.
        /// </summary>
        private void ckFieldLookupUseJoin_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._fieldItem == null) { return; }
                this._fieldItem.join.driveLookup = ckFieldLookupUseJoin.Checked;
            }
            catch { }
        }
        #endregion cardLookup

        /// <summary>
        /// One-shot timer: the first tick hides the refresh hint and stops the timer, so it must be
        /// restarted each time the hint is shown.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            lbRefreshHint.Visible = false;
            timer1.Stop();
        }

       

        #region Card 1 Default height
        /// <summary>
        /// The default height spinner is editable only while its checkbox is ticked.
        /// </summary>
        private void ckFormDefaultHeight_CheckedChanged(object sender, EventArgs e)
        {
            spFormDefaultHeight.Enabled = ckFormDefaultHeight.Checked;
        }
        #endregion
        #region Card 13 Workflow

        /// <summary>
        /// Enables or disables all seven workflow-related groups and checkboxes together from the
        /// single enable checkbox.
        /// </summary>
        private void ckFormWorkflowEnable_CheckedChanged(object sender, EventArgs e)
        {
            gpFormWorkflowOptions.Enabled = this.ckFormWorkflowEnable.Checked;
            gpFormWorkflowWorkingRange.Enabled = this.ckFormWorkflowEnable.Checked;
            gpFormWorkflowShowAttr.Enabled = this.ckFormWorkflowEnable.Checked;

            gpFormSubmissionPending.Enabled = this.ckFormWorkflowEnable.Checked;
            gpFormSubmissionFinalization.Enabled = this.ckFormWorkflowEnable.Checked;
			ckFormSubmissionPendingEnabled.Enabled = this.ckFormWorkflowEnable.Checked;
			ckFormSubmissionFinalizationEnabled.Enabled = this.ckFormWorkflowEnable.Checked;
		}

        #endregion
        #region Form Card 12 Web Access
        // Web/Mobile Channels
        private void btWebChannelUrlEntryForm_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the displayed URL to the clipboard. The grid and dash page buttons below
                // do the same for their own text boxes.
                global::galrarix.Library.Misc.ClipBoard(this.txWebChannelUrlEntryForm.Text);
            }
            catch(Exception er)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }

        private void btWebChannelUrlGrid_Click(object sender, EventArgs e)
        {
            try
            {
                global::galrarix.Library.Misc.ClipBoard(this.txWebChannelUrlGrid.Text);
            }
            catch (Exception er)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }

        private void btWebChannelUrlDashPage_Click(object sender, EventArgs e)
        {
            try
            {
                global::galrarix.Library.Misc.ClipBoard(this.txWebChannelUrlDashPage.Text);
            }
            catch (Exception er)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }
        #endregion

        #region Images
        /// <summary>
        /// Loads the first branding image from a file. The image, its full path and its file name
        /// are stored on the form's branding, and the preview and label are updated to match.
        /// </summary>
        private void btStylingImageLoad1_Click(object sender, EventArgs e)
        {
            try
            {
                this.openFileDialog.Title = this.gpFormImage.Text;
                this.openFileDialog.Filter = "Picture PNG|*.png|Picture JPG|*.jpg|Picture GIF|*.gif|" + LanguageTextGet("FilesAll") + "|*.*";
                // The dialog starts in the user's documents folder. If a path was stored before
                // and its folder still exists, it starts there instead with just the file name
                // preset.
                this.openFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                this.openFileDialog.FileName = this._formItem.attr.branding.image1.path;

                if (this._formItem.attr.branding.image1.path.Length > 0)
                {
                    try
                    {
                        string fldr = System.IO.Path.GetDirectoryName(this._formItem.attr.branding.image1.path);
                        if (Files.FolderExists(fldr))
                        {
                            this.openFileDialog.InitialDirectory = fldr;
                            this.openFileDialog.FileName = this._formItem.attr.branding.image1.name;
                        }
                    }
                    catch { }
                }

                if (this.openFileDialog.ShowDialog() != DialogResult.OK) { return; }
                string ff = this.openFileDialog.FileName;
                // `Image.FromFile` keeps the file open while the image is in use, and the same
                // image object is shared by the preview and `branding.image1.image`.
                this.pcStylingImage1.Image = System.Drawing.Bitmap.FromFile(ff);
                this.pcStylingImage1.SizeMode = PictureBoxSizeMode.Zoom;
                this._formItem.attr.branding.image1.image = this.pcStylingImage1.Image;
                this._formItem.attr.branding.image1.path = ff;
                this._formItem.attr.branding.image1.name = System.IO.Path.GetFileName(ff);
                this.lbStylingImageName1.Text = this._formItem.attr.branding.image1.name;
            }
            catch (Exception er)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }

        /// <summary>
        /// Clears the first image from the preview, resets the label to "..." and clears the stored
        /// branding image. Errors are ignored.
        /// </summary>
        private void btStylingImageClear1_Click(object sender, EventArgs e)
        {
            try
            {
                this.pcStylingImage1.Image = null;
                this.lbStylingImageName1.Text = "...";
                this._formItem.attr.branding.image1.Clear();
            }
            catch { }
        }
        /// <summary>
        /// Same as clearing the first image, applied to the second one.
        /// </summary>
        private void btStylingImageClear2_Click(object sender, EventArgs e)
        {
            try
            {
                this.pcStylingImage2.Image = null;
                this.lbStylingImageName2.Text = "...";
                this._formItem.attr.branding.image2.Clear();
            }
            catch { }
        }

        /// <summary>
        /// Same flow as loading the first image, but stored on `branding.image2` and shown in the
        /// second preview.
        /// </summary>
        private void btStylingImageLoad2_Click(object sender, EventArgs e)
        {
            try
            {
                this.openFileDialog.Title = this.gpFormImage.Text;
                this.openFileDialog.Filter = "Picture PNG|*.png|Picture JPG|*.jpg|Picture GIF|*.gif|" + LanguageTextGet("FilesAll") + "|*.*";
                this.openFileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                this.openFileDialog.FileName = this._formItem.attr.branding.image2.path;

                if (this._formItem.attr.branding.image2.path.Length > 0)
                {
                    try
                    {
                        string fldr = System.IO.Path.GetDirectoryName(this._formItem.attr.branding.image2.path);
                        if (Files.FolderExists(fldr))
                        {
                            this.openFileDialog.InitialDirectory = fldr;
                            this.openFileDialog.FileName = this._formItem.attr.branding.image2.name;
                        }
                    }
                    catch { }
                }

                if (this.openFileDialog.ShowDialog() != DialogResult.OK) { return; }
                string ff = this.openFileDialog.FileName;
                this.pcStylingImage2.Image = System.Drawing.Bitmap.FromFile(ff);
                this.pcStylingImage2.SizeMode = PictureBoxSizeMode.Zoom;
                this._formItem.attr.branding.image2.image = this.pcStylingImage2.Image;
                this._formItem.attr.branding.image2.path = ff;
                this._formItem.attr.branding.image2.name = System.IO.Path.GetFileName(ff);
                this.lbStylingImageName2.Text = this._formItem.attr.branding.image2.name;
            }
            catch (Exception er)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }

        /// <summary>
        /// Builds a link to the first branding image on the server. It needs a stored image name
        /// and does nothing without one.
        /// </summary>
        private void btStylingImageLink1_Click(object sender, EventArgs e)
        {
            try
            {
                if (this._formItem.attr.branding.image1.name.Length == 0) { return; }

                // copy to clipboard
                string cValue = this._formItem.id;
                string extURL = "";
                // `getTarget` results of -1 and -99 are both treated as having no remote target,
                // which leaves the external base URL empty.
                int pos = _gateway.getTarget(this._serviceCode);
                if (pos != -1 && pos != -99) { extURL = _gateway.coreRemote.items[pos].externalRestUrl; }


                string url = galrarix.Query.Library.Publish.UrlQuery(extURL, galrarix.Query.Publish.OutputType.Report, cValue, "");
                // Takes the report query URL up to "/Table" and appends the `FormImage` path with
                // the URL-encoded form id and image name as query parameters.
                url = Strings.MidZ(url, 0, url.IndexOf("/Table")) + "/FormImage/?formId=" + Data.UrlEncode(cValue) + "&code=" + Data.UrlEncode(this._formItem.attr.branding.image1.name);

                // The clipboard gets an `<img>` tag with a relative URL, for example
                // "FormImage/?formId=X&code=logo.png", while the message box shows the full URL
                // built above.
                string url2 = "FormImage/?formId=" + Data.UrlEncode(cValue) + "&code=" + Data.UrlEncode(this._formItem.attr.branding.image1.name);
                global::galrarix.Library.Misc.ClipBoard("<img src='" + url2 + "' style='height:50px;margin-left:5px;'>");
                MessageBox.Show(LanguageTextGet("ClipboardUrlCopied") + "\r\n\r\n" + url, LanguageTextGet("Link"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);


            }
            catch (Exception er)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }

        /// <summary>
        /// Same as the first image link, built from `branding.image2`.
        /// </summary>
        private void btStylingImageLink2_Click(object sender, EventArgs e)
        {
            try
            {
                if (this._formItem.attr.branding.image2.name.Length == 0) { return; }

                // copy to clipboard
                string cValue = this._formItem.id;
                string extURL = "";
                int pos = _gateway.getTarget(this._serviceCode);
                if (pos != -1 && pos != -99) { extURL = _gateway.coreRemote.items[pos].externalRestUrl; }


                string url = galrarix.Query.Library.Publish.UrlQuery(extURL, galrarix.Query.Publish.OutputType.Report, cValue, "");
                url = Strings.MidZ(url, 0, url.IndexOf("/Table")) + "/FormImage/?formId=" + Data.UrlEncode(cValue) + "&code=" + Data.UrlEncode(this._formItem.attr.branding.image2.name);

                string url2 = "FormImage/?formId=" + Data.UrlEncode(cValue) + "&code=" + Data.UrlEncode(this._formItem.attr.branding.image2.name);
                global::galrarix.Library.Misc.ClipBoard("<img src='" + url2 + "' style='height:50px;margin-left:5px;'>");
                MessageBox.Show(LanguageTextGet("ClipboardUrlCopied") + "\r\n\r\n" + url, LanguageTextGet("Link"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);


            }
            catch (Exception er)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, er.Message);
            }
        }

        #endregion
    }
}
