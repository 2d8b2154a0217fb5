/*
 * Event handlers for the form designer window, wired to its controls. Some handlers edit the
 * selected field (_fieldItem) or the open form (_formItem) and then redraw the field list through
 * DisplayFieldsAll or DisplayFieldRefresh. Every field-attribute handler returns at once while
 * _DisplayField is set or no list row (_fieldViewItem) is selected, so populating the controls
 * from a field never writes back into it. Other handlers reorder or delete fields, delete stored
 * submissions through the gateway after two confirmations, and build browser URLs for the form's
 * entry page and grid from the service's external REST address.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using galrarix.Library;
using galrarix.Types;
using galrarix.FormDesigner;
using galrarix.Windows.Misc;
using galrarix.Debug;

namespace galrarix.Windows {
	public partial class FormDesigner : System.Windows.Forms.Form {

		#region "Forms Controls"
		/// <summary>
		/// Deletes the selected field only after two separate prompts both return Yes; No or Cancel
		/// on either stops with nothing changed. The list is then rebuilt with an empty code, so no
		/// row stays selected.
		/// </summary>
		private void btSideDelete_Click(object sender, EventArgs e) {
			try {
				if (lvFields.Items.Count <= 0) return;
				if (_fieldItem == null) return;
				if ((MessageBox.Show(LanguageTextGet("DeleteItemCodeConfirm", _fieldItem.id.ToString()) + "\r\n\r\n" + LanguageTextGet("ItemDisableInsteadOfDeleteRecom"), _fieldItem.caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) != DialogResult.Yes) return;
				if ((MessageBox.Show(LanguageTextGet("DeleteItemCodeConfirm", _fieldItem.id.ToString()) + "\r\n\r\n" + LanguageTextGet("ItemDeleteWillBreakExistingReports"), _fieldItem.caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) != DialogResult.Yes) return;
				_formItem.fields.Remove(_fieldItem);
				DisplayFieldsAll("");
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Rebuilds the field list and passes the current field's id so the same row is selected
		/// again; with no field selected an empty code is passed.
		/// </summary>
		private void btSideRefresh_Click(object sender, EventArgs e) {
			try {
				String code = "";
				if (_fieldItem != null) code = _fieldItem.id;
				DisplayFieldsAll(code);
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void lvFields_KeyPress(object sender, KeyPressEventArgs e) {
		}
		/// <summary>
		/// Keyboard shortcuts reuse the button handlers and pass null for sender and args, so those
		/// handlers must not read them; the delete handler here does not. Insert and End both start
		/// a new field.
		/// </summary>
		private void lvFields_KeyDown(object sender, KeyEventArgs e) {
			try {
				if (e.KeyCode == Keys.Delete) {
					btSideDelete_Click(null, null);
				} else if (e.KeyCode == Keys.Insert) {
					btSideNew_Click(null, null);
				} else if (e.KeyCode == Keys.End) {
					btSideNew_Click(null, null);
				}
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Moves the field up one place by inserting a second reference before it and then removing
		/// the old one, which the insert shifted one slot down. Example: [A,B,C] with C at i=2
		/// gives Insert(1,C) = [A,C,B,C], then RemoveAt(3) = [A,C,B]. An index of 0 (already first)
		/// or -1 (not in the list) returns unchanged.
		/// </summary>
		private void btSideMoveUp_Click(object sender, EventArgs e) {
			try {
				if (_fieldItem == null) return;

				int i = _formItem.fields.IndexOf(_fieldItem);
				if (i <= 0) return;

				_formItem.fields.Insert(i - 1, _fieldItem);
				_formItem.fields.RemoveAt(i + 1);
				// FieldOrderSet runs only after the list positions are final.
				_formItem.FieldOrderSet();

				DisplayFieldsAll(_fieldItem.id);
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Moves the field down one place: the copy goes in after the next item, the original stays
		/// at i, and removing index i leaves the copy one slot lower. Example: [A,B,C] with A at 0
		/// gives Insert(2,A) = [A,B,A,C], then RemoveAt(0) = [B,A,C]. The last item returns
		/// unchanged.
		/// </summary>
		private void btSideMoveDown_Click(object sender, EventArgs e) {
			try {
				if (_fieldItem == null) return;

				int i = _formItem.fields.IndexOf(_fieldItem);
				if (i >= (_formItem.fields.Count - 1)) return;

				_formItem.fields.Insert(i + 2, _fieldItem);
				_formItem.fields.RemoveAt(i);
				_formItem.FieldOrderSet();

				DisplayFieldsAll(_fieldItem.id);
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Edits the form history in a text dialog; the history is replaced only when the dialog
		/// returns OK, and the highlight refresh then shows whether any history remains.
		/// </summary>
		private void btFormHistory_Click(object sender, EventArgs e) {
			try {
				EditText f = new EditText(LanguageTextGet("History"), _formItem.history, _localization);
				if (f.ShowDialog() == DialogResult.OK) _formItem.history = f.GetBuffer();
				HighlightButtonDisplay();
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Sets back colours, tooltips and button state to flag which form and field settings hold
		/// values. Any exception is swallowed, so a failure at one step leaves every later control
		/// as it was. It is not purely visual: with the theme box unchecked it clears the form's
		/// stored theme.
		/// </summary>
		private void HighlightButtonDisplay() {
			// REQUIRES THIS TO BE SILENT
			try {
				// FORM CONTROLS
				if (_formItem != null) {
					HighlightButton(btFormHistory, (_formItem.history.Trim().Length > 0));

					// Unchecking the theme box discards the theme text here, so the box is the
					// only switch that keeps or drops a custom theme.
					if (!ckFormThemeEdit.Checked) {
						_formItem.attr.styleTheme = "";
					}
					btFormThemeEdit.Enabled = ckFormThemeEdit.Checked;
					HighlightButton(btFormThemeEdit, (_formItem.attr.styleTheme.Trim().Length > 0));

					// Each approval-stage radio turns green when that stage has a restriction
					// list, and its tooltip shows the list in the DisplayList(true) form.
					HighlightRadio(opFormSecurityStageCreate, (_formItem.security.restrictSubmit.DisplayList().Length > 0));
					toolTip1.SetToolTip(opFormSecurityStageCreate, _formItem.security.restrictSubmit.DisplayList(true));
					HighlightRadio(opFormSecurityStageReview, (_formItem.security.restrictReview.DisplayList().Length > 0));
					toolTip1.SetToolTip(opFormSecurityStageReview, _formItem.security.restrictReview.DisplayList(true));
					HighlightRadio(opFormSecurityStageApproval1, (_formItem.security.restrictApprove1.DisplayList().Length > 0));
					toolTip1.SetToolTip(opFormSecurityStageApproval1, _formItem.security.restrictApprove1.DisplayList(true));
					HighlightRadio(opFormSecurityStageApproval2, (_formItem.security.restrictApprove2.DisplayList().Length > 0));
					toolTip1.SetToolTip(opFormSecurityStageApproval2, _formItem.security.restrictApprove2.DisplayList(true));
					HighlightRadio(opFormSecurityStageApproval3, (_formItem.security.restrictApprove3.DisplayList().Length > 0));
					toolTip1.SetToolTip(opFormSecurityStageApproval3, _formItem.security.restrictApprove3.DisplayList(true));
				}

				// FIELD CONTROLS
				if (_fieldItem != null) {
					// The Advanced button turns green when any one of the lookup, array, header,
					// footer, condition, grouping, calculation, script, column-position or filter
					// settings is non-empty or set, so the user can see that hidden settings
					// exist.
					HighlightButton(btFieldAdvanced, (
						_fieldItem.lookup.valueList.Length > 0
						|| _fieldItem.array.list.Length > 0
						|| _fieldItem.header.Length > 0
						|| _fieldItem.footer.Length > 0
						|| _fieldItem.attr.conditionVisible.Length > 0
						|| _fieldItem.attr.conditionReadonly.Length > 0
						|| _fieldItem.attr.groupTab.Length > 0
						|| _fieldItem.attr.groupFrame.Length > 0
						|| _fieldItem.attr.calculated.Length > 0
						|| _fieldItem.attr.calculatedColor.Length > 0
						|| _fieldItem.attr.calculatedJavaScript.Length > 0
						|| _fieldItem.attr.jsOnChange.Length > 0
						|| _fieldItem.attr.collapseDisplay.Length > 0
						|| _fieldItem.attr.columnPos > 0
						|| _fieldItem.lookup.method.Length > 0
						|| _fieldItem.lookup.filterByDefault
						|| _fieldItem.lookup.filterIsSingle
						|| _fieldItem.lookup.wildCardSearch
						|| _fieldItem.lookup.filterDefaultFrom.Length > 0
						|| _fieldItem.lookup.filterDefaultTo.Length > 0
					));
				}

				// FORM SECURITY GROUPS
				HighlightButton(btUserGroupListCopy, (_securityGroupCopy != null));
				// Paste is shown only while a copied security group is held, and the Copy button
				// is green in the same state.
				this.btUserGroupListPaste.Visible = (_securityGroupCopy != null);
			}
			catch { // silent
			}
		}
		/// <summary>
		/// Green for active and transparent otherwise; the same rule as HighlightButton, for radio
		/// buttons.
		/// </summary>
		private void HighlightRadio(RadioButton b, bool active) {
			if (active) b.BackColor = Color.PaleGreen; else b.BackColor = Color.Transparent;
		}
		private void HighlightButton(System.Windows.Forms.Button b, bool active) {
			if (active) b.BackColor = Color.PaleGreen; else b.BackColor = Color.Transparent;
		}
		/// <summary>
		/// The expiry date picker is usable only while its check box is ticked; the starts-on
		/// picker below follows the same rule.
		/// </summary>
		private void ckFormSecurityExpiresOn_CheckedChanged(object sender, EventArgs e) {
			this.dtFormSecurityExpiresOn.Enabled = this.ckFormSecurityExpiresOn.Checked;
		}
		private void ckFormSecurityStartsOn_CheckedChanged(object sender, EventArgs e) {
			this.dtFormSecurityStartsOn.Enabled = this.ckFormSecurityStartsOn.Checked;
		}
		#endregion
		#region "Field Attributes"
		/// <summary>
		/// Strips invalid characters from the typed code and stores the result. When the groomed
		/// code's length differs from the box text, for example when trailing spaces are trimmed,
		/// the box is rewritten. That raises this handler again, but the second pass finds equal
		/// lengths and stops.
		/// </summary>
		private void txFieldCodeUser_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.code = Strings.CodeGroomForInvalidChars(txFieldCodeUser.Text.Trim());
				if (_fieldItem.code.Length != txFieldCodeUser.Text.Length) txFieldCodeUser.Text = _fieldItem.code;
				DisplayFieldRefresh("code", _fieldItem.code);
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void txFieldCaption_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.caption = txFieldCaption.Text.Trim();
				DisplayFieldRefresh("caption", _fieldItem.caption);
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Text made only of whitespace is stored as empty; other text is kept untrimmed, unlike
		/// caption. Example: "  " is stored as "", while " a " stays " a ".
		/// </summary>
		private void txDescription_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				if (txFieldDescription.Text.Trim().Length == 0) _fieldItem.description = "";
				else _fieldItem.description = txFieldDescription.Text;
				DisplayFieldRefresh("description", _fieldItem.description);
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Stores the trimmed comments without refreshing the list row.
		/// </summary>
		private void txFieldComments_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.comments = txFieldComments.Text.Trim();
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void ckFieldEnabled_CheckedChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.enabled = ckFieldEnabled.Checked;
				DisplayFieldRefresh("enabled", "");
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void txFieldReference_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.reference1 = txFieldReference.Text.Trim();
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void txFieldReference2_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.reference2 = txFieldReference2.Text.Trim();
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		/// <summary>
		/// Picking from the drop-down and typing share one path, so the field is updated the same
		/// way either way; each combo box below follows this pattern.
		/// </summary>
		private void cbFieldCollection_SelectedIndexChanged(object sender, EventArgs e) {
			cbFieldCollection_TextChanged(sender, e);
		}
		private void cbFieldCollection_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.collection = cbFieldCollection.Text.Trim();
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void cbFieldDataType_SelectedIndexChanged(object sender, EventArgs e) {
			cbFieldDataType_TextChanged(sender, e);
		}
		private void cbFieldDataType_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				// The comparison runs before the assignment and ignores case, so changing "text"
				// to "Text" counts as no change and leaves nullability alone.
				var changed = !_fieldItem.dataType.Equals(cbFieldDataType.Text.Trim(), StringComparison.OrdinalIgnoreCase);
				_fieldItem.dataType = cbFieldDataType.Text.Trim();
				if (changed) {
					// Only an actual type change to a date, time or "File"-prefixed type forces
					// nullable on. Ticking the box also raises its own CheckedChanged handler,
					// because _DisplayField is clear at this point.
					if (_fieldItem.DataTypeIsDate() || _fieldItem.DataTypeIsTime() || _fieldItem.dataType.StartsWith("File")) {
						ckFieldIsNullable.Checked = true;
						_fieldItem.attr.isNullable = true;
					}
				}
				// Both the type column and the attributes column are redrawn, since the displayed
				// type text and the attribute summary can each depend on the type.
				DisplayFieldRefresh("dataType", _fieldItem.DataTypeDisplay());
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void txFieldMaxLength_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				// The parsed length is cast to int and stored, then both the type and attribute
				// columns are redrawn.
				_fieldItem.attr.maxLength = (int) Data.ValInt(txFieldMaxLength.Text.Trim());
				DisplayFieldRefresh("dataType", _fieldItem.DataTypeDisplay());
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void ckFieldMandatory_CheckedChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.attr.isMandatory = ckFieldMandatory.Checked;
				DisplayFieldRefresh("dataType", _fieldItem.DataTypeDisplay());
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void ckFieldIsUnique_CheckedChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.attr.isUnique = ckFieldIsUnique.Checked;
				DisplayFieldRefresh("dataType", _fieldItem.DataTypeDisplay());
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void cbFieldPlaceholder_SelectedIndexChanged(object sender, EventArgs e) {
			cbFieldPlaceholder_TextChanged(sender, e);
		}
		private void cbFieldPlaceholder_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.attr.placeholder = cbFieldPlaceholder.Text.Trim();
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void cbFieldFormat_SelectedIndexChanged(object sender, EventArgs e) {
			cbFieldFormat_TextChanged(sender, e);
		}
		private void cbFieldFormat_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.attr.format = cbFieldFormat.Text.Trim();
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void cbFieldDefaultValue_SelectedIndexChanged(object sender, EventArgs e) {
			cbFieldDefaultValue_TextChanged(sender, e);
		}
		private void cbFieldDefaultValue_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.attr.defaultValue = cbFieldDefaultValue.Text.Trim();
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void cbFieldLookupMode_SelectedIndexChanged(object sender, EventArgs e) {
			cbFieldLookupMode_TextChanged(sender, e);
		}
		private void cbFieldLookupMode_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				// The lookup mode is stored upper-cased, whatever case is typed or picked.
				_fieldItem.lookup.mode = cbFieldLookupMode.Text.Trim().ToUpper();
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void cbFieldValidation_SelectedIndexChanged(object sender, EventArgs e) {
			cbFieldValidation_TextChanged(sender, e);
		}
		private void cbFieldValidation_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.attr.validation = cbFieldValidation.Text.Trim();
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void cbFieldErrorMessage_SelectedIndexChanged(object sender, EventArgs e) {
			cbFieldErrorMessage_TextChanged(sender, e);
		}
		private void cbFieldErrorMessage_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.attr.errorMessage = cbFieldErrorMessage.Text.Trim();
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void ckFieldIsNullable_CheckedChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				_fieldItem.attr.isNullable = ckFieldIsNullable.Checked;
				DisplayFieldRefresh("dataType", _fieldItem.DataTypeDisplay());
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		private void cbFieldComponent_SelectedIndexChanged(object sender, EventArgs e) {
			cbFieldComponent_TextChanged(sender, e);
		}

		private void cbFieldComponent_TextChanged(object sender, EventArgs e) {
			if (_DisplayField || _fieldViewItem == null) return;
			try {
				// The component is stored upper-cased and trimmed.
				_fieldItem.attr.component = cbFieldComponent.Text.ToUpper().Trim();
				DisplayFieldRefresh("attributes", DisplayFieldAttrGet(_fieldItem));
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
		#endregion

		/// <summary>
		/// Deletes the form's stored submissions after two confirmations, calling the gateway with
		/// a fixed 1901 to 2100 date range and empty user, submission and trailing filters. On
		/// failure, rm carries the message that is shown as an error.
		/// </summary>
		private void btCleardownAllData_Click(object sender, EventArgs e) {
			try {
				if ((MessageBox.Show(LanguageTextGet("DeleteDataConfirm"), btCleardownAllData.Text,
				                     MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) != DialogResult.Yes)
					return;

				if ((MessageBox.Show(LanguageTextGet("ItemResetConfirm"), btCleardownAllData.Text,
				                     MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) != DialogResult.Yes)
					return;

				var rm = "";
				if (!_gateway.formDesigner.DeleteDataConditional(_userSessionID, _serviceCode, _formItem.id,
				                                                 new DateTime(1901, 01, 01), new DateTime(2100, 01, 01), "", "", "",
				                                                 out rm)) {
					MessageBox.Show(rm, LanguageTextGet("Error"),
					                MessageBoxButtons.OK, MessageBoxIcon.Error);
				} else {
					MessageBox.Show(LanguageTextGet("WritebackSuccessfullyDeleted"), btCleardownAllData.Text,
					                MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Builds a summary of the chosen filters for both prompts, showing "&lt;ALL&gt;" for a
		/// blank user or submission code. The dates are shown in local time but sent converted to
		/// UTC.
		/// </summary>
		private void btDeleteDataConditional_Click(object sender, EventArgs e) {
			try {
				var deleteReference = LanguageTextGet("User") + ": " +
				                      (txDeleteDataUserCreator.Text.Trim().Length == 0
					                       ? "<ALL>"
					                       : txDeleteDataUserCreator.Text.Trim()) + "\r\n" +
				                      LanguageTextGet("SubmissionCode") + ": " +
				                      (txDeleteDataSubmissionCode.Text.Trim().Length == 0
					                       ? "<ALL>"
					                       : txDeleteDataSubmissionCode.Text.Trim()) + "\r\n" +
				                      lbDeleteDataDateFrom.Text + ": " + dtDeleteDataFrom.Value.ToString("yyyy-MM-dd HH:mm:ss") +
				                      "\r\n" + lbDeleteDataDateTo.Text + ": " + dtDeleteDataTo.Value.ToString("yyyy-MM-dd HH:mm:ss") +
				                      "\r\n";

				// Both prompts must return Yes before the gateway is called; each one repeats the
				// filter summary.
				if ((MessageBox.Show(LanguageTextGet("DeleteDataConfirm") + "\r\n" + deleteReference, btDeleteDataConditional.Text,
				                     MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) != DialogResult.Yes)
					return;

				if ((MessageBox.Show(LanguageTextGet("ItemResetConfirm") + "\r\n" + deleteReference, btCleardownAllData.Text,
				                     MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) != DialogResult.Yes)
					return;

				var rm = "";
				// Passes the trimmed user and submission texts as typed; blank texts go through as
				// empty strings.
				if (!_gateway.formDesigner.DeleteDataConditional(
					_userSessionID,
					_serviceCode,
					_formItem.id,
					dtDeleteDataFrom.Value.ToUniversalTime(),
					dtDeleteDataTo.Value.ToUniversalTime(),
					txDeleteDataUserCreator.Text.Trim(),
					txDeleteDataSubmissionCode.Text.Trim(),
					"",
					out rm)) {
					MessageBox.Show(rm, LanguageTextGet("Error"),
					                MessageBoxButtons.OK, MessageBoxIcon.Error);
				} else {
					MessageBox.Show(LanguageTextGet("WritebackSuccessfullyDeleted"), btDeleteDataConditional.Text,
					                MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Builds the browser URL for the form's entry page. getTarget gives -1 or -99 when no
		/// usable target exists, and then the base address stays empty. Otherwise the target's
		/// external REST address is used. The table-query URL is cut at its first "/Table" and the
		/// entry-form path is appended, so a URL like "&lt;base&gt;/Table..." becomes
		/// "&lt;base&gt;/EntryForm/?productcode=System&amp;tablecode=T&amp;hideButtons=delete_clear_refresh&amp;hideButtonsOnSuccess=1".
		/// </summary>
		public string UrlEntryFormGet() {
			var datamodelTable = _formItem.DatamodelTableCodeGet();
			var externalRestUrl = "";
			var tgt = _gateway.getTarget(_serviceCode);
			if (tgt != -1 && tgt != -99) externalRestUrl = _gateway.coreRemote.items[tgt].externalRestUrl;

			var ret = galrarix.Query.Library.Publish.UrlQuery(externalRestUrl,
			                                            galrarix.Query.Publish.OutputType.Table, datamodelTable, "");
			ret = ret.MidZ(0, ret.IndexOf("/Table"))
			      + "/EntryForm/?productcode=System&tablecode=" + datamodelTable +
			      "&hideButtons=delete_clear_refresh&hideButtonsOnSuccess=1";
			return ret;
		}

		/// <summary>
		/// Opens the entry-form URL; any failure to start it is ignored without a message.
		/// </summary>
		private void btView_Click(object sender, EventArgs e) {
			try {
				Process.Start(new ProcessStartInfo(UrlEntryFormGet()));
			} catch {
			}
		}

		/// <summary>
		/// Returns the table-query URL for the fixed form-list table, with no path rewriting; the
		/// -1 and -99 target values leave the base address empty, as in UrlEntryFormGet.
		/// </summary>
		public string UrlDashGet() {
			var externalRestUrl = "";
			var tgt = _gateway.getTarget(_serviceCode);
			if (tgt != -1 && tgt != -99) externalRestUrl = _gateway.coreRemote.items[tgt].externalRestUrl;
			var ret = galrarix.Query.Library.Publish.UrlQuery(externalRestUrl,
			                                            galrarix.Query.Publish.OutputType.Table, "_SLSYS.FormDesignerList",
			                                            "");
			return ret;
		}

		/// <summary>
		/// Builds the grid URL the same way as UrlEntryFormGet, but replaces the "/Table" tail with
		/// a report path using the _Writeback query for the form's table.
		/// </summary>
		public string UrlGridGet() {
			var datamodelTable = _formItem.DatamodelTableCodeGet();
			var externalRestUrl = "";
			var tgt = _gateway.getTarget(_serviceCode);
			if (tgt != -1 && tgt != -99) externalRestUrl = _gateway.coreRemote.items[tgt].externalRestUrl;

			var ret = galrarix.Query.Library.Publish.UrlQuery(externalRestUrl,
			                                            galrarix.Query.Publish.OutputType.Table, datamodelTable, "");
			ret = ret.MidZ(0, ret.IndexOf("/Table"))
			      + "/Report/?query=_Writeback&productcode=System&tablecode=" + datamodelTable;
			return ret;
		}

		/// <summary>
		/// Opens the grid URL; failures are ignored silently.
		/// </summary>
		private void btGrid_Click(object sender, EventArgs e) {
			try {
				Process.Start(new ProcessStartInfo(UrlGridGet()));
			} catch {
			}
		}

		/// <summary>
		/// Reruns the highlight refresh, which clears the form's stored theme when the box has just
		/// been unchecked.
		/// </summary>
		private void ckFormThemeEdit_CheckedChanged(object sender, EventArgs e) {
			if (_DisplayField || _formItem == null) return;
			try {
				HighlightButtonDisplay();
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// Wraps the current theme in a publish item so the query theme dialog can edit it. On OK,
		/// the result from the dialog's _style is stored, and the check box is ticked only if that
		/// text is non-empty. Setting Checked can raise ckFormThemeEdit_CheckedChanged, which
		/// redraws the highlights as well.
		/// </summary>
		private void btFormThemeEdit_Click(object sender, EventArgs e) {
			try {
				var item = new galrarix.Query.Publish.Item {customHtmlTheme = _formItem.attr.styleTheme};
				var f = new Query.QueryPublishTheme(item, item.customHtmlTheme, _localization);
				if (f.ShowDialog() == DialogResult.OK) {
					_formItem.attr.styleTheme = f._style;
					ckFormThemeEdit.Checked = _formItem.attr.styleTheme.Trim().Length > 0;
					HighlightButtonDisplay();
				}
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		/// <summary>
		/// The pending-submission settings group is usable only while its check box is ticked; the
		/// finalization group below follows the same rule.
		/// </summary>
		private void ckFormSubmissionPendingEnabled_CheckedChanged(object sender, EventArgs e) {
			if (_DisplayField || _formItem == null) return;
			try {
				gpFormSubmissionPending.Enabled = ckFormSubmissionPendingEnabled.Checked;
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}

		private void ckFormSubmissionFinalizationEnabled_CheckedChanged(object sender, EventArgs e) {
			if (_DisplayField || _formItem == null) return;
			try {
				gpFormSubmissionFinalization.Enabled = ckFormSubmissionFinalizationEnabled.Checked;
			} catch (Exception ex) {
				Log.ShowError((this.GetType().FullName) + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		}
	}
}
